namespace SelbeRix.Match3
{
    /// <summary>
    /// One allowed transition edge. The struct constraint lets the enum state types be used.
    /// </summary>
    public class StateRelation<T> where T : struct
    {
        public T FromState;
        public T ToState;
    }

    /// <summary>
    /// Match counts start at zero and corner flags start false. The bonus type and formation always
    /// come from the constructor.
    /// </summary>
    public class SwapMatchConfig
    {
        public int LeftMatchCount = 0;
        public int RightMatchCount = 0;
        public int TopMatchCount = 0;
        public int BottomMatchCount = 0;
        public bool HasLeftTop = false;
        public bool HasRightTop = false;
        public bool HasLeftBottom = false;
        public bool HasRightBottom = false;
        
        public SelbeRix.Config.EBonusType BonusType = SelbeRix.Config.EBonusType.Bonus_None;
        public eBonusFormationType BonusFormationType = eBonusFormationType.Normal;

        public SwapMatchConfig(SelbeRix.Config.EBonusType bonusType, eBonusFormationType bonusFormationType)
        {
            BonusType = bonusType;
            BonusFormationType = bonusFormationType;
        }
    }
}
