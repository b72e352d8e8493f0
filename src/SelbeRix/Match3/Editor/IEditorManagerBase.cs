/*
 * Common lifecycle for editor managers: initialize, per-frame update, clear and load defaults.
 */
namespace SelbeRix.Match3.Editor
{
    public interface IEditorManagerBase
    {
        void Initialize();

        void Update();

        void Clear();

        void LoadDefault();
    }
}
