/*
 * Token action sources with gapped values (1–3, 5–6, 10–11, 15–16, 20); zero and the skipped
 * numbers have no name.
 */
namespace SelbeRix.BI
{
    public enum eBITokenActionSource
    {
        StartLevel = 1,
        PassLevel = 2,
        CancelLevel = 3,
        BeginQuest = 5,
        AddStep = 6,
        Auto = 10,
        Award = 11,
        BuyBoosters = 15,
        BuyLives = 16,
        Other = 20,
    }
}
