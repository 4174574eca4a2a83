/*
 * Declares SublevelSet on SetInfo1, with a count of 8 by default or a given count.
 */
namespace GameLogic
{
    public class SublevelSet : SetInfo1<SublevelSet>
    {
        public SublevelSet() : base(8, 1)
        {
        }
        /// <summary>
        /// Lets callers set the count; the second argument stays 1.
        /// </summary>
        public SublevelSet(int count) : base(count, 1)
        {
        }
    }
}
