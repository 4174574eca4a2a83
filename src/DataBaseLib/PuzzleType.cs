/*
 * Puzzle kinds, matched by name against a puzzle row's PuzzleType attribute, so renaming a member
 * breaks the rows that use the old name.
 */
namespace DataBaseLib
{
    public enum PuzzleType
    {
        Arrows,
        ColorMatching,
        Double,
        ImageSwapper,
        JigsawPuzzle,
        LightProjection,
        Memograd,
        Puzzle1,
        Puzzle10,
        Puzzle4,
        Puzzle5,
        Puzzle6,
        Puzzle_Assemble,
        Puzzle_Push,
        Puzzle_SubRefraction,
        Puzzle_VisualMemory,
        Sorting,
        SwapOneClick,
        WireConnection,
    }
}
