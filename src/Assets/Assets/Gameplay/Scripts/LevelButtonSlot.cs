namespace GameLogic
{
    /// <summary>
    /// Index category with StartIndex 0 and Count 6.
    /// </summary>
    public class LevelButtonSlot : IndexCategoryObject<LevelButtonSlot>
    {
        public LevelButtonSlot() : base(0, 6)
        {
        }
    }
}
