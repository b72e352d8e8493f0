using UnityEngine;

/// <summary>
/// Holds the bones a character's skinned parts bind to; BoneInfo on each child reads them by index.
/// </summary>
public class SaveBoneTrf : MonoBehaviour
{
    public Transform[] m_bonetrf;
}
