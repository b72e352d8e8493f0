/*
 * Routes bonus-piece events on the match-3 board. Game logic calls a Raise method, and each one
 * passes its arguments unchanged to one event, doing nothing when no handler is attached. The
 * events cover single bonuses firing and playing effects, pairs of bonuses combining, and a few
 * general events for swaps, triggers and bonuses made by matches. The class stores nothing besides
 * the handler lists, so the order of events is set only by the callers. The null-conditional call
 * reads the delegate once, so subscribing or unsubscribing during a raise affects only later
 * raises. A handler that throws stops the remaining handlers, and the exception reaches the Raise
 * caller.
 */
using System;

namespace SelbeRix.Match3
{
    public class BonusLogicDelegate : SingletonDestroyOnLoad<BonusLogicDelegate>
    {
        public event BonusBombFire OnBonusBombFire;
        /// <summary>
        /// This event shares its delegate type with the event declared below it, so one handler
        /// method can be attached to both the rainbow-with-bonus and the rainbow-with-rainbow
        /// firing.
        /// </summary>
        public event BonusRainbowFireWithBonus OnBonusRainbowFireWithBonus;
        public event BonusRainbowFireWithBonus OnBonusRainbowFireWithRainbow;
        public event BonusBombFireEffect OnBonusBombFireEffect;
        public event BonusRainbowFire OnBonusRainbowFire;

        public event BonusRainbowLightning OnBonusRainbowLightning;
        public event RainbowLightningWithBonus OnRainbowLightningWithBonus;

        public event BonusRainbowEndEffect OnBonusRainbowEndEffect;
        public event BonusRainbowEndEffectWithBonus OnBonusRainbowEndEffectWithBonus;
        public event BonusKiteFire OnBonusKiteFire;
        public event BonusKiteFireWithBonus OnBonusKiteFireWithBonus;
        public event BonusKiteFireEnd OnBonusKiteFireEnd;
        public event BonusKiteFly OnBonusKiteFly;
        public event BonusKiteEndEffect OnBonusKiteEndEffect;
        public event BonusKiteEndEffectWithBonus OnBonusKiteEndEffectWithBonus;
        public event BonusHRoketFire OnBonusHRoketFire;
        public event BonusHRoketEffect OnBonusHRoketEffect;
        public event BonusVRoketFire OnBonusVRoketFire;
        public event BonusVRoketEffect OnBonusVRoketEffect;
        /// <summary>
        /// RaiseBonusRocketRocket raises this with one position, both chips, and the left, right,
        /// top and bottom positions.
        /// </summary>
        public event BonusRocketRocketEffect OnBonusRocketRocket;

        /// <summary>
        /// Combine events take one of two argument shapes: a pair of cells, or a position with two
        /// chips. RaiseBonusRainbowRainbowCombine passes both shapes at once.
        /// </summary>
        public event BonusKiteBombCombine OnBonusKiteBombCombine;
        public event BonusBombBombCombine OnBonusBombBombCombine;
        public event BonusRainbowBombCombine OnBonusRainbowBombCombine;
        public event BonusRainbowKiteCombine OnBonusRainbowKiteCombine;
        public event BonusKiteKiteCombine OnBonusKiteKiteCombine;
        public event BonusRainbowRainbowCombine OnBonusRainbowRainbowCombine;
        public event BonusVRocketKiteCombine OnBonusVRocketKiteCombine;
        /// <summary>
        /// This event is declared with the BonusVRocketBombCombine delegate type, but
        /// RaiseBonusRocketBombCombine raises it with a position and two chips, whereas the HRocket
        /// bomb event takes two cells.
        /// </summary>
        public event BonusVRocketBombCombine OnBonusRocketBombCombine;
        public event BonusVRocketRainbowCombine OnBonusVRocketRainbowCombine;
        public event BonusVRocketVRocketCombine OnBonusVRocketVRocketCombine;
        public event BonusVRocketHRocketCombine OnBonusVRocketHRocketCombine;
        public event BonusHRocketKiteCombine OnBonusHRocketKiteCombine;
        public event BonusHRocketBombCombine OnBonusHRocketBombCombine;
        public event BonusHRocketRainbowCombine OnBonusHRocketRainbowCombine;
        public event BonusHRocketHRocketCombine OnBonusHRocketHRocketCombine;
        /// <summary>
        /// Handlers receive the swap type first, then the two positions in the order the caller
        /// passed them.
        /// </summary>
        public event Action<eSwapType, Position, Position> OnBonusSwap;


        /// <summary>
        /// The trigger list argument can be null, because RaiseBonusTrigger gives it a null
        /// default.
        /// </summary>
        public event Action<Position, BonusTriggerList> OnBonusTrigger;

        public event Action<MatchResult> OnBonusSpawnByMatch;

        /// <summary>
        /// 产生一个匹配结果可以形成道具
        /// </summary>
        /// <param name="result"></param>
        public void RaiseBonusSpawnByMatch(MatchResult result)
        {
            // The caller's MatchResult instance is passed on as it is, so handlers read its bonus
            // type, positions and spawn position directly.
            OnBonusSpawnByMatch?.Invoke(result);
        }

