/*
 * Meets the editor-manager contract with empty Clear, Initialize, LoadDefault and Update methods,
 * and holds no state.
 */
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class EditorChipEventManager : SingletonBase<EditorChipEventManager>, IEditorManagerBase
    {
        #region IEditorManagerBase

        public void Clear()
        {
        }

        public void Initialize()
        {
        }

        public void LoadDefault()
        {
        }

        public void Update()
        {
        }

        #endregion
    }
}
