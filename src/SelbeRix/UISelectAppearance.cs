/*
 * Panel for choosing an appearance through BuildingManager. It lays out icon buttons according to
 * how many options the page has, shows the selected option's name, price and owned state, and
 * applies the choice on confirm. InitAppearanceIcons is the entry point and must follow OnInit. It
 * calls SelectAppearance, which fills the flags isLock, firstEnter and enoughMoney from
 * BuildingManager.SetAppearance, and then OpenSelect. Confirm, Cancel and CloseSelect read those
 * flags together with inTutorial and showStar. A locked, affordable choice is applied either after
 * a "dye" object flies to the selected button or immediately. The progress slider and mask are
 * controlled separately through the public methods at the end.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UISelectAppearance : UIBase
    {
        public GameObject _selectPanel;
        public GameObject _progressPanel;
        public Image progressMask;
        public Slider progress;
        public Button btn_Cancel;
        public Button btn_Confirm;
        /// <summary>
        /// Position markers that OnInit groups into layouts for one, two and three icons. At least
        /// six entries are required, or OnInit throws.
        /// </summary>
        public List<Transform> signs = new List<Transform>();
        public List<Button> items = new List<Button>();

        public GameObject select_Info;
        public Text info_Name;
        public Text info_Money;
        public Text info_Have;
        Button currentBtn;

        public Sprite normal_Btn;
        public Sprite select_Btn;

        public Transform panel_Star;
        public Text text_Star;
        public Transform star;

        /// <summary>
        /// Maps each item button to its child Image, named by the button's index, which receives
        /// the loaded icon. The button's own image shows the normal or selected sprite.
        /// </summary>
        private Dictionary<Button, Image> _btnImageDic = new Dictionary<Button, Image>();

        /// <summary>
        /// The key is the number of icons on the page, and the value is the marker for each icon
        /// slot.
        /// </summary>
        private Dictionary<int, List<Transform>> signsDic = new Dictionary<int, List<Transform>>();

        [Header("Animation Settings")]
        public Transform dye;
        public float scaleTime;
        public float moveTime;


        private bool enoughMoney;

        Animation animation;
        Animation starAnimation;
        bool isLock;
        bool firstEnter;//第一次进入该界面，只显示左右翻页按钮
        bool inTutorial;//是否处于引导之中
        /// <summary>
        /// This is true when the player's level is at least 20, the same threshold JudgeShowStar
        /// uses.
        /// </summary>
        bool showStar;
        public override void OnClose()
        {
        }

        public override void OnInit()
        {
            //position
            signsDic.Add(1, new List<Transform>());
            signsDic.Add(2, new List<Transform>());
            signsDic.Add(3, new List<Transform>());
            // Each count gets its own markers because the spacing differs: signs[0] is used for
            // one icon, signs[1] and signs[2] for two, and signs[3] through signs[5] for three.
            signsDic[1].Add(signs[0]);
            signsDic[2].Add(signs[1]);
            signsDic[2].Add(signs[2]);
            signsDic[3].Add(signs[3]);
            signsDic[3].Add(signs[4]);
            signsDic[3].Add(signs[5]);//3个装饰物的间距也不一样

            //animation
            animation = GetComponent<Animation>();
            starAnimation = panel_Star.GetComponent<Animation>();

            //listener
            for (int i = 0; i < items.Count; i++)
            {
                // The index is copied so each click handler captures its own value instead of the
                // shared loop variable.
                int _i = i;
                items[i].onClick.AddListener(() =>
                {
                    // During the tutorial the first click advances it exactly once. Clearing
                    // inTutorial keeps later clicks from advancing it again.
                    if (GameManager.TutorialState != eTutorialState.None && inTutorial)
                    {
                        inTutorial = false;
                        SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Tutorial.TutorialManager>.GetInstance().NextTutorial();
                    }
                    SelectAppearance(_i);
                });
                // Looks up the child whose name is the index; for example, item 2 uses child "2".
                // A missing child makes this throw.
                _btnImageDic.Add(items[i], items[i].transform.Find(_i.ToString()).GetComponent<Image>());
            }
            btn_Confirm.onClick.AddListener(Confirm);
            btn_Cancel.onClick.AddListener(Cancel);
        }

        public override void OnShow(params object[] param)
        {
        }
        public override void OnShowAnimFinished()
        { }
        public void OpenStar()
        {
            UpdateStar();
            // The star panel appears only from level 20 upward. UpdateStar has already refreshed
            // its text.
            if (JudgeShowStar())
            {
                panel_Star.gameObject.SetActive(true);
                PlayAnimation(starAnimation, "SelectAppear_OpenStar");
            }
            else
            {
                panel_Star.gameObject.SetActive(false);
            }
        }
        public void CloseStar()
        {
            PlayAnimation(starAnimation, "SelectAppear_CloseStar");
        }

        void UpdateStar()
        {
            // Shows the Currency_Public balance, which is refreshed again after a paid confirm
            // that uses the dye animation.
            text_Star.text = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(Config.ECurrencyXType.Currency_Public).ToString();
        }

        void OpenSelect()
        {
            // On first entry Cancel and the star panel are hidden, leaving only Confirm available.
            btn_Cancel.gameObject.SetActive(!firstEnter);
            panel_Star.gameObject.SetActive(!firstEnter && showStar);
            PlayAnimation(animation, "SelectAppear_OpenSelect");
            // Outside public edit mode the GameView close animations play, except on first entry.
            // In public edit mode that panel's elements are hidden instead. CloseSelect reverses
            // each branch.
            if (!MapManager.InPublicEdit)
            {
                if (!firstEnter)
                {
                    OpenStar();
                    UIManager.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim();
                }
            }
            else
            {
                UIManager.GetInstance().GetUI<UIPublicEdit>("p_publicEditPanel").CloseElements();
            }
        }
        bool  JudgeShowStar()
        {
            bool result = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no >= 20;
            return result;
        }
        public void CloseSelect()
        {
            PlayAnimation(animation, "SelectAppear_CloseSelect");
            CloseProgressMask();
            // Re-enables Confirm and Cancel, which PlayDyeAnim disabled.
            ChangeBtnState(true);
            // The PublicEdit tutorial is checked first, so during it only the star panel closes.
            // GameView is not restored and public edit elements are not reopened.
            if (GameManager.TutorialState == eTutorialState.PublicEdit)
            {
                CloseStar();
            }
            else if (!MapManager.InPublicEdit)
            {
                if (!firstEnter)
                {
                    CloseStar();
                    UIManager.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
                }
            }
            else
            {
                UIManager.GetInstance().GetUI<UIPublicEdit>("p_publicEditPanel").OpenElements();
            }
        }

        public void InitAppearanceIcons(string[] appears, int currentIndex)//显示当前Page下的ICON们
        {
            // This is the only place inTutorial becomes true. The first icon click clears it.
            if (GameManager.TutorialState == eTutorialState.PublicEdit)
            {
                inTutorial = true;
            }
            //star
            showStar = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no >= 20;

            for (int i = 0; i < items.Count; i++)
            {
                Button item = items[i];
                if (i < appears.Length)
                {
                    item.gameObject.SetActive(true);//显示当前页的ICON。现在最多就3个
                    // The layout is chosen by appears.Length. Only lengths 1 to 3 have layouts, so
                    // a page with more icons throws here.
                    item.transform.localPosition = signsDic[appears.Length][i].localPosition;//i >= appears.Length 的目前都不显示

                    string path = string.Format("arts/ui/public_area/appearanceicon/{0}.png", appears[i]);
                    // The icon arrives asynchronously. Because item is declared inside the loop,
                    // each callback writes to its own button's image.
                    ResourceManagerEx.GetInstance().LoadAsync(path, (Sprite sp, int instanceId) =>
                    {
                        _btnImageDic[item].sprite = sp;
                    });
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            // The selection runs before OpenSelect so that firstEnter is already updated when
            // OpenSelect reads it.
            SelectAppearance(currentIndex);
            OpenSelect();

        }

        void SetSelect(int currentIndex)
        {
            // Restores the previous button's normal sprite before highlighting the new one.
            if (currentBtn != null)
                currentBtn.image.sprite = normal_Btn;
            currentBtn = items[currentIndex];
            currentBtn.image.sprite = select_Btn;
            select_Info.gameObject.SetActive(!firstEnter);
            select_Info.transform.localPosition = currentBtn.transform.localPosition;
        }
        void SelectAppearance(int currentIndex)
        {

            LuaFramework.Util.PlayEffSound("button_click");
            int money;
            string name;
            // Besides returning price and name, this updates the fields isLock, firstEnter and
            // enoughMoney, which Confirm relies on later.
            SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.SetAppearance(currentIndex, out isLock, out money, out name, out firstEnter, out enoughMoney);
            if (firstEnter)
            {
                SetSelect(currentIndex);
            }
            else
            {
                info_Money.text = money.ToString();
                info_Name.text = name;
                // A price of 0 counts as owned, so the "have" label shows instead of the price.
                if (money == 0)
                    isLock = false;
                info_Have.gameObject.SetActive(!isLock);
                info_Money.gameObject.SetActive(isLock);

                // Affordable prices use (217, 105, 95)/255, about (0.85, 0.41, 0.37). Unaffordable
                // prices use pure red.
                info_Money.color = enoughMoney ? new Color(217 / 255f, 105 / 255f, 95 / 255f, 1) : Color.red;

                // While in the tutorial the highlight is not moved and the info box stays hidden.
                if (!inTutorial)
                {
                    SetSelect(currentIndex);
                }
                else
                {
                    select_Info.gameObject.SetActive(false);
                }
            }
        }
        void PlayDyeAnim(System.Action callback)
        {
            // The dye object is reset to its local origin and unit scale each time, so every run
            // starts from the same place.
            dye.localPosition = Vector3.zero;
            dye.localScale = Vector3.one;
            dye.gameObject.SetActive(true);
            // DOMove works in world space, so the target is taken from the button's world
            // position.
            Vector3 targetPos = currentBtn.transform.position;
            ChangeBtnState(false);

            // The scale tween runs independently. Only the move tween's completion triggers the
            // callback and hides the dye.
            dye.DOScale(0.5f, scaleTime).SetEase(Ease.InOutBack);

            dye.DOMove(targetPos, moveTime, false).SetEase(Ease.InExpo).OnComplete(() =>
            {
                if (callback != null)
                    callback();
                dye.gameObject.SetActive(false);
            });
        }
        List<Vector3> GetPath(Vector3 startPos, Vector3 targetPos, int count, float value)
        {
            List<Vector3> vector3s = new List<Vector3>();
            vector3s.Add(startPos);
            for (int i = count; i >= 0; i--)
            {
                Vector3 path = (startPos + targetPos) / 2 * (i / count) + Vector3.up * (value * i);
                vector3s.Add(path);
            }
            vector3s.Add(targetPos);
            return vector3s;
        }
        void ChangeBtnState(bool state)
        {
            btn_Confirm.interactable = state;
            btn_Cancel.interactable = state;
        }
        void Confirm()
        {
            // An unlocked choice or a first entry is applied directly, without checking money.
            if (!isLock || firstEnter)
            {
                SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.ConfirmAppearance();
                CloseSelect();
            }
            else
            {
                if (enoughMoney)
                {
                    // The dye animation plays only when the star panel is in use. Otherwise the
                    // same steps run at once and the star text is not refreshed.
                    if (showStar)
                    {
                        PlayDyeAnim(() =>
                        {
                            SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.ConfirmAppearance();
                            CloseSelect();
                            // During any tutorial the public edit panel is also closed after
                            // applying the choice.
                            if (GameManager.TutorialState != eTutorialState.None)
                            {
                                UIManager.GetInstance().CloseUI("p_publicEditPanel");
                            }
                            // Cancel pushes the same tutorial event, but with false as its last
                            // argument.
                            SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Tutorial_ActiveChild, true, 0, true);
                            UpdateStar();
                        });
                    }
                    else
                    {
                        SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.ConfirmAppearance();
                        CloseSelect();
                        if (GameManager.TutorialState != eTutorialState.None)
                        {
                            UIManager.GetInstance().CloseUI("p_publicEditPanel");
                        }
                        SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Tutorial_ActiveChild, true, 0, true);
                    }
                }
                else
                {
                    // When there is not enough money a tip popup opens and the selection panel
                    // stays open.
                    UIManager.instance.OpenUI("p_popupTipsPanel", new UIPopupTips.UIPopupTipsData(UIPopupTips.EUIPopupTipsType.eUPTT_Confirm, "Earn star by completing levels."));
                }
            }
        }
        void Cancel()
        {
            // Cancel does not apply a choice. It leaves edit mode through BuildingManager and then
            // closes the panel.
            if (GameManager.TutorialState != eTutorialState.None)
            {
                UIManager.GetInstance().CloseUI("p_publicEditPanel");
            }
            SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Tutorial_ActiveChild, true, 0, false);
            SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.ExitEditMode();
            CloseSelect();
        }
        public void OpenProgressMask()
        {
            progressMask.gameObject.SetActive(true);
        }
        public void CloseProgressMask()
        {
            progressMask.gameObject.SetActive(false);
        }
        public void OpenProgress()
        {
            progress.gameObject.SetActive(true);
        }
        public void SetProgressPos(Vector2 pos)
        {
            progress.transform.localPosition = pos;
        }
        public void CloseProgress()
        {
            // The slider is moved off-screen and reset to 0 before being hidden, so the next
            // OpenProgress shows an empty bar until SetProgressPos moves it.
            progress.transform.localPosition = new Vector3(-2000, -2000, 0);
            progress.value = 0;
            progress.gameObject.SetActive(false);
        }
        public void SetProgressValue(int value)
        {
            float v;
            // Stages map to fill values: 0 gives 0.15, 1 gives 0.35, 2 gives 0.5, 3 gives 0.7, and
            // any other value, including a negative one, gives 1.
            switch (value)
            {
                case 0:
                    v = 0.15f;
                    break;
                case 1:
                    v = 0.35f;
                    break;
                case 2:
                    v = 0.5f;
                    break;
                case 3:
                    v = 0.7f;
                    break;
                default:
                    v = 1f;
                    break;
            }
            progress.value = v;
        }
    }
}
