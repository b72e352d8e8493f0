/*
 * Serializable layout settings for mail list elements: fonts, sizes and colors for the title,
 * content and award text, plus margins, spacing and positions that differ between the preview and
 * detailed views. [Serializable] lets Unity store and edit the struct as a field.
 */
using System;
using UnityEngine;

namespace SelbeRix.UI
{
    [Serializable]
    public struct StrMailElementLayoutParam
    {
        public Font _titleFont;
        public int _titleFontSize;
        public Color _TitleFontColor;
        public Font _contentFont;
        public int _contentFontSize;
        public Color _contentFontColor;
        public Vector2 _margins;
        public Vector2 _spacing;

        public float _cellHeightInPreview;

        /// <summary>
        /// The preview gives the event button two X positions but one Y; the detailed view sets
        /// only Y.
        /// </summary>
        public float _eventButtonPositonXInPreview1;
        public float _eventButtonPositonXInPreview2;
        public float _eventButtonPositonYInPreview;
        public float _eventButtonPositonYInDetailed;

        /// <summary>
        /// The detailed button height has its own value for when an award is present.
        /// </summary>
        public float _buttonHeightInDetailed;
        public float _buttonHeightInDetailedWithAward;

        /// <summary>
        /// The time position depends on whether a button is present.
        /// </summary>
        public float _timePositionWithButton;
        public float _timePositionWithoutButton;

        public Vector2 _awardRect;
        public float _awardDistance;

        public Font _awardTextFont;
        public int _awardTextSize;
        public Color _awardTextColor;
        public Vector2 _awardTextDistance;
    }

}
