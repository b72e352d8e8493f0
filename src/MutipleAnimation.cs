/*
 * Plays a named animation, 'appear' or 'stop', on every Animation, FXSpriteMaskFade and
 * ParticleSystem found under this object when it wakes. An appear run adds each mask and Animation
 * to a pending list. Each one is removed when its fade callback fires or its clip stops playing.
 * Update calls the stored callback once that list is empty. Stop jumps the masks to their end
 * state, plays each '<object name>_stop' clip and hides the particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MutipleAnimation : MonoBehaviour {

    /// <summary>
    /// Pending objects of the current appear run. Remove drops only one matching entry, so an
    /// object added twice needs two ends.
    /// </summary>
    private List<object> _objs;

    private Animation[] _animations;

    private Spine.Unity.SkeletonAnimation[] _spines;

    private SelbeRix.FXSpriteMaskFade[] _fxMasks;

    private ParticleSystem[] _particles;

    void Awake()
    {
        _objs = new List<object>();
        _animations = GetComponentsInChildren<Animation>();
        _fxMasks = GetComponentsInChildren<SelbeRix.FXSpriteMaskFade>();
        _particles = GetComponentsInChildren<ParticleSystem>();
    }

    public void PlayAnim(string anim, System.Action callback = null)
    {
        switch (anim)
        {
            case "appear":
                PlayAppearAnim(callback);
                break;
            case "stop":
                PlayStopAnim();
                break;
        }
    }

    public void PlayAppearAnim(System.Action callback = null)
    {
        foreach (var fxMask in _fxMasks)
        {
            StartAnim(fxMask);
            // Copied to a local so each lambda removes its own mask.
            var fx = fxMask;
            fxMask.BeginAnimation(()=> {
                EndAnim(fx);
            });
        }

        foreach (var anim in _animations)
        {
            StartAnim(anim);
            anim.Play(anim.transform.name + "_appear");
            StartCoroutine(WaitAnimationEnd(anim, anim.transform.name + "_appear"));
        }

        foreach (var particle in _particles)
        {
            particle.gameObject.SetActive(true);
        }

        // With no masks or Animations the list is already empty, so the callback fires on the next
        // Update.
        if (callback != null)
        {
            _waitCallback = true;
            _callback = callback;
        }
    }

    public void PlayStopAnim()
    {
        foreach (var fxMask in _fxMasks)
        {
            fxMask.SetEndState();
        }

        foreach (var anim in _animations)
        {
            anim.Play(anim.transform.name + "_stop");
        }

        foreach (var particle in _particles)
        {
            particle.gameObject.SetActive(false);
        }
    }

    private void StartAnim(object obj)
    {
        _objs.Add(obj);
    }

    private void EndAnim(object obj)
    {
        _objs.Remove(obj);
    }

    /// <summary>
    /// Waits for the clip to be reported as playing, then for it to stop, so a clip that has not
    /// started yet is not taken as finished.
    /// </summary>
    private IEnumerator WaitAnimationEnd(Animation animation, string name)
    {
        while (!animation.IsPlaying(name))
        {
            yield return null;
        }

        while (animation.IsPlaying(name))
        {
            yield return null;
        }

        EndAnim(animation);
    }

    void Start()
    {

    }

    private bool _waitCallback;
    private System.Action _callback;

    void Update()
    {
        // The flag is cleared after the call, so the callback runs only once per appear run.
        if (_waitCallback && _objs.Count == 0)
        {
            _callback();
            _waitCallback = false;
        }
    }
}
