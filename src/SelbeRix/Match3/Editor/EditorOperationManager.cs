/*
 * Editor manager that only carries the HasUnsavedOperations flag for callers to set and read; its
 * IEditorManagerBase lifecycle methods do no work.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorOperationManager : SingletonBase<EditorOperationManager>, IEditorManagerBase
    {
        public bool HasUnsavedOperations { get; set; } = false;
        
        public void Clear()
        {
        }

        public void Initialize()
        {
        }

        public void Update()
        {
        }

        public void LoadDefault()
        {
        }

    }
}
