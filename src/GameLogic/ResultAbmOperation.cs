/*
 * Extends AbmOperation with a typed result that callers read once Finished is true.
 */
namespace GameLogic
{
    public abstract class ResultAbmOperation<T> : AbmOperation
    {
        public abstract T GetResult();
    }
}
