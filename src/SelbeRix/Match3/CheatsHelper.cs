/*
 * Toggles the shared cheats panel on each E key press and hides it again when this component is
 * destroyed.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public sealed class CheatsHelper : MonoBehaviour
    {
        public Cheats cheats = null;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                CheatsLoader.Inst.SetActive(!CheatsLoader.Inst.IsActive);
            }
        }

        private void OnDestroy()
        {
            // Checking isInstanced first keeps destruction from creating the loader and its panel.
            if (CheatsLoader.isInstanced && CheatsLoader.Inst.IsActive)
            {
                CheatsLoader.Inst.SetActive(false);
            }
        }
    }
}
