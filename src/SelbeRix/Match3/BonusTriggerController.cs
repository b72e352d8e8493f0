/*
 * Runs bonus chips on the board. It looks up a factory for the chip's bonus type, creates a new
 * BonusTrigger, links it into the controller's shared trigger list, starts it and adds bonus score
 * at the position. StartBonus raises the bonus-trigger event and passes both chips to Trigger.
 * StartBonusEffect raises no event and passes only the bonus type to TriggerEffect. The board
 * container is fetched on first use and then reused. A bonus type with no factory entry does
 * nothing.
 */
using System;
using System.Collections.Generic;
using SelbeRix;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3 {
    public class BonusTriggerController : SingletonDestroyOnLoad<BonusTriggerController> {
        private ICellContainer _container;

        /// <summary>
        /// True whenever the shared list holds at least one trigger node.
        /// </summary>
        public bool HasTrigger {
            get { return _triggers.First != null; }
        }

        private LinkedList<BonusTrigger> _triggers = new LinkedList<BonusTrigger>();

        /// <summary>
        /// Both rocket directions map to the same BonusTriggerRocket class. Each lookup builds a
        /// new instance, so concurrent triggers never share an object.
        /// </summary>
        private static Dictionary<EBonusType, Func<BonusTrigger>> _triggerFuncs = new Dictionary<EBonusType, Func<BonusTrigger>>() {
            {EBonusType.Bonus_Kite, () => {
                return new BonusTriggerKite();}},
            {EBonusType.Bonus_Bomb, () => {
                return new BonusTriggerBomb();
            }},
            {EBonusType.Bonus_HRocket, () => { return new BonusTriggerRocket(); }},
            {EBonusType.Bonus_VRocket, () => { return new BonusTriggerRocket(); }},
            {EBonusType.Bonus_Rainbow, () => { return new BonusTriggerRainbow(); }},
        };

        public void StartBonus(Position pos, ICellChip chip, ICellChip swapChip, BonusTriggerList triggerList = null) {
            if (_container == null) {
                _container = LevelController.Inst.Level.ChessBoard;
            }

            Func<BonusTrigger> func;
            if (_triggerFuncs.TryGetValue(chip.Data.bonus_type, out func)) {
                BonusLogicDelegate.Inst.RaiseBonusTrigger(pos, triggerList);
                BonusTrigger trigger = func();
                // The trigger receives the shared list before it is linked in and started.
                trigger.List = _triggers;
                _triggers.AddNode(trigger);
                trigger.Trigger(_container, pos, chip, swapChip, triggerList);
                LevelController.Inst.Level.LevelGoal.AddScore(pos, Match3Config.BonusScore);
            }
        }

        public void StartBonusEffect(Position pos, EBonusType bonusType, BonusTriggerList triggerList) {
            if (_container == null) {
                _container = LevelController.Inst.Level.ChessBoard;
            }

            Func<BonusTrigger> func;
            if (_triggerFuncs.TryGetValue(bonusType, out func)) {
                BonusTrigger trigger = func();
                trigger.List = _triggers;
                _triggers.AddNode(trigger);
                trigger.TriggerEffect(_container, pos, bonusType, triggerList);
                LevelController.Inst.Level.LevelGoal.AddScore(pos, Match3Config.BonusScore);
            }
        }
    }
}
