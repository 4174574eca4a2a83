/*
 * Stores a fraction and orders two of them by cross-multiplying, without division.
 */
using Utils;

namespace GameLogic
{
    public struct RationalNumber : ICompare<RationalNumber>
    {
        public readonly int Numerator;
        public readonly int Denominator;

        public RationalNumber(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public CompareResult Compare(RationalNumber other)
        {
            // For 1/2 against 2/3 it compares 1*3=3 with 2*2=4, giving less. This matches fraction
            // order while both denominators are positive.
            return CompareHelper.CompareInt(Numerator * other.Denominator, other.Numerator * Denominator);
        }
    }
}
