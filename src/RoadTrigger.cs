/*
 * A road marker on a 2D box collider. Touched tests whether the mouse's world point lies inside
 * the collider. ChangeSprite picks mix_up when the next point has a lower world y and mix_down
 * when it is equal or higher. Disabling restores the sprite captured in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class RoadTrigger : MonoBehaviour
{
    Sprite normal;
    public Sprite mix_up;
    public Sprite mix_down;
    
    BoxCollider2D collider;
    SpriteRenderer renderer;

    void Awake()
    {
        collider = GetComponent<BoxCollider2D>();
        renderer = GetComponent<SpriteRenderer>();
        normal = renderer.sprite;
    }

    public bool Touched()
    {
        return collider.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }

    public void ChangeSprite(Transform nextTrans)
    {
        if(nextTrans.position.y < transform.position.y)
        {
            renderer.sprite = mix_up;
        }
        else
        {
            renderer.sprite = mix_down;
        }
    }

    public void CloseTrigger()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        renderer.sprite = normal;
    }
}
