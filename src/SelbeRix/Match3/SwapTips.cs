using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Finds the move that the idle hint shows. A tutorial can fix the hint with SetCandidateCells.
    /// The level's tip entry (id = level id) says whether bonus swaps weigh more than plain matches.
    /// </summary>
    public class SwapTips
    {
        /// <summary>What kind of move a hint shows.</summary>
        public enum Result
        {
            None,
            Match,
            Bonus,
        }

        private PBSwapTipInfo _info;
        private SwapResult _candidate;

        public bool Enable { get; set; }

        public SwapTips(PBSwapTips config, string levelId)
        {
            uint id;
            if (config != null && uint.TryParse(levelId, out id))
                _info = config.tips.Find(t => t.id == id);
        }

        public void SetCandidateCells(ICell cell, ICell cell2, List<ICell> rotCells)
        {
            _candidate = new SwapResult { OriginCell = cell, SwapTargetCell = cell2 };
            if (rotCells != null)
                _candidate.RotCells.AddRange(rotCells);
        }

        public void ClearCandidateCells()
        {
            _candidate = null;
        }

        /// <summary>
        /// A swap that makes a match with at least minMatchCells other cells, or one that sets off a
        /// bonus; null when hints are off or no move exists.
        /// </summary>
        public SwapResult GetSwapTipsResult(int minMatchCells)
        {
            if (!Enable)
                return null;
            if (_candidate != null)
                return _candidate;
            ChessBoard board = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            SwapResult bestMatch = null;
            SwapResult bonus = null;
            foreach (Cell cell in board.Cells)
            {
                foreach (Position to in new[] { cell.Pos.Right, cell.Pos.Up })
                {
                    Cell other = board.GetCell(to);
                    if (other == null || !cell.HasSwapChips || !other.HasSwapChips
                        || cell.HasFlag(eCellFlag.BlockSwap) || other.HasFlag(eCellFlag.BlockSwap))
                        continue;
                    List<MatchResult> matches;
                    eSwapType swapType;
                    bool blocked;
                    if (!board.CheckSwapResult(cell.Pos, to, out matches, out swapType, out blocked))
                        continue;
                    if (swapType != eSwapType.Normal_Normal)
                    {
                        if (bonus == null)
                            bonus = new SwapResult { OriginCell = cell, SwapTargetCell = other };
                        continue;
                    }
                    foreach (MatchResult match in matches)
                    {
                        SwapResult res = new SwapResult { SwapTargetCell = board.GetCell(match.GenerateBonusPos) };
                        res.OriginCell = res.SwapTargetCell == cell ? other : cell;
                        foreach (Position pos in match.CellPoss)
                            if (pos != match.GenerateBonusPos)
                                res.RotCells.Add(board.GetCell(pos));
                        if (res.RotCells.Count >= minMatchCells && (bestMatch == null || res.RotCells.Count > bestMatch.RotCells.Count))
                            bestMatch = res;
                    }
                }
            }
            bool preferBonus = _info != null && _info.bonus_weight > _info.match_weight;
            if (preferBonus)
                return bonus ?? bestMatch;
            return bestMatch ?? bonus;
        }
    }
}
