/*
 * One row of the chance settings list, showing a chip's icon, its raw chance in an input field and
 * its percent in a label, both read from the chance setting manager. Initialize must run first
 * because it stores the chip and subscribes to the change event, which OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
	public class EditorChanceSettingItemPanel : MonoBehaviour
	{
		public Image ChipImage;
		public InputField ChanceInputField;
		public Text ChanceLabel;
		PBChipInfo _editorBirthPoint;


		public void Initialize(PBChipInfo t_chip)
		{
			ChipImage.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(t_chip.chip_id);
			_editorBirthPoint = t_chip;
			SingletonBase<EditorChanceSettingManager>.GetInstance().OnChanceChange += OnChanceChange;
			uint Tchance = SingletonBase<EditorChanceSettingManager>.GetInstance().GetChance(_editorBirthPoint.chip_id);
			ChanceInputField.text = Tchance.ToString();
			float TChancePercent = SingletonBase<EditorChanceSettingManager>.GetInstance().GetChancePercent(_editorBirthPoint.chip_id);
			// The percent is shown with two decimals after multiplying by 100; e.g. 0.125 is shown
			// as "12.50%".
			ChanceLabel.text = string.Format("{0}%", (TChancePercent * 100.0f).ToString("0.00"));
		}

		void OnDestroy()
		{
			SingletonBase<EditorChanceSettingManager>.GetInstance().OnChanceChange -= OnChanceChange;
		}

		public void OnClickMinus()
		{
			string Tstr = ChanceInputField.text;
			int Tdst = 0;
			// Text that doesn't parse, such as an empty field, is left unchanged; minus stops at
			// 0.
			if (int.TryParse(Tstr, out Tdst))
			{
				Tdst--;
				if (Tdst < 0)
				{
					Tdst = 0;
				}
				ChanceInputField.text = Tdst.ToString();
			}
		}

		public void OnClickAdd()
		{
			string Tstr = ChanceInputField.text;
			int Tdst = 0;
			if (int.TryParse(Tstr, out Tdst))
			{
				Tdst++;
				ChanceInputField.text = Tdst.ToString();
			}
		}

		public void OnInputFieldTextChange()
		{
			string Tstr = ChanceInputField.text;
			uint Tdst = 0;
			// Only text that parses as an unsigned number is stored; "-3" fails and is ignored,
			// and "007" is written back as "7".
			if (uint.TryParse(Tstr, out Tdst))
			{
				if (Tdst < 0)
				{
					Tdst = 0;
				}
				ChanceInputField.text = Tdst.ToString();
				SingletonBase<EditorChanceSettingManager>.GetInstance().SetChance(_editorBirthPoint.chip_id, Tdst);
			}
		}

		void OnChanceChange(uint id, uint chance)
		{
			// The id and chance arguments go unused; this row rereads its own percent whichever
			// chip raised the event.
			float TChancePercent = SingletonBase<EditorChanceSettingManager>.GetInstance().GetChancePercent(_editorBirthPoint.chip_id);
			ChanceLabel.text = string.Format("{0}%", (TChancePercent * 100.0f).ToString("0.00"));
		}
	}
}
