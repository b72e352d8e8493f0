/*
 * Shows a pre-level panel with the level title, goal icons and counts, and up to three booster
 * buttons the player can select before starting. OnInit caches the child widgets by path, wires
 * the button clicks and builds a pool of goal icons. OnShow resets the buttons and selection, then
 * fills them from either the player's current level or the level data held by Match3PlayData. It
 * takes the first path when GameState is E_Game and an editor path otherwise. The selection flags
 * in isSltProps share their index with _frontProducts and _btnProps, and OnClickStart turns them
 * into consumed boosters. OnClose undoes the camera lock and the event subscription and returns
 * the goal icons to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LuaFramework;
using SelbeRix.Match3;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Match3.Editor;
using UnityEngine.SceneManagement;

namespace SelbeRix
{
    public class UILevelPreview : UIBase
    {
        GameObject[] _btnProps = null;
        GameObject _btnStart = null;
        GameObject _btnClose = null;
        Text textPieceNum = null;
        Text textEffectNum = null;
        Image spritePiece = null;
        Image spriteEffect = null;
        Image spriteRole = null;
        Text textTitle = null;
        /// <summary>
        /// Per-slot selection flags, indexed in step with _frontProducts and _btnProps.
        /// OnClickStart hands this same array instance to Match3PlayData.UseBoosters, so it is
        /// shared rather than copied.
        /// </summary>
        bool[] isSltProps = null;
        Transform _scaleRoot = null;

        Transform _targetRoot = null;
        GameObject _targetPrefab = null;
        GameObjectPool _targetPool = null;

        Text _startText = null;

        /// <summary>
        /// Refreshed on every OnShow. Entry i drives button _btnProps[i] and flag isSltProps[i].
        /// </summary>
        List<PBBoostersProduct> _frontProducts = null;
        /// <summary>
        /// Set when OnShow receives any parameter. It switches the start label, the open sound and
        /// the start and close flows to their retry forms.
        /// </summary>
        bool _retry = false;
        /// <summary>
        /// Hidden in OnInit and OnClose. OnShow only changes it when it is already active.
        /// </summary>
        GameObject _spine = null;

        public UILevelPreview() 
        {
        }

        /// <summary>
        /// Every widget is found by a fixed hierarchy path under "bg". If a child is renamed, Find
        /// returns null and the following .gameObject or GetComponent call throws here.
        /// </summary>
        public override void OnInit()
        {
            var root = transform;
            _scaleRoot = root.Find("bg");
            _targetRoot = root.Find("bg" + "/" + "GridTarget");
            _targetPrefab = root.Find("bg" + "/" + "GridTarget" + "/" + "SpriteTargetIcon").gameObject;

            Transform wndRoot = root.Find("bg");
            Transform rankRoot = wndRoot.Find("GroupRole");

            _btnStart = wndRoot.Find("BtnStart").gameObject;
            _startText = wndRoot.Find("BtnStart/Text").GetComponent<Text>();
            _btnClose = wndRoot.Find("BtnClose").gameObject;
            _btnProps = new GameObject[3];
            _btnProps[0] = wndRoot.Find("BtnProps1").gameObject;
            _btnProps[1] = wndRoot.Find("BtnProps2").gameObject;
            _btnProps[2] = wndRoot.Find("BtnProps3").gameObject;
            textTitle = wndRoot.Find("TextTitle").GetComponent<Text>();
            textPieceNum = rankRoot.Find("SkillPanel/TextPieceNum").GetComponent<Text>();
            textEffectNum = rankRoot.Find("SkillPanel/TextEffectNum").GetComponent<Text>();
            spritePiece = rankRoot.Find("SkillPanel/SpritePiece").GetComponent<Image>();
            spriteEffect = rankRoot.Find("SkillPanel/SpriteEffect").GetComponent<Image>();
            spriteRole = rankRoot.Find("SpritePoet").GetComponent<Image>();
            var grid = wndRoot.Find("GridTarget");

            _btnClose.GetComponent<Button>().onClick.AddListener(OnClickClose);
            _btnStart.GetComponent<Button>().onClick.AddListener(OnClickStart);
            _btnProps[0].GetComponent<Button>().onClick.AddListener(SelectBooster1);
            _btnProps[1].GetComponent<Button>().onClick.AddListener(SelectBooster2);
            _btnProps[2].GetComponent<Button>().onClick.AddListener(SelectBooster3);
            // Booster buttons start hidden. SetPropsInfo reveals each one only after its icon
            // request completes.
            _btnProps[0].SetActive(false);
            _btnProps[1].SetActive(false);
            _btnProps[2].SetActive(false);
            _spine = transform.Find("spine").gameObject;
            _spine.SetActive(false);

            // Goal icon instances are cloned from the template child and reused across openings.
            // OnClose returns them under the same "targets" key.
            _targetPool = GetPool("targets", _targetPrefab, 1, 10);
            
            // Sized from the configured front booster count, not from the three buttons.
            isSltProps = new bool[BoostersConfigManager.Instance.FrontCount];
        }

        /// <summary>
        /// Keeps a booster button's count in step when the inventory changes while the panel is
        /// open, for example after a purchase from BuyBoosters. Events arriving while the panel is
        /// not Opened are ignored. The slot is found by product id, and the loop stops at the first
        /// match.
        /// </summary>
        void HandlePlayerBoostersNumChanged(uint boosterProductid, uint quantity)
        {
            if (State != eUIState.Opened)
            {
                return;
            }

            for (int i = 0; i < _frontProducts.Count && i < _btnProps.Length; ++i)
            {
                if (_frontProducts[i].id == boosterProductid)
                {
                    Text text = _btnProps[i].transform.Find("TextCount").GetComponent<Text>();
                    Image image = _btnProps[i].transform.Find("SpriteAdd").GetComponent<Image>();
                    // A quantity of 0 shows the add sign with empty text. Any other quantity shows
                    // the number, e.g. 3 gives "3" and hides the add sign.
                    if (quantity == 0)
                    {
                        image.enabled = true;
                        text.text = string.Empty;
                    }
                    else
                    {
                        image.enabled = false;
                        text.text = quantity.ToString();
                    }
                    // The count stays hidden while the slot is selected, because the selected look
                    // from ToggleProps replaces it.
                    text.gameObject.SetActive(!isSltProps[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Plays the restart sound for a retry and the normal open sound otherwise. It then grows
        /// the window from zero to full size over 0.3 s with an overshoot, and the caller can wait
        /// on the returned tween.
        /// </summary>
        public override PlayAnimYield OpenAnim()
        {
            if (_retry)
            {
                LuaFramework.Util.PlayEffSound("level_restart");
            }
            else
            {
                LuaFramework.Util.PlayEffSound("panel_open");
            }
            // The scale is forced to zero first so the pop-in always starts from nothing, even if
            // the last close left it elsewhere.
            _scaleRoot.localScale = Vector3.zero;
            return YieldTween(_scaleRoot.DOScale(1, 0.3f).SetEase(Ease.OutBack));
        }

        public override PlayAnimYield CloseAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_close");
            // Shrinks the window back to zero over 0.3 s, easing in with a slight pull-back.
            return YieldTween(_scaleRoot.DOScale(0, 0.3f).SetEase(Ease.InBack));
        }

        /// <summary>
        /// Buttons are re-enabled here because OnClickStart disables them all when it enters a
        /// level.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            _btnStart.GetComponent<Button>().interactable = true;
            _btnClose.GetComponent<Button>().interactable = true;
            foreach (var btn in _btnProps)
            {
                btn.GetComponent<Button>().interactable = true;
            }

            // In game mode the camera is locked and inventory changes are watched. OnClose undoes
            // both under the same condition.
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                if (CameraController.GetInstance() != null)
                {
                    CameraController.GetInstance().LockCamera(true);
                }
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.HandlePlayerBoostersNumChanged += HandlePlayerBoostersNumChanged;
            }

            // Only the argument count matters, not the values. OnShow() gives START, and
            // OnShow(anything) gives RETRY.
            if (param.Length > 0)
            {
                _retry = true;
            }
            else
            {
                _retry = false;
            }
            if (_retry)
            {
                _startText.text = "RETRY";
            }
            else
            {
                _startText.text = "START";
            }

            if (_spine.activeSelf)
            {
                _spine.SetActive(_retry);
            }
            // All three buttons are hidden again so stale icons are not shown. SetPropsInfo
            // re-activates each one once its icon arrives.
            if (_btnProps[0].activeSelf)
            {
                _btnProps[0].SetActive(false);
            }
            if (_btnProps[1].activeSelf)
            {
                _btnProps[1].SetActive(false);
            }
            if (_btnProps[2].activeSelf)
            {
                _btnProps[2].SetActive(false);
            }
            // Clears the selection from the previous opening. Indices 0 to 2 are written directly.
            isSltProps[0] = false;
            isSltProps[1] = false;
            isSltProps[2] = false;
            _frontProducts = BoostersConfigManager.Instance.GetFrontProducts();
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                // The player's current level number feeds both the title and the unlock comparison
                // below.
                int idx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
                string levelTitle = string.Format("Level {0}", idx);
                textTitle.text = levelTitle;

                if (_frontProducts != null)
                {
                    for (int i = 0; i < _frontProducts.Count; ++i)
                    {
                        PBBoostersProduct product = _frontProducts[i];
                        uint num = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity(product.id);
                        // A booster is locked while its unlock level is above the current level.
                        // For example, unlocked_level 10 at level 7 is locked and shows only the
                        // lock background, while at level 10 it is unlocked.
                        bool isLocked = product.unlocked_level > idx;
                        if (!isLocked)
                        {
                            _btnProps[i].transform.Find("SpriteSelectBg").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteNumBg").gameObject.SetActive(true);
                            // The add sign shows when the player owns none of the booster, and the
                            // count shows when they own some.
                            _btnProps[i].transform.Find("SpriteAdd").gameObject.SetActive(num == 0);
                            _btnProps[i].transform.Find("SpriteSelect").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("TextCount").gameObject.SetActive(num != 0);
                            _btnProps[i].transform.Find("SpriteLockBg").gameObject.SetActive(false);
                        }
                        else
                        {
                            _btnProps[i].transform.Find("SpriteSelectBg").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteNumBg").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteAdd").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteSelect").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("TextCount").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteLockBg").gameObject.SetActive(true);
                        }
                        // The icon loads asynchronously. The coroutine then activates the button
                        // and writes the count and add sign again from num.
                        StartCoroutine(SetPropsInfo(product.id, i, num, isLocked));
                    }
                }

                // Goals are reached through level setup, then level file, then level goal. A
                // missing link at any step leaves the goal grid empty.
                PBLevelSetup levelSetup = LevelManager.GetInstance().GetLevelSetup(idx);
                if (levelSetup != null)
                {
                    var levelSetting = LevelManager.instance.GetLevelFile(levelSetup.level_file);
                    if (levelSetting != null)
                    {
                        PBLevelGoal goal = levelSetting.level_goal;
                        if (goal != null)
                        {
                            LoadTarget(goal);
                        }
                    }
                }
            }
            else
            {
                // In the editor path, the level data is already loaded in Match3PlayData. The
                // title becomes name_id, and every booster shows as unlocked with a fixed count of
                // 99 instead of real inventory.
                PBLevelSetting levelSetting = SingletonBase<Match3PlayData>.GetInstance().Data;
                if (levelSetting != null)
                {
                    string levelTitle = string.Format("{0}_{1}", levelSetting.level_name, levelSetting.level_id);
                    textTitle.text = levelTitle;

                    if (_frontProducts != null)
                    {
                        for (int i = 0; i < _frontProducts.Count; ++i)
                        {
                            PBBoostersProduct product = _frontProducts[i];
                            StartCoroutine(SetPropsInfo(product.id, i, 99, false));
                            _btnProps[i].transform.Find("SpriteSelectBg").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteNumBg").gameObject.SetActive(true);
                            _btnProps[i].transform.Find("SpriteAdd").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("SpriteSelect").gameObject.SetActive(false);
                            _btnProps[i].transform.Find("TextCount").gameObject.SetActive(true);
                            _btnProps[i].transform.Find("SpriteLockBg").gameObject.SetActive(false);
                        }
                    }

                    PBLevelGoal goal = levelSetting.level_goal;
                    if (goal != null)
                    {
                        LoadTarget(goal);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one pooled icon per goal entry that has a nonzero number and chip data with at
        /// least one grade resource. Skipped entries leave no gap. The count text is set at once,
        /// and the sprite is filled in when the async load calls back. For example, a first grade
        /// resource "x" loads "arts/ui/chipicons/x.png".
        /// </summary>
        void LoadTarget(PBLevelGoal goals)
        {
            for (int i = 0; i < goals.collections.Count; ++i)
            {
                var item = goals.collections[i];
                var chipData = LevelManager.instance.GetChipData(item.chip_id);
                if (chipData == null || chipData.grade_resource.Count < 1)
                {
                    continue;
                }

                uint num = item.number;
                if (num == 0)
                {
                    continue;
                }

                string spriteName = chipData.grade_resource[0];
                var GoalItem = _targetPool.NextAvailableObject();
                // Pooled objects may keep a transform from earlier use, so the icon is reparented
                // and its local position and scale are reset.
                GoalItem.transform.SetParent(_targetRoot);
                GoalItem.transform.localPosition = Vector3.zero;
                GoalItem.transform.localScale = Vector3.one;
                GoalItem.transform.Find("TextCount").GetComponent<Text>().text = num.ToString();
                var sprite = GoalItem.GetComponent<Image>();
                var iconPath = string.Format("arts/ui/chipicons/{0}.png", spriteName);
                MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>(iconPath, (px, code) =>
                {
                    sprite.sprite = px;
                });
            }
        }

        /// <summary>
        /// In game mode, a retry leaves the running level through ExitLevel with false. On first
        /// entry it cancels the loading screen, closes the game view animations and this panel. In
        /// editor mode it closes the panel, clears the play data and reloads the editor scene.
        /// </summary>
        void OnClickClose()
        {
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                if (_retry)
                {
                    GameManager.instance.ExitLevel("LevelPreview", false);
                }
                else
                {
                    UILoading ui = UIManager.instance.GetUI<UILoading>("LevelLoading");
                    if (ui != null)
                    {
                        // The coroutine runs on UIManager, so it does not depend on this panel,
                        // which is closed a few lines later.
                        UIManager.instance.StartCoroutine(CloseLevelLoadingUI(ui));
                    }

                    UIGameView ui2 = UIManager.instance.GetUI<UIGameView>("GameView");
                    if (ui2 != null)
                    {
                        ui2.PlayAllCloseAnim(false);
                    }
                    UIManager.instance.CloseUI("LevelPreview");
                }
            }
            else
            {
                UIManager.instance.CloseUI("LevelPreview");
                SingletonBase<Match3PlayData>.GetInstance().ClearData();
                SceneManager.LoadScene("Landscape_Editor");
            }
        }

        /// <summary>
        /// Waits for the cancel animation to finish before closing the loading UI, so the animation
        /// is not cut off.
        /// </summary>
        IEnumerator CloseLevelLoadingUI(UILoading loading)
        {
            yield return loading.PlayAnimationAsync("LevelLoading_cancelprepare", null);
            UIManager.instance.CloseUI("LevelLoading");
        }

        /// <summary>
        /// In game mode at least one heart is required. With none, BuyLives opens and the panel
        /// stays as it is. Otherwise the previous booster list is cleared, one unit of each
        /// selected booster is consumed and recorded, and the level is restarted or entered. In
        /// editor mode the panel closes and EditorLevelManager enters the level.
        /// </summary>
        void OnClickStart()
        {
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                int heartNum = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Heart);
                if (heartNum < 1)
                {
                    UIManager.instance.OpenUI("BuyLives");
                    return;
                }

                SingletonBase<Match3PlayData>.GetInstance().BoostersProducts.Clear();
                SingletonBase<Match3PlayData>.GetInstance().UseBoosters = isSltProps;
                // Products are fetched again. The loop is bounded by both the flag array and the
                // product list.
                List<PBBoostersProduct> frontProducts = BoostersConfigManager.Instance.GetFrontProducts();
                for (int i = 0; i < isSltProps.Length && i < frontProducts.Count; ++i)
                {
                    if (isSltProps[i])
                    {
                        // The booster is taken from the inventory at this point, before the level
                        // begins.
                        LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.RemoveBooster(frontProducts[i].id, 1);
                        SingletonBase<Match3PlayData>.GetInstance().BoostersProducts.Add(frontProducts[i]);
                    }
                }

                if (_retry)
                {
                    GameManager.instance.ExitLevel("LevelPreview", true);
                }
                else
                {
                    UIRankChangePanel.UpdateMyRankData();
                    GameManager.instance.EnterLevel(false);

                    // Every button is disabled to block repeat clicks while the level loads.
                    // OnShow re-enables them.
                    _btnStart.GetComponent<Button>().interactable = false;
                    _btnClose.GetComponent<Button>().interactable = false;
                    foreach (var btn in _btnProps)
                    {
                        btn.GetComponent<Button>().interactable = false;
                    }
                }
            }
            else
            {
                UIManager.instance.CloseUI("LevelPreview");
                SingletonBase<Match3PlayData>.GetInstance().ClearData();
                string path = SingletonBase<Match3PlayData>.GetInstance().LevelFullPath;
                var levelSetting = SingletonBase<Match3PlayData>.GetInstance().Data;
                SingletonBase<EditorLevelManager>.GetInstance().EnterLevel(path, levelSetting, null);
            }
        }

        /// <summary>
        /// Handles the click on slot 0. A missing product does nothing, and a locked product shows
        /// the unlock message. With none owned it opens BuyBoosters for that product id, and with
        /// some owned it flips the selection.
        /// </summary>
        void SelectBooster1()
        {
            LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
            if (_frontProducts == null || _frontProducts.Count < 1)
            {
                return;
            }
            var curProduct = _frontProducts[0];
            int levelIndex = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            if (curProduct.unlocked_level > levelIndex)
            {
                UIManager.instance.OpenDialogUI("MessageBox", "buyboosters_unlock");
                return;
            }

            uint num = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity(curProduct.id);
            // num is unsigned, so this test is true only when the player owns none.
            if (num <= 0)
            {
                UIManager.instance.OpenUI("BuyBoosters", curProduct.id);
            }
            else
            {
                TogglePropsWithIdx(0, !isSltProps[0]);
            }
        }

        /// <summary>
        /// Same flow as SelectBooster1 for slot 1. It needs at least two products.
        /// </summary>
        void SelectBooster2()
        {
            LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
            if (_frontProducts == null || _frontProducts.Count < 2)
            {
                return;
            }
            var curProduct = _frontProducts[1];
            int levelIndex = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            if (curProduct.unlocked_level > levelIndex)
            {
                UIManager.instance.OpenDialogUI("MessageBox", "buyboosters_unlock");
                return;
            }
            uint num = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity(curProduct.id);
            if (num <= 0)
            {
                UIManager.instance.OpenUI("BuyBoosters", curProduct.id);
            }
            else
            {
                TogglePropsWithIdx(1, !isSltProps[1]);
            }
        }

        /// <summary>
        /// Same flow as SelectBooster1 for slot 2. It needs at least three products.
        /// </summary>
        void SelectBooster3()
        {
            LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
            if (_frontProducts == null || _frontProducts.Count < 3)
            {
                return;
            }
            var curProduct = _frontProducts[2];
            int levelIndex = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            if (curProduct.unlocked_level > levelIndex)
            {
                UIManager.instance.OpenDialogUI("MessageBox", "buyboosters_unlock");
                return;
            }

            uint num = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity(curProduct.id);
            if (num <= 0)
            {
                UIManager.instance.OpenUI("BuyBoosters", curProduct.id);
            }
            else
            {
                TogglePropsWithIdx(2, !isSltProps[2]);
            }
        }

        /// <summary>
        /// Stores the flag before redrawing, since OnClickStart later reads isSltProps. Callers
        /// pass the inverse of the current flag to toggle it.
        /// </summary>
        void TogglePropsWithIdx(int idx, bool selected)
        {
            isSltProps[idx] = selected;
            ToggleProps(idx, isSltProps[idx]);
        }
        /// <summary>
        /// A selected slot shows the select marker and its background and hides the number
        /// background and count. Deselecting reverses this. SpriteAdd is left alone because
        /// selection only happens when the count is above zero.
        /// </summary>
        void ToggleProps(int idx, bool select)
        {
            GameObject target = null;
            target = _btnProps[idx];
            if (target != null)
            {
                target.transform.Find("SpriteNumBg").gameObject.SetActive(!select);
                target.transform.Find("SpriteSelect").gameObject.SetActive(select);
                target.transform.Find("SpriteSelectBg").gameObject.SetActive(select);
                target.transform.Find("TextCount").gameObject.SetActive(!select);
            }
        }

        /// <summary>
        /// Coroutine that requests either the lock icon or the normal icon for a product and waits
        /// on the request. It then activates the button and applies the icon, count and add sign.
        /// For example, num 0 gives empty text with the add image enabled, and num 5 gives "5" with
        /// it disabled.
        /// </summary>
        IEnumerator SetPropsInfo(uint productId, int idx, uint num, bool isLocked)
        {
            BoostersConfigManager.IconRequest request;
            if (isLocked)
            {
                request = BoostersConfigManager.Instance.GetBoostersLockIcon(productId);
            }
            else
            {
                request = BoostersConfigManager.Instance.GetBoostersIcon(productId);
            }
            yield return request;
            GameObject btnProps = _btnProps[idx];
            btnProps.SetActive(true);
            Text textNum = btnProps.transform.Find("TextCount").GetComponent<Text>();
            Image spriteAdd = btnProps.transform.Find("SpriteAdd").GetComponent<Image>();
            Image spriteIcon = btnProps.transform.Find("SpriteIcon").GetComponent<Image>();
            
            // request.Tex is read only after the yield above, once the request has been waited on.
            spriteIcon.sprite = request.Tex;
            if (num > 0)
            {
                textNum.text = num.ToString();
                spriteAdd.enabled = false;
            }
            else
            {
                textNum.text = string.Empty;
                spriteAdd.enabled = true;
            }
        }

        /// <summary>
        /// Copies the given sprites and counts into the role and skill panel widgets cached in
        /// OnInit.
        /// </summary>
        void SetRoleInfo(string roleName, Sprite roleSprite, Sprite pieceSprite, Sprite effectSprite, int pieceNum, int effectNum)
        {
            spriteRole.sprite = roleSprite;
            spritePiece.sprite = pieceSprite;
            spriteEffect.sprite = effectSprite;
            textPieceNum.text = pieceNum.ToString();
            textEffectNum.text = effectNum.ToString();
        }

        public override void OnShowAnimFinished()
        {
        }

        /// <summary>
        /// Hides the spine object. In game mode it also unlocks the camera and removes the
        /// inventory handler. It then returns every goal icon to the pool so the next OnShow starts
        /// with an empty grid.
        /// </summary>
        public override void OnClose()
        {
            _spine.SetActive(false);
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                if (CameraController.GetInstance() != null)
                {
                    CameraController.GetInstance().LockCamera(false);
                }
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.HandlePlayerBoostersNumChanged -= HandlePlayerBoostersNumChanged;
            }

            // The child list is taken as an array first, and then each child is handed back to the
            // "targets" pool.
            Transform[] targets = EditorTransformExtend.GetChildren(_targetRoot);
            for (int i = 0; i < targets.Length; ++i)
            {
                _targetPool.ReturnObjectToPool("targets", targets[i].gameObject);
            }
            // Unparents whatever is still under the grid, so the next LoadTarget does not add
            // icons beside old ones.
            _targetRoot.DetachChildren();
        }
    }
}
