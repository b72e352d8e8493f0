/*
 * Gathers score-related settings: highlight-level tables, point values, praise for steps left at a
 * win, and the praise animation curve. It also holds the level at which score UI unlocks and the
 * default coin and star-score arrays.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class ScoreGroup
    {
        [Tooltip("To define the level of hightlight behaviors")]
        public HighLightData highlight;

        [Tooltip("To define the score value")]
        public ScoreData score;

        [Tooltip("The praise appear at win level stage.")]
        public PraiseAtWinLevel[] praiseAtWinLevel;

        [Tooltip("The animation curve of praise word")]
        public AnimationCurve praiseAnimCure;

        [Tooltip("The stars currency UI and in level score UI will not unlock until the level 9, the first 8 levels should make the players get the 3 stars")]
        public int unlockLevel = 9;

        [Tooltip("The praise world for the highlight behavior")]
        [FormerlySerializedAs("praises")] 
        public string[] praisesAtHighlevel = { "Good!", "Wonderful!", "Excellent!", "Amazing!", "Unbelievable!" };

        [Tooltip("Coins - certain amount set according to level difficulty and star level")]
        public int[] star_coins = { 30, 50, 80 };

        [Tooltip("Coins - The default coin count to be getted after win a level")]
        public int levelInitCoins = 50;

        /// <summary>
        /// Each star threshold is ten times the previous one: 500, 5000, 50000.
        /// </summary>
        [Tooltip("The basic scores for 1st, 2nd, and 3rd stars are 500, 5000 and 50000.")]
        public int[] defaultStarScore = { 500, 5000, 50000 };

        [Tooltip("The flying speed of score effect")]
        public float scoreFlySpeed = 10;

        [Tooltip("The flying speed of coin effect")]
        public float coinFlySpeed = 10;
    }
}
