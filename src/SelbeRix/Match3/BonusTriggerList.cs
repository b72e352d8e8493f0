/*
 * Carries the state of one chain of bonus triggers. It holds a stack of position and trigger-type
 * entries, option flags read by the triggers, infection chips carried along, and a per-chip grid
 * of sub-cells already damaged. New creates a root list whose SourceList is itself. Clone copies
 * the flags, stack, infections and damaged-chip table into a new list that keeps the same
 * SourceList, so branches of a chain can diverge and still reach their root. The private
 * constructor means lists come only from New and Clone.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3 {
    public class BonusTriggerList {
        public eBombExplodeType         BombExplodeType              = eBombExplodeType.Normal; // 炸弹爆炸大小
        public bool                     RocketIncludeSelf; // 火箭消除是否包括自己
        public bool                     RocketIncludeNear;
        public bool                     RocketIncludeCross; //是否需要检测十字相邻点
        public bool                     IsKiteFlyHit               = false; // 对于风筝技能而言, 是否风筝飞行结束后的结果
        public bool                     UnLockFalling              = true;
        public bool                     UnLockSwap                 = true;
        public bool                     UseChipDestroyProtect      = true;
        public bool                     UseCellDestroyProtect      = true;
        public bool                     IngoreDestroyProtectOnce   = false;
        /// <summary>
        /// Clone does not copy this value, so a cloned list starts at 0.
        /// </summary>
        public int                      AdditionalDamageProtectFrame = 0;

        /// <summary>
        /// Created on first AddDamagedChip; while null, HasDamagedChip returns false for every
        /// chip.
        /// </summary>
        private Dictionary<ICellChip, DamagedChip> _damageChips = null;

        private List<PBChip>           _carryInfection;
        private List<PBChip>           _tmpCarryInfection;
        private List<CellTriggerType>  _stack = new List<CellTriggerType>();
        private BonusTriggerList _sourceList;

        private BonusTriggerList() {
        }

        public List<PBChip> CarryInfection {
            get { return _carryInfection; }
        }

        public List<PBChip> TmpCarryInfection {
            get { return _tmpCarryInfection; }
        }

        /// <summary>
        /// Marks sub-cell (x, y) of a chip as hit. The grid is sized Width by Height on first use,
        /// so x must be below Width and y below Height. Example: for a 2x2 chip,
        /// AddDamagedChip(chip, 1, 0) makes HasDamagedChip(chip, 1, 0) true while (0, 0) stays
        /// false.
        /// </summary>
        public void AddDamagedChip(ICellChip chip, int x, int y) {
            if (_damageChips == null) {
                _damageChips = new Dictionary<ICellChip, DamagedChip>();
            }
            DamagedChip item = null;
            if (!_damageChips.TryGetValue(chip, out item)) {
                item = new DamagedChip();
                item.Chip = chip;
                item.Damaged = new bool[chip.Width, chip.Height];
                _damageChips.Add(chip, item);
            }
            item.Damaged[x, y] = true;
        }

        public bool HasDamagedChip(ICellChip chip, int x, int y) {
            if (_damageChips == null) {
                return false;
            }
            DamagedChip item = null;
            if (!_damageChips.TryGetValue(chip, out item)) {
                return false;
            }
            return item.Damaged[x, y];
        }

        private class DamagedChip {
            public ICellChip        Chip;
            public bool[,]          Damaged;
        }

        public void AddInfection(PBChip data) {
            if (_carryInfection == null) {
                _carryInfection = new List<PBChip>();
            }

            // Duplicates are ignored, so each chip appears at most once.
            if (!_carryInfection.Contains(data)) {
                _carryInfection.Add(data);
            }
        }

        /// <summary>
        /// Stores the caller's list reference itself, and Clone never copies it.
        /// </summary>
        public void SetTempInfections(List<PBChip> lst) {
            _tmpCarryInfection = lst;
        }

        public void ClearTempInfections() {
            _tmpCarryInfection = null;
        }

        public Position LastPos {
            // An empty stack yields a default Position.
            get { return _stack.Count > 0 ? _stack[_stack.Count - 1].Pos : new Position(); }
        }

        public eBonusTriggerType LastTriggerType {
            get { return _stack.Count > 0 ? _stack[_stack.Count - 1].TriggerType : eBonusTriggerType.None; }
        }

        public eBonusTriggerType FirstTriggerType {
            get { return _stack.Count > 0 ? _stack[0].TriggerType : eBonusTriggerType.None; }
        }

        public BonusTriggerList SourceList {
            get { return _sourceList; }
        }

        public BonusTriggerList Add(Position pos, eBonusTriggerType t) {
            _stack.Add(new CellTriggerType() {Pos = pos, TriggerType = t});
            return this;
        }

        public BonusTriggerList Add(Cell cell, eBonusTriggerType t) {
            _stack.Add(new CellTriggerType() {Pos = cell.Pos, TriggerType = t});
            return this;
        }

        public BonusTriggerList ResetSourceList() {
            _sourceList = this;
            return this;
        }

        public static BonusTriggerList New() {
            // The self-reference is assigned after construction because the object must exist
            // before it can point to itself.
            BonusTriggerList ret = new BonusTriggerList {_sourceList = null};
            ret._sourceList = ret;
            return ret;
        }

        public BonusTriggerList Clone() {
            BonusTriggerList ret = new BonusTriggerList();
            // The clone keeps the original's root rather than pointing at the list it was cloned
            // from.
            ret._sourceList = SourceList;
            ret.BombExplodeType = BombExplodeType;
            ret.UnLockFalling = UnLockFalling;
            ret.UnLockSwap = UnLockSwap;
            ret.RocketIncludeSelf = RocketIncludeSelf;
            ret.RocketIncludeNear = RocketIncludeNear;
            ret.RocketIncludeCross = RocketIncludeCross;
            ret.IsKiteFlyHit = IsKiteFlyHit;
            ret.UseChipDestroyProtect = UseChipDestroyProtect;
            ret.UseCellDestroyProtect = UseCellDestroyProtect;
            ret.IngoreDestroyProtectOnce = IngoreDestroyProtectOnce;
            // The stack is copied, so entries added to the clone later never appear in the
            // original.
            ret._stack.AddRange(this._stack);
            if (_carryInfection != null) {
                ret._carryInfection = new List<PBChip>(_carryInfection);
            }

            if (_damageChips != null) {
                // This dictionary copy is shallow. The DamagedChip entries and their bool arrays
                // are shared, so marking a chip both lists already track shows in both. A chip
                // first added to one list stays out of the other.
                ret._damageChips = new Dictionary<ICellChip, DamagedChip>(_damageChips);
            }
            return ret;
        }

        private struct CellTriggerType {
            public Position         Pos;
            public eBonusTriggerType TriggerType;
        }
    }

    public class BonusTriggerParam {
        public bool       IsBombBigExplode  = false; // 是否炸弹爆炸
        public bool       RocketIncludeSelf = false; // 火箭消除是否包括自己
        public bool       IsKiteFlyHit      = false; // 对于风筝技能而言, 是否风筝飞行结束后的结果
        public bool       NoneCellDestroyProtectFrame = false; //不受消除保护的影响
        public bool       UnLockFalling = true; //消除完成是否要解除下落锁
        public bool       UnLockSwap    = true; //消除完成是否要解除交换锁
        public bool       DestroySelf   = true; //消除点是否消除自己
    }
}
