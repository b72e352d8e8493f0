/*
 * Tutorial states: None is the zero default, followed by PublicEdit and TeachTask.
 */
namespace SelbeRix
{
    public enum eTutorialState
    {
        None = 0,
        PublicEdit = 1,
        TeachTask = 2,
    }
}
