namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// A wall on one side of an editor cell: its shown object and the grade it was placed with.
    /// </summary>
    public struct wallstruct
    {
        public GameInstance m_obj;
        public int m_level;

        public wallstruct(GameInstance m_obj, int m_level)
        {
            this.m_obj = m_obj;
            this.m_level = m_level;
        }
    }
}
