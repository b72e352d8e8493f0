/*
 * Lets the level editor choose background images for the current level with two scroll lists.
 * Every background in the editor's chip definition appears in the "all" list, and the level's
 * chosen names appear in the "selected" list. Clicking an "all" entry hides it, puts a copy in the
 * selected list and adds the name to level_background. Clicking a selected entry deletes it, shows
 * the matching "all" entry again and removes the name. The two lists are matched by GameObject
 * name, which is set to the background name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using SelbeRix.Common;

namespace SelbeRix.Match3.Editor
{
	public class EditorBackgroundsPanel : UIBase
	{
		[SerializeField]
		ScrollRect scrollRectAll;
		[SerializeField]
		ScrollRect scrollRectSelected;
		[SerializeField]
		GameObject goTemplate;
		[SerializeField]
		Button btnClose;
		[SerializeField]
		Button btnConfirm;

		void Start()
		{
			btnClose.onClick.AddListener(() => OnClick(1));
			btnConfirm.onClick.AddListener(() => OnClick(2));

			var Tlevel_bg = EditorChipResourceMgr.GetInstance().m_chip_editordefin.backgrounds;
			var Tlevel = EditorLevelDataMgr.GetInstance().CurrentLevel.level_background;
			foreach (var i in Tlevel_bg)
			{
				var t_sprite = Resources.Load<Sprite>(string.Format("BgIcons/{0}", i.name));
				var t_go = GameObject.Instantiate<GameObject>(goTemplate, scrollRectAll.content);
				
				// Backgrounds the level already uses start hidden here, because they appear in the
				// selected list instead.
				t_go.SetActive(!Tlevel.Contains(i.name));
				t_go.name = i.name;
				t_go.GetComponent<Image>().sprite = t_sprite;
				t_go.GetComponent<Button>().onClick.AddListener(() => OnItemSelect(t_go, t_go.name));
			}
			
			foreach (var i in Tlevel)
			{
				var t_sprite = Resources.Load<Sprite>(string.Format("BgIcons/{0}", i));
				var t_go = GameObject.Instantiate<GameObject>(goTemplate, scrollRectSelected.content);
				t_go.SetActive(true);

				t_go.name = i;
				t_go.GetComponent<Image>().sprite = t_sprite;
				t_go.GetComponent<Button>().onClick.AddListener(() => OnItemSelected(t_go, t_go.name));
			}
			// Each copy sets its own active state above, so hiding the template here only keeps
			// the template itself out of view.
			goTemplate.SetActive(false);
		}

		void OnClick(int idx)
		{
			if (1 == idx)
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIBackgroundPanel", false, false);
			else if (2 == idx)
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIBackgroundPanel", false, false);
		}

		void OnItemSelect(GameObject go, string name)
		{
			// The copy takes the clicked entry's active state, which is active because it was just
			// clicked, before the original is hidden.
			var t_go = GameObject.Instantiate<GameObject>(go, scrollRectSelected.content);
			t_go.GetComponent<Button>().onClick.RemoveAllListeners();
			t_go.GetComponent<Button>().onClick.AddListener(() => OnItemSelected(t_go, name));
			go.SetActive(false);

			EditorLevelDataMgr.GetInstance().CurrentLevel.level_background.Add(name);
		}

		void OnItemSelected(GameObject go, string name)
		{
			scrollRectAll.content.Find(name).gameObject.SetActive(true);
			Destroy(go);
			EditorLevelDataMgr.GetInstance().CurrentLevel.level_background.Remove(name);
		}
	}
}
