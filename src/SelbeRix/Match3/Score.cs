/*
 * Accumulates the level score and coin count from board and level events. Init subscribes the
 * handlers to the cell, level and bonus delegate singletons and loads per-chip scores and
 * bonus-combine levels from Match3Config. The handlers turn chip spawns, destructions, grade
 * losses, goal collection, bonus swaps and triggers into AddScore calls, which raise OnAddScore.
 * During a turn the highest match combo and the chain count per bonus position are gathered.
 * Entering the wait state turns them into highlight scores and praises, then clears them.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using SelbeRix.Match3.Data;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class Score
    {
        /// <summary>
        /// Highest combo reported by OnResetMatchCombo since the last wait state.
        /// </summary>
        private int maxComboInCurTurn;
        private Dictionary<uint, int> dictChipScore = new Dictionary<uint, int>();
        private Dictionary<eSwapType, int> dictBonusCombine = new Dictionary<eSwapType, int>();
        /// <summary>
        /// Chain count per bonus origin position, started at 1 by a swap or a first trigger and
        /// cleared in OnWaitStateEnter.
        /// </summary>
        private Dictionary<Position, int> dictBonusCount = new Dictionary<Position, int>();

        /// <summary>
        /// The position is null for level-wide awards such as leftover steps or combo highlights.
        /// </summary>
        public event Action<Score, int, Position?> OnAddScore;
        public event Action<Score, string> OnPrasie;

        public int totalScore { get; private set; }
        public int coinCount { get; private set; }

        /// <summary>
        /// Call Init once per instance: a second call adds each handler again, and Dictionary.Add
        /// throws on keys already loaded. It also throws on a chip id or combine type repeated in
        /// the config.
        /// </summary>
        public void Init()
        {
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.OnCellChipMinusGrade += OnCellChipMinusGrade;
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.OnCellChipDestroy += OnCellChipDestroy;
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.OnCellChipSpawn += OnCellChipSpawn;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnWaitStateEnter += OnWaitStateEnter;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnLevelGoalCollect += OnLevelGoalCollect;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnResetMatchCombo += OnResetMatchCombo;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnStepToBonus += OnStepToBonus;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnSkipSettlement += OnSkipSettlement;
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.OnBonusSwap += OnBonusSwap;
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.OnBonusTrigger += OnBonusTrigger;

            //配置更新到字典
            foreach (var chipScorePair in Match3Config.score.score.chipScore)
            {
                dictChipScore.Add(chipScorePair.chipId, chipScorePair.score);
            }
            foreach (BonusCombineData bonuseCombineData in Match3Config.score.highlight.bonusCombine)
            {
                dictBonusCombine.Add(bonuseCombineData.combineType, bonuseCombineData.level);
            }

            //初始化金币数
            coinCount = Match3Config.score.levelInitCoins;
        }

        private void OnCellChipSpawn(ICell cell, ICellChip chip, eSpawnType type)
        {
            // Only spawned chips that are infection sources score.
            if (chip == null || !chip.IsInfectionSrc)
                return;

            // Chips without a configured score earn the default only if their explosion_damage or
            // target property is set.
            if(!dictChipScore.ContainsKey(chip.ChipId))
            {
                if (chip.Data.properties.explosion_damage ||
                    chip.Data.properties.target)
                {
                    AddScore(Match3Config.score.score.defaultScore, cell.Pos);
                }
            }
            else
            {
                AddScore(dictChipScore[chip.ChipId], cell.Pos);
            }
        }

        private void OnSkipSettlement(Level level)
        {
            // Highlight levels are 1-based, hence the minus one. With stepLeft 2 the per-step
            // score is highlightLevelScore[1], and 4 left steps at 50 each give 200.
            int levelScorePerStep = Match3Config.score.score.highlightLevelScore[Match3Config.score.highlight.stepLeft-1];
            int levelScore = level.LevelGoal.LeftSteps * levelScorePerStep;
            // Each left step and each bonus counted by GetBonusCount adds one coin.
            coinCount += level.ChessBoard.GetBonusCount() + level.LevelGoal.LeftSteps;
            AddScore(levelScore, null);
        }

        private void OnStepToBonus(Cell cell)
        {
            AddScore(Match3Config.score.score.highlightLevelScore[Match3Config.score.highlight.stepLeft - 1], null);
        }

        private void OnResetMatchCombo(int comboBeforReset)
        {
            maxComboInCurTurn = Mathf.Max(maxComboInCurTurn, comboBeforReset);
        }

        private void OnLevelGoalCollect(ICellChip chip, uint chipId, uint num, ICellDestroyParam param)
        {
            LevelGoal levelGoal = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal;
            //通关分
            if (levelGoal.IsAllCollected())
            {
                foreach (ComboData comboData in Match3Config.score.highlight.winLevelWithLeftMoves)
                {
                    // Only the first configured range containing the left steps pays out, and the
                    // same holds for the praise below.
                    if (levelGoal.LeftSteps >= comboData.minRange && levelGoal.LeftSteps <= comboData.maxRange)
                    {
                        AddScore(Match3Config.score.score.highlightLevelScore[comboData.level-1], null);
                        break;
                    }
                }

                //赞美
                foreach (var praise in Match3Config.score.praiseAtWinLevel)
                {
                    if (levelGoal.LeftSteps >= praise.minStep && levelGoal.LeftSteps <= praise.maxStep )
                    {
                        if (OnPrasie != null)
                        {
                            OnPrasie(this, praise.praise);
                        }
                        break;
                    }
                }
            }

            // This runs for every collected chip, after any win bonus above; only color chips earn
            // targetScore at their cell.
            if (chip.ChipType != EChipType.CT_Color)
                return;

            AddScore(Match3Config.score.score.targetScore, chip.Cell.Pos);
        }

        private void OnWaitStateEnter()
        {
            foreach (ComboData comboData in Match3Config.score.highlight.autoMatch)
            {
                // Example: a turn whose best combo is 5, falling in a range with level 2, adds
                // highlightLevelScore[1] and the second high-level praise.
                if (maxComboInCurTurn >= comboData.minRange && maxComboInCurTurn <= comboData.maxRange)
                {
                    DebugWrapper.GetInstance().Log("The combo of auto match is:" + maxComboInCurTurn);
                    AddScore(Match3Config.score.score.highlightLevelScore[comboData.level-1], null);//高光分
                    if (OnPrasie != null)
                    {
                        OnPrasie(this, Match3Config.score.praisesAtHighlevel[comboData.level-1]);
                    }
                    break;
                }
            }

            foreach (ComboData comboData in Match3Config.score.highlight.bonusChainExplode)
            {
                // The break leaves only this inner loop, so each range pays at most once per turn,
                // but several ranges can pay. Counts 3 and 5 against ranges 2-3 and 4-6 award
                // both.
                foreach (var kv in dictBonusCount)
                {
                    if (kv.Value >= comboData.minRange && kv.Value <= comboData.maxRange)
                    {
                        AddScore(Match3Config.score.score.highlightLevelScore[comboData.level-1], null);//高光分
                        if (OnPrasie != null)
                        {
                            OnPrasie(this, Match3Config.score.praisesAtHighlevel[comboData.level - 1]);
                        }
                        break;
                    }
                }
            }

            // Clearing here limits both highlights to one award per turn.
            dictBonusCount.Clear();
            maxComboInCurTurn = 0;
        }

        private void OnBonusTrigger(Position pos, BonusTriggerList triggerList)
        {
            // A trigger without a chain starts counting at pos, keeping any existing count.
            if (triggerList == null)
            {
                if (!dictBonusCount.ContainsKey(pos))
                {
                    dictBonusCount.Add(pos, 1);
                }
                return;
            }

            // A chained trigger adds one to the count of the chain's last position, but only if
            // that position is already tracked.
            if (dictBonusCount.ContainsKey(triggerList.SourceList.LastPos))
            {
                dictBonusCount[triggerList.SourceList.LastPos]++;
            }

            // Triggers started by settlement give one coin each, and listeners get the new coin
            // total with the position.
            if (triggerList.SourceList.FirstTriggerType == eBonusTriggerType.Settlement)
            {
                ++coinCount;
                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseAddCoin(coinCount, pos);
            }
        }

        private void OnBonusSwap(eSwapType type, Position pos1, Position pos2)
        {
            if (!dictBonusCount.ContainsKey(pos2))
            {
                dictBonusCount.Add(pos2,1);
            }

            if (!dictBonusCombine.ContainsKey(type))
                return;

            // Combine levels are 1-based, so level 3 reads highlightLevelScore[2] and
            // praisesAtHighlevel[2]. Swap types absent from the config score nothing but still
            // start a chain at pos2.
            int bonusScore = dictBonusCombine[type]-1;
            AddScore(Match3Config.score.score.highlightLevelScore[bonusScore], pos2);//bonus分
            if (OnPrasie != null)
            {
                OnPrasie(this, Match3Config.score.praisesAtHighlevel[bonusScore]);
            }
        }

        private void OnCellChipDestroy(ICell cell, ICellChip chip, ICellDestroyParam param, ICell fromCell = null)
        {
            // A null param skips only the combine check, and scoring goes on.
            if (param != null)
            {
                //进入Bonus的方块，不加分
                if (param.DestroyType == eCellDestroyType.CombineToBonus)
                    return;
            }
            // A color chip among the level's initial goals gets targetScore here only when the
            // goal can no longer collect it. In every case it skips the per-chip scoring below.
            if (chip.ChipType == EChipType.CT_Color && SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsInitContain(chip))
            {
                if (!SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsCanCollect(chip))
                {
                    AddScore(Match3Config.score.score.targetScore, chip.Cell.Pos);
                }
                return;
            }

            if (!dictChipScore.ContainsKey(chip.ChipId))
            {
                if (chip.Data.properties.explosion_damage ||
                    chip.Data.properties.target)
                {
                    AddScore(Match3Config.score.score.defaultScore, cell.Pos);
                }
            }
            else
            {
                AddScore(dictChipScore[chip.ChipId], cell.Pos);
            }
        }

        private void OnCellChipMinusGrade(ICell cell, ICell fromCell, ICellChip chip, ICellDestroyParam param)
        {
            // Unlike destruction, losing a grade always scores, using the default when no chip
            // score is configured.
            if (!dictChipScore.ContainsKey(chip.ChipId))
            {
                AddScore(Match3Config.score.score.defaultScore, cell.Pos);
            }
            else
            {
                AddScore(dictChipScore[chip.ChipId], cell.Pos);
            }
        }

        private void AddScore(int amount, Position? position)
        {
            // All awards go through here, so totalScore and OnAddScore subscribers stay in step.
            totalScore += amount;
            if (OnAddScore != null)
            {
                OnAddScore(this, amount, position);
            }
        }
    }
}
