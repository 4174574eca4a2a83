using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Puzzles 6 to 10 opened from their level's sublevel 8 and solved with the mouse, to the win panel.
    public class PuzzleTests2
    {
        /// <summary>
        /// The effects controller is read by field name through GameHarness.Field. Idle means it
        /// has no effect in process.
        /// </summary>
        private static bool Idle => !((FxController) GameHarness.Field(GameHarness.PuzzleController, "FxController")).InProcess();

        // Plays the next move until there is none.
        private static void Solve<T>(Func<T> next, Action<T> play) where T : class
        {
            for (var moves = 0; ; moves++)
            {
                var move = next();
                if (move == null)
                {
                    return;
                }
                // Checked before each move, so at most 100 moves are played. Without it, a move
                // that leaves Progress unchanged would repeat forever.
                Assert.True(moves < 100, "The moves do not take");
                play(move);
            }
        }

        // Puts the mouse over the point (x, y) of the puzzle grid: x is the column, -y the row.
        private static void MouseAt(float x, float y)
        {
            // x and y go in as given; callers pass the column and -row.
            var world = GameObject.Find("PuzzleGameObject").transform.localToWorldMatrix.MultiplyPoint(new Vector3(x, y, 0));
            var screen = Camera.main.WorldToScreenPoint(world);
            Host.SetMousePosition(screen.x, screen.y);
        }

        private static void Press(GameHarness game, bool held)
        {
            Host.SetMouseButton(0, held);
            game.Frames(1);
        }

        // Presses over the cell, moves through the given points (grid units from the cell), releases, and waits for the effects.
        private static void Drag(GameHarness game, Index2<RealCoord> cell, params Vector2[] path)
        {
            // Each path point is an offset in grid units from the cell, with x to the right and y
            // up. With no points this is a click on the cell.
            MouseAt(cell.Column, -cell.Row);
            Press(game, true);
            foreach (var point in path)
            {
                MouseAt(cell.Column + point.x, -cell.Row + point.y);
                game.Frames(1);
            }
            // The button is let go only once the effects are done, and the next input waits for
            // the effects of the release.
            game.RunUntil(() => Idle);
            Press(game, false);
            game.RunUntil(() => Idle);
            game.Frames(10);
        }

        // Solved: the completed panel, a click, the win panel with the coins earned, back to the level menu; the profile keeps 3 stars.
        private static void Win(GameHarness game, int level)
        {
            var data = MainMono._stateMachine.StateMachineData;
            // Money must be read before the win pays out for the increase check below to hold.
            var money = data.ProfileManager.CurrentProfile.Money;
            game.RunUntil(() => game.Find("Canvas/PuzzleCompletedPanelGui") != null);
            game.Frames(20);
            // A press and release wherever the mouse already is passes the completed panel.
            Press(game, true);
            Press(game, false);
            game.RunUntil(() => game.Find("Canvas/PuzzleWinPanelGui/OkButton") != null);
            game.Frames(60);
            Assert.True(data.ProfileManager.CurrentProfile.Money > money);
            // The panel shows the new total, formatted by GetLocalizedNumber.
            Assert.Equal(data.GetLocalizedNumber(data.ProfileManager.CurrentProfile.Money), game.Text("Canvas/PuzzleWinPanelGui/MoneyPanelGui/MoneyCount"));
            game.Click("Canvas/PuzzleWinPanelGui/OkButton");
            game.RunUntil(() => game.Scene == "levelMenuState");
            var sublevel = new LevelNumber(new Index1<LevelSet>(level), GameplayHelper.PuzzleSubevelIndex);
            Assert.Equal(SublevelStateType.Completed, data.ProfileManager.GetSublevelStateTypeLogic(sublevel));
            Assert.Equal(3, data.ProfileManager.GetSublevelStarLogic(sublevel));
            // The saved profile already holds the new total by the time the level menu opens.
            Assert.Contains("\"money\":" + data.ProfileManager.CurrentProfile.Money, System.IO.File.ReadAllText(System.IO.Path.Combine(game.DataPath, "ProfileRecord_0.txt")));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ColorMatchingIsSolvedByDraggingRowsAndColumns()
        {
            using var game = GameHarness.OpenPuzzle(6);
            var p = GameHarness.PuzzleProgress<Puzzle6Progress>();
            Solve(() => PuzzleMoves.Next6(p), move =>
            {
                // move.Tile is in right coordinates; RowArray and ColumnArray give the real row
                // and column where it is shown now.
                var cell = new Index2<RealCoord>(p.RowArray[new Index1<RightRow>(move.Tile.Row)].Value, p.ColumnArray[new Index1<RightColumn>(move.Tile.Column)].Value);
                // y is up on screen, so a vertical shift of -1 is a drag up one row.
                var step = move.Horizontal ? new Vector2(move.Shift, 0) : new Vector2(0, -move.Shift);
                // The drag ends at 0.7 of a cell, short of the next cell's centre.
                Drag(game, cell, step * 0.3f, step * 0.7f);
            });
            if (!p.Complete)
            {
                // a shuffle that came out solved is checked at the end of any drag
                Drag(game, new Index2<RealCoord>(0, 0), new Vector2(0.3f, 0));
            }
            Win(game, 6);
        }

        /// <summary>
        /// Grid y is up while rows grow downward: from (2, 1) to (1, 1) gives (0, 1).
        /// </summary>
        private static Vector2 Step(Index2<RealCoord> from, Index2<RealCoord> to) => new Vector2(to.Column - from.Column, from.Row - to.Row);

        // A drag let go off the board ends there: a press on a neighbour of its tile then moves nothing.
        private static void ReleaseOffTheBoard(GameHarness game, Func<List<Index2<RealCoord>>> tiles, Index2<RealCoord> neighbour)
        {
            // The tile positions are taken before the two drags and compared by position after
            // them.
            var before = tiles();
            // Five columns left and five rows above (0, 0) lie off the board.
            Drag(game, new Index2<RealCoord>(0, 0), new Vector2(-5, 5));
            // A drag with no path is a plain click.
            Drag(game, neighbour);
            Assert.Equal(before, tiles());
        }

        [Fact]
        public void SortingIsSolvedByDraggingTilesOntoNeighbours()
        {
            using var game = GameHarness.OpenPuzzle(7);
            var p = GameHarness.PuzzleProgress<Puzzle7Progress>();
            // (0, 1) is an orthogonal neighbour of the dragged tile at (0, 0).
            ReleaseOffTheBoard(game, () => p.Array.ToList(), new Index2<RealCoord>(0, 1));
            Solve(() => PuzzleMoves.Next7(p), move => Drag(game, move.Item1, Step(move.Item1, move.Item2)));
            Win(game, 7);
        }

        [Fact]
        public void PushIsSolvedBySelectingAndClickingInTheSameLine()
        {
            using var game = GameHarness.OpenPuzzle(8);
            var p = GameHarness.PuzzleProgress<Puzzle8Progress>();
            Solve(() => PuzzleMoves.Next8(p), move =>
            {
                // Array gives the real cell where each tile is shown.
                Drag(game, p.Array[move.Item1]);
                Drag(game, p.Array[move.Item2]);
            });
            Win(game, 8);
        }

        [Fact]
        public void ImageSwapperIsSolvedByDraggingTilesOntoDiagonalNeighbours()
        {
            using var game = GameHarness.OpenPuzzle(9);
            var p = GameHarness.PuzzleProgress<Puzzle9Progress>();
            // (1, 1) is a diagonal neighbour of (0, 0).
            ReleaseOffTheBoard(game, () => p.Array.ToList(), new Index2<RealCoord>(1, 1));
            Solve(() => PuzzleMoves.Next9(p), move => Drag(game, move.Item1, Step(move.Item1, move.Item2)));
            Win(game, 9);
        }

        [Fact]
        public void JigsawIsSolvedByLiftingTilesAndDroppingThemOnColumns()
        {
            using var game = GameHarness.OpenPuzzle(10);
            var p = GameHarness.PuzzleProgress<Puzzle10Progress>();
            // The drop point is row 1 of the target column.
            Solve(() => PuzzleMoves.Next10(p), move => Drag(game, move.Item1, Step(move.Item1, new Index2<RealCoord>(1, move.Item2))));
            if (!p.Complete)
            {
                // a shuffle that came out solved is checked at the end of any drop
                Drag(game, new Index2<RealCoord>(1, 0));
            }
            Win(game, 10);
        }
    }

    // The next move towards the solution, read from a puzzle's Progress (puzzles 6 to 10); null when solved.
    public static class PuzzleMoves
    {
        // 6: drag the row or column of Tile by Shift (joined neighbours go along).
        public sealed class Drag6
        {
            public bool Horizontal;
            public Index2<RightCoord> Tile;
            public int Shift;
        }

        public static Drag6 Next6(Puzzle6Progress p)
        {
            // Columns are fixed first, one left shift per call, and rows follow. Later calls
            // repeat the shift until the real index matches.
            foreach (var c in p.SetInfoRight.Projector2.SetInfo)
            {
                if (p.ColumnArray[c].Value != c.Value)
                {
                    return new Drag6 { Horizontal = true, Tile = new Index2<RightCoord>(0, c.Value), Shift = -1 };
                }
            }
            foreach (var r in p.SetInfoRight.Projector1.SetInfo)
            {
                if (p.RowArray[r].Value != r.Value)
                {
                    return new Drag6 { Horizontal = false, Tile = new Index2<RightCoord>(r.Value, 0), Shift = -1 };
                }
            }
            return null;
        }

        // 7: the tile at From goes to its orthogonal neighbour To; cells are fixed in row-major order.
        public static Tuple<Index2<RealCoord>, Index2<RealCoord>> Next7(Puzzle7Progress p)
        {
            // Every earlier tile already sits on its own cell, so q comes later in row-major
            // order: either a lower row, or the same row further right.
            foreach (var t in p.SetInfoRight)
            {
                var q = p.Array[t];
                if (q.Row == t.Row && q.Column == t.Column)
                {
                    continue;
                }
                // A tile below and off its column steps sideways toward the target column. A tile
                // below and in its column steps up, and one in the same row steps left.
                var to = q.Row > t.Row && q.Column != t.Column
                    ? new Index2<RealCoord>(q.Row, q.Column + Math.Sign(t.Column - q.Column))
                    : q.Row > t.Row ? new Index2<RealCoord>(q.Row - 1, q.Column) : new Index2<RealCoord>(q.Row, q.Column - 1);
                return Tuple.Create(q, to);
            }
            return null;
        }

        // 8: select the first tile, then click the second (same row or column).
        public static Tuple<Index2<RightCoord>, Index2<RightCoord>> Next8(Puzzle8Progress p)
        {
            foreach (var t in p.SetInfo)
            {
                var q = p.Array[t];
                if (q.Row == t.Row && q.Column == t.Column)
                {
                    continue;
                }
                // If the tile shares a line with its target, the target is clicked. Otherwise
                // (q.Row, target column) in its own row is clicked first, leaving a second move
                // along that column.
                var cell = q.Row == t.Row || q.Column == t.Column ? t.ToOtherIndex<RealCoord>() : new Index2<RealCoord>(q.Row, t.Column);
                // The second item is the tile now shown at that cell, so Array of it is that cell.
                return Tuple.Create(t, p.Array.FindIndex(i => i == cell).Value);
            }
            return null;
        }

        // 9: the tile at From goes to its diagonal neighbour To: rows are fixed in order, the last two column by column.
        public static Tuple<Index2<RealCoord>, Index2<RealCoord>> Next9(Puzzle9Progress p)
        {
            int rows = p.Row, columns = p.Column;
            // All rows but the last two are done row by row. The last two follow column by column,
            // top then bottom.
            var order = p.SetInfoRight.Where(i => i.Row < rows - 2)
                .Concat(Enumerable.Range(0, columns).SelectMany(c => new[] { new Index2<RightCoord>(rows - 2, c), new Index2<RightCoord>(rows - 1, c) }))
                .ToList();
            // These targets already hold their tiles, and the search below never passes through
            // them.
            var fixedCells = new HashSet<Index2<RealCoord>>();
            foreach (var t in order)
            {
                var target = t.ToOtherIndex<RealCoord>();
                var q = p.Array[t];
                if (q != target)
                {
                    // breadth-first from the target back to the tile over free diagonal neighbours: the step from q is its parent
                    var parent = new Dictionary<Index2<RealCoord>, Index2<RealCoord>> { { target, target } };
                    var queue = new Queue<Index2<RealCoord>>(new[] { target });
                    // The search stops as soon as q is reached. Diagonal steps keep row + column
                    // even or odd, so q is reached only from a target of the same parity;
                    // otherwise parent[q] throws KeyNotFoundException.
                    while (queue.Count > 0 && !parent.ContainsKey(q))
                    {
                        var cell = queue.Dequeue();
                        foreach (var d in new[] { -1, 1 })
                        {
                            foreach (var e in new[] { -1, 1 })
                            {
                                var next = new Index2<RealCoord>(cell.Row + d, cell.Column + e);
                                if (p.SetInfoReal.InRange(next) && !fixedCells.Contains(next) && !parent.ContainsKey(next))
                                {
                                    parent[next] = cell;
                                    queue.Enqueue(next);
                                }
                            }
                        }
                    }
                    // Example: with the target at (0, 0) and the tile at (2, 2), the path runs (2,
                    // 2) to (1, 1) to (0, 0), and the move is (2, 2) to (1, 1).
                    return Tuple.Create(q, parent[q]);
                }
                // A target is added only when its tile already sits there, so earlier targets in
                // order stay fixed.
                fixedCells.Add(target);
            }
            return null;
        }

        // 10: lift the tile at From (the tiles above fall) and drop it over column Item2; columns are built left to right, bottom up.
        public static Tuple<Index2<RealCoord>, int> Next10(Puzzle10Progress p)
        {
            int rows = p.Row, columns = p.Column;
            // Right row 0 is left out; only the tiles of rows 1 and below are placed.
            var tiles = p.SetInfoRight.Where(i => i.Row > 0).ToList();
            // These are the real cells of those tiles in column c, bottom first, so Last is the
            // top one.
            Func<int, List<Index2<RealCoord>>> column = c => tiles.Select(i => p.Array[i]).Where(i => i.Column == c).OrderByDescending(i => i.Row).ToList();
            for (var c = 0; c < columns; c++)
            {
                for (var k = 0; k < rows - 1; k++)
                {
                    // Goes from row rows - 1 up to row 1.
                    var cell = new Index2<RealCoord>(rows - 1 - k, c);
                    // at is where the tile belonging to cell is shown now.
                    var at = p.Array[cell.ToOtherIndex<RightCoord>()];
                    if (at == cell)
                    {
                        continue;
                    }
                    if (at.Column == c)
                    {
                        // The wanted tile is higher in this same column. Lifting the wrong tile
                        // from cell and dropping it back on c lets the tiles above it fall by one.
                        return Tuple.Create(cell, c);
                    }
                    var own = column(c);
                    // A column holding rows tiles has no room for a drop.
                    if (own.Count == rows)
                    {
                        // The column's top tile goes to the first later column with room, since
                        // earlier columns are finished. First throws if none has room.
                        var free = Enumerable.Range(c + 1, columns - c - 1).First(e => column(e).Count < rows);
                        return Tuple.Create(own.Last(), free);
                    }
                    // Otherwise the wanted tile is lifted and dropped on c.
                    return Tuple.Create(at, c);
                }
            }
            return null;
        }
    }
}
