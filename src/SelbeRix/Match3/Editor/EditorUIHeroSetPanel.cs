/*
 * Edits the hero list of the level open in EditorLevelDataMgr, working on the level's own
 * level_heros list so every change lands in the level data at once. Start finds the widgets, then
 * InitEditorDate builds three picker rows (heroes, first chips, final chips) from m_hero_define
 * and one head button per stored hero through CreatHero. Three lists stay index-aligned:
 * m_heroData[i], _headInfos[i] and _heroBtns[i] describe the same hero, and m_selectIndex points
 * into all of them. Choosing a head runs LevelSelectChange, which loads that hero into the pickers
 * and number fields. The picker and field handlers then write back to the selected hero and
 * refresh its head.
 */
using SelbeRix.Config;
using SelbeRix.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorUIHeroSetPanel : UIBase
    {
        private Button _enterBtn;
        private Button _closeBtn;
        private InputField _chip_num;
        private InputField _skill_num;

        /// <summary>
        /// Picker toggles built in InitEditorDate; _init_heros[j], _init_chips[j] and
        /// _init_skills[j] stand for heroes[j], init_chip_id[j] and final_chip_id[j] of
        /// m_hero_define, and the handlers look ids up by that shared index.
        /// </summary>
        private List<Toggle> _init_chips = new List<Toggle>();
        private List<Toggle> _init_skills = new List<Toggle>();
        private List<Toggle> _init_heros = new List<Toggle>();
        private List<Toggle> _init_best = new List<Toggle>();
        private Toggle _heroBtn_template;
        private Button _add_HeroBtn;
        private Button _del_HeroBtn;


        /// <summary>
        /// One head button and one HeroHeadInfo per hero, in the same order as m_heroData;
        /// RemoveHero and the select handlers reach all three with the same index.
        /// </summary>
        private List<Toggle> _heroBtns = new List<Toggle>();
        private List<HeroHeadInfo> _headInfos = new List<HeroHeadInfo>();

        /// <summary>
        /// Hidden prototypes: each picker is a copy placed under the same parent and switched on.
        /// </summary>
        private Toggle _hero_template;
        private Toggle _chip_template;
        private Toggle _skill_template;
        private PBHero m_curSelectHero;

        /// <summary>
        /// Bound in InitEditorDate to the current level's level_heros list itself, so adds, removes
        /// and edits change the level data directly.
        /// </summary>
        private List<PBHero> m_heroData = new List<PBHero>();
        /// <summary>
        /// Index of the hero that the pickers and number fields act on; set in LevelSelectChange
        /// and kept in range by RemoveHero.
        /// </summary>
        private int m_selectIndex;
        private int m_bestSelectIndex;


        /// <summary>
        /// The templates must be found before InitEditorDate runs, since it copies them.
        /// </summary>
        void Start ()
        {

            _closeBtn = transform.Find("setting_bg/close").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnCloseClick);
            _chip_num = transform.Find("setting_bg/bg/chips/InputField").GetComponent<InputField>();
            _skill_num = transform.Find("setting_bg/bg/skills/InputField").GetComponent<InputField>();
            _chip_num.onEndEdit.AddListener((string a) => OnInputEnd(true));
            _skill_num.onEndEdit.AddListener((string a) => OnInputEnd(false));
            _heroBtn_template = transform.Find("heros/content/hero_template").GetComponent<Toggle>();

            _add_HeroBtn = transform.Find("heros/content/btns/add_btn").GetComponent<Button>();
            _del_HeroBtn = transform.Find("heros/content/btns/del_btn").GetComponent<Button>();
            _add_HeroBtn.onClick.AddListener(AddHero);
            _del_HeroBtn.onClick.AddListener(RemoveHero);

            _hero_template = transform.Find("setting_bg/bg/heros/Scroll_View/Viewport/Content/hero_template").GetComponent<Toggle>();
            _chip_template = transform.Find("setting_bg/bg/chips/Scroll_View/Viewport/Content/chip_template").GetComponent<Toggle>();
            _skill_template = transform.Find("setting_bg/bg/skills/Scroll_View/Viewport/Content/skill_template").GetComponent<Toggle>();
            InitEditorDate();
        }
        void InitEditorDate()
        {

            // While the pickers are built, m_heroData is still the empty list from the field
            // initializer, so each select-change call in these loops returns at its guard.
            foreach (var i in EditorChipResourceMgr.GetInstance().m_hero_define.heroes)
            {
                var t_toggle = Instantiate(_hero_template, _hero_template.transform.parent).GetComponent<Toggle>();
                t_toggle.gameObject.SetActive(true);
                var t_img = t_toggle.transform.Find("Background").GetComponent<Image>();
                t_img.sprite = EditorChipResourceMgr.GetInstance().GetEditorHeroIcon(i);
                t_toggle.isOn = false;
                _init_heros.Add(t_toggle);
                t_toggle.onValueChanged.AddListener((a) => OnHeroSelectChange());
                OnHeroSelectChange();
            }
            foreach (var i in EditorChipResourceMgr.GetInstance().m_hero_define.init_chip_id)
            {
                var t_toggle = Instantiate(_chip_template, _chip_template.transform.parent).GetComponent<Toggle>();
                t_toggle.gameObject.SetActive(true);
                var t_img = t_toggle.transform.Find("Background").GetComponent<Image>();
                t_img.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(i);
                t_toggle.isOn = false;
                _init_chips.Add(t_toggle);
                t_toggle.onValueChanged.AddListener((a) => OnChipSelectChange());
                OnChipSelectChange();
            }
            foreach (var i in EditorChipResourceMgr.GetInstance().m_hero_define.final_chip_id)
            {
                var t_toggle = Instantiate(_skill_template, _skill_template.transform.parent).GetComponent<Toggle>();
                t_toggle.gameObject.SetActive(true);
                var t_img = t_toggle.transform.Find("Background").GetComponent<Image>();
                t_img.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(i);
                t_toggle.isOn = false;
                _init_skills.Add(t_toggle);
                t_toggle.onValueChanged.AddListener((a) => OnSkillSelelctChange());
                OnSkillSelelctChange();
            }

            // A level with no hero list gets an empty one, so AddHero always has a list to append
            // to.
            if (EditorLevelDataMgr.GetInstance().CurrentLevel.level_heros == null)
            {
                EditorLevelDataMgr.GetInstance().CurrentLevel.level_heros = new List<PBHero>();
            }
            m_heroData = EditorLevelDataMgr.GetInstance().CurrentLevel.level_heros;

            for (int i = 0; i < m_heroData.Count; i++)
            {
                var t_data = m_heroData[i];
                // Null entries are taken out of the list, so every index still matches
                // _headInfos.
                if (t_data == null)
                {
                    m_heroData.RemoveAt(i);
                    i--;
                    continue;
                }
                // The hero is already in the list, so CreatHero only builds its head; each call
                // selects the head it adds, so after loading, the last stored hero is the selected
                // one.
                CreatHero(t_data);

            }

        }
        /// <summary>
        /// Does nothing once level_max_heroes is reached. Defaults come from index 1 of heroes,
        /// init_chip_id and final_chip_id, so each of those lists needs at least two entries; both
        /// chip counts start at 2.
        /// </summary>
        void AddHero()
        {
            if (m_heroData.Count >= EditorChipResourceMgr.GetInstance().m_hero_define.level_max_heroes)
            {
                return;
            }
            var temp = new PBHero();
            temp.hero_id = EditorChipResourceMgr.GetInstance().m_hero_define.heroes[1].hero_id;
            var t_skill = new PBHeroSkill();
            temp.skill = t_skill;
            temp.skill.init_item = new PBItemChip();
            temp.skill.create_item = new PBItemChip();
            temp.skill.init_item.chip_id = EditorChipResourceMgr.GetInstance().m_hero_define.init_chip_id[1];
            temp.skill.init_item.number = 2;
            temp.skill.create_item.chip_id = EditorChipResourceMgr.GetInstance().m_hero_define.final_chip_id[1];
            temp.skill.create_item.number = 2;
            // Only a hero added to an empty list starts as best.
            if (m_heroData.Count == 0)
            {
                temp.best = true;
            }
            // CreatHero appends the new hero, so it becomes the last entry of all three lists and
            // is selected.
            CreatHero(temp);
        }
        /// <summary>
        /// Always removes the last hero, not the selected one.
        /// </summary>
        void RemoveHero()
        {
            if (m_heroData == null || m_heroData.Count < 1)
            {
                return;
            }
            // Both lookups read Count while it still includes the hero, and m_heroData is
            // shortened last because the button lookup also uses its old Count. Example: with 3
            // heroes, index 2 is taken out of _headInfos, _heroBtns and m_heroData.
            var t_data = m_heroData[m_heroData.Count - 1];
            var t_headinfo = _headInfos[m_heroData.Count - 1];
            _headInfos.Remove(t_headinfo);
            DestroyImmediate(t_headinfo.parentOBJ);
            _heroBtns.Remove(_heroBtns[m_heroData.Count - 1]);
            m_heroData.Remove(t_data);
            // With 3 heroes and index 2 selected, removing the last leaves 2 heroes and moves the
            // selection to 1; with none left it becomes 0.
            if (m_selectIndex >= m_heroData.Count)
            {
                m_selectIndex = Math.Max(0, m_heroData.Count - 1);
            }

        }
        /// <summary>
        /// Runs for both on and off events of a head button; only an on event changes the
        /// selection.
        /// </summary>
        void LevelSelectChange(Toggle p_toggle)
        {
            if (p_toggle.isOn)
            {
                for (int i = 0; i < _heroBtns.Count; i++)
                {
                    if (_heroBtns[i] == p_toggle)
                    {
                        m_selectIndex = i;

                        // The fields show the stored counts; edits come back through OnInputEnd.
                        _chip_num.text = m_heroData[m_selectIndex].skill.init_item.number.ToString();
                        _skill_num.text = m_heroData[m_selectIndex].skill.create_item.number.ToString();

                        // Turning a picker on fires OnHeroSelectChange, which writes the matching
                        // hero id and icon from m_hero_define back; if the stored id has no match,
                        // every picker stays off and the data is left unchanged. The chip and
                        // final-chip rows below follow the same pattern.
                        foreach (var t in _init_heros) t.isOn = false;
                        for (int j = 0; j < EditorChipResourceMgr.GetInstance().m_hero_define.heroes.Count; j++)
                        {
                            if (m_heroData[m_selectIndex].hero_id == EditorChipResourceMgr.GetInstance().m_hero_define.heroes[j].hero_id)
                            {
                                // All pickers are switched off first, so only the match is on
                                // and the handlers below apply just that toggle.
                                _init_heros[j].isOn = true;
                                break;
                            }
                        }
                        foreach (var t in _init_chips) t.isOn = false;
                        for (int j = 0; j < EditorChipResourceMgr.GetInstance().m_hero_define.init_chip_id.Count; j++)
                        {
                            if (m_heroData[m_selectIndex].skill.init_item.chip_id == EditorChipResourceMgr.GetInstance().m_hero_define.init_chip_id[j])
                            {
                                _init_chips[j].isOn = true;
                                break;
                            }
                        }
                        foreach (var t in _init_skills) t.isOn = false;
                        for (int j = 0; j < EditorChipResourceMgr.GetInstance().m_hero_define.final_chip_id.Count; j++)
                        {
                            if (m_heroData[m_selectIndex].skill.create_item.chip_id == EditorChipResourceMgr.GetInstance().m_hero_define.final_chip_id[j])
                            {
                                _init_skills[j].isOn = true;
                                break;
                            }
                        }
                    }


                }
            }

        }

        /// <summary>
        /// Runs on any picker change, on or off. Each picker that is on is written to the selected
        /// hero in order, so if two were on, the later index wins; with none on, nothing is
        /// written.
        /// </summary>
        void OnHeroSelectChange()
        {
            if (m_heroData.Count < 1 || m_heroData[m_selectIndex] == null)
            {
                return;
            }
            var t_index = -1;
            for (int i = 0; i < _init_heros.Count; i++)
            {
                if (_init_heros[i].isOn)
                {
                    t_index = i;
                    var t_data = EditorChipResourceMgr.GetInstance().m_hero_define.heroes[t_index];
                    m_heroData[m_selectIndex].hero_id = t_data.hero_id;
                    m_heroData[m_selectIndex].hero_icon = t_data.hero_icon;
                    _headInfos[m_selectIndex].SetHead(m_heroData[m_selectIndex]);

                }
            }
        }
        /// <summary>
        /// Same scheme as OnHeroSelectChange for the first chip: the index of the on toggle picks
        /// the id from init_chip_id, and SetChip refreshes the head.
        /// </summary>
        void OnChipSelectChange()
        {
            if (m_heroData.Count < 1 || m_heroData[m_selectIndex] == null)
            {
                return;
            }
            var t_index = -1;
            for (int i = 0; i < _init_chips.Count; i++)
            {
                if (_init_chips[i].isOn)
                {
                    t_index = i;
                    m_heroData[m_selectIndex].skill.init_item.chip_id = EditorChipResourceMgr.GetInstance().m_hero_define.init_chip_id[t_index];
                    _headInfos[m_selectIndex].SetChip(m_heroData[m_selectIndex].skill.init_item.chip_id);
                }
            }
        }
        /// <summary>
        /// Same scheme for the final chip, reading final_chip_id and refreshing the head through
        /// SetSkill.
        /// </summary>
        void OnSkillSelelctChange()
        {
            if (m_heroData.Count < 1 || m_heroData[m_selectIndex] == null)
            {
                return;
            }
            var t_index = -1;
            for (int i = 0; i < _init_skills.Count; i++)
            {
                if (_init_skills[i].isOn)
                {
                    t_index = i;
                    m_heroData[m_selectIndex].skill.create_item.chip_id = EditorChipResourceMgr.GetInstance().m_hero_define.final_chip_id[t_index];
                    _headInfos[m_selectIndex].SetSkill(m_heroData[m_selectIndex].skill.create_item.chip_id);
                }
            }
        }

        /// <summary>
        /// Ignores its argument and copies every head's best toggle into the hero at the same
        /// index, so after any toggle changes, the data mirrors all of them.
        /// </summary>
        void OnBestChanged(bool best)
        {
            for (int i = 0; i < _headInfos.Count; i++)
            {

                if (_headInfos[i].best.isOn)
                {
                    m_heroData[i].best = true;
                }
                else
                {
                    m_heroData[i].best = false;
                }
            }
        }
        /// <summary>
        /// Text that is not a number, including an empty field, is saved as 0. The head text
        /// shows the saved number.
        /// </summary>
        void OnInputEnd(bool ischip)
        {
            // ischip picks the first-chip count field, otherwise the final-chip count; either way
            // the value goes to the selected hero.
            int t_num;
            if (ischip)
            {
                int.TryParse(_chip_num.text, out t_num);
                m_heroData[m_selectIndex].skill.init_item.number = t_num;
                _headInfos[m_selectIndex].chip_num.text = t_num.ToString();
            }
            else
            {
                int.TryParse(_skill_num.text, out t_num);
                m_heroData[m_selectIndex].skill.create_item.number = t_num;
                _headInfos[m_selectIndex].skill_num.text = t_num.ToString();
            }

        }

        /// <summary>
        /// Appends the hero only when it is not already in m_heroData, so it serves both for
        /// loading stored heroes and for adding new ones; the head and button are always appended
        /// last.
        /// </summary>
        void CreatHero(PBHero hero)
        {
            if (!m_heroData.Contains(hero))
            {
                m_heroData.Add(hero);
            }
            var t_btn = Instantiate(_heroBtn_template, _heroBtn_template.transform.parent);
            t_btn.gameObject.SetActive(true);

            var t_best = t_btn.transform.Find("Background/head/has/Toggle").GetComponent<Toggle>();
            var t_head = t_btn.transform.Find("Background/head/has").GetComponent<Image>();
            var t_chip = t_btn.transform.Find("Background/head/has/chip").GetComponent<Image>();
            var t_chipNum = t_btn.transform.Find("Background/head/has/chip/Text").GetComponent<Text>();
            var t_skill = t_btn.transform.Find("Background/head/has/skill").GetComponent<Image>();
            var t_skillNum = t_btn.transform.Find("Background/head/has/skill/Text").GetComponent<Text>();
            var t_info = new HeroHeadInfo(t_btn.gameObject, t_head, t_chip, t_skill, t_chipNum, t_skillNum, t_best);
            t_info.head.sprite = EditorChipResourceMgr.GetInstance().GetEditorHeroIcon(hero);
            t_info.chip.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(hero.skill.init_item.chip_id);
            t_info.skill.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(hero.skill.create_item.chip_id);
            t_info.chip_num.text = hero.skill.init_item.number.ToString();
            t_info.skill_num.text = hero.skill.create_item.number.ToString();
            // The listener is attached before isOn is set, so a change there already runs
            // OnBestChanged; that run and the explicit call below only cover earlier heads, since
            // this head joins _headInfos on the next line.
            t_info.best.onValueChanged.AddListener(OnBestChanged);
            t_info.best.isOn = hero.best;

            OnBestChanged(true);
            _headInfos.Add(t_info);
            t_btn.transform.Find("Background/head").gameObject.SetActive(true);
            // Other heads are switched off first; their off events reach LevelSelectChange but
            // change nothing.
            foreach (var a in _heroBtns)
            {
                a.isOn = false;
            }
            t_btn.isOn = true;
            _heroBtns.Add(t_btn);
            // The listener is added after isOn was set, so LevelSelectChange is called directly to
            // select the new hero; it must follow the Add above, because it finds the index in
            // _heroBtns.
            t_btn.onValueChanged.AddListener((a) => LevelSelectChange(t_btn));
            LevelSelectChange(t_btn);
            // Moves the add/remove button row after the new head so it stays at the end.
            _add_HeroBtn.transform.parent.GetComponent<RectTransform>().SetAsLastSibling();
        }

        /// <summary>
        /// Only hides the panel; the edits already live in level_heros.
        /// </summary>
        void OnCloseClick()
        {
            var a = EditorLevelDataMgr.GetInstance().CurrentLevel.level_heros;
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIHeroSettingPanel", false, false);
        }
    }
}
