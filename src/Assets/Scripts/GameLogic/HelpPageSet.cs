/*
 * Describes the help pages as a set sized by PageCount, which is nine pages.
 */
using DataBaseLib;

namespace GameLogic
{
    public class HelpPageSet : SetInfo1<HelpPageSet>
    {
        public const int PageCount = 9;

        public HelpPageSet() : base(PageCount, 1)
        {
        }
    }
}
