namespace GameLogic
{
    /// <summary>
    /// Declares a set type built on SetInfo1 with fixed arguments 5 and 1.
    /// </summary>
    public class CrystalSet : SetInfo1<CrystalSet>
    {
        public CrystalSet() : base(5, 1)
        {
        }
    }
}
