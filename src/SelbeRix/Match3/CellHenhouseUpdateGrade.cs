namespace SelbeRix.Match3
{
    // 更新产品等级
    public delegate void CellHenhouseUpdateGrade(ICellChip henhouseChip);
}
