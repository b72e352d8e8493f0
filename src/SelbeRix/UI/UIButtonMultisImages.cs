using UnityEngine.UI;

namespace SelbeRix
{
    /// <summary>
    /// A button drawn from several images, all of which follow its state; it clicks as a Button does.
    /// </summary>
    public class UIButtonMultisImages : Button
    {
    }
}
