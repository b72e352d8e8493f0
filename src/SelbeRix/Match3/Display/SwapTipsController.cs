/*
 * Shows the player a possible swap once the board has settled. Initialize hooks the level's
 * wait-state and swap events and registers Tick, which then runs a state machine. Wait counts down
 * and asks the level for a tip; if one is found, Processing loops bounce and wobble tweens on the
 * hinted chips. After a set time it waits for those tweens to end, reports completion, and pauses
 * for an interval before replaying. Leaving the wait state, any swap, or disabling resets
 * everything to InActive and restores the chips' transforms.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRix;
using SelbeRix.Match3;
using SelbeRix.Config;

using DG.Tweening;

namespace SelbeRix.Match3.Display
{
    public class SwapTipsController : SingletonDestroyOnLoad<SwapTipsController>
    {
        /// <summary>
        /// Wait and Interval are the only states that stop counting while paused.
        /// </summary>
        enum eState
        {
            InActive = 0,
            Wait,
            Processing,
            WaitProcessingComplete,
            Interval
        }

        /// <summary>
        /// _chips hold the origin cell's chips that bounce toward _chipToPos, _swapChips hold the
        /// rotated cells' chips that wobble, and _ladybugs hold display chips that are told when a
        /// tip starts and ends.
        /// </summary>
        List<DisplayChip> _chips = new List<DisplayChip>();
        List<DisplayChip> _swapChips = new List<DisplayChip>();
        List<DisplayChip> _ladybugs = new List<DisplayChip>();
        Vector3 _chipToPos;
        SwapTips.Result _result;

        eState _state;
        float _waitTime;
        float _processingTime;
        float _intervalTime;
        int _completedAnimCount;
        bool _paused;

        public SwapTipsController()
        {

        }

        /// <summary>
        /// Disabling resets to InActive at once. A later wait-state entry still sets Wait, but its
        /// countdown is held until enabling clears the flag.
        /// </summary>
        public void Enable(bool enable)
        {
            _paused = !enable;
            if (_paused)
            {
                StartStateInActive();
            }
        }

        public void Initialize()
        {
            SingletonDestroyOnLoad < LevelLogicDelegate >.Inst.OnWaitStateEnter += OnWaitStateEnter;
            SingletonDestroyOnLoad < LevelLogicDelegate >.Inst.OnWaitStateExit += OnWaitStateExit;
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.OnCellChipSwap += OnCellChipSwap;

            FrameSchedule.Inst.RegisterDisplayAction(Tick);

            _state = eState.InActive;
        }

        void OnWaitStateEnter()
        {
            _state = eState.Wait;
            _waitTime = Match3Config.SwapTipWaitTimeAfterStable;
        }

        void OnWaitStateExit()
        {
            StartStateInActive();
        }

        void OnCellChipSwap(ICell cell1, ICell cell2, bool isSuccess, int beginFrame, int animFrame, bool isSwapBlocked)
        {
            StartStateInActive();
        }

        void StartStateInActive()
        {
            // Killing with complete false stops the hint tweens without running their OnComplete
            // callbacks, so no tween restarts itself after the reset.
            DOTween.Kill("swapTip", false);

            // Ladybugs need the end notice only if a tip was showing. From Interval they already
            // got it when the last cycle finished, and from Wait none had started.
            if (_state == eState.Processing || _state == eState.WaitProcessingComplete)
            {
                RaiseLadybugs(false);
            }
            _state = eState.InActive;

            if (_chips.Count > 0)
            {
                for (int i = 0; i < _chips.Count; i++)
                {
                    // Chips whose owner has left its cell are skipped. The rest snap back to their
                    // cell's position, undoing any partial bounce.
                    if (_chips[i] != null && _chips[i].ChipOwner.Cell != null)
                    {
                        Vector3 pos1 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(_chips[i].ChipOwner.Cell);
                        _chips[i].transform.position = pos1;
                    }
                }
                _chips.Clear();
            }

            if (_swapChips.Count > 0)
            {
                for (int i = 0; i < _swapChips.Count; i++)
                {
                    if (_swapChips[i] != null)
                    {
                        _swapChips[i].transform.rotation = Quaternion.identity;
                    }
                }
                _swapChips.Clear();
            }
        }

        void TickStateWait()
        {
            if (_paused)
            {
                return;
            }
            _waitTime -= Time.deltaTime;
            if (_waitTime < 0)
            {
                // When no tip is found the same countdown restarts, so the level is asked again
                // every wait period.
                if (!GetSwapTips())
                {
                    _state = eState.Wait;
                    _waitTime = Match3Config.SwapTipWaitTimeAfterStable;
                }
                else
                {
                    StartStateProcessing();
                }
            }
        }

        bool GetSwapTips()
        {
            SwapResult res = SingletonDestroyOnLoad<LevelController>.Inst.SwapTips.GetSwapTipsResult(2);
            if (res == null)
            {
                return false;
            }

            // The chips in RotCells will wobble, the origin chips will bounce, and ladybugs are
            // gathered from all these cells plus the target cell.
            _ladybugs.Clear();
            _swapChips.Clear();
            for (int i = 0; i < res.RotCells.Count; i++)
            {
                AddDisplayChip(res.RotCells[i], _swapChips, _ladybugs);
            }

            _chips.Clear();
            // The bounce is set up only when both ends of the swap are known. Otherwise only the
            // wobbling chips show the tip, and true is still returned.
            if (res.OriginCell != null && res.SwapTargetCell != null)
            {
                AddDisplayChip(res.OriginCell, _chips, _ladybugs);
                _chipToPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(res.SwapTargetCell);
                AddLadybugDisplayChip(res.SwapTargetCell, _ladybugs);
            }

            return true;
        }

        void AddDisplayChip(ICell cell, List<DisplayChip> list, List<DisplayChip> ladybugs)
        {
            DisplayChip dc = null;
            // Adds each destroyable chip that has a display object and stops after adding the
            // first bonus or color chip, so chips below it stay still. Chips without a display
            // object are neither added nor able to stop the walk.
            for (var it = cell.FirstDestroyableChipNode; it != null; it = it.Next)
            {
                var chip = it.Value;
                dc = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
                if (dc != null)
                {
                    list.Add(dc);
                    if (chip.Data.chip_type == EChipType.CT_Bonus || chip.Data.chip_type == EChipType.CT_Color)
                    {
                        break;
                    }
                }
            }

            AddLadybugDisplayChip(cell, ladybugs);
        }

        void AddLadybugDisplayChip(ICell cell, List<DisplayChip> ladybugs)
        {
            var ladybug = cell.GetChip(EChipType.CT_Recycle);
            if (ladybug != null)
            {
                DisplayChip dc = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(ladybug);
                if (dc != null)
                {
                    ladybugs.Add(dc);
                }
            }
        }

        void StartStateProcessing()
        {
            _state = eState.Processing;
            _processingTime = 0;
            // This runs both when the tip first appears and after each Interval, so ladybugs are
            // notified at the start of every cycle.
            RaiseLadybugs(true);

            if (_chips.Count > 0)
            {
                for (int i = 0; i < _chips.Count; i++)
                {
                    PlayMoveAnim(_chips[i]);
                }
            }

            if (_swapChips.Count > 0)
            {
                for (int i = 0; i < _swapChips.Count; i++)
                {
                    PlayRotateAnim(_swapChips[i]);
                }
            }
        }

        void PlayMoveAnim(DisplayChip chip)
        {
            Vector3 from = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(chip.ChipOwner.Cell);
            // The target is a quarter of the way toward the swap target. For example, going from
            // (0,0) toward (4,0) the chip bounces to (1,0) and back, using two yoyo loops over 2.4
            // seconds.
            Vector3 to = (_chipToPos - from) / 4 + from;
            chip.transform.DOMove(to, 1.2f).SetEase(Ease.OutBounce, 0.2f, 0.2f).SetLoops(2, LoopType.Yoyo).SetId("swapTip").OnComplete(() =>
            {
                // While Processing lasts, each finished out-and-back run replays itself. Once
                // Processing ends, the tween counts itself as done instead.
                if (_state == eState.Processing)
                {
                    PlayMoveAnim(chip);
                }
                else
                {
                    _completedAnimCount--;
                }
            });
        }

        void PlayRotateAnim(DisplayChip chip)
        {
            // Tilts the chip 10 degrees about z and back over two yoyo loops, one second per
            // wobble, and replays on the same rule as the bounce.
            chip.transform.DORotate(new Vector3(0, 0, 10), 0.5f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetId("swapTip").OnComplete(() =>
            {
                if (_state == eState.Processing)
                {
                    PlayRotateAnim(chip);
                }
                else
                {
                    _completedAnimCount--;
                }
            });
        }

        void TickStateProcessing()
        {
            _processingTime += Time.deltaTime;
            if (_processingTime > Match3Config.SwapTipDuration)
            {
                StartStateWaitProcessingComplete();
            }
        }

        void StartStateWaitProcessingComplete()
        {
            // Each hinted chip started one looping tween, so the count is the size of both lists
            // together. With no chips hinted it is zero and completion fires on the next tick.
            _completedAnimCount = _chips.Count + _swapChips.Count;
            _state = eState.WaitProcessingComplete;
        }
        
        void TickStateWaitProcessingComplete()
        {
            if (_completedAnimCount <= 0)
            {
                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseSwapTipComplete();
                RaiseLadybugs(false);
                StartStateInterval();
            }
        }

        void StartStateInterval()
        {
            _state = eState.Interval;
            _intervalTime = 0;
        }

        void TickStateInterval()
        {
            if (_paused)
            {
                return;
            }
            _intervalTime += Time.deltaTime;
            // After the interval the same chips are animated again; no new tip result is fetched.
            if (_intervalTime > Match3Config.SwapTipIntervalTime)
            {
                StartStateProcessing();
            }
        }

        void Tick()
        {
            switch (_state)
            {
                case eState.InActive:
                    break;
                case eState.Interval:
                    TickStateInterval();
                    break;
                case eState.Processing:
                    TickStateProcessing();
                    break;
                case eState.WaitProcessingComplete:
                    TickStateWaitProcessingComplete();
                    break;
                case eState.Wait:
                    TickStateWait();
                    break;
            }
        }

        void RaiseLadybugs(bool isTipsStart)
        {
            if (_ladybugs.Count > 0)
            {
                for (int i = 0; i < _ladybugs.Count; i++)
                {
                    DisplayLadybug ladybug = _ladybugs[i] as DisplayLadybug;
                    if (ladybug != null)
                    {
                        if (isTipsStart)
                        {
                            ladybug.WhenSwapTipStart();
                        }
                        else
                        {
                            ladybug.WhenSwapTipComplete();
                        }
                    }
                }
            }
        }
    }
}
