/*
 * Groups a bonus type, the matched cells' positions and one bonus position.
 */
namespace SelbeRix.Match3
{
    public class MatchResult
    {
        public SelbeRix.Config.EBonusType BonusType;
        public Position[] CellPoss;
        public Position GenerateBonusPos;
    }
}
