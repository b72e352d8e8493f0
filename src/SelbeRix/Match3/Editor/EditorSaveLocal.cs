/*
 * Editor callbacks for a chance change by id and for a level-data path change, plus three save
 * modes.
 */
namespace SelbeRix.Match3.Editor
{
    public delegate void DelegateOnChanceChange(uint id, uint chance);

    public delegate void HandleLevelDataPathChanged(string levelDataPath);

    public enum ESaveType
    {
        ESave_Run,
        ESave_Save,
        ESave_OtherSave,
    }
}
