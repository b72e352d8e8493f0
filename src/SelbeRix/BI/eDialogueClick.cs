/*
 * Dialogue click results: None is the zero default, followed by Skip and Next.
 */
namespace SelbeRix.BI
{
    public enum eDialogueClick
    {
        None = 0,
        Skip = 1,
        Next = 2,
    }
}
