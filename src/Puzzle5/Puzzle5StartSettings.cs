/*
 * Carries Puzzle5's creation settings: grid size and level through the base, plus Iteration, the
 * number of random column-and-row shuffle rounds Generate performs.
 */
namespace GameLogic {
    using DataBaseLib;
    using Utils;
    using SYTATIA.CSharp;
    
    public class Puzzle5StartSettings : StartSettings {
        public readonly int Iteration;
        
      public Puzzle5StartSettings(int iteration, int row, int column, Index1<LevelSet> levelIndex) : base(row, column, PuzzleType.Puzzle5, levelIndex) {
            Iteration = iteration;
        }
    }
}
