/*
 * The town hall overlay: Show(true) makes the sprite opaque white and activates both doors, and
 * Show(false) makes it clear and deactivates them.
 */
using DG.Tweening;
using UnityEngine;

public class TownHallMask : MonoBehaviour
{
    SpriteRenderer _renderer;
    public GameObject _middleDoor;
    public GameObject _largeDoor;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    public void Show(bool state = true)
    {
        _renderer.color = state ?  Color.white : Color.clear;
        _middleDoor.SetActive(state);
        _largeDoor.SetActive(state);
    }
}
