namespace SelbeRix.Match3
{
    // 生成从格子生成点生成
    public delegate void CellChipSpawnFromBirthPoint(ICell cell, ICellChip chip, IMoveProgress moveProgress);
}
