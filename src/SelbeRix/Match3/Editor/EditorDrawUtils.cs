using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Editor overlays in screen pixels (y up): outlines, fills and lines, the InView forms clipped
    /// to the grid view. There is no GL here, so each call computes its pieces and adds them to
    /// Drawn, which holds the current frame's.
    /// </summary>
    public static class EditorDrawUtils
    {
        /// <summary>
        /// A line from..to, or when filled the rectangle with those corners.
        /// </summary>
        public struct Mark
        {
            public Vector2 from;
            public Vector2 to;
            public Color color;
            public bool filled;
        }

        public static readonly List<Mark> Drawn = new List<Mark>();
        private static int _frame = -1;

        private static void Put(Vector2 from, Vector2 to, Color color, bool filled)
        {
            if (_frame != Time.frameCount)
            {
                _frame = Time.frameCount;
                Drawn.Clear();
            }
            Drawn.Add(new Mark { from = from, to = to, color = color, filled = filled });
        }

        public static void DrawLine(Vector2 from, Vector2 to, Color color)
        {
            Put(from, to, color, false);
        }

        /// <summary>
        /// A bold outline adds a second one a pixel inside.
        /// </summary>
        public static void DrawQuad(Rect rect, Color color, bool bold = false)
        {
            for (int side = 0; side < 4; side++)
            {
                Put(Corner(rect, side), Corner(rect, side + 1), color, false);
                if (bold)
                {
                    Rect inner = new Rect(rect.x + 1, rect.y + 1, rect.width - 2, rect.height - 2);
                    Put(Corner(inner, side), Corner(inner, side + 1), color, false);
                }
            }
        }

        public static void DrawQuadInView(Rect view, Rect rect, Color color)
        {
            for (int side = 0; side < 4; side++)
            {
                DrawLineInView(view, rect, side, color);
            }
        }

        public static void DrawFilledQuadInView(Rect view, Rect rect, Color color)
        {
            Vector2 min = Vector2.Max(view.min, rect.min);
            Vector2 max = Vector2.Min(view.max, rect.max);
            if (min.x < max.x && min.y < max.y)
            {
                Put(min, max, color, true);
            }
        }

        /// <summary>
        /// One side of rect, numbered as ECellwallDir (0 top, 1 right, 2 bottom, 3 left), clipped
        /// to view.
        /// </summary>
        public static void DrawLineInView(Rect view, Rect rect, int side, Color color)
        {
            Vector2 a = Corner(rect, side);
            Vector2 b = Corner(rect, side + 1);
            Vector2 from = Vector2.Max(Vector2.Min(a, b), view.min);
            Vector2 to = Vector2.Min(Vector2.Max(a, b), view.max);
            if (from.x <= to.x && from.y <= to.y)
            {
                Put(from, to, color, false);
            }
        }

        /// <summary>
        /// Lines every cellWidth x cellHeight pixels across rect, shifted by offset as the content
        /// is panned. The unzoomed cell size is not needed for the lines.
        /// </summary>
        public static void DrawGrid(Rect rect, Color color, Vector2 offset, float cellWidth, float cellHeight, float originWidth, float originHeight)
        {
            if (cellWidth <= 0 || cellHeight <= 0)
            {
                return;
            }
            for (float x = rect.xMin + offset.x; x <= rect.xMax; x += cellWidth)
            {
                Put(new Vector2(x, rect.yMin), new Vector2(x, rect.yMax), color, false);
            }
            for (float y = rect.yMin + offset.y; y <= rect.yMax; y += cellHeight)
            {
                Put(new Vector2(rect.xMin, y), new Vector2(rect.xMax, y), color, false);
            }
        }

        // Corners clockwise from top-left, so side n runs from corner n to corner n + 1.
        private static Vector2 Corner(Rect r, int i)
        {
            switch (i % 4)
            {
                case 0: return new Vector2(r.xMin, r.yMax);
                case 1: return new Vector2(r.xMax, r.yMax);
                case 2: return new Vector2(r.xMax, r.yMin);
                default: return new Vector2(r.xMin, r.yMin);
            }
        }
    }
}
