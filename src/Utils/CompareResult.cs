/*
 * Outcomes of a comparison; Equals is another name for the same value as Equal.
 */
namespace Utils
{
    public enum CompareResult
    {
        LessThan,
        Equal,
        GreedThan,
        NotComparable,
        Equals = Equal,
    }
}
