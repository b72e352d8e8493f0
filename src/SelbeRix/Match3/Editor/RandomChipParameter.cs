/*
 * One row of the random-chip panel, showing the chips of the birth pattern at pattern_index as
 * icons, each with a weight label. Clicks are passed to EditorRandomChipManager: a right-click on
 * a chip asks it to remove that chip, and the delete button asks it to delete the whole pattern.
 * The row drops a chip icon when the manager's OnRemoveChip event names this row's index.
 * RandomChipSetPanel adds this component, sets m_del_btn, calls SetIndx, sets text_font, calls
 * Init, and then calls SetChip for each stored chip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SelbeRix.Config;
using SelbeRix.Common;
namespace SelbeRix.Match3.Editor
{

    public class RandomChipParameter : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before Init is called, because Init hooks this button to
        /// DeleteParameter.
        /// </summary>
        [NonSerialized]
        public Button m_del_btn;
        [NonSerialized]
        public int pattern_index;

        [NonSerialized]
        public Font text_font;

        Transform root;
        RectTransform m_RTrans;
        Button random_btn;
        uint _currentrightClik_id;

        Text _groupIndx;

        /// <summary>
        /// Maps chip id to its icon object under pattern_chips. Add throws if the same id is set
        /// twice on one row.
        /// </summary>
        public Dictionary<uint, GameObject> chips = new Dictionary<uint, GameObject>();

        public bool canbeset;
        /// <summary>
        /// Start runs after the creating panel's calls from the same frame, so SetChip can run
        /// before it; that is why SetChip looks up root itself while root is still null.
        /// </summary>
        void Start()
        {
            m_RTrans = transform.Find("pattern_chips").GetComponent<RectTransform>();
            root = transform.Find("pattern_chips");
			SingletonBase<EditorRandomChipManager>.GetInstance().OnRemoveChip += OnRemoveChip;
            _groupIndx = transform.Find("select_toggle/Background/Label").GetComponent<Text>();
        }
        void OnDestroy()
        {
            SingletonBase<EditorRandomChipManager>.GetInstance().OnRemoveChip -= OnRemoveChip;
        }
        public void Init()
        {
            m_del_btn.onClick.AddListener(DeleteParameter);
        }

        void DeleteParameter()
        {
            SingletonBase<EditorRandomChipManager>.GetInstance().DeleteRandomChip(pattern_index);
        }


        /// <summary>
        /// Creates an Image named by the chip id under pattern_chips, gives it a Text child
        /// stretched to fill it, and attaches a click trigger. The id is copied into t_chip_id so
        /// that the click lambda captures it.
        /// </summary>
        public void SetChip(uint chip_id, int wight = 1)
        {
            GameObject t_obj = new GameObject(chip_id.ToString(), typeof(Image));
            t_obj.GetComponent<Image>().sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(chip_id);

            if (root == null)
            {
                root = transform.Find("pattern_chips");
            }

            t_obj.transform.SetParent(root);
            t_obj.transform.localScale = Vector3.one;

            Text t_txt = new GameObject("weight",typeof(Text)).GetComponent<Text>();
            t_txt.rectTransform.SetParent(t_obj.transform);
            t_txt.font = text_font;
            t_txt.fontSize = 20;
            t_txt.alignment = TextAnchor.LowerRight;
            t_txt.transform.position = Vector3.zero;
            t_txt.rectTransform.anchorMin = Vector2.zero;
            t_txt.rectTransform.anchorMax = Vector2.one;
            t_txt.rectTransform.localScale = Vector3.one;
            t_txt.rectTransform.sizeDelta = Vector2.zero;
            t_txt.gameObject.SetActive(true);
            t_txt.raycastTarget = false;

            uint t_chip_id = chip_id;

            EventTrigger trigger = t_obj.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry mouseClickEntry = new EventTrigger.Entry();
			mouseClickEntry.eventID = EventTriggerType.PointerClick;
			mouseClickEntry.callback = new EventTrigger.TriggerEvent();
			mouseClickEntry.callback.AddListener((evt)=> {
				PointerEventData mouseEvtData = evt as PointerEventData;
				// The pointer button is cast straight to eEditorSimulateMouseButton, so the values
				// of the two enums must line up.
				HandleMouse((eEditorSimulateMouseButton)mouseEvtData.button, t_chip_id);
			});
			trigger.triggers.Add(mouseClickEntry);

            chips.Add(t_chip_id, t_obj);
        }

        /// <summary>
        /// Starts a new UpdateLayout coroutine on every frame. Each one forces a layout rebuild of
        /// pattern_chips, then keeps rebuilding at the end of each frame while its width is zero.
        /// </summary>
        void LateUpdate()
        {
            StartCoroutine("UpdateLayout");
        }
        IEnumerator UpdateLayout()
        {
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_RTrans);
			yield return new WaitForEndOfFrame();
			Vector3 vecScale = m_RTrans.localScale;
			float width = m_RTrans.rect.width;
			float height = m_RTrans.rect.height;
			while (m_RTrans.rect.width == 0)
			{
				DebugWrapper.GetInstance().Log(m_RTrans.rect.width);
				LayoutRebuilder.ForceRebuildLayoutImmediate(m_RTrans);
				yield return new WaitForEndOfFrame();
			}

            yield break;
        }


        void HandleMouse(eEditorSimulateMouseButton button, uint chip_id)
        { 
            if (button == eEditorSimulateMouseButton.Right)
            {        
				SingletonBase<EditorRandomChipManager>.GetInstance().RemoveRandomChip(pattern_index, chip_id);
            }

        }

        /// <summary>
        /// Turning raycastTarget off on unselected rows stops their chip icons from receiving the
        /// right-clicks that remove chips.
        /// </summary>
        public void Selected(bool is_seleced)
        { 
            foreach(var cur_c in chips)
            {
                cur_c.Value.GetComponent<Image>().raycastTarget = is_seleced;
            }
        }
        /// <summary>
        /// Every row hears the manager's event, so the index check limits removal to this pattern.
        /// The icon is hidden at once and destroyed one second later.
        /// </summary>
        public void OnRemoveChip(int index, uint chip_id)
        {
            if (index != pattern_index)
                return;

            GameObject temp = null;
            if (chips.ContainsKey(chip_id))
            {
                temp = chips[chip_id];
                chips.Remove(chip_id);
            }

            if (temp != null)
            {
                temp.SetActive(false);
                DestroyObject(temp, 1.0f);

            }
        }


        /// <summary>
        /// SetIndx is called again with new indices after a pattern is deleted, so the label always
        /// shows the current position. For example, the third row reads RC_2.
        /// </summary>
        public void SetIndx(int P_index)
        { 
            pattern_index = P_index;
            string t_group_index = string.Format("{0}{1}" , "RC_", pattern_index);

            StartCoroutine(SetIndexText(t_group_index));
        }

        /// <summary>
        /// Waits frame by frame until Start has found the label, because SetIndx runs before Start.
        /// </summary>
        IEnumerator SetIndexText(string group_index)
        { 
            while(_groupIndx == null)
                yield return 0;
            _groupIndx.text = group_index;
        }
    }
}
