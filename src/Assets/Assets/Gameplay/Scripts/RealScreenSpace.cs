namespace GameLogic
{
    /// <summary>
    /// Screen space measured in real pixels.
    /// </summary>
    public class RealScreenSpace : LinearSpace2
    {
        public RealScreenSpace(float width, float height) : base(width, height)
        {
        }
    }
}
