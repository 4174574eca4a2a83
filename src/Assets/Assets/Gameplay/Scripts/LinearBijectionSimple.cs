/*
 * Maps a float between two one-dimensional ranges. The value passes through BackInterpolate
 * against its own range, then through Interpolate against the other range. Each end of each range
 * is stored as a public field, so changing a field changes both directions of the mapping.
 */
namespace GameLogic
{
    public class LinearBijectionSimple
    {
        public LinearBijectionSimple(float space1Start, float space1End, float space2Start, float space2End)
        {
            Space1Start = space1Start;
            Space1End = space1End;
            Space2Start = space2Start;
            Space2End = space2End;
        }

        public float Space1Start;
        public float Space1End;
        public float Space2Start;
        public float Space2End;

        public float MapToSpace2(float space1Value)
        {
            return Utils.Helper.Interpolate(Utils.Helper.BackInterpolate(space1Value, Space1Start, Space1End), Space2Start, Space2End);
        }

        /// <summary>
        /// Same two steps as MapToSpace2, with the roles of the two ranges swapped.
        /// </summary>
        public float MapToSpace1(float space2Value)
        {
            return Utils.Helper.Interpolate(Utils.Helper.BackInterpolate(space2Value, Space2Start, Space2End), Space1Start, Space1End);
        }
    }
}
