/*
 * Plays puzzles 1 to 5 through GameHarness, from opening the puzzle to the level menu. Each test
 * reads the puzzle's Progress to plan its moves, moves the mouse over cell centres with Tap or
 * Drag, and leaves the panel, coin, star and sublevel-state checks to Play. MouseAt turns a grid
 * cell into a screen point through the PuzzleGameObject transform and the main camera. For puzzles
 * 4 and 5 the whole solution is planned once, by a search over the flattened board that Board
 * builds, so those moves depend only on the state read at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Puzzles 1-5 from the start: the level's sublevel 8 opens, the moves are made with the mouse on the tiles, the win shows.
    public class PuzzleTests
    {
        [Fact]
        public void AssembleIsSolvedBySwappingTiles() => Play(1, game =>
        {
            var progress = GameHarness.PuzzleProgress<Puzzle1Progress>();
            // The list is a snapshot of the right cells, but Get reads the current Array; each
            // pair of taps swaps the tile that belongs at this cell onto it, so every cell already
            // visited stays fixed.
            foreach (var right in progress.Array.TraverseIndex().ToList())
            {
                var at = progress.Array.Get(right);
                if (at.Row != right.Row || at.Column != right.Column)
                {
                    Tap(game, at.Row, at.Column);
                    Tap(game, right.Row, right.Column);
                    // Frames pass after each swap before the next selection.
                    game.Frames(60);
                }
            }
        });

        [Fact]
        public void VisualMemoryIsSolvedByOpeningEqualImages() => Play(2, game =>
        {
            var progress = GameHarness.PuzzleProgress<Puzzle2Progress>();
            // Cells are grouped by image value, and each group's cells are tapped one after
            // another, so matching images are opened together; 90 frames pass before the next
            // group.
            foreach (var group in progress.Array.TraverseIndex().GroupBy(i => progress.Array.Get(i).Value).ToList())
            {
                foreach (var cell in group)
                {
                    Tap(game, cell.Row, cell.Column);
                }
                game.Frames(90);
            }
        });

        [Fact]
        public void SubRefractionIsSolvedByRotatingTiles() => Play(3, game =>
        {
            var progress = GameHarness.PuzzleProgress<Puzzle3Progress>();
            foreach (var cell in progress.Array.TraverseIndex().ToList())
            {
                // The count is read once for each cell, and each tap adds one quarter turn, so a
                // tile at 1 gets 3 taps (1, 2, 3) and a tile at 0 gets none.
                for (var turn = progress.Array.Get(cell); turn % 4 != 0; turn++)
                {
                    Tap(game, cell.Row, cell.Column);
                }
            }
        });

        [Fact]
        public void LightProjectionIsSolvedByDraggingTilesIntoTheHole() => Play(4, game =>
        {
            var progress = GameHarness.PuzzleProgress<Puzzle4Progress>();
            // The snapshot taken here is compared again after the off-board drag, and the moves
            // are planned from it.
            var board = Board(progress.Array, progress.Row, progress.Column);
            // a drag let go off the board ends there: a press on the hole beside its tile then moves nothing
            var (hole, tile) = progress.HoleArray
                .SelectMany(h => new[] { (0, 1), (0, -1), (1, 0), (-1, 0) }.Select(d => (h, new Index2<RealCoord>(h.Row + d.Item1, h.Column + d.Item2))))
                .First(pair => progress.SetInfoReal.InRange(pair.Item2) && !progress.HoleArray.Contains(pair.Item2));
            // The pair is the first hole, in HoleArray order, that has an in-range orthogonal
            // neighbour which is not itself a hole, together with that neighbour.
            Drag(game, tile.Row, tile.Column, -5, -5);
            Tap(game, hole.Row, hole.Column);
            Assert.Equal(board, Board(progress.Array, progress.Row, progress.Column));
            // These are the tile numbers standing on the holes; SlideSolution treats them as the
            // movable gaps.
            var holeTiles = progress.HoleArray.TraverseIndex().Select(h => board[progress.HoleArray[h].Row * progress.Column + progress.HoleArray[h].Column]).ToArray();
            // Cells are numbered row-major, so with 3 columns cell 5 is row 1 (5 / 3), column 2 (5
            // % 3).
            foreach (var (from, to) in SlideSolution(board, progress.Column, holeTiles))
            {
                Drag(game, from / progress.Column, from % progress.Column, to / progress.Column, to % progress.Column);
            }
        });

        [Fact]
        public void WireConnectionIsSolvedByShiftingRowsAndColumns() => Play(5, game =>
        {
            var progress = GameHarness.PuzzleProgress<Puzzle5Progress>();
            // a drag past the left edge shifts the row only as far as the edge: one place for its second tile
            var before = Board(progress.Array, progress.Row, progress.Column);
            // The drag starts at column 1 and ends three columns to the left, beyond the board's
            // left edge.
            Drag(game, 0, 1, 0, -2);
            game.Frames(45);
            // The row has moved exactly one place left, cyclically: with 3 columns, [a, b, c]
            // becomes [b, c, a].
            Assert.Equal(Enumerable.Range(1, progress.Column).Select(c => before[c % progress.Column]), Board(progress.Array, progress.Row, progress.Column).Take(progress.Column));
            // The solution is planned on the board as it stands after that one shift.
            foreach (var (horizontal, line, shift) in ShiftSolution(Board(progress.Array, progress.Row, progress.Column), progress.Row, progress.Column))
            {
                if (horizontal)
                {
                    // A drag from column 0 to column shift moves the row right by shift places,
                    // which matches ShiftSolution's direction; shift is at most columns − 1, so
                    // the end point stays on the board.
                    Drag(game, line, 0, line, shift);
                }
                else
                {
                    // Likewise, a drag from row 0 down to row shift moves the column down by shift
                    // places.
                    Drag(game, 0, line, shift, line);
                }
                game.Frames(45);
            }
        });

        [Fact]
        public void InfoShowsTheHelpAndCloseReturnsToTheLevelMenu()
        {
            using var game = GameHarness.OpenPuzzle(1);
            Assert.True(game.Click("Canvas/PuzzleTopLeftPanelGui/InfoButton"));
            // The help panel appears only after some frames, so the test waits for its button.
            game.RunUntil(() => game.Find("Canvas/PuzzleHelpPanelGui/OkButton") != null);
            Assert.Equal(Localized(LocalizedTextType.PuzzleDescription01), game.Text("Canvas/PuzzleHelpPanelGui/Description"));
            Assert.True(game.Click("Canvas/PuzzleHelpPanelGui/OkButton"));
            game.RunUntil(() => game.Find("Canvas/PuzzleHelpPanelGui") == null);
            Assert.True(game.Click("Canvas/PuzzleTopRightPanelGui/CloseButton"));
            // Close does not leave at once; it opens a confirmation dialog with the Exit caption.
            Assert.Equal(Localized(LocalizedTextType.Exit), game.Text("Canvas/DialoguePanelPref(Clone)/MainPanel/Caption"));
            Assert.True(game.Click("Canvas/DialoguePanelPref(Clone)/MainPanel/OkButton"));
            game.RunUntil(() => game.Scene == "levelMenuState");
            // Leaving without solving leaves the sublevel Unlocked rather than Completed.
            Assert.Equal(SublevelStateType.Unlocked, Profile.GetSublevelStateTypeLogic(PuzzleOf(1)));
        }

        // Solves level's puzzle, then: the completed panel, a click, the win panel with the coins, three stars kept, the level menu.
        static void Play(int level, Action<GameHarness> solve)
        {
            // The money read before solve is the baseline for the reward check below.
            using var game = GameHarness.OpenPuzzle(level);
            var money = Profile.CurrentProfile.Money;
            solve(game);
            game.RunUntil(() => game.Find("Canvas/PuzzleCompletedPanelGui") != null);
            Assert.Equal(Localized(LocalizedTextType.PuzzleCompleted), game.Text("Canvas/PuzzleCompletedPanelGui/Message"));
            game.Frames(15);
            // After 15 frames, a tap anywhere on the board (cell 0,0 here) moves on from the
            // completed panel to the win panel.
            Tap(game, 0, 0);
            game.RunUntil(() => game.Find("Canvas/PuzzleWinPanelGui/OkButton") != null);
            Assert.NotNull(game.Find("Canvas/PuzzleWinPanelGui/MoneyPanelGui/MoneyCount"));
            Assert.True(Profile.CurrentProfile.Money > money);
            // The test expects three stars, the most that is asserted here.
            Assert.Equal(3, Profile.GetSublevelStarLogic(PuzzleOf(level)));
            Assert.Equal(SublevelStateType.Completed, Profile.GetSublevelStateTypeLogic(PuzzleOf(level)));
            game.Click("Canvas/PuzzleWinPanelGui/OkButton");
            game.RunUntil(() => game.Scene == "levelMenuState");
            // Host collects errors logged while the game runs; any error fails the test.
            Assert.Empty(Host.Errors);
        }

        static string Localized(LocalizedTextType type) => MainMono.GetDataBase().GetLocalizedText(type);

        static ProfileManager Profile => MainMono._stateMachine.StateMachineData.ProfileManager;

        /// <summary>
        /// Names the level's puzzle sublevel, at index GameplayHelper.PuzzleSubevelIndex.
        /// </summary>
        static LevelNumber PuzzleOf(int level) => new LevelNumber(new Index1<LevelSet>(level), GameplayHelper.PuzzleSubevelIndex);

        // Puts the mouse over the centre of the puzzle cell, where the camera ray meets the tile colliders.
        static void MouseAt(int row, int column)
        {
            // Cell (row, column) is the local point (column, −row, 0): one unit per cell, with
            // rows going down the y axis.
            var world = GameObject.Find("PuzzleGameObject").transform.localToWorldMatrix.MultiplyPoint(new Vector3(column, -row, 0));
            var point = Camera.main.WorldToScreenPoint(world);
            Host.SetMousePosition(point.x, point.y);
        }

        static void Tap(GameHarness game, int row, int column)
        {
            // The button is pressed and released on separate frames, so the game sees both a press
            // and a release.
            MouseAt(row, column);
            Host.SetMouseButton(0, true);
            game.Frames(1);
            Host.SetMouseButton(0, false);
            game.Frames(1);
        }

        static void Drag(GameHarness game, int row1, int column1, int row2, int column2)
        {
            // The button stays held while the mouse moves, and two frames pass over the target
            // before the release.
            MouseAt(row1, column1);
            Host.SetMouseButton(0, true);
            game.Frames(1);
            MouseAt(row2, column2);
            game.Frames(2);
            Host.SetMouseButton(0, false);
            game.Frames(1);
        }

        // cell (row * columns + column) -> the tile shown there (its right cell, numbered the same way)
        static int[] Board(Array2<RightCoord, Index2<RealCoord>> array, int rows, int columns)
        {
            var board = new int[rows * columns];
            foreach (var right in array.TraverseIndex())
            {
                // Example: with 3 columns, tile Right(0,1) standing at Real(1,2) writes 1 into
                // board[5].
                board[array[right].Row * columns + array[right].Column] = right.Row * columns + right.Column;
            }
            return board;
        }

        // Sliding puzzle (board: cell -> tile, tile n belongs at cell n; holeTiles sit on the holes): weighted A*, moves as (from, to).
        static List<(int, int)> SlideSolution(int[] start, int columns, int[] holeTiles)
        {
            // Cost is the sum of Manhattan distances of the non-hole tiles from their homes: with
            // 3 columns, tile 1 on cell 5 adds |1 − 0| + |2 − 1| = 2, and a cost of 0 is the goal
            // test.
            int Cost(int[] b) => Enumerable.Range(0, b.Length).Where(c => !holeTiles.Contains(b[c])).Sum(c => Math.Abs(c / columns - b[c] / columns) + Math.Abs(c % columns - b[c] % columns));
            // The dictionary maps each board key to its parent key and the move (from, hole) that
            // reached it; the root's null parent ends the walk back.
            var parent = new Dictionary<string, (string, int, int)> { [string.Join(",", start)] = (null, 0, 0) };
            var open = new PriorityQueue<(int[], int), int>();
            open.Enqueue((start, 0), 0);
            while (open.TryDequeue(out var node, out _))
            {
                var (board, steps) = node;
                var key = string.Join(",", board);
                // The first board dequeued with cost 0 ends the search; the moves are read back
                // through the parents and prepended, so they come out in playing order.
                if (Cost(board) == 0)
                {
                    var moves = new List<(int, int)>();
                    for (var p = parent[key]; p.Item1 != null; key = p.Item1, p = parent[key])
                    {
                        moves.Insert(0, (p.Item2, p.Item3));
                    }
                    return moves;
                }
                for (var hole = 0; hole < board.Length; hole++)
                {
                    if (!holeTiles.Contains(board[hole]))
                    {
                        continue;
                    }
                    // −1 marks a left or right step that would leave the row; steps above the top
                    // or below the bottom fall outside the array and are skipped by the range
                    // check.
                    foreach (var from in new[] { hole - columns, hole + columns, hole % columns > 0 ? hole - 1 : -1, hole % columns < columns - 1 ? hole + 1 : -1 })
                    {
                        // A hole never swaps with another hole, only with a tile.
                        if (from < 0 || from >= board.Length || holeTiles.Contains(board[from]))
                        {
                            continue;
                        }
                        var next = (int[])board.Clone();
                        (next[from], next[hole]) = (next[hole], next[from]);
                        var nextKey = string.Join(",", next);
                        // TryAdd also serves as the visited set: a board already seen keeps its
                        // first parent and is not queued again.
                        if (parent.TryAdd(nextKey, (key, from, hole)))
                        {
                            // The priority is steps plus three times the cost, which favours
                            // boards near the goal, so the moves found are not always the fewest.
                            open.Enqueue((next, steps + 1), steps + 1 + 3 * Cost(next));
                        }
                    }
                }
            }
            // The queue ran empty without reaching cost 0.
            throw new Exception("unsolvable");
        }

        // Cyclic row/column shifts (board: cell -> tile, tile n belongs at cell n): breadth-first, moves as (horizontal, line, shift).
        static List<(bool, int, int)> ShiftSolution(int[] start, int rows, int columns)
        {
            // The goal is every tile on its own cell: "0,1,...,n−1".
            var goal = string.Join(",", Enumerable.Range(0, start.Length));
            var parent = new Dictionary<string, (string, bool, int, int)> { [string.Join(",", start)] = (null, false, 0, 0) };
            var queue = new Queue<int[]>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var board = queue.Dequeue();
                var key = string.Join(",", board);
                if (key == goal)
                {
                    var moves = new List<(bool, int, int)>();
                    for (var p = parent[key]; p.Item1 != null; key = p.Item1, p = parent[key])
                    {
                        moves.Insert(0, (p.Item2, p.Item3, p.Item4));
                    }
                    return moves;
                }
                // Each of the two directions, every line in it and every shift from 1 to length −
                // 1 is tried; a shift equal to the length would leave the line unchanged.
                foreach (var horizontal in new[] { true, false })
                {
                    for (var line = 0; line < (horizontal ? rows : columns); line++)
                    {
                        for (var shift = 1; shift < (horizontal ? columns : rows); shift++)
                        {
                            var next = (int[])board.Clone();
                            for (var i = 0; i < (horizontal ? columns : rows); i++)
                            {
                                // The shift is cyclic: with 3 columns and shift 2, the tile in
                                // column 2 moves to column 1.
                                var j = (i + shift) % (horizontal ? columns : rows);
                                if (horizontal)
                                {
                                    next[line * columns + j] = board[line * columns + i];
                                }
                                else
                                {
                                    next[j * columns + line] = board[i * columns + line];
                                }
                            }
                            // Breadth-first order with first-seen parents makes the plan as short
                            // as possible in moves, each move counting one shift of one line.
                            if (parent.TryAdd(string.Join(",", next), (key, horizontal, line, shift)))
                            {
                                queue.Enqueue(next);
                            }
                        }
                    }
                }
            }
            // Every reachable board was visited without reaching the goal.
            throw new Exception("unsolvable");
        }
    }
}
