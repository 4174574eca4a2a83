/*
 * A pair whose two readonly values are set once by the constructor.
 */
namespace Utils
{
    public class Cortege2<T1, T2>
    {
        public readonly T1 First;
        public readonly T2 Second;

        public Cortege2(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }
}
