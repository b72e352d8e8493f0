/*
 * Editor camera enums and callbacks. Side holds Null, four edges and four corners, and the camera
 * delegates report an add, a remove or a rect change. The two clear delegates carry no arguments.
 */
using BrivaTiaTool;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    public enum Side
    {
        Null,
        Top,
        Bottom,
        Right,
        Left,
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft,
    }

    /// <summary>
    /// Values 0 to 2 in Left, Right, Middle order.
    /// </summary>
    public enum eEditorSimulateMouseButton
    {
        Left,
        Right,
        Middle
    }

    public delegate void DelegateOnCameraAdd(EditorCamera camera);

    public delegate void DelegateOnCameraRemove(EditorCamera camera);

    public delegate void DelegateOnCameraRectChange(EditorCamera camera);

    public delegate void DelegateOnCameraClear();

    public delegate void DelegateOnCameraClearCurrent();
}
