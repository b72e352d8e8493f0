using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Sizes and colours of the editor's grid, palette and rulers, set on the editor scene. A scene
    /// without one gets one with these values on first use; a null Camera means an overlay canvas.
    /// </summary>
    public class EditorUIConfig : MonoBehaviour
    {
        public float GridSize = 64;
        public float GridSizeInMenu = 80;
        public float ChipScale = 1;
        public Camera Camera;
        public int RowCount = 12;
        public int ColumnCount = 20;
        // Each wheel step multiplies or divides the zoom by this.
        public float GridZoomSpeed = 1.1f;
        public Color LineColor = Color.gray;
        public float UpperRulerHeight = 30;
        public float LeftRulerWidth = 30;

        private static EditorUIConfig _inst;

        public static EditorUIConfig Inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = FindObjectOfType<EditorUIConfig>();
                    if (_inst == null)
                    {
                        _inst = new GameObject("EditorUIConfig").AddComponent<EditorUIConfig>();
                    }
                }
                return _inst;
            }
        }
    }
}
