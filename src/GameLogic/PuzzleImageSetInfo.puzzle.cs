/*
 * Index set sized by image count, starting at index 1 by default.
 */
using Utils;

namespace GameLogic
{
    public class PuzzleImageSetInfo1 : SetInfo1<PuzzleImageSetInfo1>
    {
        public PuzzleImageSetInfo1(int count, int startIndex = 1) : base(count, startIndex)
        {
        }
    }
}
