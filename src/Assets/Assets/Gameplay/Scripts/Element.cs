/*
 * Wraps one value as an element subobject of the set of such values.
 */
namespace GameLogic
{
    public struct Element<TValue> : ICategorySubobject<Set<TValue>>
    {
        public Element(TValue value)
        {
            Value = value;
        }

        public TValue Value;
    }
}
