namespace SelbeRix.Match3
{
    // 生成
    public delegate void CellChipSpawn(ICell cell, ICellChip chip, eSpawnType type);
}
