/*
 * Holds a camera and a character reference. In Start it builds a plane through the origin whose
 * normal points along negative z.
 */
using UnityEngine;

public class TestInput : MonoBehaviour
{
    public Camera Camera;
    public Character Character;

    private Plane _plane;

    // Use this for initialization
    void Start()
    {
        _plane = new Plane(Vector3.back, Vector3.zero);
    }
}
