/*
 * Runs one Animator clip on this GameObject and fires a one-shot callback once that clip has
 * played through. SetAnimClip must come before Play, since it fetches the Animator and stores the
 * state name that both Play and IsAnimEnd use. Update polls IsAnimEnd every frame while m_CallBack
 * is set, then invokes the callback and clears it so it runs only once.
 */
using UnityEngine;
using UnityEngine.Events;

public class BaseAnimController : MonoBehaviour
{
    /// <summary>
    /// One-shot completion handler. If it is set while no Animator is stored, IsAnimEnd returns
    /// true and the handler fires on the next Update.
    /// </summary>
    public UnityAction m_CallBack;

    private Animator m_Anim;
    private string m_AnimName;

    private AnimatorStateInfo cur_state;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_CallBack != null && IsAnimEnd())
        {
            // Cleared right after the call, so assigning a new handler inside the callback is
            // overwritten; assign it afterwards instead.
            m_CallBack();
            m_CallBack = null;
            return;
        }
    }

    void OnDestroy()
    {
        m_Anim = null;
        m_AnimName = null;
    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="animClipName"></param>
    public Animator SetAnimClip(string animClipName)
    {
        // If this yields null, the method returns null and keeps the previous clip name.
        m_Anim = ObjectCommon.GetComponentAddIfNotExist<Animator>(gameObject);
        if (m_Anim == null) return null;
        m_AnimName = animClipName;
        return m_Anim;
    }

    /// <summary>
    /// 播放"已设置"的动画
    /// </summary>
    public void Play()
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        if (m_Anim != null)
        {
            // Layer 0 at normalized time 0 restarts the state from its start, even when it is
            // already playing.
            m_Anim.Play(m_AnimName, 0, 0);
        }
    }

    /// <summary>
    /// 动画播放结束
    /// </summary>
    public bool IsAnimEnd()
    {
        if (m_Anim == null) return true;
        cur_state = m_Anim.GetCurrentAnimatorStateInfo(0);
        // normalizedTime counts completed loops, so a value above 1 means more than one full pass,
        // for example 1.02 just after the first. The check is false while another state is
        // current.
        if (cur_state.IsName(m_AnimName) && cur_state.normalizedTime > 1f)
        {
            return true;
        }
        return false;
    }

    public void Stop()
    {

    }
}
