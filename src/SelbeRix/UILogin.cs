/*
 * Login screen whose only behavior is its enter button: a click plays a click sound and starts
 * GameManager's Login coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using SelbeRix.Common;
using LuaFramework;

namespace SelbeRix
{
public class UILogin : UIBase
{
    Button _loginBtn = null;
	public override void OnInit()
    {
        // Needs a child named Enter_btn that has a Button component.
        _loginBtn = transform.Find("Enter_btn").GetComponent<Button>();
        _loginBtn.onClick.AddListener(OnClickLoginBtn);

	}

	public override void OnShow(params object[] param)
    {

	}

    public override void OnClose()
    {
	}

	public override void OnShowAnimFinished()
	{
	}
    
	public override void OnUpdate(float deltaTime)
	{
	}

    private void OnClickLoginBtn()
    {
        Util.PlayEffSound("button_click");
        // The coroutine runs on GameManager, so it keeps going if this screen is closed or
        // deactivated.
        MonoBehaviourSingleton<GameManager>.instance.StartCoroutine(MonoBehaviourSingleton<GameManager>.instance.Login());
    }
    public override IEnumerator PlayCloseAnim()
    {
        yield return null;
    }

    public override IEnumerator PlayOpenAnim()
    {
        yield return null;
    }
}


}
