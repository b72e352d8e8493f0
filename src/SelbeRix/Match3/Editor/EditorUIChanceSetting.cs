/*
 * Lists birth-point chance entries in a scrolling layout, reusing item objects from a pool built
 * from a Resources prefab. On the first Start it creates the pool and fills the list. Which data
 * the manager loads depends on the current brush: weights for the selected birth point under
 * CT_BirthPointWeight, defaults otherwise. OnClose returns the items to the pool, and destroying
 * the panel clears the manager's loaded data.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
	/// <summary>
	/// 编辑器权重设置界面
	/// </summary>
	public class EditorUIChanceSetting : UIBase
	{
		/// <summary>
		/// 这是上下滑动的列表内容
		/// </summary>
		public VerticalLayoutGroup ContentLayoutGroup;
		private EditorGameObjectPool _pool = null;
		/// <summary>
		/// Guards the one-time pool creation; it is reset on destroy.
		/// </summary>
		private bool is_first = false;
		void Awake()
		{
		}

		void Start()
		{
			if (!is_first)
			{
				this.OnFirstTimeLoad();
				is_first = true;
			}
		}

		void OnDestroy()
		{
			is_first = false;
			SingletonBase<EditorChanceSettingManager>.GetInstance().Clear();
		}

		public void OnFirstTimeLoad()
		{
			var prefab = Resources.Load("Extension/UIChanceSettingItem") as GameObject;
			_pool = new EditorGameObjectPool(prefab);
			this.OnShow();
		}

		public void OnShow()
		{
			if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointWeight)
			{
				SingletonBase<EditorChanceSettingManager>.GetInstance().LoadWeight(SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index);
			}
			else
			{
				SingletonBase<EditorChanceSettingManager>.GetInstance().LoadDefault();
			}

			var birthPoint = SingletonBase<EditorChanceSettingManager>.GetInstance().EditorBirthPoint;
			if (birthPoint != null)
			{
				for (int i = 0; i < birthPoint.Count; i++)
				{
					// One item is added per birth-point entry and parented to the layout so it is
					// arranged in the scroll list; its scale is reset after reparenting.
					var obj = _pool.Pop();
					obj.transform.SetParent(ContentLayoutGroup.transform);
					obj.transform.localScale = Vector3.one;
					EditorChanceSettingItemPanel panel = obj.GetComponent<EditorChanceSettingItemPanel>();
					panel.Initialize(birthPoint[i]);
					obj.SetActive(true);
				}
			}
		}

		public void OnClose()
		{
			// Every child of the layout goes back to the pool for the next OnShow.
			ContentLayoutGroup.transform.ForeachChild((child) =>
			{
				_pool.Push(child.gameObject);
			});
		}

		public void OnClickClose()
		{
			// In birth-point weight mode, closing also pushes the E_Editor_EndWeightSetting event
			// and passes different HideUI arguments.
			if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointWeight)
			{
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIChanceSetting", false, true);
				MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_EndWeightSetting, true, 0);
			}
			else
			{
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIChanceSetting");
			}
		}
	}
}
