/*
 * Shows the resident gallery: a scrolling list of character buttons, a detail page for the
 * selected character, and a row of pivotal story entries. OpenResident(true) creates one list item
 * per character from CharacterLogic data, stored by 1-based position. It then jumps to the page of
 * the new character reported by PlayerDataProxy. ChangePage swaps the selection highlight and
 * updates the page counter. It also runs a short fade coroutine that fills the details, rebuilds
 * the pivotal entries, updates the new and reward badges and records the character's state;
 * couldChange blocks further page changes until that coroutine ends. The reward button reports the
 * shown pivotal and refreshes the badges.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LuaFramework;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using SelbeRix.Match3;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace SelbeRix
{
    public class UIResident : UIBase
    {
        /// <summary>
        /// References for one list entry. The tweens on the item root and on its Mask child play
        /// forward when it is selected and backward when it is deselected.
        /// </summary>
        public class CharacterItem
        {
            public int _characterId;
            public GameObject _reward;
            public GameObject _select;
            public DOTweenAnimation[] _btns;
            public DOTweenAnimation _mask;
        }
        /// <summary>
        /// One pivotal entry: the cloned object, its button and icon, and the description from the
        /// PBPivotal config.
        /// </summary>
        public class PivotalItem
        {
            public GameObject _obj;
            public Button _btn;
            public Image _icon;
            public Text _text;
            public Sprite _photo;
            public string _description;
        }

        public Button[] _closeIntro;        //关闭住民简介
        public Button[] _closeDetails;
        public Button[] _closePivotal;

        public GameObject _tipsPanel;

        public GameObject _introPanel;
        public GameObject _residentPanel;       // 住民主面板
        public GameObject _pivotalPanel;        //重要剧情面板
        public ResidentScrollViewCtrl _scrollRect;      // 滑动列表
        public GameObject _characterItem;       // 住民Item

        public GameObject _pivotalItem;
        
        public CanvasGroup _headPanel;       //人物头像面板
        public CanvasGroup _skillPanel;     //专属技能面板
        public CanvasGroup _photoPanel;     //人物立绘面板
        public CanvasGroup _pivotalPhoto;   //重要剧情面板

        public Image _headPhoto;            //人物头像
        public Button _reward;                 //领取剧情领取
        public Button _find;                //寻物清单

        public Text _title;             //人物简介title
        public Text _name;              //人物姓名
        public Text _intro;                 //人物简介内容
        public Text _page;              //人物页码
        public Image _skill;               //技能显示
        public Text _skillIntro;               //技能名称

        public GameObject _new;//new图标

        /// <summary>
        /// Total used as the page counter's denominator; set by InitResident.
        /// </summary>
        private int characterCount;
        /// <summary>
        /// 1-based position in _characterDic; 0 means nothing is selected yet, and PlaySelectAnim
        /// then does nothing.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Value from JudgeCharacterPivotalState: 0 hides the reward button, and any other value is
        /// passed to ChangePivotalState when the reward is taken.
        /// </summary>
        private int currentPivotal;     //存储当前显示剧情（用于领取奖励判定）
        /// <summary>
        /// Cleared when a page change starts and set again at the end of ChangePageAsync, so clicks
        /// made during the fade are dropped.
        /// </summary>
        private bool couldChange = true;

        /// <summary>
        /// Keyed by list position starting at 1, not by character id.
        /// </summary>
        private Dictionary<int, CharacterItem> _characterDic = new Dictionary<int, CharacterItem>();

        /// <summary>
        /// Grows to the largest pivotal count shown so far; entries beyond the current character's
        /// count are hidden, not removed.
        /// </summary>
        private List<PivotalItem> _pivotals = new List<PivotalItem>();

        private Animation animation;

        public void ShowTips()
        {
        }

        /// <summary>
        /// Converts a screen-pixel position to canvas units by proportion. For example, on a
        /// 1080x1920 screen, (540,480) becomes (0.5,0.25); on a 750x1334 canvas that gives
        /// (375,333.5), which is set as the local position.
        /// </summary>
        public void SetTipsPos(Vector3 pos)
        {
            float posX = pos.x / Screen.width;
            float posY = pos.y / Screen.height;
            Vector2 newPos = new Vector2(CanvasScale.Canvas_Width * posX, CanvasScale.Canvas_Height * posY);


            _tipsPanel.transform.localPosition = newPos;
        }

        public void OpenTips(bool forward = true)
        {
            _tipsPanel.SetActive(forward);
        }

        public void OpenIntro(bool forward = true)
        {
            _introPanel.SetActive(forward);
        }

        public void OpenResident(bool forward = true)
        {
            // Opening rebuilds the list and jumps to a page before the details clip plays. Closing
            // plays the close clip and hides the tips of a TownHall if one is found.
            if (forward)
            {
                InitResident();
                PlayAnimation(animation, "Resident_OpenDetails");
            }
            else
            {
                PlayAnimation(animation, "Resident_CloseDetails");
                FindObjectOfType<TownHall>()?.CloseTips();
            }
        }

        public void OpenPivotal(bool forward = true)
        {
            _pivotalPanel.SetActive(forward);
        }

        private void InitResident()
        {
            // 调用数据初始化滑动列表
            List<PBCharacterData> characters = PlayerLogic.GetInstance().CharacterLogic.GetCharacterDatas();
            InitCharacterList(characters);
            // If no character matches this id, neither the scroll view nor the page changes. For
            // example, with characters [7,9,12] and new id 9, the match is at position 2, so the
            // scroll view gets (2,3) and the page shows "2/3".
            int id = PlayerDataProxy.GetNewCharacter();
            characterCount = characters.Count;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].character_id == id)
                {
                    //默认显示页数为新解锁角色对应页数
                    _scrollRect.Init(i + 1, characterCount);
                    ChangePage(i + 1);
                }
            }
        }


        /// <summary>
        /// Position i+1 is paired with the i-th character; positions that already exist are left
        /// untouched by InstantiateSelect.
        /// </summary>
        private void InitCharacterList(List<PBCharacterData> characters)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                InstantiateSelect(i + 1, characters[i].character_id);
            }
        }

        /// <summary>
        /// 生成一个住民item
        /// </summary>
        public void InstantiateSelect(int index, int characterId)
        {
            // Positions arrive in order from 1, so each is created only once across openings, and
            // an existing item keeps the character id it was created with.
            if (_characterDic.Count < index)
            {
                // 生成一个对象并赋值给类
                TaskLogic.CharacterNode character = CharacterManager.instance.GetCharacterNode(characterId);
                CharacterItem item = new CharacterItem();
                // Clones the template item under its own parent; the clone is shown at the end of
                // this method.
                GameObject obj = Instantiate(_characterItem, _characterItem.transform.parent);
                item._characterId = characterId;
                item._select = obj.transform.Find("Select").gameObject;
                item._reward = obj.transform.Find("Reward").gameObject;
                item._btns = obj.GetComponents<DOTweenAnimation>();
                item._mask = obj.transform.Find("Mask").GetComponent<DOTweenAnimation>();
                // 绑定按钮
                var btn = obj.transform.Find("Btn").GetComponent<Button>();
                // The closure captures this item's position, so its button switches to its own
                // page.
                btn.onClick.AddListener(() =>
                {
                    ChangePage(index);
                });
                btn.image.sprite = character.m_ResidentSelect;
                _characterDic.Add(index, item);
                obj.SetActive(true);
            }
        }

        /// <summary>
        /// 改变显示的人物索引
        /// </summary>
        /// <param name="index"></param>
        private void ChangePage(int index)
        {
            // The old item is deselected before currentIndex changes, because PlaySelectAnim reads
            // currentIndex; the new item is then selected. The coroutine runs on its own, so the
            // new highlight starts before the details update.
            if (currentIndex != index && couldChange)
            {
                couldChange = false;
                PlaySelectAnim(false);
                currentIndex = index;
                ChangePageNum();//改变页数

                StartCoroutine(ChangePageAsync(_characterDic[currentIndex]._characterId));



                PlaySelectAnim();
            }
        }

        /// <summary>
        /// Takes about 0.3 seconds. The panels fade out, and after 0.1 seconds the details and
        /// badges are filled while hidden. They fade in after another 0.1 seconds, and page changes
        /// are allowed 0.1 seconds after that.
        /// </summary>
        private IEnumerator ChangePageAsync(int characterId)
        {
            PlayFade(true);
            yield return new WaitForSeconds(0.1f);
            InitCharacterDetails(characterId);
            JudgeIconState(characterId);
            // 调用数据改变新解锁状态
            PlayerDataProxy.ChangeCharacterState(characterId);
            yield return new WaitForSeconds(0.1f);
            PlayFade(false);
            yield return new WaitForSeconds(0.1f);
            couldChange = true;
        }

        /// <summary>
        /// When no character node is found, the previous character's details and pivotals stay on
        /// screen.
        /// </summary>
        private void InitCharacterDetails(int characterId)
        {
            TaskLogic.CharacterNode character = CharacterManager.instance.GetCharacterNode(characterId);
            if (character != null)
            {
                //初始化人物立绘
                _headPhoto.sprite = character.m_ResidentHead;

                _title.text = character.m_Title;
                _name.text = character.m_CharName;
                _intro.text = character.m_Introduce;

                List<PBCharacterPivotalData> pivotals = PlayerLogic.GetInstance().CharacterLogic.GetCharacterData(characterId).pivotal_datas;
                InitPivotals(pivotals);
            }
        }

        /// <summary>
        /// Reuses entries by position and creates one when the list is too short. When the config
        /// lookup returns null, that entry's visibility and description are left as they were.
        /// </summary>
        private void InitPivotals(List<PBCharacterPivotalData> pivotals)
        {
            //初始化剧情
            for (int i = 0; i < pivotals.Count; i++)
            {
                // Null when position i is past the end of the existing list.
                var pivotalItem = _pivotals.Count - 1 < i ? null : _pivotals[i];
                if (pivotalItem == null)
                {
                    PivotalItem item = new PivotalItem();
                    _pivotals.Add(item);
                    GameObject obj = Instantiate(_pivotalItem, _pivotalItem.transform.parent);
                    item._obj = obj;
                    item._btn = obj.transform.Find("Btn").GetComponent<Button>();
                    item._icon = item._btn.image;
                    // A per-iteration copy of i, so each button's closure keeps its own position;
                    // the int argument selects the OpenPivotal(int) overload.
                    var index = i;
                    item._btn.onClick.AddListener(() =>
                    {
                        OpenPivotal(index);
                    });
                }
                pivotalItem = _pivotals[i];
                PBPivotal pivotal = GameConfigManager.instance.GetISheetById<PBPivotal>(pivotals[i].pivotal_id);
                if (pivotal != null)
                {
                    pivotalItem._obj.SetActive(true);
                    pivotalItem._description = pivotal.description;
                }
            }
            // Hides entries left over from a character with more pivotals.
            for (int i = pivotals.Count; i < _pivotals.Count; i++)
            {
                _pivotals[i]._obj.SetActive(false);
            }
        }

        private void OpenPivotal(int index)
        {
        }

        private void PlaySelectAnim(bool forward = true)
        {
            if (currentIndex != 0)
            {
                CharacterItem item = _characterDic[currentIndex];
                item._select.SetActive(forward);
                if (forward)
                {
                    foreach (var btn in item._btns)
                    {
                        btn.DOPlayForward();
                    }
                    item._mask.DOPlayForward();
                }
                else
                {
                    foreach (var btn in item._btns)
                    {
                        btn.DOPlayBackwards();
                    }
                    item._mask.DOPlayBackwards();
                }
            }
        }

        private void PlayFade(bool forward = true)
        {
            // forward fades the three panels to alpha 0, and false fades them back to 1, each over
            // 0.1 seconds.
            int state = forward ? 0 : 1;
            _headPanel.DOFade(state, 0.1f);
            _skillPanel.DOFade(state, 0.1f);
            _photoPanel.DOFade(state, 0.1f);
        }

        /// <summary>
        /// 改变显示页数    inex/count（如2/6）
        /// </summary>
        private void ChangePageNum()
        {
            string num = currentIndex.ToString() + "/" + characterCount.ToString();
            _page.text = num;
        }
        /// <summary>
        /// 剧情领取按钮响应函数
        /// </summary>
        private void OpenReward()
        {
            //调用数据   
            PlayerDataProxy.ChangePivotalState(_characterDic[currentIndex]._characterId, currentPivotal);
            // Refreshes the badges, so the reward button hides once JudgeCharacterPivotalState
            // returns 0.
            JudgeIconState(_characterDic[currentIndex]._characterId);
        }
        /// <summary>
        /// 判断new图标状态
        /// </summary>
        private void JudgeIconState(int characterId)
        {
            // Read before ChangeCharacterState when called from ChangePageAsync.
            bool isNew = PlayerDataProxy.JudgeCharacterState(characterId);
            _new.SetActive(isNew);


            currentPivotal = PlayerDataProxy.JudgeCharacterPivotalState(characterId);
            _reward.gameObject.SetActive(currentPivotal != 0);
        }

        public override void OnClose()
        {
        }

        public override void OnInit()
        {
            // Added once in OnInit; OpenReward reads currentPivotal from the last JudgeIconState.
            _reward.onClick.AddListener(OpenReward);
        }

        public override void OnShow(params object[] param)
        {
            // The Animation is fetched here, and OpenResident plays its clips through it.
            animation = GetComponent<Animation>();
            foreach (var item in _closeIntro)
            {
                item.onClick.AddListener(() =>
                {
                    OpenIntro(false);
                });
            }
            foreach (var item in _closeDetails)
            {
                item.onClick.AddListener(() =>
                {
                    OpenResident(false);
                });
            }
            foreach (var item in _closePivotal)
            {
                item.onClick.AddListener(() =>
                {
                    // false is a bool, so this calls OpenPivotal(bool), which hides the pivotal
                    // panel, not the int overload.
                    OpenPivotal(false);
                });
            }
        }

        public override void OnShowAnimFinished()
        {
        }
    }
}
