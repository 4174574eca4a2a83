namespace GameLogic
{
    /// <summary>
    /// Declares a set type built on SetInfo1 with fixed arguments 20 and 1.
    /// </summary>
    public class PaletteSlot : SetInfo1<PaletteSlot>
    {
        public PaletteSlot() : base(20, 1)
        {
        }
    }
}
