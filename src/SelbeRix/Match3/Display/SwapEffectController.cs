/*
 * Chooses and starts the swap effect for a pair of bonus chips. Key is an unordered pair of bonus
 * types, and a static table maps each pair to a factory for a SwapEffect subclass. DoSwap builds
 * the key from the first chip in each list, creates a fresh effect, and calls Initialize and then
 * DoSwap on it. Pairs not in the table play no effect.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3.Display {
    public class SwapEffectController : SingletonDestroyOnLoad<SwapEffectController> {
        
        struct Key {
            public EBonusType        BonusType0;
            public EBonusType        BonusType1;
            
            public Key(EBonusType t0, EBonusType t1) {
                BonusType0 = t0;
                BonusType1 = t1;
            }

            public override bool Equals(object obj)
            {
                if (obj is Key)
                {
                    return Equals((Key)obj);
                }
                return false;
            }

            public bool Equals(Key rhs)
            {
                // Order does not matter: (Kite, Bomb) equals (Bomb, Kite).
                return (BonusType0 == rhs.BonusType0 && BonusType1 == rhs.BonusType1)
                    || (BonusType1 == rhs.BonusType0 && BonusType0 == rhs.BonusType1);
            }

            public override int GetHashCode()
            {
                // XOR is symmetric, so reversed pairs hash alike, as the dictionary needs for this
                // symmetric Equals.
                return BonusType0.GetHashCode() ^ BonusType1.GetHashCode();
            }
        }
        
        /// <summary>
        /// Holds one entry per unordered pair. Adding the reversed form of an existing pair would
        /// throw a duplicate-key error when the class loads, because Equals treats the two forms as
        /// the same key. Rainbow with Rainbow uses SwapEffectBonusBonus, not
        /// SwapEffectRainbowBonus.
        /// </summary>
        static Dictionary<Key, Func<SwapEffect>> _effects = new Dictionary<Key, Func<SwapEffect>>() {
            {new Key( EBonusType.Bonus_Bomb, EBonusType.Bonus_Bomb), ()=> {return new SwapEffectBonusBonus();}},
            {new Key( EBonusType.Bonus_Bomb, EBonusType.Bonus_HRocket), ()=> {return new SwapEffectBonusBonus();}},
            {new Key( EBonusType.Bonus_Bomb, EBonusType.Bonus_VRocket), ()=> {return new SwapEffectBonusBonus();}},
            {new Key( EBonusType.Bonus_Kite, EBonusType.Bonus_Bomb), ()=> {return new SwapEffectKiteBonus();}},
            {new Key( EBonusType.Bonus_Kite, EBonusType.Bonus_Kite), ()=> {return new SwapEffectKiteBonus();}},
            {new Key( EBonusType.Bonus_Kite, EBonusType.Bonus_HRocket), ()=> {return new SwapEffectKiteBonus();}},
            {new Key( EBonusType.Bonus_Kite, EBonusType.Bonus_VRocket), ()=> {return new SwapEffectKiteBonus();}},
            {new Key( EBonusType.Bonus_Rainbow, EBonusType.Bonus_Bomb), ()=> {return new SwapEffectRainbowBonus();}},
            {new Key( EBonusType.Bonus_Rainbow, EBonusType.Bonus_Kite), ()=> {return new SwapEffectRainbowBonus();}},
            {new Key( EBonusType.Bonus_Rainbow, EBonusType.Bonus_Rainbow), ()=> {return new SwapEffectBonusBonus();}},
            {new Key( EBonusType.Bonus_Rainbow, EBonusType.Bonus_HRocket), ()=> {return new SwapEffectRainbowBonus();}},
            {new Key( EBonusType.Bonus_Rainbow, EBonusType.Bonus_VRocket), ()=> {return new SwapEffectRainbowBonus();}},
            {new Key( EBonusType.Bonus_HRocket, EBonusType.Bonus_HRocket), ()=> {return new SwapEffectBonusBonus();}},
            {new Key( EBonusType.Bonus_HRocket, EBonusType.Bonus_VRocket), ()=> {return new SwapEffectBonusBonus();}},
            {new Key( EBonusType.Bonus_VRocket, EBonusType.Bonus_VRocket), ()=> {return new SwapEffectBonusBonus();}}
        };

        public void DoSwap(ICell cell0, List<ICellChip> chips0, ICell cell1, List<ICellChip> chips1, int beginFrame, int dueFrame) {
            // A null or empty list on either side means no effect.
            if(chips0 == null || chips0.Count < 1 || chips1 == null || chips1.Count < 1)
                return;
            // Only the first chip of each list picks the effect, whatever the other chips are.
            var key = new Key(chips0[0].Data.bonus_type, chips1[0].Data.bonus_type);
            if(_effects.TryGetValue(key, out var convertFunc)) {
                // Each swap gets its own new effect instance, so no animation state is shared
                // between swaps.
                var ins = convertFunc();
                if(ins != null) {
                    ins.Initialize();
                    ins.DoSwap(cell0, chips0, cell1, chips1, beginFrame, dueFrame);
                }
            }
        }
    }
}
