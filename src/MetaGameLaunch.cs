/*
 * A Unity component whose Start coroutine loads the map, reads the launch type from the scene load
 * context, and picks the starting characters and camera focus point from a config row. It then
 * creates the greeting character and suspends on a LoginYield until the enter-game event sets its
 * flag. After that, HandleEnterGame moves the camera, places every listed character at its nav
 * point and may play a greeting. The handler is registered in Start and removed in OnDestroy.
 */
using UnityEngine;
using SelbeRix;
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;

public class MetaGameLaunch : MonoBehaviour
{
	private LoginYield _yield;
	
	/// <summary>
	/// Unity polls keepWaiting each frame, so the coroutine stays suspended until enter becomes
	/// true.
	/// </summary>
	public class LoginYield : CustomYieldInstruction
	{
		public bool enter;
		public override bool keepWaiting
		{
			get { return !enter; }
		}
	}
	
	private List<PBInitCharacter> _characters;
	private PBInitCharacter _loginCharacter;
	private int _cameraFocusNavId;
	private int _cameraFocusCharIdx;
	private CharacterBase _greetingChar;
	private bool _needGreet;
	private CharacterManager.EInitType _launchType;
	
	public IEnumerator Start()
	{
		// Created before the handler is registered, so HandleEnter never finds _yield null.
		_yield = new LoginYield();
		ClientEventManager.instance.RegisterEvent(NetManagertoLua.GameEventID.E_Map_EnterGame, HandleEnter);
		yield return MapManager.instance.LoadMap();
		DebugWrapper.GetInstance().Log("MetaGameLaunch LoadMap end!");

#region 初始化角色相关表现
		_launchType = SceneLoadContext.Current.Get("launch_type", CharacterManager.EInitType.Login);
		PBInitCharacterConfig loginConfig = GameConfigManager.instance.GetISheetById<PBInitCharacterConfig>(990000001);
		// For launch types other than Login and Back, no character is chosen and the later
		// character steps are skipped.
		switch (_launchType)
		{
			case CharacterManager.EInitType.Login:
			    _characters = loginConfig.login_init_config.characters;
			    _cameraFocusNavId = loginConfig.login_init_config.camera_focus_id;
			    _loginCharacter = CharacterManager.instance.GetLoginCharacter(_characters);
			    //相机镜头对准角色
			    if (_loginCharacter != null)
			    {
				    // The int overload of Random.Range excludes its maximum, so with 3 characters
				    // the index is 0, 1 or 2.
				    _cameraFocusCharIdx = Random.Range(0, _loginCharacter.characterId.Count);
			    }
			    break;
			case CharacterManager.EInitType.Back:
				var item = CharacterManager.instance.GetBackInitConfig(loginConfig.back_init_config);
			    if (item != null)
			    {
				    _characters = item.characters;
				    _loginCharacter = CharacterManager.instance.GetLoginCharacter(item.characters);
				    if (_loginCharacter != null)
				    {
					    _cameraFocusCharIdx = Random.Range(0, _loginCharacter.characterId.Count);
					    // In Back mode the camera focus point comes from the chosen character's
					    // own point; in Login mode it comes from the config.
					    _cameraFocusNavId = _loginCharacter.characterPointId[_cameraFocusCharIdx];
				    }
			    }
				break;
		}

		//播放摄像机动画
		CameraController.instance.enabled = true;
		if (_loginCharacter != null)
		{
			if (_launchType == CharacterManager.EInitType.Back)
			{
				var navPoint1 = NavigationPointManager.GetInstance().GetNavPoint(_cameraFocusNavId);
				if (navPoint1 != null)
				{
					CameraController.instance.SetPosition(navPoint1.position);	
				}	
			}
			//小樱入场特效
			var charId = _loginCharacter.characterId[_cameraFocusCharIdx];
			// Created now so it exists before entry; it is activated and positioned in
			// HandleEnterGame.
			_greetingChar = CharacterManager.instance.InitCharacter(charId);
		}
		
		// Wait for login enter.
		yield return _yield;
		
		HandleEnterGame();
#endregion
	}
	
	private void OnDestroy()
	{
		// Removes the handler so the event no longer reaches this destroyed component.
		ClientEventManager.instance.UnRegisterEvent(NetManagertoLua.GameEventID.E_Map_EnterGame, HandleEnter, true);
	}

	void HandleEnter(ClientEvent evt)
	{
		_yield.enter = true;
	}
	
	private void HandleEnterGame()
	{
		if (_launchType == CharacterManager.EInitType.Login)
		{
			var navPoint = NavigationPointManager.GetInstance().GetNavPoint(_cameraFocusNavId);
			if (navPoint != null)
			{
				CameraController.instance.MoveToPos(navPoint.position, true,null, true, 1f);	
			}
		}

		// 自动镜头缩放
		CameraController.instance.AutoScale(3f, 0.45f);
		
		// 按route_info进行create角色
		if (_loginCharacter != null)
		{
			// ran is 0 to 100, so a greet_rate of 30 makes 30 of the 101 values greet.
			int ran = Random.Range(0, 101);
			_needGreet = ran < _loginCharacter.greet_rate;
			for (int i = 0; i < _loginCharacter.characterId.Count; i++)
			{
				// The focused character was already created in Start and is reused; every other
				// index is created here.
				if (_cameraFocusCharIdx == i)
				{
					// 初始化镜头对准的角色
					if (_greetingChar != null)
					{
						var navPoint = NavigationPointManager.GetInstance().GetNavPoint(_cameraFocusNavId);
						_greetingChar.gameObject.SetActive(true);
						if (navPoint != null)
						{
							_greetingChar.SetPosition(navPoint.position);
						}
						_greetingChar.TurnToScreen(true);
						if (_needGreet)
						{
							CharacterManager.instance.CurrentBubbleCharacter = _greetingChar;
							switch (_launchType)
							{
								case CharacterManager.EInitType.Login:
									_greetingChar.Greet(CharActionManager.GetDialogueType.Login);
									break;
								case CharacterManager.EInitType.Back:
									_greetingChar.Greet(CharActionManager.GetDialogueType.Back);
									break;
							}
						}
					}
				}
				else
				{
					// characterPointId is indexed in parallel with characterId and needs at least
					// as many entries.
					var navPoint = NavigationPointManager.GetInstance().GetNavPoint(_loginCharacter.characterPointId[i]);
					var charId = _loginCharacter.characterId[i];
					var character = CharacterManager.instance.InitCharacter(charId);
					if (character != null)
					{
						character.gameObject.SetActive(true);
						if (navPoint != null)
						{
							character.SetPosition(navPoint.position);
						}
						character.TurnToScreen(true);
						character.PlayAnim("Hello", null);
					}
				}
			}
		}
		// 切图加载时根据玩家当前缘分加载角色
		CharacterManager.instance.LoadCharacters();
	}
}
