/*
 * Plays states on a child Animator by name and reports when a played state has ended. PlayAnim
 * cross-fades into a state on layer 0 and starts WaitAnimFinish, which waits for that state to
 * begin and then to end before it runs the caller's callback. The talk methods also set the
 * Animator's Talking bool. Whenever the cached Animator reference is still null, each entry point
 * looks it up again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using Spine;
using Telvovio.Collections.Constraint;

public class AnimationController : MonoBehaviour
{
    Animator animator;
    System.Action animFinishCallback;
    public string CurrentAnimName;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void PlayTalkAnim()
    {
        // Picks Talk01 or Talk02 with equal odds, because the int overload of Range excludes its
        // upper bound of 2.
        int r = UnityEngine.Random.Range(0, 2);
        string anim = r == 0 ? "Talk01" : "Talk02";
        if (animator != null)
        {
            animator.SetBool("Talking", true);
        }
        PlayAnim(anim);
    }

    public void EndTalkAnim()
    {
        if (animator != null)
        {
            animator.SetBool("Talking", false);
        }
    }
    
    public void PlayAnim(string anim, System.Action callback = null)
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        AnimatorStateInfo cur = animator.GetCurrentAnimatorStateInfo(0);
        // If the controller lacks the named state, nothing plays but the callback still runs, so
        // callers that chain on completion still continue.
        if (!animator.HasState(0, Animator.StringToHash(anim)))
        {

            if (callback != null)
            {
                callback();
            }
            return;
        }
        CurrentAnimName = anim;
        // During the 0.15-second blend, the current state is still the previous one.
        // WaitAnimFinish's first loop therefore holds until the blend has finished.
        animator.CrossFadeInFixedTime(anim, 0.15f);
        StartCoroutine(WaitAnimFinish(anim, callback));
    }

    public bool JudgeCurrentAnim(string name)
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        if (animator != null)
        {
            return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
        }
        return false;
    }

    public float GetWalkSpeed()
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        foreach(var clip in animator.runtimeAnimatorController.animationClips)
        {
            if(clip.name == "Walk")
            {
            }
        }
        return 1f;
    }

    /// <summary>
    /// The callback runs only after the state is left. A state that never exits keeps this
    /// coroutine waiting, and with no Animator it ends without calling back.
    /// </summary>
    public IEnumerator WaitAnimFinish(string name, System.Action callback)
    {
        if (animator != null)
        {
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(name))
            {
                yield return null;
            }
            while (animator.GetCurrentAnimatorStateInfo(0).IsName(name))
            {
                yield return null;
            }
            if (callback != null)
            {
                callback();
            }
        }
    }
}
