/*
 * Runs one match-3 tutorial through the tutorial-processor callbacks. OnStart locks board input.
 * OnLoadStep limits input to the step's cells, sets swap hints and starts coroutines on
 * Match3TutorialManager that place arrows and highlight masks. TimeToNextStep polls for a stable
 * board, and OnClearStep and OnFinish undo the setup. BuildMaskOfCellSprites fills _cellSprites in
 * the same order as the step's cell list, and DelayShowHightlightCells reads it by that index a
 * frame later, so the masks must be built first.
 */
namespace SelbeRix.Match3.Tutorial
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using SelbeRix.BI;
    using SelbeRix.Common;
    using SelbeRix.Config;
    using SelbeRix.Match3.Display;
    using UnityEngine;

    public class Match3TutorialProcessor : SelbeRix.Tutorial.ITutorialProcessor
    {
        /// <summary>
        /// Static, so it is loaded from Resources once by the first arrow coroutine that needs it
        /// and then shared by every processor.
        /// </summary>
        private static GameObject s_arrowPrefab = null;

        private List<UnityEngine.GameObject> _arrowObjs;

        /// <summary>
        /// One entry per step cell, in step-data order. The list grows to the largest cell count
        /// seen and never shrinks; unused trailing entries are reset to default.
        /// </summary>
        private List<Match3TutorialProcessor.CellSprite> _cellSprites = new List<Match3TutorialProcessor.CellSprite>(6);

        /// <summary>
        /// Mask sprite instances spawned for the current step; OnClearStep hands each one to the
        /// GameInstanceManager cache and empties the list.
        /// </summary>
        private List<GameInstance> _cellSpritesInst = new List<GameInstance>();

        private SelbeRix.Tutorial.TutorialView _view;

        /// <summary>
        /// Handle of the running DelayShowArrows coroutine, kept so StopArrowCoroutine can cancel
        /// it before a new step starts and on clear or finish.
        /// </summary>
        private Coroutine _arrowCoroutine;
        
        public Match3TutorialProcessor()
        {
        }

        /// <summary>
        /// Gives each step cell, in board coordinates (data coordinates minus the board offset), a
        /// 4-bit mask of which other step cells touch it: 1 for a cell at X+1, 4 for X-1, 8 for Y+1
        /// and 2 for Y-1. Each new cell is compared with all earlier ones, and both cells get their
        /// bit. Example: (3,5), (4,5), (4,6) give masks 1, 4|8=12 and 2. Diagonal or duplicate
        /// positions set no bits.
        /// </summary>
        private void BuildMaskOfCellSprites(List<PBTutorialCells> cells, ChessBoard chessBoard)
        {
            for (int i = 0; i < _cellSprites.Count; i++)
            {
                this._cellSprites[i] = default(Match3TutorialProcessor.CellSprite);
            }

            if (this._cellSprites.Count < cells.Count)
            {
                for (int j = this._cellSprites.Count; j < cells.Count; j++)
                {
                    this._cellSprites.Add(default(Match3TutorialProcessor.CellSprite));
                }
            }

            for (int k = 0; k < cells.Count; k++)
            {
                Position pos = new Position(cells[k].cell_x - chessBoard.Data.offset_x,
                    cells[k].cell_y - chessBoard.Data.offset_y);
                Match3TutorialProcessor.CellSprite cellSprite2 = new Match3TutorialProcessor.CellSprite
                    {Pos = pos, Mask = 0};
                if (k > 0)
                {
                    for (int l = 0; l < k; l++)
                    {
                        Match3TutorialProcessor.CellSprite cellSprite3 = this._cellSprites[l];
                        // Same row and different column; only a column distance of exactly one
                        // counts as adjacent.
                        if (pos.Y == cellSprite3.Pos.Y && pos.X != cellSprite3.Pos.X)
                        {
                            if (pos.X == cellSprite3.Pos.X + 1)
                            {
                                cellSprite3.Mask |= 1;
                                cellSprite2.Mask |= 4;
                                // CellSprite is a struct, so the changed copy must be written back
                                // to the list.
                                this._cellSprites[l] = cellSprite3;
                            }
                            else if (pos.X == cellSprite3.Pos.X - 1)
                            {
                                cellSprite3.Mask |= 4;
                                cellSprite2.Mask |= 1;
                                this._cellSprites[l] = cellSprite3;
                            }
                        }
                        else if (pos.Y != cellSprite3.Pos.Y && pos.X == cellSprite3.Pos.X)
                        {
                            if (pos.Y == cellSprite3.Pos.Y + 1)
                            {
                                cellSprite3.Mask |= 8;
                                cellSprite2.Mask |= 2;
                                this._cellSprites[l] = cellSprite3;
                            }
                            else if (pos.Y == cellSprite3.Pos.Y - 1)
                            {
                                cellSprite3.Mask |= 2;
                                cellSprite2.Mask |= 8;
                                this._cellSprites[l] = cellSprite3;
                            }
                        }
                    }
                }

                // Stored after the inner loop so the bits gathered from all earlier neighbours are
                // kept.
                this._cellSprites[k] = cellSprite2;
            }
        }

        /// <summary>
        /// Keeps the view for sprite masks and the arrow canvas, resets the step flags, and blocks
        /// board input until OnFinish lifts the block.
        /// </summary>
        public void OnStart(SelbeRix.Tutorial.TutorialView view)
        {
            this._view = view;
            if (SingletonDestroyOnLoad<LevelController>.IsNull)
            {
                return;
            }

            this.isStable = false;
            this.gotoNext = false;
            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.DisableInput = true;
        }

        public void OnFinish()
        {
            StopArrowCoroutine();
            this._view = null;
            if (SingletonDestroyOnLoad<LevelController>.IsNull)
            {
                return;
            }

            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.DisableInput = false;
        }

        /// <summary>
        /// Resets the stability flags for the new step and returns the moves left in the level
        /// goal, or 0 when no LevelController exists.
        /// </summary>
        public int StepToNext()
        {
            if (SingletonDestroyOnLoad<LevelController>.IsNull)
            {
                return 0;
            }

            this.isStable = false;
            this.gotoNext = false;
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;
        }
        /// <summary>
        /// isStable latches once the board settles, so only one delayed call is scheduled per step;
        /// that call sets gotoNext. OnStart and StepToNext reset both flags.
        /// </summary>
        bool isStable = false;
        bool gotoNext = false;

        /// <summary>
        /// Polled repeatedly. While the board is unstable it checks again on each call. The first
        /// time the board is stable, it schedules gotoNext to turn true after
        /// Match3Config.transition.tutorialShowNextDelay seconds, and returns false until then.
        /// </summary>
        public bool TimeToNextStep()
        {
            if (SingletonDestroyOnLoad<LevelController>.IsNull)
            {
                return false;
            }

            if (!isStable)
            {
                isStable = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.IsChessboardStable();
                if (isStable)
                {
                    LeanTween.delayedCall(Match3Config.transition.tutorialShowNextDelay, () => { gotoNext = true; });
                }
            }

            return gotoNext;
        }

        /// <summary>
        /// Sets up one step. It logs the step's move to BI, applies the tap-on-bonus rule and kite
        /// targets, and limits input to enabled cells. It then builds the masks and starts the
        /// arrow and highlight coroutines before choosing the swap hint cells.
        /// </summary>
        public void OnLoadStep(PBTutorialSteps stepData)
        {
            if (SingletonDestroyOnLoad<LevelController>.IsNull)
            {
                return;
            }

            // ReSharper disable once HeuristicUnreachableCode
            if (stepData == null)
            {
                return;
            }

            //打点
            if (MonoBehaviourSingleton<SelbeRix.Tutorial.TutorialManager>.instance.Data != null)
            {
                MonoBehaviourSingleton<BIManager>.instance
                    .LogTutorials(MonoBehaviourSingleton<SelbeRix.Tutorial.TutorialManager>.instance.Data.id,
                        stepData.move, 0);
            }

            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.TapOnBonus = stepData.tap_on_bonus;
            StopArrowCoroutine();
            // Started on Match3TutorialManager because this class is not a MonoBehaviour; the
            // earlier arrow coroutine is stopped first so only one is placing arrows.
            this._arrowCoroutine = MonoBehaviourSingleton<Match3TutorialManager>.instance.StartCoroutine(this.DelayShowArrows(stepData.arrows));
            ChessBoard chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            chessBoard.PushAssignedKiteFlyTarget(stepData.kiteflys);
            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.UseOnlyEnableInputCell = true;
            // Must run before the highlight coroutine reads _cellSprites by index.
            BuildMaskOfCellSprites(stepData.cells, chessBoard);
            MonoBehaviourSingleton<Match3TutorialManager>.instance.StartCoroutine(
                DelayShowHightlightCells(stepData.cells, chessBoard));

            ICell cell = null;
            ICell cell2 = null;
            var cellToAdd = new List<ICell>();
            // TA_Rot cells are gathered as a group. Each directional type pairs its cell with the
            // neighbour in that direction, and a later directional entry overwrites an earlier
            // one. Example: TA_Down at data (2,4) pairs with data (2,3). Cells not found on the
            // board are skipped.
            for (int i = 0; i < stepData.cells.Count; i++)
            {
                ICell _cell = chessBoard.GetCell(stepData.cells[i].cell_x - chessBoard.Data.offset_x,
                    stepData.cells[i].cell_y - chessBoard.Data.offset_y);
                if (_cell == null)
                {
                    continue;
                }

                if (stepData.cells[i].anim_type == ETutorialAnimType.TA_Rot)
                {
                    cellToAdd.Add(_cell);
                }
                else if (stepData.cells[i].anim_type == ETutorialAnimType.TA_Down)
                {
                    cell = _cell;
                    cell2 = chessBoard.GetCell(stepData.cells[i].cell_x - chessBoard.Data.offset_x,
                        stepData.cells[i].cell_y - 1 - chessBoard.Data.offset_y);
                }
                else if (stepData.cells[i].anim_type == ETutorialAnimType.TA_Left)
                {
                    cell = _cell;
                    cell2 = chessBoard.GetCell(stepData.cells[i].cell_x - 1 - chessBoard.Data.offset_x,
                        stepData.cells[i].cell_y - chessBoard.Data.offset_y);
                }
                else if (stepData.cells[i].anim_type == ETutorialAnimType.TA_Right)
                {
                    cell = _cell;
                    cell2 = chessBoard.GetCell(stepData.cells[i].cell_x + 1 - chessBoard.Data.offset_x,
                        stepData.cells[i].cell_y - chessBoard.Data.offset_y);
                }
                else if (stepData.cells[i].anim_type == ETutorialAnimType.TA_Up)
                {
                    cell = _cell;
                    cell2 = chessBoard.GetCell(stepData.cells[i].cell_x - chessBoard.Data.offset_x,
                        stepData.cells[i].cell_y + 1 - chessBoard.Data.offset_y);
                }
            }

            SingletonDestroyOnLoad<LevelController>.Inst.SwapTips.SetCandidateCells(cell, cell2, cellToAdd);
        }

        private IEnumerator DelayShowHightlightCells(List<PBTutorialCells> cells, ChessBoard chessBoard)
        {
            yield return null;
            for (int i = 0; i < cells.Count; i++)
            {
                ICell cell = chessBoard.GetCell(cells[i].cell_x - chessBoard.Data.offset_x,
                    cells[i].cell_y - chessBoard.Data.offset_y);
                if (cell == null)
                {
                    continue;
                }

                if (!cells[i].locked)
                {
                    SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.AddOnlyEnableInputCell(cell);
                }

                // Index i matches because BuildMaskOfCellSprites walked the same list in the same
                // order, including cells skipped here.
                Match3TutorialProcessor.CellSprite cellSprite = this._cellSprites[i];
                int mask = cellSprite.Mask;
                string str = string.Format("cellmask_{0}", mask);
                
                GameInstance instance = GameInstanceManager.GetInstance().GetGameInstance(str,
                    GameInstance.EType.Cell, DisplayLayerHelper.DisplayLayer);

                Vector3 position = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(cellSprite.Pos);
                instance.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                instance.SetPostion(position);
                instance.SetScale(Vector3.one);
                instance.AddLoadedCallBack(delegate(GameInstance gameIns)
                {
                    if (gameIns.FirstObject != null)
                    {
                        SpriteRenderer component = gameIns.FirstObject.GetComponentInChildren<SpriteRenderer>();
                        if (component != null)
                        {
                            this._view.CreateSpriteMask(component, null);
                        }

                        component.enabled = false;
                    }
                });
                // Tracked so OnClearStep can return it to the cache.
                this._cellSpritesInst.Add(instance);
            }
        }

       /// <summary>
       /// Loads the arrow prefab on first use, then shows arrows in order of delay, each waiting
       /// only the gap since the previous one. Example: delays 0.5, 0.2 and 1.0 sort to 0.2, 0.5,
       /// 1.0 and wait 0.2, 0.3, then 0.5 seconds. Entries without is_point_cell advance the clock
       /// but create nothing. Ends with no arrows if the cell camera is missing.
       /// </summary>
       private IEnumerator DelayShowArrows(List<PBTutorialArrows> arrows)
        {
            ChessBoard chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            Camera cellCamera = MonoBehaviourSingleton<Match3TutorialManager>.instance.CellCamera;
            if (cellCamera == null)
            {
                yield break;
            }

            if (s_arrowPrefab == null)
            {
                string path = "panel/TutorialArrow";
                ResourceRequest request = Resources.LoadAsync<GameObject>(path);
                yield return request;
                s_arrowPrefab = request.asset as GameObject;
            }

            // Sorted on a copy so the step data keeps its own order.
            List<PBTutorialArrows> tmp = new List<PBTutorialArrows>(arrows);
            tmp.Sort((PBTutorialArrows a, PBTutorialArrows b) => a.delay.CompareTo(b.delay));
            float accdelay = 0.0f;
            for (int i = 0; i < tmp.Count; i++)
            {
                yield return new WaitForSeconds(tmp[i].delay - accdelay);
                accdelay = tmp[i].delay;
                if (tmp[i].is_point_cell)
                {
                    GameObject arrowObj = UnityEngine.Object.Instantiate(s_arrowPrefab);
                    if (arrowObj == null)
                    {
                        break;
                    }

                    if (_arrowObjs == null)
                    {
                        _arrowObjs = new List<GameObject>();
                    }

                    _arrowObjs.Add(arrowObj);
                    arrowObj.transform.SetParent(this._view.CanvasTransform);
                    arrowObj.transform.localScale = Vector3.one * tmp[i].scale;
                    arrowObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, tmp[i].angle));
                    // The cell's world position is projected to screen space through the cell
                    // camera with z dropped. It is then shifted by the arrow's own offset and used
                    // as the anchored position on the view canvas.
                    Vector3 pos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(tmp[i].cell_x - chessBoard.Data.offset_x,
                        tmp[i].cell_y - chessBoard.Data.offset_y);
                    pos = cellCamera.WorldToScreenPoint(pos);
                    pos.z = 0;
                    arrowObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(pos.x + tmp[i].offset_x,
                        pos.y + tmp[i].offset_y, 0);
                }
            }
        }
        
        /// <summary>
        /// Undoes OnLoadStep. It cancels the arrow coroutine, clears swap hints, re-enables UI
        /// input, allows bonus taps again and lifts the input-cell restriction. It then destroys
        /// arrows at once and returns mask instances to the cache.
        /// </summary>
        public void OnClearStep()
        {
            StopArrowCoroutine();
            if (!SingletonDestroyOnLoad<LevelController>.IsNull &&
                SingletonDestroyOnLoad<LevelController>.Inst.SwapTips != null)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.SwapTips.ClearCandidateCells();
            }

            if (!SingletonDestroyOnLoad<LevelController>.IsNull)
            {
                MonoBehaviourSingleton<UIManager>.instance.DisableInput = false;
                SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.TapOnBonus = true;
                SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.UseOnlyEnableInputCell = false;
                SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.ClearOnlyEnableInputCell();
            }

            if (_arrowObjs != null)
            {
                for (int i = 0; i < _arrowObjs.Count; i++)
                {
                    GameObject.DestroyImmediate(_arrowObjs[i]);
                }

                _arrowObjs.Clear();
            }

            for (int j = 0; j < _cellSpritesInst.Count; j++)
            {
                MonoBehaviourSingleton<GameInstanceManager>.instance.AddCache(_cellSpritesInst[j]);
            }

            _cellSpritesInst.Clear();
        }
        
        /// <summary>
        /// Does nothing when no arrow coroutine is running; clearing the handle makes a repeated
        /// call a no-op.
        /// </summary>
        private void StopArrowCoroutine()
        {
            if (this._arrowCoroutine != null)
            {
                MonoBehaviourSingleton<Match3TutorialManager>.instance.StopCoroutine(this._arrowCoroutine);
                this._arrowCoroutine = null;
            }
        }

        /// <summary>
        /// Board position of a step cell and its neighbour mask from BuildMaskOfCellSprites.
        /// </summary>
        private struct CellSprite
        {
            public Position Pos;

            public int Mask;
        }
    }
}
