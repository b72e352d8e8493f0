/*
 * Scrolls the main texture of this object's UI Image in a loop by writing a texture offset every
 * frame, on either or both axes, in a chosen direction.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ScrollingTexture : MonoBehaviour {


    public bool _vertical;               //是否允许纵向
    public bool _horizontal;             //是否允许横向
    public bool _leftToRight;            //是否左到右移动
    public bool _topToBottom;            //是否上到下移动
    public float _moveSpeed;             //移动速度
    private Material _mat;               //材质引用
    private float _offset;



   
	void Start () {

        Image image = this.GetComponent<Image>();
        if (image != null)
        {
            Material mat = image.material;
            // Works on a copy of the image's material, so the offset does not affect other images
            // sharing the original. With no Image, _mat stays null.
            _mat = Instantiate(mat);
            image.material = _mat;
        }
	}
    void Update()
    {
        // Mathf.Repeat wraps time × speed into [0, 1): at speed 0.25, the offset after 5 s is
        // 0.25.
        _offset = Mathf.Repeat(Time.time * _moveSpeed, 1);
       
        Vector2 v = Vector2.zero;
        if (_vertical)
        {
            v.y = _topToBottom ? _offset : -_offset;
        }
        if (_horizontal)
        {
            // The offset sign is opposite to the direction the texture appears to move, so
            // left-to-right uses the negative offset.
            v.x = _leftToRight ? -_offset : _offset;
        }
       
        SetTextureOffset(v);
    }
    /// <summary>
    /// 设置材质偏移
    /// </summary>
    /// <param name="offset"></param>
    void SetTextureOffset(Vector2 offset)
    {
        _mat.SetTextureOffset("_MainTex", offset);
       
    }
    
}
