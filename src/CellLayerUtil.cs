using UnityEngine;

/// <summary>
/// An empty MonoBehaviour with no logic.
/// </summary>
public class CellLayerUtil : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        
    }

    // Update is called once per frame
    void Update () {
        
    }
}
