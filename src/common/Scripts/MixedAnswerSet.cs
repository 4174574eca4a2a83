/*
 * Index set for answers; its first argument, 3, equals GameplayHelper.AnswerCount.
 */
using DataBaseLib;
using NetLoggerLib;
using Utils;

namespace GameLogic
{
    public class MixedAnswerSet : SetInfo1<MixedAnswerSet>
    {
        public MixedAnswerSet() : base(3, 1)
        {}
    }
}
