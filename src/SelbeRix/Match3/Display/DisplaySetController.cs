/*
 * Draws a set-type board chip as one connected surface by placing a piece at each grid corner
 * rather than one sprite per cell. Chip events update a per-cell occupancy grid and a per-cell
 * group id, mark the set dirty and call Tick. Tick recomputes a 4-bit neighbour code for every
 * corner and keeps, swaps, creates or caches the pieces whose code changed. Group 0 holds
 * ungrouped cells and draws into _spines; SetGroup gives each listed cell its own group with a
 * separate piece grid, so that cell's pieces can be fetched on their own until CancelGroup merges
 * everything back. Subclasses choose only the key prefix and how a piece is spawned.
 */
using SelbeRix.Common;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public abstract class DisplayChipSetController
    {
        /// <summary>
        /// Piece grids for groups 1 and up; entry k - 1 belongs to group k. The arrays survive
        /// CancelGroup and are reused by later SetGroup calls.
        /// </summary>
        protected List<GameInstance[,]> _groupSpines = new List<GameInstance[,]>();
        /// <summary>
        /// Maps each grouped cell to the piece grid of the group it was given; read by
        /// GetGroupSpines and emptied by CancelGroup.
        /// </summary>
        protected Dictionary<ICell, GameInstance[,]> _groupPosSpinesDict = new Dictionary<ICell, GameInstance[,]>();

        /// <summary>
        /// Corner grid for group 0, one larger than the board in each direction so the outer edges
        /// of the outermost cells also get pieces.
        /// </summary>
        protected GameInstance[,] _spines;
        protected bool _dirty;

        /// <summary>
        /// True where a chip of this set sits; together with _groups it is the only input the
        /// corner codes are built from.
        /// </summary>
        protected bool[,] _existChips;
        /// <summary>
        /// Sort layer of the latest spawn, read with .Value by every subclass's GetGameInstance. It
        /// is set before any corner can get a non-zero code, since cells only become occupied
        /// through OnCellChipSpawn or by moving already occupied cells.
        /// </summary>
        protected int? _sortLayer;
        private int _groupCount;
        /// <summary>
        /// Group id per cell; 0 means ungrouped.
        /// </summary>
        private int[,] _groups;
        SelbeRix.Config.PBChip _chipData;
        ChessBoard _chessBoard;
        string _chipKeyPrefix;
        /// <summary>
        /// Creates the piece for key at world position pos.
        /// </summary>
        protected abstract GameInstance GetGameInstance(string key, Vector3 pos);

        public DisplayChipSetController(Level level, uint chipId, string chipKeyPrefix)
        {
            _chipData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);
            _chipKeyPrefix = chipKeyPrefix;
            _chessBoard = level.ChessBoard;
            _spines = new GameInstance[_chessBoard.Data.width + 1, _chessBoard.Data.height + 1];
            _existChips = new bool[_chessBoard.Data.width, _chessBoard.Data.height];
            _groups = new int[_chessBoard.Data.width, _chessBoard.Data.height];
        }

        /// <summary>
        /// Does nothing unless a change has set _dirty, so repeated calls without a change cost
        /// nothing.
        /// </summary>
        protected void Tick()
        {
            if (!_dirty)
                return;
            _dirty = false;
            // Inclusive loop: 0 is the ungrouped set, 1 to _groupCount are the groups made by
            // SetGroup.
            for (int k = 0; k <= _groupCount; k++)
            {
                for (int i = 0; i < _spines.GetLength(0); i++)
                {
                    for (int j = 0; j < _spines.GetLength(1); j++)
                    {
                        // Bit 0 is curPos.Left, bit 1 curPos, bit 2 curPos.Down and bit 3
                        // curPos.DownLeft, counting only cells of group k. Example: group-0 chips
                        // in curPos and curPos.Down only give 2 | 4 = 6, so the key is the prefix
                        // plus "6", such as "foam_set_6".
                        var code = 0;
                        var curPos = new Position(i, j);
                        if (HasChip(curPos.Left, k))
                        {
                            code |= 1 << 0;
                        }
                        if (HasChip(curPos, k))
                        {
                            code |= 1 << 1;
                        }
                        if (HasChip(curPos.Down, k))
                        {
                            code |= 1 << 2;
                        }
                        if (HasChip(curPos.DownLeft, k))
                        {
                            code |= 1 << 3;
                        }
                        // Group 0 draws into _spines, group k into _groupSpines[k - 1].
                        var groupList = k == 0 ? _spines : _groupSpines[k - 1];
                        // A non-zero code means at least one of the four cells around this corner
                        // belongs to group k.
                        if (code > 0 && code <= 15)
                        {
                            var key = _chipKeyPrefix + code;
                            if (groupList[i, j] != null)
                            {
                                // A piece already showing the same code is kept, so a Tick only
                                // touches corners whose neighbourhood changed.
                                if (groupList[i, j].NameKey == key)
                                    continue;
                                else
                                {
                                    // A piece with a different code goes back to the
                                    // GameInstanceManager cache before its replacement is spawned.
                                    MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(groupList[i, j]);
                                    groupList[i, j] = null;
                                }
                                    
                            }

                            var pos1 = LevelDisplayController.Inst.GetPos(curPos);
                            var pos2 = LevelDisplayController.Inst.GetPos(curPos.DownLeft);
                            // The piece is placed halfway between the display positions of curPos
                            // and curPos.DownLeft.
                            var center = (pos1 + pos2) / 2;
                            var obj = GetGameInstance(key, center);
                            // Parenting to the view of cell curPos, when there is one, is what
                            // lets DisplayRedCarpetSetController.ForeachEdge find the pieces among
                            // that cell's children.
                            var parent = LevelDisplayController.Inst.GetCell(curPos);
                            if (parent != null)
                            {
                                obj.SetParent(parent.transform);
                            }


                            groupList[i, j] = obj;

                        }
                        else
                        {
                            // Code 0: no cell of this group touches the corner, so whatever was
                            // here goes to the cache and the slot is cleared.
                            MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(groupList[i, j]);
                            groupList[i, j] = null;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Positions off the board count as empty, which gives the outer row and column of corners
        /// their partial codes. A cell counts only if it holds a chip and its group id equals
        /// group.
        /// </summary>
        bool HasChip(Position pos, int group)
        {
            if (pos.X < 0 || pos.X >= _existChips.GetLength(0))
                return false;
            if (pos.Y < 0 || pos.Y >= _existChips.GetLength(1))
                return false;
            return _existChips[pos.X, pos.Y] && _groups[pos.X, pos.Y] == group;
        }

        /// <summary>
        /// Dry run of removing the chip in cell: it clears the cell's flag, runs the same corner
        /// scan as Tick and collects the pieces a following Tick would cache or replace, without
        /// touching any piece grid. Corners whose code drops to 0 add their current entry even when
        /// it is null, so the list can hold nulls.
        /// </summary>
        protected List<GameInstance> GetRemovebleChip(ICell cell)
        {
            var origChip = _existChips[cell.Pos.X, cell.Pos.Y];
            _existChips[cell.Pos.X, cell.Pos.Y] = false;
            var list = new List<GameInstance>();
            for (int k = 0; k <= _groupCount; k++)
            {
                for (int i = 0; i < _spines.GetLength(0); i++)
                {
                    for (int j = 0; j < _spines.GetLength(1); j++)
                    {
                        var code = 0;
                        var curPos = new Position(i, j);
                        if (HasChip(curPos.Left, k))
                        {
                            code |= 1 << 0;
                        }
                        if (HasChip(curPos, k))
                        {
                            code |= 1 << 1;
                        }
                        if (HasChip(curPos.Down, k))
                        {
                            code |= 1 << 2;
                        }
                        if (HasChip(curPos.DownLeft, k))
                        {
                            code |= 1 << 3;
                        }
                        var groupList = k == 0 ? _spines : _groupSpines[k - 1];
                        if (code > 0 && code <= 15)
                        {
                            var key = _chipKeyPrefix + code;
                            if (groupList[i, j] != null)
                            {
                                if (groupList[i, j].NameKey == key)
                                    continue;
                                else
                                {
                                    list.Add(groupList[i, j]);
                                }
                            }
                        }
                        else
                        {
                            list.Add(groupList[i, j]);
                        }
                    }
                }
            }
            // Restores the flag cleared above, so this query leaves occupancy unchanged.
            _existChips[cell.Pos.X, cell.Pos.Y] = origChip;
            return list;
        }

        /// <summary>
        /// Sets sortingOrder on every Renderer under gameInstance to the chip's show_layer plus
        /// group plus 2, so higher group numbers draw above lower ones. Example: show_layer 5 and
        /// group 2 give 9.
        /// </summary>
        public void SetLayer(GameInstance gameInstance, int group)
        {
            Renderer[] spriteRenderers = gameInstance.GetComponentsInChildren<Renderer>();
            if (null != spriteRenderers && spriteRenderers.Length > 0)
            {
                for (int i = 0; i < spriteRenderers.Length; i++)
                {
                    spriteRenderers[i].sortingOrder = (int)_chipData.show_layer + group + 2;
                }
            }
        }

        /// <summary>
        /// Gives each listed cell its own new group id, counting on from _groupCount: with
        /// _groupCount at 0 and two cells, they become groups 1 and 2 using _groupSpines[0] and
        /// [1], which are allocated only if missing. A cell without a chip still gets a mapping and
        /// an empty grid but keeps group 0. A cell may appear only once until CancelGroup, because
        /// Dictionary.Add throws on a repeated key. The final Tick moves each grouped cell's pieces
        /// out of _spines into its own grid.
        /// </summary>
        public void SetGroup(List<ICell> cells)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                _groupCount++;
                if (_groupSpines.Count < _groupCount)
                    _groupSpines.Add(new GameInstance[_spines.GetLength(0), _spines.GetLength(1)]);
                _groupPosSpinesDict.Add(cells[i], _groupSpines[_groupCount - 1]);
                if (_existChips[cells[i].Pos.X, cells[i].Pos.Y])
                {
                    _groups[cells[i].Pos.X, cells[i].Pos.Y] = _groupCount;
                }
            }
            _dirty = true;
            Tick();
        }

        /// <summary>
        /// Undoes every SetGroup. It caches all pieces in every group grid but keeps the arrays,
        /// puts every cell back in group 0 and re-ticks so those pieces are rebuilt in _spines.
        /// </summary>
        public void CancelGroup()
        {
            _groupCount = 0;
            _groupPosSpinesDict.Clear();
            for (int k = 0; k < _groupSpines.Count; k++)
            {
                for (int i = 0; i < _groupSpines[k].GetLength(0); i++)
                {
                    for (int j = 0; j < _groupSpines[k].GetLength(1); j++)
                    {
                        if (_groupSpines[k][i, j] != null)
                        {
                            MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(_groupSpines[k][i, j]);
                            _groupSpines[k][i, j] = null;
                        }
                    }
                }
            }
            for (int i = 0; i < _groups.GetLength(0); i++)
            {
                for (int j = 0; j < _groups.GetLength(1); j++)
                {
                   _groups[i, j] = 0;
                }
            }
            _dirty = true;
            Tick();
        }

        /// <summary>
        /// Returns the non-null pieces of the grid SetGroup mapped to groupCell, or null when the
        /// cell is not currently grouped.
        /// </summary>
        public List<GameInstance> GetGroupSpines(ICell groupCell)
        {
            if (_groupPosSpinesDict.ContainsKey(groupCell))
            {
                List<GameInstance> list = new List<GameInstance>();
                var groupList = _groupPosSpinesDict[groupCell];
                for (int i = 0; i < groupList.GetLength(0); i++)
                {
                    for (int j = 0; j < groupList.GetLength(1); j++)
                    {
                        if (groupList[i, j]!=null)
                        {
                            list.Add(groupList[i, j]);
                        }
                    }
                }
                return list;
            }
            else
                return null;
        }

        /// <summary>
        /// Sends every slot of group 0 and of each active group to the cache and clears it;
        /// occupancy and group ids are left as they are.
        /// </summary>
        public void Destroy()
        {
            for (int k = 0; k <= _groupCount; k++)
            {
                for (int i = 0; i < _spines.GetLength(0); i++)
                {
                    for (int j = 0; j < _spines.GetLength(1); j++)
                    {
                        var groupList = k == 0 ? _spines : _groupSpines[k - 1];
                        MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(groupList[i, j]);
                        groupList[i, j] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Moves occupancy from fromCells[i] to toCells[i], with both lists paired by index. Two
        /// passes keep chained moves correct: for A→B and B→C the first pass clears A and B and
        /// records B and C, then the second sets B and C; writing each destination at once would
        /// set B and then clear it as a source. Group ids do not move.
        /// </summary>
        public virtual void OnConveyorMove(List<ICell> fromCells, List<ICell> toCells)
        {
            var list = new List<Position>();
            for (int i = 0; i < fromCells.Count; i++)
            {
                if (_existChips[fromCells[i].Pos.X, fromCells[i].Pos.Y])
                {
                    list.Add(toCells[i].Pos);
                    _existChips[fromCells[i].Pos.X, fromCells[i].Pos.Y] = false;
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                _existChips[list[i].X, list[i].Y] = true;
            }
            _dirty = true;
            Tick();
        }

        /// <summary>
        /// The sort layer is the given sortLayer or else the chip's show_layer. It is shared, so
        /// the latest spawn decides the layer of every piece created afterwards.
        /// </summary>
        public virtual void OnCellChipSpawn(ICell cell, ICellChip chip, int? sortLayer = null)
        {
            _existChips[cell.Pos.X, cell.Pos.Y] = true;
            _dirty = true;
            _sortLayer = sortLayer ?? (int)chip.Data.show_layer;
            Tick();
        }

        /// <summary>
        /// Clearing the flag lets the Tick cache or swap the pieces on this cell's four corners.
        /// </summary>
        public virtual void OnCellChipDestroy(ICell cell, ICellChip chip, ICellDestroyParam param)
        {
            _existChips[cell.Pos.X, cell.Pos.Y] = false;
            _dirty = true;
            Tick();
        }

        /// <summary>
        /// No-op by default; DisplayJellySetController overrides it to replace the per-chip
        /// display.
        /// </summary>
        public virtual void OnCellChipMinusGrade(ICell cell, ICellChip chip, ICellDestroyParam param)
        {
        }
    }

    public class DisplayFoamSetController:DisplayChipSetController
    {
        public DisplayFoamSetController(Level level, uint chipId):
            base(level, chipId, "foam_set_")
        {
        }

        protected override GameInstance GetGameInstance(string key, Vector3 pos)
        {
            var go = Spawner.Inst.SpawnToChessBoard(key, pos, _sortLayer.Value);
            return go;
        }
    }

    public class DisplayJellySetController : DisplayChipSetController
    {
        public DisplayJellySetController(Level level, uint chipId) :
            base(level, chipId, "jelly_set_")
        {
        }

        protected override GameInstance GetGameInstance(string key, Vector3 pos)
        {
            var go = Spawner.Inst.SpawnToChessBoard(key, pos, _sortLayer.Value);
            return go;
        }

        /// <summary>
        /// Besides the set's corner pieces, a chip with Grade above 0 gets its own chip display,
        /// registered in DisplayContent and placed at the cell.
        /// </summary>
        public override void OnCellChipSpawn(ICell cell, ICellChip chip, int? sortLayer = null)
        {
            base.OnCellChipSpawn(cell, chip, sortLayer);
            if(chip.Grade > 0)
            {
                var display = Spawner.Inst.SpawnChip(chip, EBirthType.UnKnown);
                DisplayContent.Inst.AddChipObj(chip, display);
                display.MoveController.ImmediatelyMoveTo(LevelDisplayController.Inst.GetPos(cell));
            }
        }

        /// <summary>
        /// Replaces the chip's display: the current one is removed and destroyed, and a FromDamage
        /// one is spawned if the grade is still above 0. Nothing happens when DisplayContent has no
        /// display for the chip.
        /// </summary>
        public override void OnCellChipMinusGrade(ICell cell, ICellChip chip, ICellDestroyParam param)
        {
            base.OnCellChipMinusGrade(cell,  chip, param);
            var display = DisplayContent.Inst.GetChipObj(chip);
            if (display == null)
                return;
            DisplayContent.Inst.RemoveChipObj(chip);
            Spawner.Inst.DestroyChipImmediately(display);
            if(chip.Grade > 0)
            {
                display = Spawner.Inst.SpawnChip(chip, EBirthType.FromDamage);
                if (display != null)
                {
                    DisplayContent.Inst.AddChipObj(chip, display);
                    display.MoveController.ImmediatelyMoveTo(LevelDisplayController.Inst.GetPos(cell));
                }
            }
        }
    }

    public class DisplayRedCarpetSetController:DisplayChipSetController
    {
        float delayTime = 0.26f;
        float duringTime = 0.8f;

        public DisplayRedCarpetSetController(Level level, uint chipId) :
            base(level, chipId, "redcarpet_side_")
        {
        }

        protected override GameInstance GetGameInstance(string key, Vector3 pos)
        {
            var go = Spawner.Inst.SpawnToChessBoard(key, pos, _sortLayer.Value);
            // This fixed name is the marker ForeachEdge looks for among a cell's children.
            go.name = "carpetEdge";
            return go;
        }

        /// <summary>
        /// Runs action on each child of cell visited by ForeachChild that is named "carpetEdge",
        /// meaning the edge pieces Tick parented to that cell. A null cell or a null action does
        /// nothing.
        /// </summary>
        public void ForeachEdge(Transform cell, System.Action<Transform> action)
        {
            if (cell == null)
                return;
            if (action != null)
                cell.ForeachChild((t) => {
                    if (t.name == "carpetEdge")
                    {
                        action.Invoke(t);
                    }
                });
        }
    }


}
