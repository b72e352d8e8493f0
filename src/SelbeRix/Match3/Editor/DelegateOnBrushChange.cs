/*
 * Callback receiving the previous and the new EditorBrush on a brush change.
 */
namespace SelbeRix.Match3.Editor
{
    public delegate void DelegateOnBrushChange(EditorBrush oldBrush, EditorBrush newBrush);
}
