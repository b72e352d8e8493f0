using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// The boosters the player brought into the level, and the extra steps bought during it.
    /// </summary>
    public class Boosters
    {
        private List<PBBoostersProduct> _products;
        private ChessBoard _chessBoard;

        /// <summary>How many times steps were added; it picks the next add-steps offer.</summary>
        public int addStepsTimes { get; private set; }

        public Boosters(List<PBBoostersProduct> products, ChessBoard chessBoard)
        {
            _products = products ?? new List<PBBoostersProduct>();
            _chessBoard = chessBoard;
        }

        /// <summary>Adds the steps of the current add-steps offer.</summary>
        public void AddSteps()
        {
            PBBoostersProduct product = BoostersConfigManager.Instance.GetAddStepsProducts(addStepsTimes);
            int steps = 0;
            foreach (PBBoostersItem item in BoostersConfigManager.Instance.GetItems(new List<PBBoostersProduct> { product }))
            {
                if (item.type == EBoostersType.AddStep)
                    steps += product.items.Find(i => i.item_id == item.id).number;
            }
            addStepsTimes++;
            SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.AddSteps(steps);
        }

        /// <summary>Puts the brought boosters on the board; true when any was used.</summary>
        public bool UseFrontBoosters()
        {
            List<eBoosterType> types = new List<eBoosterType>();
            foreach (PBBoostersItem item in BoostersConfigManager.Instance.GetItems(_products))
            {
                eBoosterType type = eBoosterType.None;
                if (item.type == EBoostersType.AddStep)
                    type = eBoosterType.Front_Add3Steps;
                else if (item.type == EBoostersType.Bonus)
                {
                    PBChip chip = MonoBehaviourSingleton<LevelManager>.instance.GetChipData((uint)item.chip_id);
                    type = chip != null && chip.bonus_type == EBonusType.Bonus_Rainbow ? eBoosterType.Front_Rainbow : eBoosterType.Front_RocketBomb;
                }
                if (type != eBoosterType.None && !types.Contains(type))
                    types.Add(type);
            }
            return _chessBoard.UseFrontBoosters(types);
        }
    }
}
