namespace GameLogic
{
    /// <summary>
    /// Screen space measured in virtual units.
    /// </summary>
    public class VirtualScreenSpace : LinearSpace2
    {
        public VirtualScreenSpace(float width, float height) : base(width, height)
        {
        }
    }
}
