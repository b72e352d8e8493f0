/*
 * Boot script that initialises the game manager on Awake. It then either opens the loading UI and
 * loads the first game scene, or sets editor mode and jumps straight to the named scene.
 */
using GameClient;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix
{
    public class LauncherGame : MonoBehaviour
    {
        public string m_Scene_name = string.Empty;
        private void Awake()
        {
            StartCoroutine(Launch());
        }

        public IEnumerator Launch()
        {
            // Runs before either branch, so both modes start with the manager initialised.
            GameManager.instance.Initialize();

            //判断启动场景直接是编辑场景或游戏场景
			//加载资源，跳转到游戏场景
			if (string.IsNullOrEmpty(m_Scene_name))
			{
				SingletonBase<Match3.Match3PlayData>.GetInstance().GameState = Match3.Match3PlayData.PlayState.E_Game;
				
				// The first scene is not requested until the OpenUI enumerator has finished.
				yield return UIManager.GetInstance().OpenUI("MetaGameLoading", new object[0]);
				var loader = GameManager.instance.LoadFirstScene();
				yield return loader;
			}
			else
			{
                //编辑场景，直接加载
				SingletonBase<Match3.Match3PlayData>.GetInstance().GameState = Match3.Match3PlayData.PlayState.E_Editor;
				
				// This call is not awaited, so the coroutine ends at once.
				UnityEngine.SceneManagement.SceneManager.LoadScene(m_Scene_name);
			}
        }
    }
}
