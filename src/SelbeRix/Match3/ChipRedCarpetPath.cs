/*
 * A single tile of a red carpet path. It keeps its group info, marks itself as the end when index
 * + 1 equals the group count (e.g. index 4 of 5), and registers in the board's RedCarpetSet, which
 * the first tile creates.
 */
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3
{
    public class ChipRedCarpetPath : ChipBase
    {
        public bool isEnd { get; private set; }
        public int groupIdx => GroupInfo.group;
        public int index => GroupInfo.index;
        public PBGroupInfo GroupInfo { get; private set; }
        public Vector2 Direction;

        public ChipRedCarpetPath(PBChip data, int grade, PBGroupInfo groupInfo) : base(data, grade)
        {
            this.GroupInfo = groupInfo;
            if (groupInfo.count == groupInfo.index + 1)
            {
                isEnd = true;
            }

            if (LevelController.Inst.Level.ChessBoard.RedCarpetSet == null)
            {
                LevelController.Inst.Level.ChessBoard.RedCarpetSet = new RedCarpetSet();
            }
            LevelController.Inst.Level.ChessBoard.RedCarpetSet.Add(this);
        }

        /// <summary>
        /// Returns the tile at a position only if it is in the same group; off-board cells, cells
        /// without a tile and other groups give null.
        /// </summary>
        public ChipRedCarpetPath GetNeigbor(Position neigborPos)
        {
            var cell = LevelController.Inst.Level.ChessBoard.GetCell(neigborPos, true);
            if (cell == null)
                return null; //world invalid

            var carpetChip = cell.GetChip(EChipType.CT_RedCarpetPath); 
            if (carpetChip == null)
                return null;

            var carpetPath = carpetChip as ChipRedCarpetPath;
            if (carpetPath.groupIdx == groupIdx)
                return carpetPath;
            return null;
        }
    }
}
