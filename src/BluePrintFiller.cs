/*
 * Switches an attached UI Image between transparent white and opaque white, either at once or
 * through a two-second DOTween colour fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BluePrintFiller : MonoBehaviour
{
    public string _itemId;

    Image _image;
    private void Awake()
    {
        _image = GetComponent<Image>();
    }
    public void Show(bool immediately = false)
    {
        if (immediately)
        {
            _image.color = Color.white;
        }
        else
        {
            _image.DOColor(Color.white, 2f);
        }
    }
    public void Hide()
    {
        _image.color = new Color(1, 1, 1 ,0);
    }
}
