namespace SelbeRix.Match3
{
    // 转换背景
    public delegate void CellBlanketCarpet(ICell cell, ICell fromCell, eCellDestroyType desType, int desPriority);
}
