/*
 * Caps the frame rate at 60 and shows the average frame rate over windows of roughly
 * fpsMeasuringDelta seconds in an optional Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSInfo : MonoBehaviour
{
    public float fpsMeasuringDelta = 2.0f;

    public Text m_fpsLabel;

    private float timePassed;
    private int m_FrameCount = 0;
    private float m_FPS = 0.0f;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Update()
    {
        m_FrameCount = m_FrameCount + 1;
        timePassed = timePassed + Time.deltaTime;

        if (timePassed > fpsMeasuringDelta)
        {
            // The average covers the whole window. For example, 130 frames over 2.1 s give about
            // 61.9, which is shown as "62".
            m_FPS = m_FrameCount / timePassed;
            timePassed = 0.0f;
            m_FrameCount = 0;

            if (m_fpsLabel != null)
            {
                m_fpsLabel.text = m_FPS.ToString("0");
            }
        }
    }
}
