/*
 * Picks and starts the combination for two bonus chips that are combined. The chips' bonus types
 * form an order-free key that is looked up in a fixed table of factories. StartCombine adds the
 * new combination to a linked list before calling its Combine, and HasTrigger stays true while any
 * entry remains, that is until each combination calls EndTrigger.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class BonusCombineController : SingletonDestroyOnLoad<BonusCombineController>
    {
        /// <summary>
        /// Pair of bonus types whose equality ignores order.
        /// </summary>
        struct Key
        {
            public EBonusType BonusType0;
            public EBonusType BonusType1;

            public Key(EBonusType t0, EBonusType t1)
            {
                this.BonusType0 = t0;
                this.BonusType1 = t1;
            }

            public override bool Equals(System.Object obj)
            {
                if(obj == null)
                {
                    return false;
                }

                if(obj is Key)
                {
                    return Equals((Key)obj);
                }
                return false;
            }

            public bool Equals(Key rhs)
            {
                // Matches in either order, so (HRocket, Bomb) finds the (Bomb, HRocket) entry.
                return ((this.BonusType0 == rhs.BonusType0 && this.BonusType1 == rhs.BonusType1) ||
                        (this.BonusType1 == rhs.BonusType0 && this.BonusType0 == rhs.BonusType1));
            }

            public override int GetHashCode()
            {
                // XOR does not depend on operand order, so both orders of a pair hash the same, as
                // the order-free Equals requires.
                return BonusType0.GetHashCode() ^ BonusType1.GetHashCode();
            }
        }

        /// <summary>
        /// Uses Add through the initializer, so listing a pair and its reverse as separate entries
        /// would throw when the class is initialized; a pair with no entry simply does not combine.
        /// </summary>
        private static Dictionary<Key, Func<BonusCombine>> _combineFuncs = new Dictionary<Key, Func<BonusCombine>>
        {
            { new Key(EBonusType.Bonus_Bomb, EBonusType.Bonus_Bomb), () => { return new BonusBombBomb(); } },
            { new Key(EBonusType.Bonus_Bomb, EBonusType.Bonus_HRocket), () => { return new BonusBombRocket(); } },
            { new Key(EBonusType.Bonus_Bomb, EBonusType.Bonus_VRocket), () => { return new BonusBombRocket(); } },
            { new Key(EBonusType.Bonus_Kite, EBonusType.Bonus_Bomb), () => { return new BonusBombKite(); } },
            { new Key(EBonusType.Bonus_Kite, EBonusType.Bonus_Kite), () => { return new BonusKiteKite(); } },
            { new Key(EBonusType.Bonus_Kite, EBonusType.Bonus_HRocket), () => { return new BonusRocketKite(); } },
            { new Key(EBonusType.Bonus_Kite, EBonusType.Bonus_VRocket), () => { return new BonusRocketKite(); } },
            { new Key(EBonusType.Bonus_Rainbow, EBonusType.Bonus_Bomb), () => { return new BonusRainbowBonus(); } },
            { new Key(EBonusType.Bonus_Rainbow, EBonusType.Bonus_Kite), () => { return new BonusRainbowBonus(); } },
            { new Key(EBonusType.Bonus_Rainbow, EBonusType.Bonus_Rainbow), () => { return new BonusRainbowRainbow(); } },
            { new Key(EBonusType.Bonus_Rainbow, EBonusType.Bonus_HRocket), () => { return new BonusRainbowBonus(); } },
            { new Key(EBonusType.Bonus_Rainbow, EBonusType.Bonus_VRocket), () => { return new BonusRainbowBonus(); } },
            { new Key(EBonusType.Bonus_HRocket, EBonusType.Bonus_HRocket), () => { return new BonusRocketRocket(); } },
            { new Key(EBonusType.Bonus_HRocket, EBonusType.Bonus_VRocket), () => { return new BonusRocketRocket(); } },
            { new Key(EBonusType.Bonus_VRocket, EBonusType.Bonus_VRocket), () => { return new BonusRocketRocket(); } },
        };
        
        private LinkedList<BonusCombine> _triggers = new LinkedList<BonusCombine>();
        private ICellContainer _container;

        public bool HasTrigger
        {
            get { return _triggers.First != null; }
        }
        
        public void StartCombine(Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            // The board is fetched on the first call and reused afterwards.
            if (_container == null)
            {
                _container = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            }

            // When the pair has no entry, nothing is created, started or scored.
            if (_combineFuncs.TryGetValue(new Key(chip1.Data.bonus_type, chip2.Data.bonus_type), out var func))
            {
                var combine = func();
                // List is set and the node added before Combine runs, so a combination may call
                // EndTrigger from inside Combine or from any later scheduled action.
                combine.List = _triggers;
                _triggers.AddNode(combine);
                combine.Combine(_container, pos, chip1, chip2, cell1, cell2);
                SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.AddScore(pos, Match3Config.BonusScore);
            }
        }
    }
}
