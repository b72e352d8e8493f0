/*
 * Dialog that edits one chip's birth settings (link number, weight and optional grade) for the
 * chip id and type held by the current brush. On Start it reads the existing values from the
 * current level's pattern groups into the inputs. Enter writes them back, either into the matching
 * chip entry or as a new group, and then hides the dialog. When a TextPercent label exists, it
 * shows the chance that the typed weight gives against the level's birth-point chips.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3.Editor
{
	public class EditorSetPanel : UIBase
	{
		private Button _closeBtn;
		private Button _enterBtn;
		private InputField _numberInput;
		private InputField _weightInput;
		private InputField _gradeInput;
		private Text _percentText;
		private Image _icon;

		private int _number = 0;
		private int _weight = 0;
		private int _grade = 0;
		void Start()
		{
			_closeBtn = transform.Find("Background/close").GetComponent<Button>();
			_enterBtn = transform.Find("Background/enter").GetComponent<Button>();
			_numberInput = transform.Find("Background/number").GetComponent<InputField>();
			_weightInput = transform.Find("Background/weight").GetComponent<InputField>();
			_icon = transform.Find("Background/icon").GetComponent<Image>();

			// The grade input and the percent text are optional; if a child is missing, its field
			// stays null and later code checks for that.
			var tempTrans = transform.Find("Background/grade");
			if (tempTrans != null)
			{
				_gradeInput = tempTrans.GetComponent<InputField>();
			}

			var tempTextTrans = transform.Find("TextPercent");
			if (tempTextTrans != null)
			{
				_percentText = tempTextTrans.GetComponent<Text>();
				// The percent is recalculated on every edit of the weight field.
				_weightInput.onValueChanged.AddListener((value) =>
				{
					_percentText.text = string.Format("{0:0.00%}", GetChancePercent());
				});
			}

			_enterBtn.onClick.AddListener(OnEnterClick);
			_closeBtn.onClick.AddListener(OnCloseClick);

			InitCurLevelSet();

			_icon.sprite = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorChipMenuIcon(EditorBrush.Current.Chip_Tool.chip_id);
		}


		void Update()
		{

		}

		void OnEnterClick()
		{
			// Convert.ToInt32 throws FormatException on text that isn't a number, such as an empty
			// field.
			_number = Convert.ToInt32(_numberInput.text);
			_weight = Convert.ToInt32(_weightInput.text);
			if (_gradeInput != null)
			{
				_grade = Convert.ToInt32(_gradeInput.text);
			}

			var birth_group = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.pattern_group;
			// The first chip with the brush's chip id, in a group of the brush's chip type, is
			// updated in place. Link is stored on the pattern, so it applies to every chip in that
			// pattern.
			foreach (var group in birth_group)
			{
				if (group.birth_type != EditorBrush.Current.Chip_Tool.chip_type)
					continue;

				foreach (PBBirthPattern point in group.birth_pattern)
				{
					foreach (var chip_info in point.chips)
					{
						if (chip_info.chip_id == EditorBrush.Current.Chip_Tool.chip_id)
						{
							chip_info.weight = (uint)_weight;
							chip_info.grade = (uint)_grade;
							point.link = _number;
							MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI(name, false, false);
							return;
						}
					}
				}
			}
			
			// With no match, a new group of the brush type is added, holding one pattern with one
			// chip.
			PBBirthPatternGroup patternGroup = new PBBirthPatternGroup();
			PBBirthPattern birthPattern = new PBBirthPattern();
			PBChipInfo chipInfo = new PBChipInfo();
			chipInfo.chip_id = EditorBrush.Current.Chip_Tool.chip_id;
			chipInfo.weight = (uint)_weight;
			chipInfo.grade = (uint)_grade;
			birthPattern.link = _number;
			birthPattern.chips.Add(chipInfo);
			patternGroup.birth_type = EditorBrush.Current.Chip_Tool.chip_type;
			patternGroup.birth_pattern.Add(birthPattern);
			SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.pattern_group.Add(patternGroup);

			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI(name, false, false);
		}

		void OnCloseClick()
		{
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI(name, false, false);
		}

		void InitCurLevelSet()
		{
			var birth_group = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.pattern_group;
			foreach (var group in birth_group)
			{
				if (group.birth_type == EditorBrush.Current.Chip_Tool.chip_type)
				{
					foreach (PBBirthPattern point in group.birth_pattern)
					{
						foreach (var chip_info in point.chips)
						{
							// There is no break, so if the chip id occurs several times the last
							// match supplies the values, while OnEnterClick updates the first one.
							if (chip_info.chip_id == EditorBrush.Current.Chip_Tool.chip_id)
							{
								_weight = (int)chip_info.weight;
								_number = point.link;
								_grade = (int)chip_info.grade;
							}
						}
					}
				}
			}

			// Defaults of 0 are shown when nothing matched.
			_numberInput.text = _number.ToString();
			_weightInput.text = _weight.ToString();
			if (_gradeInput != null)
			{
				_gradeInput.text = _grade.ToString();
			}
			if (_percentText != null)
			{
				_percentText.text = string.Format("{0:0.00%}", GetChancePercent());
			}
		}

		/// <summary>
		/// The chance is the typed weight over itself plus every chip weight in level_bp: a weight
		/// of 20 with level chips of 30 and 50 gives 20/100, shown as 20.00%.
		/// </summary>
		private float GetChancePercent()
		{
			uint cur_weight = Convert.ToUInt32(_weightInput.text);
			uint total_weight = cur_weight;
			var chip_info = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_bp.chips;
			foreach (var chip in chip_info)
			{
				total_weight += chip.weight;
			}

			return ((float)cur_weight * 1.0f) / ((float)total_weight * 1.0f);
		}
	}
}
