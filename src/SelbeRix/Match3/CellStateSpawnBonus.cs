/*
 * Turns the cell into the spawn point of a bonus chip. On entry it starts a CellSpawnBonusFrame
 * countdown and sets DestroyProtect until exit. It also destroys any destroyable chip with a
 * SpawnBonus destroy, then spawns the bonus chip at layer 1 unless that group already has one.
 * When the countdown ends, the cell goes to Filled or Wait.
 */
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class CellStateSpawnBonusParam : ICellStateParam
    {
        public EBonusType BonusType;
        public eSpawnType SpawnType;
    }

    /// <summary>
    /// 格子生成棋子状态
    /// </summary>
    public class CellStateSpawnBonus : CellStateAction<CellStateSpawnBonusParam>
    {
        public CellStateSpawnBonus(Cell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.SpawnBonus;
            Enter += EnterSpawnBonus;
            TickFrame += TickFrameInMatching;
            Exit += ExitSpawnBonus;
        }

        private int _spawnFrame;

        private void EnterSpawnBonus()
        {
            _spawnFrame = Match3Config.CellSpawnBonusFrame;

            PBChip data = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(Param.BonusType);
            // With no chip data for the bonus type, nothing is destroyed or spawned, but the
            // protection flag and the countdown still apply.
            if (data != null)
            {
                if (OwnerCell.FirstDestroyableChip != null)
                    OwnerCell.Destroy(new CellDestroyParam(eCellDestroyType.SpawnBonus));

                var chip = OwnerCell.GetChip(data.group_index);
                if (chip == null)
                {
                    chip = OwnerCell.SpawnChip(data, layer: 1, spawnType: Param.SpawnType);
                }
            }
            OwnerCell.SetFlag(eCellFlag.DestroyProtect);
        }

        private void TickFrameInMatching()
        {
            _spawnFrame--;
            if (_spawnFrame <= 0)
            {
                if (OwnerCell.HasDefaultLayerChips)
                {
                    OwnerCell.EnterState(eCellState.Filled);

                    // The state changes to Filled first. During settlement, the new bonus is then
                    // triggered at once at this position.
                    if (SingletonDestroyOnLoad<FSMManager>.Inst.HasInSettlement)
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.TriggerBonus(OwnerCell.Pos);
                }
                else
                    OwnerCell.EnterState(eCellState.Wait);
            }
        }

        private void ExitSpawnBonus()
        {
            OwnerCell.RemoveFlag(eCellFlag.DestroyProtect);
        }
    }
}