        /// <summary>
        /// 交换道具，两个道具有任意一个时调用(除了Binder组合)
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        public void RaiseBonusSwap(eSwapType swapType, Position pos1, Position pos2)
        {
            OnBonusSwap?.Invoke(swapType, pos1, pos2);
        }

        /// <summary>
        /// 道具触发，该回调只标识触发，触发与特化不应该绑定在一起
        /// </summary>
        /// <param name="chip"></param>
        public void RaiseBonusTrigger(Position chip,BonusTriggerList triggerList = null)
        {
            // When the caller leaves out triggerList, handlers get null and have to check for it
            // before use.
            OnBonusTrigger?.Invoke(chip, triggerList);
        }

        public event Action<ICell, Position> OnBonusBombFireWave;
        /// <summary>
        /// Passes one cell together with the position of the bomb named by the caller.
        /// </summary>
        public void RaiseBonusBombFireWave(ICell cell, Position bombPosition)
        {
            if (OnBonusBombFireWave != null)
                OnBonusBombFireWave(cell, bombPosition);
        }




        /// <summary>
        /// The affectCells array reaches handlers by reference, so a handler that edits it changes
        /// what later handlers and the caller see.
        /// </summary>
        public void RaiseBonusBombFire(Position pos, ICellChip chip, ICell[] affectCells, eBombExplodeType explodeType)
        {
            OnBonusBombFire?.Invoke(pos, chip, affectCells, explodeType);
        }
        /// <summary>
        /// Sends the same cells and explode type as RaiseBonusBombFire, but without the firing
        /// chip.
        /// </summary>
        public void RaiseBonusBombFireEffect(Position pos, ICell[] affectCells, eBombExplodeType explodeType)
        {
            OnBonusBombFireEffect?.Invoke(pos, affectCells, explodeType);
        }

        public void RaiseBonusRainbowFire(Position pos, ICellChip chip)
        {
            OnBonusRainbowFire?.Invoke(pos, chip);
        }
        public void RaiseBonusRainbowFireWithBonus(Position pos, ICellChip chip)
        {
            OnBonusRainbowFireWithBonus?.Invoke(pos, chip);
        }

        public void RaiseBonusRainbowLightning(Position pos, ICellChip chip, ICell targetCell, int animFrame)
        {
            OnBonusRainbowLightning?.Invoke(pos, chip, targetCell, animFrame);
        }
        /// <summary>
        /// The lightning variant that also carries a SelbeRix.Config.EBonusType value for handlers.
        /// </summary>
        public void RaiseBonusRainbowLightningWithBonus(Position pos, ICellChip chip, ICell targetCell, int animFrame, SelbeRix.Config.EBonusType bonusType)
        {
            OnRainbowLightningWithBonus?.Invoke(pos, chip, targetCell, animFrame, bonusType);
        }

