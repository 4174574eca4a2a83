/*
 * Declares an empty generic class Set<T> with no members of its own.
 */
namespace GameLogic
{
    public class Set<T>
    {
    }
}
