/*
 * Global loading screen that can play a named Animation clip when it opens, taking the clip name
 * from the first OnShow argument. With no argument, or a null or empty name, the open step ends at
 * once. Its PlayAnimation helpers let other code run any clip on the same Animation component,
 * optionally with a callback after it ends.
 */
using UnityEngine;
using System.Collections;
using SelbeRix.Common;

namespace SelbeRix
{
/// <summary>
/// 全局加载界面
/// </summary>
public class UILoading :  UIBase
{
    public static ILoadingProgress LoadingProgress = null;
    private Animation _animation = null;
    private string _openAnim = null;
    public override void OnInit()
    {
        _animation = transform.GetComponent<Animation>();
    }
    public override void OnShow(params object[] param)
    {
        _openAnim = null;
        // A first argument that is not a string becomes null through "as", which also skips the
        // open animation.
        if (param.Length > 0)
        {
            _openAnim = param[0] as string;
        }
    }
    public override IEnumerator PlayOpenAnim()
    {
        if (string.IsNullOrEmpty(_openAnim))
        {
            yield break;
        }
        yield return YieldPlayAnimation(_animation, _openAnim);
    }
    public override IEnumerator PlayCloseAnim()
    {
        yield return null ;
    }
    public override void OnClose()
    {
	}

    /// <summary>
    /// The callback runs only after the clip has finished.
    /// </summary>
    public IEnumerator PlayAnimationAsync(string animName,System.Action callback = null)
    {  
        yield return YieldPlayAnimation(_animation, animName);
        if (callback!=null)
        {
            callback();
        }
    }
    /// <summary>
    /// Plays the clip without waiting for it and with no callback.
    /// </summary>
    public void PlayAnimation(string animName)
    {
        PlayAnimation(_animation, animName);
    }
    public void PlayAnimation(string animName,System.Action callback)
    {
        // Runs as a coroutine on this component, so Unity stops it if this GameObject is
        // deactivated.
        StartCoroutine(PlayAnimationAsync(animName,callback));
    }
    public override void OnShowAnimFinished()
    {
	}
}
}
