/*
 * Fires a bomb-plus-bomb swap. It adds one Bomb entry at pos with a Big explode type and locks the
 * 7x7 area at once. It then raises chip2's destroy and the combine, and runs BonusTriggerBomb's
 * ring-by-ring blast, which calls EndTrigger once its last ring is hit.
 */
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /*
     * 炸弹 + 炸弹
    */
    public class BonusBombBomb : BonusCombine
    {
        public BonusBombBomb() {}

        /// <summary>
        /// Chip2 goes at once; after BombBombFireFrame the two bombs blow as one Big blast at pos.
        /// </summary>
        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            var triggerList = BonusTriggerList.New();
            triggerList.BombExplodeType = eBombExplodeType.Big;
            triggerList.Add(pos, eBonusTriggerType.Bomb);
            BonusTrigger.CheckAddInfection(triggerList, cell2);

            // The area is locked before chip2's destroy is raised, so its cells are already held
            // when chip2 leaves.
            var rings = BonusTriggerBomb.LockBlast(container, pos, eBombExplodeType.Big);
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell2, chip2, new CellDestroyParam(eCellDestroyType.CombineToBonus));
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusBombBombCombine(pos, chip1, chip2);
            BonusTriggerBomb.HitBlast(container, pos, rings, triggerList, Match3Config.BombBombFireFrame + Match3Config.BombWaveDelayFrame, EndTrigger);
        }
    }
}
