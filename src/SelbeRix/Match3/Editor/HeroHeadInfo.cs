/*
 * Holds the UI parts of one hero head slot and fills them with sprites. The constructor only
 * stores the given references. The setters look up sprites from the chip resource manager, and
 * chip and skill both use the chip menu icon lookup by id.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
	public class HeroHeadInfo
	{
		public GameObject parentOBJ;
		public Image head;
		public Image chip;
		public Image skill;
		public Text chip_num;
		public Text skill_num;

		public Toggle best;

		public HeroHeadInfo(GameObject Parent, Image phead, Image pchip, Image pskill, Text pchipnum, Text pskillnum, Toggle pbest)
		{
			parentOBJ = Parent;
			head = phead;
			chip = pchip;
			skill = pskill;
			chip_num = pchipnum;
			skill_num = pskillnum;
			best = pbest;
		}

		public void SetHead(PBHero Hero)
		{
			head.sprite = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorHeroIcon(Hero);
		}

		public void SetChip(uint id)
		{
			chip.sprite = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorChipMenuIcon(id);
		}

		public void SetSkill(uint id)
		{
			skill.sprite = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorChipMenuIcon(id);
		}
	}

}
