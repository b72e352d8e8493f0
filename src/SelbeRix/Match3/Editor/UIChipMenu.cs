/*
 * Represents one chip entry in the editor's chip menu, showing the chip's icon and turning
 * selection into brush changes. ChipTool is not serialized, so it must be assigned in code before
 * Start for the icon lookup to run; if no icon is found, the Image keeps its existing sprite.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System;
namespace SelbeRix.Match3.Editor
{
	public class UIChipMenu : MonoBehaviour
	{
		[NonSerialized]
		public PBChip ChipTool;

		private Image image;

		protected void Start()
		{
			image = this.GetComponent<Image>();
			if(ChipTool != null)
			{
				Sprite sprite = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorChipMenuIcon(ChipTool.chip_id);
				if(sprite != null)
				{
                         image.sprite = sprite;
				}
			}
		}

        /// <summary>
        /// Selecting always switches the brush to this chip; a right click also opens the chip's
        /// menu UI when EditorChipResourceMgr provides one.
        /// </summary>
        public virtual void OnSelect(eEditorSimulateMouseButton evt, EditorChipMenuPanel menu, MonoBehaviour from)
        {
            EditorBrush.Selected(ChipTool.chip_type, ChipTool, image);

            if (evt == eEditorSimulateMouseButton.Right)
            {
                string menuUI = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorMenuUI(ChipTool.chip_id);
                if (string.IsNullOrEmpty(menuUI))
                {
                    return;
                }
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI(menuUI);
            }
        }

        /// <summary>
        /// Right click only opens the chip's menu UI; the brush stays unchanged.
        /// </summary>
        public virtual void OnSelectMouseClick(eEditorSimulateMouseButton evt, EditorChipMenuPanel menu, MonoBehaviour from)
        {
            if (evt == eEditorSimulateMouseButton.Right)
            {
                string menuUI = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorMenuUI(ChipTool.chip_id);
                if (string.IsNullOrEmpty(menuUI))
                {
                    return;
                }
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI(menuUI);
            }
        }


        /// <summary>
        /// 取消当前笔刷
        /// </summary>
        public virtual void OnUnSelect(EditorChipMenuPanel menu, MonoBehaviour from)
		{
			// The object casts force a reference comparison, so only this exact chip instance
			// clears the brush; m_grivitytClick is reset in either case.
			if(EditorBrush.Current != null && EditorBrush.Current.BrushType == ChipTool.chip_type && (object)EditorBrush.Current.Chip_Tool == (object)ChipTool)
			{
				EditorBrush.ClearSelect();
			}
            EditorChipMenuPanel.m_grivitytClick = 0;
		}
	}
}
