/*
 * On Start, replaces the attached Text's content with the localized string for StrKey. An empty or
 * null key leaves the text unchanged.
 */
using UnityEngine;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix.Match3.Editor
{
    public class EditorUIText : MonoBehaviour
    {
        public string StrKey;

        private void Start()
        {
            if (string.IsNullOrEmpty(StrKey) == false)
            {
                this.GetComponent<UnityEngine.UI.Text>().text = EditorLocalizationManager.GetInstance().Str(StrKey);
            }
        }
    }
}