        public void RaiseBonusRainbowEndEffect(Position pos, ICellChip chip, ICell[] affectCells, int animFrame)
        {
            OnBonusRainbowEndEffect?.Invoke(pos, chip, affectCells, animFrame);
        }
        /// <summary>
        /// Takes the same arguments as RaiseBonusRainbowEndEffect and differs only in the event it
        /// raises, so callers pick the variant by which method they call.
        /// </summary>
        public void RaiseBonusRainbowEndEffectWithBonus(Position pos, ICellChip chip, ICell[] affectCells, int animFrame)
        {
            OnBonusRainbowEndEffectWithBonus?.Invoke(pos, chip, affectCells, animFrame);
        }
        /// <summary>
        /// Raises the event declared beside OnBonusRainbowFireWithBonus, which uses the same
        /// delegate type.
        /// </summary>
        public void RaiseBonusRainbowFireWithRainbow(Position pos, ICellChip chip)
        {
            OnBonusRainbowFireWithRainbow?.Invoke(pos, chip);
        }
        /// <summary>
        /// Kite events carry two chips, chip1 and chip2, unlike the single-chip bomb and rainbow
        /// firing events.
        /// </summary>
        public void RaiseBonusKiteFire(Position pos, ICellChip chip1, ICellChip chip2)
        {
            OnBonusKiteFire?.Invoke(pos, chip1, chip2);
        }
        public void RaiseBonusKiteFireWithBonus(Position pos, ICellChip chip1, ICellChip chip2)
        {
            OnBonusKiteFireWithBonus?.Invoke(pos, chip1, chip2);
        }
        public void RaiseBonusKiteFireEnd(Position pos, ICellChip chip1, ICellChip chip2)
        {
            OnBonusKiteFireEnd?.Invoke(pos, chip1, chip2);
        }
        /// <summary>
        /// Forwards the target cell, a bonus type and flyFrame; nothing here checks targetCell or
        /// the frame value.
        /// </summary>
        public void RaiseBonusKiteFly(Position pos, ICell targetCell, SelbeRix.Config.EBonusType bonusType, int flyFrame)
        {
            OnBonusKiteFly?.Invoke(pos, targetCell, bonusType, flyFrame);
        }
        public void RaiseBonusKiteEndEffect(Position pos, ICell targetCell)
        {
            OnBonusKiteEndEffect?.Invoke(pos, targetCell);
        }
        public void RaiseBonusKiteEndEffectWithBonus(Position pos, ICell targetCell, SelbeRix.Config.EBonusType bonusType)
        {
            OnBonusKiteEndEffectWithBonus?.Invoke(pos, targetCell, bonusType);
        }
        /// <summary>
        /// HRoket firing sends the chip plus the left and right positions, and
        /// RaiseBonusHRoketEffect sends the same positions without the chip.
        /// </summary>
        public void RaiseBonusHRoketFire(Position pos, ICellChip chip, Position posLeft, Position posRight)
        {
            OnBonusHRoketFire?.Invoke(pos, chip, posLeft, posRight);
        }
        public void RaiseBonusHRoketEffect(Position pos, Position posLeft, Position posRight)
        {
            OnBonusHRoketEffect?.Invoke(pos, posLeft, posRight);
        }
        /// <summary>
        /// The VRoket pair mirrors the HRoket pair, using top and bottom positions instead of left
        /// and right.
        /// </summary>
        public void RaiseBonusVRoketFire(Position pos, ICellChip chip, Position posTop, Position posBottom)
        {
            OnBonusVRoketFire?.Invoke(pos, chip, posTop, posBottom);
        }
        public void RaiseBonusVRoketEffect(Position pos, Position posTop, Position posBottom)
        {
            OnBonusVRoketEffect?.Invoke(pos, posTop, posBottom);
        }
        /// <summary>
        /// Sends all four end positions together with the two chips.
        /// </summary>
        public void RaiseBonusRocketRocket(Position pos, ICellChip chip1, ICellChip chip2, Position posLeft, Position posRight, Position posTop, Position posBottom)
        {
            OnBonusRocketRocket?.Invoke(pos, chip1, chip2, posLeft, posRight, posTop, posBottom);
        }
        /// <summary>
        /// cell0 and cell1 keep the order the caller chose; nothing here sorts or swaps them.
        /// </summary>
        public void RaiseBonusKiteBombCombine(ICell cell0, ICell cell1)
        {
            OnBonusKiteBombCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusBombBombCombine(Position pos, ICellChip chip1, ICellChip chip2)
        {
            OnBonusBombBombCombine?.Invoke(pos, chip1, chip2);
        }
        public void RaiseBonusRainbowBombCombine(ICell cell0, ICell cell1)
        {
            OnBonusRainbowBombCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusRainbowKiteCombine(ICell cell0, ICell cell1)
        {
            OnBonusRainbowKiteCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusKiteKiteCombine(ICell cell0, ICell cell1)
        {
            OnBonusKiteKiteCombine?.Invoke(cell0, cell1);
        }
        /// <summary>
        /// This is the only combine event that passes a position, both chips and both cells.
        /// </summary>
        public void RaiseBonusRainbowRainbowCombine(Position pos, ICellChip chip1, ICellChip chip2, ICell cell0, ICell cell1)
        {
            OnBonusRainbowRainbowCombine?.Invoke(pos, chip1, chip2, cell0, cell1);
        }
        public void RaiseBonusVRocketKiteCombine(ICell cell0, ICell cell1)
        {
            OnBonusVRocketKiteCombine?.Invoke(cell0, cell1);
        }
        /// <summary>
        /// Unlike RaiseBonusHRocketBombCombine, this method takes a position and two chips rather
        /// than two cells.
        /// </summary>
        public void RaiseBonusRocketBombCombine(Position pos, ICellChip chip1, ICellChip chip2)
        {
            OnBonusRocketBombCombine?.Invoke(pos, chip1, chip2);
        }
        public void RaiseBonusVRocketRainbowCombine(ICell cell0, ICell cell1)
        {
            OnBonusVRocketRainbowCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusVRocketVRocketCombine(ICell cell0, ICell cell1)
        {
            OnBonusVRocketVRocketCombine?.Invoke(cell0, cell1);
        }
        /// <summary>
        /// This class has no HRocket-VRocket event, so this is the only mixed rocket combine it
        /// offers.
        /// </summary>
        public void RaiseBonusVRocketHRocketCombine(ICell cell0, ICell cell1)
        {
            OnBonusVRocketHRocketCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusHRocketKiteCombine(ICell cell0, ICell cell1)
        {
            OnBonusHRocketKiteCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusHRocketBombCombine(ICell cell0, ICell cell1)
        {
            OnBonusHRocketBombCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusHRocketRainbowCombine(ICell cell0, ICell cell1)
        {
            OnBonusHRocketRainbowCombine?.Invoke(cell0, cell1);
        }
        public void RaiseBonusHRocketHRocketCombine(ICell cell0, ICell cell1)
        {
            OnBonusHRocketHRocketCombine?.Invoke(cell0, cell1);
        }
    }
}
