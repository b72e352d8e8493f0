/*
 * Drives the heads-up display of a match-three level. It fills the GamePanel widgets from the
 * level goal and player data, wires the buttons, and then keeps the display in step through level,
 * cell and display events. Init must run first: it stores the panel and goal that every handler
 * later reads, and it builds dictTarget, which maps chip ids to goal items for OnCollectComplete
 * and GetTargetPos. Booster buttons go through OnClick, which checks the unlock level and stock
 * before arming a booster on the chess board and calling SelectBoosters to dim the screen.
 * OnCellUseBooster removes that dimming and plays the hammer effects.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LuaFramework;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3.Display;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelbeRix.Match3.UI
{
    /// <summary>
    /// Holds no widgets of its own; it reaches every widget through the GamePanel passed to Init.
    /// </summary>
    public class GameCtrl : Controller
    {
        private GamePanel panel;
        /// <summary>
        /// Supplies star thresholds, remaining steps and collection goals, and raises the step and
        /// all-collected events this controller listens to.
        /// </summary>
        private LevelGoal levelGoal;
        
        /// <summary>
        /// One goal item per collection chip id. The first entry reuses the panel's template and
        /// later entries are clones of it, so the template is always the first item shown.
        /// </summary>
        private Dictionary<uint, LevelGoalItemPanel> dictTarget = new Dictionary<uint, LevelGoalItemPanel>();
        /// <summary>
        /// Number of stars already lit, starting at 0. OnAddScoreComplete starts scanning
        /// thresholds from this index, so a lit star is never checked again.
        /// </summary>
        private int starCount;
        
        /// <summary>
        /// Cell mask instances shown while a booster is armed. It is null when none are shown, set
        /// by the SpawnBoostersMask callback, and set back to null when the booster is deselected.
        /// </summary>
        private List<GameInstance> listBoosterMask;

        public GameCtrl()
		{
		}
        
        
		/// <summary>
		/// Returns at once when panel is null. Otherwise panel must be a GamePanel, because the
		/// `as` cast gives null for any other Panel and the lines below read its fields. Call it
		/// once, before any handler can fire.
		/// </summary>
		public void Init(Panel panel, LevelGoal levelGoal)
        {
            if (panel == null)
            {
                return;
            }

            this.levelGoal = levelGoal;
            this.panel = panel as GamePanel;

            // The ids passed here (1 heavy hammer, 2 light hammer, 3 settings) must match the
            // cases in OnClick.
            this.panel.btnHeavyHammer.onClick.AddListener(() => { OnClick(1, null); });
            this.panel.btnLightHammer.onClick.AddListener((() => { OnClick(2, null); }));
            this.panel.btnSetting.onClick.AddListener((() =>
            {
                OnClick(3, null);
            }));
            // Lets the booster-count subscription made below be removed when the panel's
            // GameObject is destroyed.
            this.panel.onDestroy += OnDestroy;

            
            // Booster slots, the finish button, the level number and the score slider are set up
            // only in E_Game state. In any other state the level text comes from the level data's
            // level_id.
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                int level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;

                // Subscribed only in E_Game; OnDestroy unsubscribes under the same state check, so
                // the two stay paired.
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.HandlePlayerBoostersNumChanged +=
                    OnPlayerBoostersNumChanged;
                
                // Light hammer slot (slot 1). It counts as unlocked when unlocked_level <= current
                // level. When unlocked, the count is shown if stock is above zero and the add icon
                // if stock is zero. When locked, both are hidden and the lock background shows.
                // Example: unlocked_level 5, level 7, stock 0 gives the add icon and no number.
                var productConf = BoostersConfigManager.Instance.GetProduct((uint) eBoosterType.Hammer);
                if (productConf.unlocked_level <= level)
                {
                    uint aty = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity((uint) eBoosterType.Hammer);
                    this.panel.textLightHammerNumber.text = aty.ToString();
                    this.panel.textLightHammerNumber.gameObject.SetActive(aty != 0);
                    this.panel.addLightHammerObj.gameObject.SetActive(aty == 0);
                    
                    this.panel.objIcon1.SetActive(true);
                    this.panel.objNumberBg1.SetActive(true);
                    this.panel.objLockBg1.SetActive(false);
                }
                else
                {
                    this.panel.textLightHammerNumber.gameObject.SetActive(false);
                    this.panel.addLightHammerObj.gameObject.SetActive(false);
                    
                    this.panel.objIcon1.SetActive(false);
                    this.panel.objNumberBg1.SetActive(false);
                    this.panel.objLockBg1.SetActive(true);
                }
                
                // Heavy hammer slot (slot 2), following the same unlock and stock rule as slot 1.
                productConf = BoostersConfigManager.Instance.GetProduct((uint) eBoosterType.HeavyHammer);
                if (productConf.unlocked_level <= level)
                {
                    uint aty = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity((uint)eBoosterType.HeavyHammer);
                    this.panel.textHeavyHammerNumber.text = aty.ToString();
                    this.panel.textHeavyHammerNumber.gameObject.SetActive(aty != 0);
                    this.panel.addHeavyHammerObj.gameObject.SetActive(aty == 0);
                    
                    this.panel.objIcon2.SetActive(true);
                    this.panel.objNumberBg2.SetActive(true);
                    this.panel.objLockBg2.SetActive(false);
                }
                else
                {
                    this.panel.textHeavyHammerNumber.gameObject.SetActive(false);
                    this.panel.addHeavyHammerObj.gameObject.SetActive(false);
                    
                    this.panel.objIcon2.SetActive(false);
                    this.panel.objNumberBg2.SetActive(false);
                    this.panel.objLockBg2.SetActive(true);
                }
                

                // Clears every level goal and sets the FSMManager flag
                // NeedCheckWaitToExecuteMatch, letting a player end the level from this button.
                this.panel.btnFinishLevel.onClick.AddListener(() =>
                {
                    LevelController.Inst.Level.LevelGoal.ClearGoals();
                    FSMManager.Inst.NeedCheckWaitToExecuteMatch = true;
                });
                
                
                this.panel.textLevel.text = level.ToString();

                // The score slider is shown only from Match3Config.score.unlockLevel onward.
                if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no >= Match3Config.score.unlockLevel)
                {
                    this.panel.sliderScore.gameObject.SetActive(true);
                    this.panel.sliderScore.gameObject.SetActive(true);
                }
                else
                {
                    this.panel.sliderScore.gameObject.SetActive(false);
                    this.panel.sliderScore.gameObject.SetActive(false);
                }
            }
            else
            {
                this.panel.textLevel.text = LevelController.Inst.Level.Data.level_id;
            }

            // Stars 0 and 2 mark the ends of a line, and both positions are read before any star
            // moves. Each star i is then placed at fraction scores[i] / maxScore along that line.
            // Example: with scores 1000, 2500, 5000, the stars land at 0.2, 0.5 and 1.0 of the
            // way. imageStars needs at least three entries and at least as many as scores.
            Vector2 minPos = this.panel.imageStars[0].transform.position;
            Vector2 maxPos = this.panel.imageStars[2].transform.position;
            List<uint> scores = levelGoal.Data.star_scores;
            // An empty threshold list is filled with the configured defaults. The adds go into the
            // level data's own list, so OnAddScoreComplete later reads the same defaults.
            if (scores.Count == 0)
            {
                foreach (var item in Match3Config.score.defaultStarScore)
                {
                    scores.Add((uint)item);
                }
            }
            // The last threshold is treated as the top score. Both star placement and the slider
            // fraction divide by it.
            float maxScore = scores[scores.Count - 1];
            for (int i = 0; i < scores.Count; i++)
            {
                this.panel.imageStars[i].transform.position = Vector3.Lerp(minPos, maxPos, scores[i] / maxScore);
            }
            this.panel.sliderScore.value = levelGoal._currentScore;

            // The separator line shows only when the level has more than one goal.
            this.panel.imageLine.enabled = levelGoal.GoalCount > 1;
            // The coin counter stays hidden until OnEndingSettlementEnter swaps it in for the goal
            // list.
            this.panel.targetCoin.gameObject.SetActive(false);
            this.panel.textStep.text = levelGoal.LeftSteps.ToString();
            // Called once per collection goal with its chip id and required count. The first call
            // activates the template itself; each later call clones it under the same parent and
            // gives the clone the template's name.
            this.levelGoal.GetCollectionGoal((chipId, count) =>
            {
                GameObject go = null;
                if (dictTarget.Count == 0)
                {
                    go = this.panel.targetTemplate.gameObject;
                    go.SetActive(true);
                }
                else
                {
                    go = Object.Instantiate(this.panel.targetTemplate.gameObject, this.panel.targetTemplate.transform.parent);
                }
                go.name = this.panel.targetTemplate.name;
                LevelGoalItemPanel target = go.GetComponent<LevelGoalItemPanel>();
                // Dictionary.Add throws if the same chip id is reported twice.
                dictTarget.Add(chipId, target);
                
                var config = LevelManager.instance.GetChipData(chipId);
                if (config != null && config.grade_resource.Count > 0)
                {
                    // The icon comes from the chip's first grade resource and is assigned only
                    // when the asynchronous load completes.
                    string path = $"arts/ui/chipicons/{config.grade_resource[0]}.png";
                    ResourceManagerEx.instance.LoadAsync<Sprite>(path, (sprite, code) =>
                    {
                        target.icon.sprite = sprite;
                    });
                }
                // The text holds the remaining count as a plain number, which OnCollectComplete
                // parses back and counts down.
                target.text.text = count.ToString();
                target.check.enabled = false;
            });


            // Buttons stay disabled until the camera preview completes; OnAllCollect disables them
            // again.
            SetInteractable(false);

            levelGoal.OnStepChange += OnStepChange;
            levelGoal.OnAllCollect += OnAllCollect;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnEndingSettlementEnter += OnEndingSettlementEnter;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnCameraPreviewComplete += OnCameraPreviewComplete;
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.OnCellUseBooster += OnCellUseBooster;

            
            
            SingletonDestroyOnLoad<LevelDisplayController>.Inst.OnCollectComplete += OnCollectComplete;
            SingletonDestroyOnLoad<LevelDisplayController>.Inst.OnAddScoreComplete += OnAddScoreComplete;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnAddCoin += OnAddCoin;

        }

        /// <summary>
        /// Once every goal is collected, the booster and settings buttons are locked.
        /// </summary>
        private void OnAllCollect(LevelGoal obj)
        {
            this.SetInteractable(false);
        }

        private void OnCameraPreviewComplete()
        {
            SetInteractable(true);
        }

        /// <summary>
        /// Runs only while the goal group is still active. It swaps the goal list for the coin
        /// counter and seeds it with the level's current coinCount; OnAddCoin then adds one per
        /// coin that arrives.
        /// </summary>
        private void OnEndingSettlementEnter()
        {
            if (panel.targetGroup.gameObject.activeSelf)
            {
                panel.targetGroup.gameObject.SetActive(false);
                panel.targetCoin.gameObject.SetActive(true);
                panel.targetCoin.text.text = LevelController.Inst.Level.Score.coinCount.ToString();
            }
        }

        /// <summary>
        /// Flies a coin effect from the board position to the goal group at constant speed: time =
        /// distance / coinFlySpeed. For example, a distance of 6 at speed 12 takes 0.5 s. On
        /// arrival the counter text goes up by one and the effect goes back to the particle cache.
        /// </summary>
        private void OnAddCoin(int total, Position pos)
        {
            Vector3 from = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);
            Vector3 to = panel.targetGroup.position;
            float time = Vector3.Distance(from, to) / Match3Config.score.coinFlySpeed;
            ParticleInstance effect = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.GoldEffect, EParticleType.UI, LayerMask.NameToLayer("CameraCanvas"), from);
            effect.AddLoadedCallBack(x =>
            {
                // Once loaded, the effect is drawn at sorting order 100 on the CameraCanvas layer
                // so it renders over the UI.
                x.SetSortLayer(100, "CameraCanvas");
            });
            effect.transform.DOMove(to, time).OnComplete(() =>
            {
                int count = int.Parse(panel.targetCoin.text.text);
                panel.targetCoin.text.text = (count + 1).ToString();
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(effect);
            }); ;
        }

        /// <summary>
        /// Tweens the slider to total / maxScore over 0.4 s, then lights every star from starCount
        /// on whose threshold is reached. Example: thresholds 1000, 2500, 5000, starCount 0 and
        /// total 2600 light stars 0 and 1 and leave starCount at 2, so the next call checks only
        /// star 2.
        /// </summary>
        private void OnAddScoreComplete(Score score, int amount, Vector3 worldPos)
        {
            int total = score.totalScore;
            List<uint> scores = levelGoal.Data.star_scores;
            float maxScore = scores[scores.Count - 1];
            panel.sliderScore.DOValue(total / maxScore, 0.4f);

            for (int i = starCount; i < scores.Count; i++)
            {
                if (total >= scores[i])
                {
                    panel.imageStars[i].sprite = panel.spriteStar;
                    starCount = i + 1;
                }
            }
        }
        
        /// <summary>
        /// Counts a goal item down by one. When the count reaches zero, the number is cleared and
        /// the check mark fills from 0 to 1 over 0.6 s; otherwise the new number shows and the text
        /// object's tweens restart. The icon's tweens restart in both cases. Chip ids without a
        /// goal item are ignored.
        /// </summary>
        private void OnCollectComplete(uint chipId)
        {
            LevelGoalItemPanel target = null;
            if (dictTarget.TryGetValue(chipId, out target))
            {
                int cur = int.Parse(target.text.text) - 1;
                if (cur <= 0)
                {
                    target.text.text = string.Empty;
                    target.check.enabled = true;
                    target.check.fillAmount = 0;
                    target.check.DOFillAmount(1, 0.6f).SetEase(Ease.InSine);
                }
                else
                {
                    target.text.text = cur.ToString();
                    DOTween.Restart(target.text.gameObject, false);
                }
                DOTween.Restart(target.icon.gameObject, false);
            }
        }


        /// <summary>
        /// Guarded by the same state check as the subscription in Init, so the handler is only
        /// removed when it was added.
        /// </summary>
        private void OnDestroy()
        {

            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.HandlePlayerBoostersNumChanged -=
                    OnPlayerBoostersNumChanged;
            }
        }

        /// <summary>
        /// Keeps the hammer counters in step with stock, using the same number and add-icon rule as
        /// Init. Lock state is left alone, and other booster ids are ignored.
        /// </summary>
        private void OnPlayerBoostersNumChanged(uint boosterProductid, uint quantity)
        {
            if (boosterProductid == (uint) eBoosterType.Hammer)
            {
                this.panel.textLightHammerNumber.text = quantity.ToString();
                this.panel.textLightHammerNumber.gameObject.SetActive(quantity != 0);
                this.panel.addLightHammerObj.gameObject.SetActive(quantity == 0);
            }
            else if (boosterProductid == (uint) eBoosterType.HeavyHammer)
            {
                this.panel.textHeavyHammerNumber.text = quantity.ToString();
                this.panel.textHeavyHammerNumber.gameObject.SetActive(quantity != 0);
                this.panel.addHeavyHammerObj.gameObject.SetActive(quantity == 0);
            }
        }

        /// <summary>
        /// Deselects first, so the dimming is cleared even when the booster failed. On success with
        /// a hammer, it plays a fire effect at that hammer's button and spawns the hammer prefab at
        /// cell1. It then plays the prefab's animation, destroys the instance after the clip
        /// length, and schedules a hit effect at the cell after a configured number of frames.
        /// Effects return to the cache after 2 s.
        /// </summary>
        private void OnCellUseBooster(eBoosterType boosterType, ICell cell1, ICell cell2, bool isSuccess)
        {
            SelectBoosters(false);
            if (isSuccess == false)
            {
                return;
            }
            
            if (boosterType == eBoosterType.Hammer || boosterType == eBoosterType.HeavyHammer)
            {
                var targetScreenPos =  boosterType == eBoosterType.Hammer ? panel.btnLightHammer.transform.position : panel.btnHeavyHammer.transform.position;
                ParticleInstance particle = 
                    MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.HammerFireEffect,  EParticleType.UI , LayerMask.NameToLayer("CameraCanvas"), targetScreenPos);
                particle.OnParticleLoadedComplete += (x => { x.SetSortLayer(100, "CameraCanvas");});
                MonoBehaviourSingleton<ParticleManager>.GetInstance()
                    .AddCache(particle, 2f);
                

                Vector3 targetPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(cell1);
                MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(boosterType == eBoosterType.Hammer ? Match3Config.LightHammerPrefab : Match3Config.HeavyHammerPrefab, GameInstance.EType.Other, targetPos, LayerMask.NameToLayer("CameraCanvas"), (gameIns =>
                {
                    Animation anim = gameIns.FirstObject.transform.GetComponentInChildren<Animation>();
                    if (anim != null)
                    {
                        anim.Play();
                        // The instance is destroyed once the clip named "Take 001" has had time to
                        // finish.
                        LeanTween.delayedCall(anim["Take 001"].length, () =>
                        {
                            SingletonDestroyOnLoad<Spawner>.Inst.Destroy(gameIns, 0);
                        });
                        // The delay is counted in frames and taken from config separately for each
                        // hammer type, so the hit effect can be timed to the swing.
                        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other,() =>
                        {
                            ParticleInstance particleHammerHit = 
                                MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(boosterType == eBoosterType.Hammer ? Match3Config.HammerHitSmallEffect : Match3Config.HammerHitBigEffect, 
                                    EParticleType.UI, LayerMask.NameToLayer("CameraCanvas"), targetPos);
                            particleHammerHit.OnParticleLoadedComplete += (y => { y.SetSortLayer(100, "CameraCanvas");});
                            MonoBehaviourSingleton<ParticleManager>.GetInstance()
                                .AddCache(particleHammerHit, 2f);
                        },  boosterType == eBoosterType.Hammer ? Match3Config.boosters.hammerHitEffectDelayFrame : Match3Config.boosters.heavyHammerHitEffectDelayFrame);
                    }
                }));
                
                
            }
            
            
        }


        /// <summary>
        /// Mirrors the remaining step count given by the level goal's step event.
        /// </summary>
        private void OnStepChange(int num)
        {
            panel.textStep.text = num.ToString();
        }

        /// <summary>
        /// Clicks are dropped while UI input or board input is disabled. Cases 1 and 2 each toggle
        /// a hammer, and case 3 opens the pause UI.
        /// </summary>
        private void OnClick(int id, object param)
        {
            if (UIManager.instance.DisableInput || SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.DisableInput)
                return;

            switch (id)
            {
                case 1:
                {
                    ChessBoard chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
                    // The mask being enabled marks an armed booster, so clicking either hammer
                    // button while it is on deselects whatever booster is armed. In E_Game a
                    // locked hammer opens the unlock message and zero stock opens the buy UI, and
                    // neither arms the booster; outside E_Game no checks apply.
                    if (!panel.imageBoostersMask.enabled)
                    {
                        if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
                        {
                            int level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
                            PBBoostersProduct productConf = BoostersConfigManager.Instance.GetProduct((uint) eBoosterType.HeavyHammer);
                            if (productConf.unlocked_level <= level)
                            {
                                uint aty = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity((uint) eBoosterType.HeavyHammer);
                                if (aty == 0U)
                                {
                                    UIManager.instance.OpenUI("BuyBoosters", (uint) eBoosterType.HeavyHammer);
                                    return;
                                }
                            }
                            else
                            {
                                UIManager.instance.OpenDialogUI("MessageBox", "buyboosters_unlock");
                                return;
                            }
                        }
                        LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
                        chessBoard.ClearSelectedPos();
                        chessBoard.SetSelectedBooster(eBoosterType.HeavyHammer);
                        SelectBoosters(true, panel.btnHeavyHammer.transform);
                    }
                    else
                    {
                        chessBoard.ClearSelectedPos();
                        chessBoard.SetSelectedBooster();
                        SelectBoosters(false);
                    }
                }
                    break;
                // Same flow as case 1, for the light hammer (eBoosterType.Hammer) and its button.
                case 2:
                {
                    ChessBoard chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;

                    if (!this.panel.imageBoostersMask.enabled)
                    {
                        if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
                        {
                            int level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
                            PBBoostersProduct productConf = BoostersConfigManager.Instance.GetProduct((uint) eBoosterType.Hammer);
                            if (productConf.unlocked_level <= level)
                            {
                                uint aty = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity((uint) eBoosterType.Hammer);
                                if (aty == 0U)
                                {
                                    UIManager.instance.OpenUI("BuyBoosters", (uint) eBoosterType.Hammer);
                                    return;
                                }
                            }
                            else
                            {
                                UIManager.instance.OpenDialogUI("MessageBox", "buyboosters_unlock");
                                return;
                            }
                        }

                        LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
                        chessBoard.ClearSelectedPos();
                        chessBoard.SetSelectedBooster(eBoosterType.Hammer);
                        this.SelectBoosters(true, panel.btnLightHammer.transform);
                    }
                    else
                    {
                        chessBoard.ClearSelectedPos();
                        chessBoard.SetSelectedBooster();
                        this.SelectBoosters(false);
                    }
                }
                    break;
                case 3:
                {
                    LuaFramework.Util.PlayEffSound("button_click");
                    UIManager.instance.OpenUI("LevelPause");   
                }
                    break;
            }
        }


        /// <summary>
        /// Returns the world position of the goal icon for a chip, or Vector3.zero for a chip with
        /// no goal item.
        /// </summary>
        public Vector3 GetTargetPos(uint chipId)
        {
            LevelGoalItemPanel target = null;
            if (dictTarget.TryGetValue(chipId, out target))
            {
                return target.icon.transform.position;;
            }
            return Vector3.zero;
        }

        public Vector3 GetStepPos()
        {
            return panel.textStep.transform.position;
        }

        public Vector3 GetSliderScorePos()
        {
            return panel.sliderScore.transform.position;
        }


        /// <summary>
        /// Covers only the two hammer buttons and the settings button; the finish button is
        /// unaffected.
        /// </summary>
        public void SetInteractable(bool value)
        {
            this.panel.btnHeavyHammer.interactable = value;
            this.panel.btnLightHammer.interactable = value;
            this.panel.btnSetting.interactable = value;
        }

        /// <summary>
        /// Plays the tweens with id "GamePanel". Hide(false) plays the same tweens backwards and
        /// leaves the object active.
        /// </summary>
        public void Show()
        {
            panel.gameObject.SetActive(true);
            DOTween.Play("GamePanel");
        }

        public void Hide(bool immediatly)
        {
            if (immediatly)
            {
                panel.gameObject.SetActive(false);
            }  
            else
                DOTween.PlayBackwards("GamePanel");
        }
        
        /// <summary>
        /// Does nothing while the mask is still tweening, so clicks during the 0.8 s fade-in or the
        /// 0.5 s fade-out are ignored. Selecting raises the chosen button above the mask, fades the
        /// mask from alpha 0 to 0.5 and turns on sorting override for the panel canvas. It then
        /// dims every board cell flagged BlockHammer whose top chip cannot be destroyed by a
        /// hammer.
        /// </summary>
        private void SelectBoosters(bool select, Transform transfTarget = null)
        {
            Image mask = panel.imageBoostersMask;
            if (DOTween.IsTweening(mask))
            {
                return;
            }

            Canvas canvas = this.panel.GetComponent<Canvas>();

            if (select)
            {
                mask.enabled = select;

                if (transfTarget != null)
                {
                    // Order matters: the mask moves to last place first, then the button moves
                    // after it, so the button draws on top of the mask.
                    mask.transform.SetAsLastSibling();
                    transfTarget.SetAsLastSibling();
                }

                // This color, with alpha 0, is reused for the cell masks in the callback so they
                // fade in the same way.
                Color color = mask.color;
                color.a = 0;
                mask.color = color;
                mask.DOFade(0.5f, 0.8f);
                if (canvas != null)
                {
                    canvas.overrideSorting = select;
                    if (select == true)
                    {
                        canvas.sortingLayerName = "Default";
                    }
                }


                // Keyed by position so SpawnBoostersMask can test which neighbours are also
                // masked.
                Dictionary<Position, Cell> dic = new Dictionary<Position, Cell>();
                var cells = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.Cells;
                foreach (var item in cells)
                {
                    if (item.HasFlag(eCellFlag.BlockHammer))
                    {
                        var chip = item.GetToppestChip();
                        if (chip.CouldDestroyByHammer == false)
                        {
                            dic.Add(item.Pos, item);
                        }
                    }
                }

                if (dic.Count > 0)
                {
                    // The callback runs once, after every cell mask has loaded.
                    SpawnBoostersMask(dic, "cellmask", (listBoosterMask) =>
                    {
                        this.listBoosterMask = listBoosterMask;
                        foreach (var item in listBoosterMask)
                        {
                            SpriteRenderer sr = item.FirstObject.GetComponent<SpriteRenderer>();
                            if (sr == null)
                            {
                                sr = item.FirstObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
                            }

                            sr.color = color;
                            sr.DOFade(0.5f, 0.8f);
                        }
                    });
                }

            }
            else
            {
                // The mask stays enabled until its fade ends, and only then is the sorting
                // override dropped. The cell masks fade out over the same 0.5 s.
                mask.DOFade(0, 0.5f).OnComplete(delegate
                {
                    mask.enabled = select;
                    if (canvas != null)
                    {
                        canvas.overrideSorting = false;
                    }
                });
                // The cell masks are returned to the cache once faded out, and the list is then
                // cleared so those instances are not faded and cached again.
                if (this.listBoosterMask != null)
                {
                    foreach (var item in this.listBoosterMask)
                    {
                        SpriteRenderer sr = item.FirstObject.GetComponent<SpriteRenderer>();
                        if (sr == null)
                        {
                            sr = item.FirstObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
                        }
                        
                        sr.DOFade(0, 0.5f).OnComplete(() =>
                        {
                            MonoBehaviourSingleton<GameInstanceManager>.instance.AddCache(item);
                        });
                    }
                    this.listBoosterMask = null;
                }
            }
        }

        /// <summary>
        /// Builds a 4-bit code for each cell from masked neighbours (right 1, down 2, left 4, up 8)
        /// and spawns the prefab named prefix_code. For example, a cell with masked neighbours
        /// above and to the left gets 8|4 = 12, giving "cellmask_12". onComplete receives the list
        /// once every spawned instance has loaded.
        /// </summary>
        private void SpawnBoostersMask(Dictionary<Position, Cell> cells, string prefixName, Action<List<GameInstance>> onComplete)
        {
            List<GameInstance> listMask = new List<GameInstance>();
            foreach (var cell in cells)
            {
                int state = 0;
                var pos = cell.Key;
                if (cells.ContainsKey(pos.Up))
                {
                    state = state | 8;
                }
                if (cells.ContainsKey(pos.Right))
                {
                    state = state | 1;
                }
                if (cells.ContainsKey(pos.Down))
                {
                    state = state | 2;
                }
                if (cells.ContainsKey(pos.Left))
                {
                    state = state | 4;
                }

                Vector3 targetPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);
                GameInstance display =
                    SingletonDestroyOnLoad<Spawner>.Inst.SpawnToChessBoard($"{prefixName}_{state}", targetPos, 20000);
                display.AddLoadedCallBack((x =>
                {
                    if (listMask != null)
                    {
                        // Instances are added in load order, not in dictionary order.
                        listMask.Add(display);
                        if (listMask.Count == cells.Count)
                        {
                            onComplete(listMask);
                        }
                    }
                }));
            }
        }
    }
}
