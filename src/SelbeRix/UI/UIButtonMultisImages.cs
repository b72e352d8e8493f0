using UnityEngine.UI;

namespace SelbeRix
{
    /// <summary>
    /// The settings panel's button type; it clicks as a Button does.
    /// </summary>
    public class UIButtonMultisImages : Button
    {
    }
}
