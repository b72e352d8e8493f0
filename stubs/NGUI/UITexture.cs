// Stands in for NGUI's UITexture widget: holds the texture set on it (loaded from Resources by name).
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
    public string textureName;

    public void SetTexture(string name)
    {
        textureName = name;
        mainTexture = Resources.Load<Texture>(name);
    }
}
