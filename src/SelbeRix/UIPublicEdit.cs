/*
 * Runs the decoration edit panel for public areas that are not yet done. On each show, InitElement
 * matches map data with one PublicAreaElement per unfinished area. It reuses pooled elements and
 * records each one by area id in areaDic and by focus transform in focusDic. PlayOpenAnim selects
 * the first area, turns on its trigger state, hides characters and plays the open clip; outside
 * the PublicEdit tutorial it wraps this in a loading shrink and expand. PlayCloseAnim reverses
 * these steps. Selection changes through element clicks or through JudgeCurrentArea, which follows
 * the camera. OnClose deselects, deactivates and pools every element, and resets the shared
 * MapManager flags.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;
using System.Linq;

namespace SelbeRix
{
    /// <summary>
    /// 装修UI
    /// </summary>
    public class UIPublicEdit : UIBase
    {
        public static bool InTutorial;

        public Button btn_close;
        public Transform trans_close;
        public Transform trans_dye;
        public Transform trans_select;
        public Transform _dyeIcon;

        public GameObject itemPrefab;
        public Transform itemContent;

        public Button btn_Left;
        public Button btn_right;
        public Button btn_Dye;
        public Text text_Dye;

        /// <summary>
        /// Replaced in OnInit with every DOTweenAnimation found under this panel.
        /// </summary>
        public DOTweenAnimation[] animations;

        public Transform _tipPos;

        private Animation _animation;

        /// <summary>
        /// Maps each element's focus transform to the element; JudgeCurrentArea compares the camera
        /// position with these transforms.
        /// </summary>
        Dictionary<Transform, PublicAreaElement> focusDic = new Dictionary<Transform, PublicAreaElement>();
        /// <summary>
        /// Keyed by area id and holds only areas that were not done when InitElement ran;
        /// PlayOpenAnim selects its first entry.
        /// </summary>
        Dictionary<int, PublicAreaElement> areaDic = new Dictionary<int, PublicAreaElement>();
        /// <summary>
        /// Elements deactivated by OnClose wait here; InitElement takes from the front before it
        /// instantiates new prefabs.
        /// </summary>
        private List<PublicAreaElement> _itemPool = new List<PublicAreaElement>();
        
        PublicAreaElement currentArea;
        /// <summary>
        /// True while an element is being placed. EndSelect clears it on end or cancel events.
        /// While it is set, JudgeCurrentArea does nothing, and ClosePanel also closes the selection
        /// view.
        /// </summary>
        public bool enterSelect;
        /// <summary>
        /// Set through ClosePanel(bool). When true, PlayCloseAnim skips the loading overlay and the
        /// GameView close animation, but still plays the panel's close clip.
        /// </summary>
        bool justClose;

        /// <summary>
        /// Measured with Vector2.Distance, so only x and y count.
        /// </summary>
        float judgeDistance = 2f;
        /// <summary>
        /// WaitMove clears this for half a second and then sets it again.
        /// </summary>
        private bool couldMove = true; 

        public void Start()
        {
        }

        /// <summary>
        /// For each area in the map data: an unseen, unfinished area gets an element; a known area
        /// that is now done has its element destroyed rather than pooled; an unseen area that is
        /// already done is skipped. For example, with empty dictionaries and data [A not done, B
        /// done], only A gets an element. A repeated id throws on Add.
        /// </summary>
        public void InitElement()
        {
            List<PBPublicAreaData> list = PlayerLogic.GetInstance().MapLogic.GetPublicAreaDatas();
            for (int i = 0; i < list.Count; i++)
            {
                PublicAreaElement publicAreaElement;
                if (!areaDic.TryGetValue(list[i].id, out publicAreaElement))
                {
                    if (!list[i].done)
                    {
                        if (_itemPool.Count > 0)
                        {
                            // Takes the oldest pooled element and hands it back to Init with the
                            // new id and click callback.
                            publicAreaElement = _itemPool[0];
                            _itemPool.RemoveAt(0);
                        }
                        else
                        {
                            publicAreaElement = Instantiate(itemPrefab, itemContent).GetComponent<PublicAreaElement>();
                        }
                        publicAreaElement.Init(list[i].id, SelectArea);
                        areaDic.Add(list[i].id, publicAreaElement);
                        focusDic.Add(publicAreaElement.focus, publicAreaElement);
                    }
                }
                else
                {
                    if (list[i].done)
                    {
                        areaDic.Remove(list[i].id);
                        focusDic.Remove(publicAreaElement.focus);
                        // Destroyed outright, so completed areas never return to the pool.
                        Destroy(publicAreaElement.gameObject);
                    }
                }
            }

        }

        public void StartSelect()
        {
            enterSelect = true;
        }

        public void EndSelect(ClientEvent evt)
        {
            enterSelect = false;
        }

        /// <summary>
        /// Ignored while MapManager.IgnoreOperation is set during closing. Clicking the current
        /// element does nothing. Otherwise the previous element is deselected first, so at most one
        /// is selected at a time.
        /// </summary>
        public void SelectArea(PublicAreaElement element)
        {
            if (MapManager.IgnoreOperation)
                return;

            if (element == currentArea)
            {
                return;
            }

            if (currentArea != null)
            {
                currentArea.SelectPublicArea(false);
            }
            currentArea = element;
            currentArea.SelectPublicArea(true);
        }

        private IEnumerator WaitMove()
        {
            couldMove = false;
            yield return new WaitForSeconds(0.5f);
            couldMove = true;
        }

        /// <summary>
        /// Scans focusDic in enumeration order and switches to the first active, non-current
        /// element whose focus is closer than 2 units to the camera. For example, a camera at (0,0)
        /// and a focus at (1.5,0.5) give a distance of about 1.58, so that element becomes current.
        /// It does nothing until something is selected, and nothing during placement.
        /// </summary>
        public void JudgeCurrentArea()
        {
            if (currentArea == null || enterSelect)
                return;

            foreach (var item in focusDic)
            {
                if (item.Value == currentArea)
                    continue;

                if (!item.Value.gameObject.activeSelf)
                    continue;

                if (Vector2.Distance(CameraController.instance.Position, item.Key.position) < judgeDistance)
                {
                    currentArea.SelectPublicArea(false);
                    currentArea = item.Value;
                    currentArea.SelectPublicArea(true);
                    break;
                }
            }
        }

        public void ShowTips()
        {

        }

        public void CloseElements()
        {
            PlayAnimation(_animation, "PublicEdit_EnterEdit");
        }

        public void OpenElements()
        {
            PlayAnimation(_animation, "PublicEdit_ExitEdit");

        }

        public void PlayAnimationForward()
        {
            PlayAnimation(_animation, "PublicEdit_Open");
        }

        /// <summary>
        /// Also closes the star on the edit mode panel, matching what PlayCloseAnim does.
        /// </summary>
        public void PlayAnimationBackward()
        {
            PlayAnimation(_animation, "PublicEdit_Close");

            UIManager.instance.GetUI<UISelectAppearance>("p_editModePanel").CloseStar();
        }

        public override void OnInit()
        {
            animations = GetComponentsInChildren<DOTweenAnimation>();
            _animation = GetComponent<Animation>();

            // The close button is ignored while a close is already in progress, because ClosePanel
            // sets IgnoreOperation.
            btn_close.onClick.AddListener(() =>
            {
                if (MapManager.IgnoreOperation == false)
                    ClosePanel();
            });

            // Ending and cancelling a placement both route to EndSelect, which leaves select mode.
            ClientEventManager.GetInstance().RegisterEvent(EventType.EndPutElement, EndSelect);
            ClientEventManager.GetInstance().RegisterEvent(EventType.CancelPutElement, EndSelect);
            ClientEventManager.GetInstance().RegisterEvent(EventType.FinishOpening, EndTutorial);
        }

        /// <summary>
        /// InPublicEdit stays true until OnClose. InitElement fills areaDic, which PlayOpenAnim
        /// reads to choose the first area.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            Util.PlayEffSound("panel_open");
            MapManager.InPublicEdit = true;

            InitElement();
        }

        public override IEnumerator PlayOpenAnim()
        {
            // The loading overlay is skipped during the PublicEdit tutorial; the same check below
            // decides whether it is expanded and closed.
            if (GameManager.TutorialState != eTutorialState.PublicEdit)
                yield return UIManager.instance.OpenUI("LevelLoading", "LevelLoading_shrink");

            //画面动效
            CharacterManager.instance.ShowAllCharacters(false);
            
            //关触发区
            if (areaDic.Count > 0)
                SelectArea(areaDic.First().Value);
            // Depends on SelectArea having just set currentArea; if the panel opens with no
            // unfinished areas, nothing is selected and no trigger is changed.
            if (currentArea != null)
                MapManager.instance.ChangeTriggerState(currentArea.areaId, true);

            // Plays GameView's close animation and opens the edit mode star; PlayCloseAnim undoes
            // both outside the tutorial.
            UIManager.instance.GetUI<UIGameView>("GameView").PlayAllCloseAnim(true);
            UIManager.instance.GetUI<UISelectAppearance>("p_editModePanel").OpenStar();

            yield return YieldPlayAnimation(_animation, "PublicEdit_Open");

            // The expand runs only if the LevelLoading UI is found, and the overlay is closed
            // after the expand finishes.
            if (GameManager.TutorialState != eTutorialState.PublicEdit)
            {
                var loading = UIManager.instance.GetUI<UILoading>("LevelLoading");
                if (loading != null)
                {
                    yield return loading.PlayAnimationAsync("LevelLoading_expand");
                    UIManager.instance.CloseUI("LevelLoading");
                }
            }
        }

        public override IEnumerator PlayCloseAnim()
        {
            // Outside the tutorial, the overlay is shown only on a normal close; a close with just
            // set skips it.
            if (GameManager.TutorialState != eTutorialState.PublicEdit && !justClose)
                yield return UIManager.instance.OpenUI("LevelLoading", "LevelLoading_shrink");

            // Characters come back and the current area's trigger is turned off even during the
            // tutorial; the rest applies only outside it.
            CharacterManager.instance.ShowAllCharacters(true);
            //开区域触发
            if (currentArea != null)
                MapManager.instance.ChangeTriggerState(currentArea.areaId, false);

            if (GameManager.TutorialState != eTutorialState.PublicEdit)
            {
                if (!justClose)
                    UIManager.instance.GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);

                UIManager.instance.GetUI<UISelectAppearance>("p_editModePanel").CloseStar();
                yield return YieldPlayAnimation(_animation, "PublicEdit_Close");

                if (!justClose)
                {
                    var loading = UIManager.instance.GetUI<UILoading>("LevelLoading");
                    if (loading != null)
                    {
                        yield return loading.PlayAnimationAsync("LevelLoading_expand");
                        UIManager.instance.CloseUI("LevelLoading");
                    }
                }

                // justClose is reset only in the non-tutorial branch, after it has been read.
                if (justClose)
                    justClose = false;
            }
        }

        public Vector3 GetDyeIconPos()
        {
            return _dyeIcon.position;
        }

        public override void OnShowAnimFinished()
        {
        }

        /// <summary>
        /// Records whether this is a quick close, then follows the same path as the close button.
        /// </summary>
        public void ClosePanel(bool just = false)
        {
            justClose = just;
            ClosePanel();
        }

        void ClosePanel()
        {
            // Blocks the close button and SelectArea until OnClose clears the flag.
            MapManager.IgnoreOperation = true;
            Util.PlayEffSound("button_click");

            // If a placement is still active, its selection view is closed before the panel.
            if (enterSelect)
                UIManager.instance.GetUI<UISelectAppearance>("p_editModePanel").CloseSelect();

            Close();
        }

        void Close ()
        {
            Util.PlayEffSound("panel_close");
            // Disabled so a second click can't start another close; CloseUI's callback enables it
            // again.
            btn_close.interactable = false;
            UIManager.instance.CloseUI("p_publicEditPanel",
                () =>
                {
                    btn_close.interactable = true;
                }
                );
        }

        /// <summary>
        /// Resets both MapManager flags and clears the selection. It then deactivates and pools
        /// each element and empties both dictionaries, so the next InitElement rebuilds from the
        /// map data.
        /// </summary>
        public override void OnClose()
        {
            MapManager.InPublicEdit = false;
            MapManager.IgnoreOperation = false;

            // currentArea is set by PlayOpenAnim only when at least one area exists.
            if (currentArea != null)
                currentArea.SelectPublicArea(false);
            currentArea = null;

            foreach (var item in areaDic)
            {
                item.Value.gameObject.SetActive(false);
                _itemPool.Add(item.Value);
            }
            areaDic.Clear();
            focusDic.Clear();
        }

        public void EndTutorial(ClientEvent evt)
        {
        }
    }
}
