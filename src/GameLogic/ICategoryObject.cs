/*
 * Declares no members, so any type can implement it without adding code.
 */
namespace GameLogic
{
    public interface ICategoryObject<T>
    {
    }
}
