/*
 * Editor manager that implements IEditorManagerBase with lifecycle methods that do nothing, and
 * Str returns an empty string for every key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorLocalizationManager : SingletonBase<EditorLocalizationManager>, IEditorManagerBase
    {
        public void Clear()
        {
            
        }

        public void Initialize()
        {
        }

        public string Str(string key) => string.Empty;
        
        public void Update()
        {
        }

        public void LoadDefault()
        {
        }
    }
}
