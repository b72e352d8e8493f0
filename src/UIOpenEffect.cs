/*
 * Plays an entry tween with DOTween each time the object is enabled. It moves the object to local
 * Y 0 and rotates it toward the angles it had on Awake, both over 0.6 seconds.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIOpenEffect : MonoBehaviour
{
    RectTransform m_RecvTransform;

    Vector3 m_ShowRotation;

    private void Awake()
    {
        m_RecvTransform = GetComponent<RectTransform>();
        // Captured once, so every later enable rotates back to the starting angles.
        m_ShowRotation = m_RecvTransform.eulerAngles;
    }
    private void Update()
    {
        
    }
    private void OnEnable()
    {
        float fTime = 0.6f;

        var recPosY = -320f;
        Vector2 vec2 = m_RecvTransform.anchoredPosition;
        vec2.Set(m_RecvTransform.anchoredPosition.x, recPosY);

        // Restart replays the tween from its start on every enable.
        m_RecvTransform.DOLocalMoveY(0, fTime, false).SetEase(Ease.InOutBack).Restart();

        m_RecvTransform.DOLocalRotate(m_ShowRotation, fTime, RotateMode.Fast).SetEase(Ease.OutBounce).Restart();


    }
}
