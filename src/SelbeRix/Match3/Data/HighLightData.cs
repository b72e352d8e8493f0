/*
 * Defines the data for highlights and scoring. ComboData maps a count range to a highlight level,
 * BonusCombineData maps a bonus combination type to a level, and HighLightData gathers these
 * tables for each kind of event. ScoreData and chipScorePairData give point values per piece, and
 * PraiseAtWinLevel gives praise text for a range of steps left. ScoreGroup holds a HighLightData,
 * a ScoreData and an array of PraiseAtWinLevel.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class ComboData
    {
        [Tooltip("The min number of the combo")]
        [FormerlySerializedAs("minCombo")]
        public int minRange = 3;

        [Tooltip("The max number of the combo")]
        [FormerlySerializedAs("maxCombo")]
        public int maxRange = 5;

        /// <summary>
        /// Range limits Inspector input to 1 through 5, the same count as the five default entries
        /// of praisesAtHighlevel in ScoreGroup.
        /// </summary>
        [Range(1, 5)]
        [Tooltip("The level of the combo in the range, diffrent level has diffrent score")]
        public int level = 1;
    }

    [Serializable]
    public class BonusCombineData
    {
        [Tooltip("The type of bonus combine")]
        public eSwapType combineType;

        /// <summary>
        /// Unlike ComboData.level, this field has no initializer, so a new entry starts at 0 until
        /// it is set in the Inspector.
        /// </summary>
        [Range(1, 5)]
        [Tooltip("The level of the combine type, diffrent level has diffrent score")]
        public int level;
    }

    [Serializable]
    public class HighLightData
    {
        [Tooltip("The setting of level for auto match(combo)")]
        public ComboData[] autoMatch;

        [Tooltip("The setting of level for the bonus chain explode")]
        public ComboData[] bonusChainExplode;

        [Tooltip("The setting of level for the combination of bonus")]
        public BonusCombineData[] bonusCombine;

        [Tooltip("The setting of level for the left moves at win level stage")]
        public ComboData[] winLevelWithLeftMoves;

        [Tooltip("The highlight level of that steps left when winning a level (every step)")]
        public int stepLeft = 1;
    }

   
    
    [Serializable]
    public class ScoreData
    {
        [Tooltip("The score value for the destruction of chips")]
        public chipScorePairData[] chipScore;

        [Tooltip("The score value for the highlight level")]
        public int[] highlightLevelScore;

        [Tooltip("The score value for the collection of level goal")]
        public int targetScore;

        [Tooltip("If a target is not put in the file yet, it will have 100 scores for default")]
        public int defaultScore = 100; 
    }

    [Serializable]
    public class chipScorePairData
    {
        /// <summary>
        /// The id is unsigned, unlike the int scores.
        /// </summary>
        [Tooltip("The id of chips")]
        public uint chipId;

        [Tooltip("The score of the chips")]
        public int score = 100;
    }

    [Serializable]
    public class PraiseAtWinLevel
    {
        [Tooltip("The min number of the left step")]
        public int minStep;

        [Tooltip("The max number of the left step")]
        public int maxStep;

        [Tooltip("The praise word")]
        public string praise = "Oh, you lucky dog!";

    }

   

}
