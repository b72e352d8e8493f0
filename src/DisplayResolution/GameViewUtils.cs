/*
 * Supplies orientation-dependent display constants for a match-3 layout. A single static Portrait
 * flag is read on every access and picks between fixed portrait and landscape values for
 * resolution, grid rows and columns, default name and scene name. Editor sizes ignore the flag,
 * and the two horizontal position helpers combine that editor width with the current column count
 * and the editor grid size.
 */
using UnityEngine;
using SelbeRix.Match3;
using SelbeRix.Config;

namespace DisplayResolution
{
	public class GameViewUtils : SingletonBase<GameViewUtils>
    {

        private static readonly int S_Landscape_width = 1920;
        private static readonly int S_Landscape_height = 1080;

        private static readonly int S_Portrait_width = 1080;
        private static readonly int S_Portrait_height = 1920;


        /// <summary>
        /// Landscape is 9 rows by 11 columns and portrait swaps them to 11 by 9, matching the
        /// swapped 1920x1080 and 1080x1920 resolutions.
        /// </summary>
        private static readonly int S_Landscape_row = 9;
        private static readonly int S_Landscape_column = 11;


        private static readonly int S_Portrait_row = 11;
        private static readonly int S_Portrait_column = 9;

        private static readonly string S_Portrait_DefaultName = "default_portrait";
        private static readonly string S_Landscape_DefaultName = "default_landscape";

        /// <summary>
        /// Static and shared by all callers; it starts false, so landscape values apply until
        /// something sets Portrait.
        /// </summary>
        private static bool m_portrait;
        public static bool Portrait
        {
            get { return m_portrait; }
            set { m_portrait = value; }
        }

        public static string DefaultName
        { get {
                if (Portrait)
                {
                    return S_Portrait_DefaultName;
                }

                return S_Landscape_DefaultName;

            } }




        public static int GameDisplayWidth
        {
            get
            {
                if (Portrait)
                {
                    return S_Portrait_width;
                }

                return S_Landscape_width;
            }
        }


        public static int GameDisplayHeigth
        {
            get {
                if (Portrait)
                {
                    return S_Portrait_height;
                }

                return S_Landscape_height;

            }
        }

        /// <summary>
        /// Editor width and height stay at the landscape resolution whatever Portrait holds, so
        /// both position helpers centre on 960.
        /// </summary>
        public static int EditorDisplayWidth
        {
            get
            {
                return S_Landscape_width;
               
            }
        }


        public static int EditorDisplayHeigth
        {
            get
            {
                return S_Landscape_height;

            }
        }


        public static int DisplayRow
        {
            get
            {

                if (Portrait)
                {
                    return S_Portrait_row;
                }

                return S_Landscape_row;
            }
        }

        public static int DisplayColumn
        {
            get
            {
                if (Portrait)
                {
                    return S_Portrait_column;
                }

                return S_Landscape_column;
            }
        }

        public static string GameSceneName
        {
            get {

                if (Portrait)
                {
                    return "Portrait_Game";
                }

                return "Landscape_Game";

            }
        }
        /// <summary>
        /// Centres the grid in the editor width and returns the centre of the first column: half
        /// width minus half the grid plus half a cell. With a GridSize of 80, landscape gives 960 -
        /// 440 + 40 = 560, and portrait gives 960 - 360 + 40 = 640.
        /// </summary>
        public static float GetLeftPoint()
        {
            float defalutheaderPos = (float)EditorDisplayWidth / 2 - (float)DisplayColumn * SelbeRix.Match3.Editor.EditorUIConfig.Inst.GridSize / 2
            + SelbeRix.Match3.Editor.EditorUIConfig.Inst.GridSize / 2f;
            return defalutheaderPos;
        }
        /// <summary>
        /// Same centring, but adds half the grid plus half a cell; with GridSize 80 in landscape
        /// this gives 960 + 440 + 40 = 1440.
        /// </summary>
        public static float GetRightEndPoint()
        {
            float defalutheaderPos =(float)EditorDisplayWidth / 2 + (float)DisplayColumn * SelbeRix.Match3.Editor.EditorUIConfig.Inst.GridSize / 2
            + SelbeRix.Match3.Editor.EditorUIConfig.Inst.GridSize / 2f;
            return defalutheaderPos;
        }



        /// <summary>
        /// Applies the size in windowed mode with a preferred refresh rate of 60; unlike the rest
        /// of the class, this is an instance member reached through the singleton.
        /// </summary>
        public void SetDisplaySize(int width, int height)
        {
            Screen.SetResolution(width, height, false, 60);
        }

    }
}
