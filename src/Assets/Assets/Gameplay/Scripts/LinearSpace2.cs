namespace GameLogic
{
    /// <summary>
    /// Base for two-dimensional spaces, holding a fixed width and height.
    /// </summary>
    public class LinearSpace2
    {
        public readonly float Width;
        public readonly float Height;

        public LinearSpace2(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }
}
