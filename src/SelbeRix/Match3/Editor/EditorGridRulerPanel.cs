/*
 * Shows a row or column of cell-index labels beside the grid panel and scrolls and relabels them
 * to follow its pan and zoom. Initialize, called from the grid's SetGrid, sizes the mask and the
 * label strip, creates the label objects and records the strip's base position. UpdateRuler,
 * called whenever the grid recomputes its offsets, shifts the strip by the sub-cell offset and
 * rewrites the labels. Top and Down share the horizontal logic, and Left and Right the vertical
 * logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorGridRulerPanel : MonoBehaviour
    {
        public enum eRulerDirection
        {
            Top = 0,
            Down = 1,
            Left = 2,
            Right = 3,
        }

        public RectTransform MaskRectTransform;
        public RectTransform RulerRectTransform;

        public GridLayoutGroup Layout;
        public eRulerDirection Direction = eRulerDirection.Top;
        private RectTransform _gridRectTransform;
        public EditorGridPanel Grid;

        /// <summary>
        /// Created by Initialize; UpdateRuler reads them, so Initialize must run first.
        /// </summary>
        private Text[] _texts;

        /// <summary>
        /// Strip position after Initialize resets it to zero; each update offsets from here instead
        /// of accumulating.
        /// </summary>
        private Vector2 _originAnchorPosition;

        private float _gridSize;
        public void Initialize()
        {
            _gridSize = EditorUIConfig.Inst.GridSize;
            _gridRectTransform = Grid.GetComponent<RectTransform>();

            MaskRectTransform.anchoredPosition = Vector2.zero;
            RulerRectTransform.anchoredPosition = Vector2.zero;





            int count = 0;
            Rect gridRect = _gridRectTransform.rect;

            switch (Direction)
            {
                case eRulerDirection.Top:
                case eRulerDirection.Down:
                    MaskRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gridRect.width);
                    // The strip is one cell longer than the mask, matching UpdateRuler's shift of
                    // between minus one cell and zero.
                    RulerRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gridRect.width + _gridSize);

                    MaskRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, EditorUIConfig.Inst.UpperRulerHeight);
                    RulerRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, EditorUIConfig.Inst.UpperRulerHeight);

                    // Twice the number of cells across plus one: a 1000-unit-wide grid with
                    // 100-unit cells gives 21 labels.
                    count = Mathf.CeilToInt(gridRect.width / _gridSize) * 2 + 1;
                    break;
                case eRulerDirection.Left:
                case eRulerDirection.Right:
                    MaskRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, EditorUIConfig.Inst.LeftRulerWidth);
                    RulerRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, EditorUIConfig.Inst.LeftRulerWidth);

                    MaskRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, gridRect.height);
                    RulerRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, gridRect.height + _gridSize);

                    count = Mathf.CeilToInt(gridRect.height / _gridSize) * 2 + 1;
                    break;

            }


            _originAnchorPosition = RulerRectTransform.anchoredPosition;

            GameObject textObj = Resources.Load("Extension/GridRulerText") as GameObject;

            List<Text> texts = new List<Text>();



            for (int i = 0; i < count; i++)
            {
                GameObject ogo = GameObject.Instantiate<GameObject>(textObj);
                ogo.transform.SetParent(RulerRectTransform);
                RectTransform rtf = ogo.GetComponent<RectTransform>();
                // SetParent keeps the world transform by default, which can alter localScale, so
                // the scale is reset to one.
                rtf.localScale = Vector3.one;

                Text t = ogo.GetComponent<Text>();
                texts.Add(t);

                switch (Direction)
                {
                    case eRulerDirection.Top:
                    case eRulerDirection.Down:
                        rtf.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _gridSize);
                        rtf.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, EditorUIConfig.Inst.UpperRulerHeight);
                        t.alignment = TextAnchor.MiddleLeft;
                        break;
                    case eRulerDirection.Left:
                    case eRulerDirection.Right:
                        rtf.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, EditorUIConfig.Inst.LeftRulerWidth);
                        rtf.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _gridSize);
                        t.alignment = TextAnchor.LowerRight;
                        break;
                }
            }
            _texts = texts.ToArray();
        }
        /// <summary>
        /// Shifts the strip by the sub-cell offset minus one zoomed cell, then spreads the visible
        /// cells over the fixed labels: each label spans ceil(cells / labels) cells and shows the
        /// index where its span begins. Example: a 1000-unit view with 25-unit zoomed cells and 21
        /// labels gives 41 cells, 2 cells per label and 50-unit label cells reading startGridX,
        /// startGridX + 2 and so on.
        /// </summary>
        public void UpdateRuler(Vector2 startOffset, int startGridX, int startGridY)
        {
            Vector2 originGridSize = Grid.ZoomedOriginGridSize;
            Vector2 viewSize = Grid.ScreenSize;
            switch (Direction)
            {
                case eRulerDirection.Top:
                case eRulerDirection.Down:
                    RulerRectTransform.anchoredPosition = _originAnchorPosition + new Vector2(startOffset.x - originGridSize.x, 0);
                    int horizontalGridCount = (int)(viewSize.x / originGridSize.x) + 1;
                    int showCountPerText = horizontalGridCount / _texts.Length;
                    if (horizontalGridCount % _texts.Length > 0)
                    {
                        showCountPerText++;
                    }
                    float width = showCountPerText * originGridSize.x;
                    Layout.cellSize = new Vector2(width, EditorUIConfig.Inst.UpperRulerHeight);

                    for (int i = 0; i < _texts.Length; i++)
                    {
                        _texts[i].text = (startGridX + i * showCountPerText).ToString();
                    }
                    break;
                case eRulerDirection.Left:
                case eRulerDirection.Right:
                    RulerRectTransform.anchoredPosition = _originAnchorPosition + new Vector2(0, startOffset.y - originGridSize.y);

                    int verticalGridCount = (int)(viewSize.y / originGridSize.y) + 1;
                    int showCountPerTextY = verticalGridCount / _texts.Length;
                    if (verticalGridCount % _texts.Length > 0)
                    {
                        showCountPerTextY++;
                    }
                    float height = showCountPerTextY * originGridSize.y;
                    Layout.cellSize = new Vector2(EditorUIConfig.Inst.LeftRulerWidth, height);

                    for (int i = 0; i < _texts.Length; i++)
                    {
                        // Row labels count downward, because row indices grow upward.
                        _texts[i].text = (startGridY - i * showCountPerTextY).ToString();
                    }
                    break;
            }
        }
    }
}
