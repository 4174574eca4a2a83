/*
 * Tests the puzzle rules without the engine or the frame loop. The database and level data are
 * loaded once from the build's StreamingAssets, and each test builds a LevelProgress for a level
 * and a gameplay mode with a FakeMosaicProfileManager. Moves go in as lists of cells with a click
 * mode. The tests then read lives, stars, per-colour cell marks, row and column group counters,
 * figures and the effect processes a move yields. BotController is tried on single lines of the
 * heart and then plays every level in the level database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataBaseLib;
using GameLogic;
using Xunit;

namespace Tests
{
    // The mosaic rules on the shipped levels: LevelProgress, its group counters, and the bot that solves a level line by line.
    public class MosaicRuleTests
    {
        /// <summary>
        /// Ends in / because the paths below are appended by plain string concatenation.
        /// </summary>
        private static readonly string StreamingAssets = Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets") + "/";
        private static readonly DataBase DataBase = new DataBase("Tables/", new SystemResourceLoader(StreamingAssets), true);
        /// <summary>
        /// Level data is read from the level bundle's folder inside StreamingAssets.
        /// </summary>
        private static readonly LevelDataBase Levels = new LevelDataBase(new SystemResourceLoader(StreamingAssets + "Bundles/level_data_base/"), string.Empty);
        private static readonly LevelNumber First = new LevelNumber(new Index1<LevelSet>(1), new Index1<SublevelSet>(1));

        private static Index2<LevelGrid> Cell(int row, int column) => new Index2<LevelGrid>(row, column);

        private static Index1<LevelColorSlot> Colour(int index) => new Index1<LevelColorSlot>(index);

        // 1.1, the heart: colour 1 only at (2,1), colour 0 the rest of the picture; no hidden pickups.
        private static LevelProgress Heart(GameplayMode mode)
        {
            // The bonus dictionary is empty, and the loop below clears the bonus of every cell, so
            // no pickup changes the counts these tests check.
            var progress = new LevelProgress(Levels.Get(First).LevelData, First, new Dictionary<BonusType, BonusLevelType>(), true, mode, new FakeMosaicProfileManager(), DataBase);
            var bonus = progress.CellBonusType;
            foreach (var cell in progress.LevelData.LevelGrid)
            {
                bonus.Set(cell, BonusType.None);
            }
            return progress;
        }

        private static MoveResult Fill(LevelProgress progress, params (int, int)[] cells)
        {
            // All cells go in one MakeMove, as a drag would, in the selected colour: colour 0
            // until SwitchColor.
            return progress.MakeMove(cells.Select(c => Cell(c.Item1, c.Item2)).ToList(), ClickMode.SetColor);
        }

        [Fact]
        public void MovesMistakesCompletionAndStars()
        {
            // Normal starts with 2 lives and 3 stars.
            var progress = Heart(GameplayMode.Normal);
            Assert.Equal(2, progress.Life);
            Assert.Equal(3, progress.StarCount);

            Assert.Equal(0, Fill(progress, (0, 1)).MistakeCount);
            Assert.True(progress.CellOpened[Cell(0, 1)]);
            // Filling (0,1) with colour 0 also puts a dot there for colour 1.
            Assert.True(progress.ColorProgressList[Colour(1)].CellDot[Cell(0, 1)]);

            // a wrong fill and a dot on a colour cell are mistakes; the dot opens the cell
            Assert.Equal(1, Fill(progress, (0, 0)).MistakeCount);
            // The wrong fill is marked on colour 0's mistake grid, and each mistake costs a life
            // and a star: 2 and 3 become 1 and 2.
            Assert.True(progress.ColorProgressList[Colour(0)].CellMistake[Cell(0, 0)]);
            Assert.Equal(2, progress.StarCount);
            // The second mistake takes them on to 0 lives and 1 star.
            Assert.Equal(1, progress.MakeMove(new[] { Cell(0, 3) }, ClickMode.SetDot).MistakeCount);
            Assert.True(progress.CellOpened[Cell(0, 3)]);
            Assert.Equal(0, progress.Life);
            Assert.Equal(1, progress.StarCount);
            // A dot on (4,0) is no mistake, so that cell lies outside the picture.
            Assert.Equal(0, progress.MakeMove(new[] { Cell(4, 0) }, ClickMode.SetDot).MistakeCount);

            // a drag along row 1 fills the row; the colours complete and the level is won with life left
            Fill(progress, (1, 0), (1, 1), (1, 2), (1, 3), (1, 4));
            // With row 1 these cells complete colour 0; only (2,1) is left for colour 1, so the
            // level is not yet done.
            Fill(progress, (2, 0), (2, 2), (2, 3), (2, 4), (3, 1), (3, 2), (3, 3), (4, 2));
            Assert.True(progress.ColorProgressList[Colour(0)].Completed);
            Assert.False(progress.Completed);
            progress.SwitchColor(Colour(1));
            Fill(progress, (2, 1));
            Assert.True(progress.Completed);
            Assert.Equal(LevelProgress.StateType.Win, progress.State);

            // a restart begins the level again: its next move is no win
            progress.Restart();
            Fill(progress, (0, 1));
            Assert.False(progress.Completed);
            Assert.Equal(LevelProgress.StateType.Gameplay, progress.State);

            // lives below zero lose
            var lost = Heart(GameplayMode.Normal);
            // Three wrong cells in one move are three mistakes: 2 lives go to -1.
            Fill(lost, (0, 0), (0, 2), (0, 4));
            Assert.Equal(-1, lost.Life);
            Assert.Equal(LevelProgress.StateType.QuestionPre, lost.State);
        }

        [Fact]
        public void GroupCountersFollowTheCluesOfEachColourAndCompleteWithTheirCells()
        {
            var progress = Heart(GameplayMode.Normal);
            var colour0 = progress.ColorProgressList[Colour(0)];
            var row2 = colour0.RowProgressList[new Index1<LevelRow>(2)];
            // Row 2 of colour 0 has clues 1 and 3, starting at columns 0 and 2; column 1 has 2
            // then 1; colour 1 has one 1 in row 2 and no group in row 0.
            Assert.Equal(new[] { 1, 3 }, row2.GroupProgressList.Select(g => g.Count));
            Assert.Equal(new[] { 0, 2 }, row2.GroupProgressList.Select(g => g.TruePosition));
            Assert.Equal(new[] { 2, 1 }, colour0.ColumnProgressList[new Index1<LevelColumn>(1)].GroupProgressList.Select(g => g.Count));
            Assert.Equal(new[] { 1 }, progress.ColorProgressList[Colour(1)].RowProgressList[new Index1<LevelRow>(2)].GroupProgressList.Select(g => g.Count));
            Assert.Empty(progress.ColorProgressList[Colour(1)].RowProgressList[new Index1<LevelRow>(0)].GroupProgressList);

            // Two of the 3-group's cells are not enough; the third completes it, and the row needs
            // its 1-group too.
            Fill(progress, (2, 2), (2, 3));
            Assert.False(row2.GroupProgressList[1].Completed);
            Fill(progress, (2, 4));
            Assert.True(row2.GroupProgressList[1].Completed);
            Assert.False(row2.Completed);
            Fill(progress, (2, 0));
            Assert.True(row2.Completed);
            // With row 2's colour 0 groups done, (2,1) is dotted for colour 0.
            Assert.True(colour0.CellDot[Cell(2, 1)]);

            // a colour-1 fill completes colour 1's lines too
            progress.SwitchColor(Colour(1));
            Fill(progress, (2, 1));
            Assert.True(progress.ColorProgressList[Colour(1)].RowProgressList[new Index1<LevelRow>(2)].Completed);
            Assert.True(progress.ColorProgressList[Colour(1)].ColumnProgressList[new Index1<LevelColumn>(1)].Completed);

            // Expert gives no hint: a line's groups complete only all together
            var expert = Heart(GameplayMode.Expert);
            var expertRow2 = expert.ColorProgressList[Colour(0)].RowProgressList[new Index1<LevelRow>(2)];
            // In Expert the 3-group filled on its own stays incomplete.
            Fill(expert, (2, 2), (2, 3), (2, 4));
            Assert.False(expertRow2.GroupProgressList[1].Completed);
            Fill(expert, (2, 0));
            Assert.True(expertRow2.GroupProgressList.All(g => g.Completed));
        }

        [Fact]
        public void NormalDotsAroundAFinishedFigureExpertDoesNot()
        {
            foreach (var mode in new[] { GameplayMode.Normal, GameplayMode.Expert })
            {
                var progress = Heart(mode);
                progress.SwitchColor(Colour(1));
                var result = Fill(progress, (2, 1));
                var colour1 = progress.ColorProgressList[Colour(1)];
                // Filling (2,1) finishes colour 1's only figure; only Normal marks it completed
                // and yields a FigureCompleteFxProcess.
                Assert.Equal(mode == GameplayMode.Normal, colour1.FigureProgressList.Single().Completed);
                Assert.Equal(mode == GameplayMode.Normal, result.TraverseFxProcess().OfType<FigureCompleteFxProcess>().Any());
                // The four neighbours of (2,1) must hold colour 1 dots in both modes.
                Assert.All(new[] { Cell(1, 1), Cell(3, 1), Cell(2, 0), Cell(2, 2) }, c => Assert.True(colour1.CellDot[c]));
            }
        }

        private static Maybe<Index1<LevelColorSlot>> Flash(LevelProgress progress)
        {
            // An empty SetDot move changes no cell but still yields effects; exactly one flash
            // effect is expected, and its slot is the colour button that flashes, or none.
            return progress.MakeMove(new Index2<LevelGrid>[0], ClickMode.SetDot).TraverseFxProcess().OfType<SetColorButtonFlashFxProcess>().Single().ColorSlotIndexMaybe;
        }

        [Fact]
        public void TheColourButtonWithCertainFillsFlashesWhenTheSelectedColourHasNoneExceptInExpert()
        {
            // In Normal the heart gives no flash.
            Assert.False(Flash(Heart(GameplayMode.Normal)).IsJust);
            // 13.6 starts with no certain fill of colour 0 and many of colour 1
            var number = new LevelNumber(new Index1<LevelSet>(13), new Index1<SublevelSet>(6));
            var levelData = Levels.Get(number).LevelData;
            var normal = new LevelProgress(levelData, number, new Dictionary<BonusType, BonusLevelType>(), true, GameplayMode.Normal, new FakeMosaicProfileManager(), DataBase);
            // Colour 0 is selected and has no certain fill, so Normal flashes colour 1's button.
            Assert.Equal(1, Flash(normal).Value.Value);
            var expert = new LevelProgress(levelData, number, new Dictionary<BonusType, BonusLevelType>(), true, GameplayMode.Expert, new FakeMosaicProfileManager(), DataBase);
            Assert.False(Flash(expert).IsJust);
        }

        [Fact]
        public void BotSolvesALineFromItsCluesAndEveryShippedLevelWithoutAMistake()
        {
            var progress = Heart(GameplayMode.Normal);
            var bot = new BotController(progress);
            var row2 = bot.CalcRow(Colour(0), new Index1<LevelRow>(2));
            // Clues 1 and 3 plus one gap fill all 5 cells, so every cell is certain: fills at 0,
            // 2, 3 and 4, a dot at 1.
            Assert.Equal(new[] { 0, 2, 3, 4 }, row2.Where(m => m.ClickMode == ClickMode.SetColor).Select(m => m.CellCoord.Column).OrderBy(c => c));
            Assert.Equal(new[] { 1 }, row2.Where(m => m.ClickMode == ClickMode.SetDot).Select(m => m.CellCoord.Column));
            // column 2 of colour 0 is a group of 4 in 5 cells: only the middle three are certain
            var column2 = bot.CalcColumn(Colour(0), new Index1<LevelColumn>(2));
            // Starting at row 0 the group covers rows 0 to 3, at row 1 rows 1 to 4, so rows 1 to 3
            // are filled either way.
            Assert.Equal(new[] { 1, 2, 3 }, column2.Select(m => m.CellCoord.Row).OrderBy(r => r));

            foreach (var number in Levels.LevelList)
            {
                // CheckLevel has the bot play the level in Normal; Completeness says whether it
                // finished, and solved.Mistake must stay 0.
                var check = BotController.CheckLevel(Levels.Get(number).LevelData, number, GameplayMode.Normal, out var solved, DataBase);
                // On failure the message names the level as level.sublevel, followed by the bot's
                // log.
                Assert.True(check.Completeness, number.Level.Value + "." + number.Sublevel.Value + "\n" + check.Log);
                Assert.Equal(0, solved.Mistake);
            }
        }
    }
}
