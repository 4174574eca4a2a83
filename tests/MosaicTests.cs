/*
 * Drives level 1.1 of the mosaic game end to end through a GameHarness. Each test starts a new
 * player with Mosaic, which opens 1.1 from the level menu and closes the tutorial. Tests then act
 * by moving the host mouse onto grid cells with Point, Click and Drag, or by clicking GUI objects
 * by path. Results are read from the host's object dump through Count, from GUI texts, from the
 * profile manager reached through MainMono, and from the saved profile file. Click, Drag and Ok
 * advance frames or wait with RunUntil after each input, so the next assertion sees the game's
 * reaction.
 */
using System.IO;
using System.Linq;
using DataBaseLib;
using GameLogic;
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;
using Xunit;

namespace Tests
{
    // Mosaic 1.1 (heart, 5x5; colour 1 only at row 2 column 1) played from the start through the level menu,
    // every grid click a mouse position on the cell's screen point.
    public class MosaicTests
    {
        /// <summary>
        /// Right and Dialog extend the Canvas path by concatenation, while Grid and Boxes are
        /// separate paths, so all of them must match the scene's object names exactly.
        /// </summary>
        private const string Canvas = "MosaicCanvasPref";
        private const string Right = Canvas + "/MosaicRightPanelGui";
        private const string Grid = "CenterGameObject/GridCenterGameObject/GridGameObject";
        private const string Dialog = Canvas + "/DialoguePanelPref(Clone)/MainPanel";
        /// <summary>
        /// Ends in '#' so a box index can be appended, as in Boxes + 7; these tests treat box 7 as
        /// sublevel 1.1 and box 6 as 1.2.
        /// </summary>
        private const string Boxes = "Canvas/LevelBoxContainerGui/Container/LevelBoxGui(Clone)#";

        /// <summary>
        /// The ten colour-0 cells outside row 1. Add the five cells of row 1, filled by one Drag,
        /// and the colour-1 cell (2, 1), and the picture has 16 filled cells of 25. That leaves
        /// nine empty cells, and Lose takes its wrong fills from them.
        /// </summary>
        private static readonly (int, int)[] Colour0 = { (0, 1), (0, 3), (2, 0), (2, 2), (2, 3), (2, 4), (3, 1), (3, 2), (3, 3), (4, 2) };

        /// <summary>
        /// Reads the text through the game's database, so it can only be called once the harness
        /// has loaded the game.
        /// </summary>
        private static string Localized(LocalizedTextType type) => MainMono.GetDataBase().GetLocalizedText(type);

        /// <summary>
        /// Builds the LevelNumber that the profile manager is queried with; for example, Number(1,
        /// 1) stands for sublevel 1.1.
        /// </summary>
        private static LevelNumber Number(int level, int sublevel) => new LevelNumber(new Index1<LevelSet>(level), new Index1<SublevelSet>(sublevel));

        // A new user picks the difficulty in the main menu, opens 1.1 from the level menu and closes the tutorial message.
        private static GameHarness Mosaic(string difficultyButton)
        {
            var game = GameHarness.NewPlayer();
            game.Play(difficultyButton);
            // Box 7 holds sublevel 1.1 here; once it appears, 60 frames pass before the click.
            game.RunUntil(() => game.Find(Boxes + 7) != null);
            game.Frames(60);
            game.Click(Boxes + 7);
            game.RunUntil(() => game.Find(Canvas + "/MessagePanelGui(Clone)/MainPanel/OkButton") != null);
            // Fails here if the first message shown is not the start-tutorial text.
            Assert.Equal(Localized(LocalizedTextType.LTT_StartTutorial), game.Text(Canvas + "/MessagePanelGui(Clone)/MainPanel/Caption"));
            game.Click(Canvas + "/MessagePanelGui(Clone)/MainPanel/OkButton");
            game.Frames(30);
            return game;
        }

        /// <summary>
        /// Moves the host mouse to a cell's screen point. GridHelper gives the cell's position
        /// local to GridGameObject at depth 0, the grid transform's localToWorldMatrix turns it
        /// into world space, and the main camera projects it to pixels. The grid is looked up by
        /// name on every call, so a mosaic scene must be loaded.
        /// </summary>
        private static void Point(int row, int column)
        {
            var grid = GameObject.Find("GridGameObject").transform;
            var p = Camera.main.WorldToScreenPoint(grid.localToWorldMatrix.MultiplyPoint(GridHelper.ToVector3Local(row, column, 0)));
            Host.SetMousePosition(p.x, p.y);
        }

        /// <summary>
        /// Moves, waits a frame, presses, waits a frame and releases, so each of the three steps
        /// falls in its own frame. The trailing 15 frames let the game react before the caller
        /// asserts. Button 0 is used as the left button and 1 as the right one.
        /// </summary>
        private static void Click(GameHarness game, int row, int column, int button = 0)
        {
            Point(row, column);
            game.Frames(1);
            Host.SetMouseButton(button, true);
            game.Frames(1);
            Host.SetMouseButton(button, false);
            game.Frames(15);
        }

        /// <summary>
        /// Presses at one cell, moves to another while the button is held, and releases there, with
        /// one frame between steps; the tests drag (1, 0) to (1, 4) to fill all of row 1 at once.
        /// </summary>
        private static void Drag(GameHarness game, (int, int) from, (int, int) to)
        {
            Point(from.Item1, from.Item2);
            game.Frames(1);
            Host.SetMouseButton(0, true);
            game.Frames(1);
            Point(to.Item1, to.Item2);
            game.Frames(1);
            Host.SetMouseButton(0, false);
            game.Frames(15);
        }

        /// <summary>
        /// Counts scene objects by name: each line of Host.Dump is trimmed, and its first
        /// space-separated word is compared with the name, so a name containing a space can never
        /// match.
        /// </summary>
        private static int Count(string name) => Host.Dump().Split('\n').Count(line => line.Trim().Split(" ")[0] == name);

        /// <summary>
        /// Lives as the right panel shows them, as text; on Normal the count starts at "2".
        /// </summary>
        private static string Life(GameHarness game) => game.Text(Right + "/BonusLife/LifeCount");

        // three wrong fills among the empty cells of row 0 (or of rows 3 and 4)
        private static void Lose(GameHarness game, bool row0 = true)
        {
            // All six cells are among the nine empty ones, so each click is a mistake; the second
            // set lets a test lose again without reusing the first set's cells.
            foreach (var (r, c) in row0 ? new[] { (0, 0), (0, 2), (0, 4) } : new[] { (3, 0), (3, 4), (4, 0) })
            {
                Click(game, r, c);
            }
        }

        /// <summary>
        /// Waits for the OK button under the given panel, fails the test if the click is not taken,
        /// then lets 30 frames pass.
        /// </summary>
        private static void Ok(GameHarness game, string path)
        {
            game.RunUntil(() => game.Find(path + "/OkButton") != null);
            Assert.True(game.Click(path + "/OkButton"));
            game.Frames(30);
        }

        // Answers the question shown, rightly (the table's answer 0) or wrongly, and closes the result message.
        private static void Answer(GameHarness game, bool right)
        {
            game.RunUntil(() => game.Find(Canvas + "/QuestionPanelGui/Answer1") != null);
            var question = game.Text(Canvas + "/QuestionPanelGui/QuestionText");
            // The shown question's text selects its table in level 1's question list; First
            // throws, failing the test, if no table has that text.
            var table = MainMono.GetDataBase().GetLevel(new Index1<LevelSet>(1)).GetQuestionTableList().First(q => q.GetQuestion() == question);
            // Takes the first of buttons 1 to 3 whose match with answer 0 equals right. For
            // example, with answer 0 on button 2, right gives 2 and wrong gives 1.
            var answer = Enumerable.Range(1, 3).First(i => (game.Text(Canvas + "/QuestionPanelGui/Answer" + i + "/AnswerText") == table.GetAnswer(0)) == right);
            game.Click(Canvas + "/QuestionPanelGui/Answer" + answer);
            game.RunUntil(() => game.Find(Canvas + "/MessagePanelGui(Clone)/MainPanel/OkButton") != null);
            Assert.Equal(Localized(right ? LocalizedTextType.Tip_QuestionResultOk : LocalizedTextType.Tip_QuestionResultBad), game.Text(Canvas + "/MessagePanelGui(Clone)/MainPanel/Caption"));
            Ok(game, Canvas + "/MessagePanelGui(Clone)/MainPanel");
            // Waits until the question panel is gone, so the caller sees the state after the
            // answer.
            game.RunUntil(() => game.Find(Canvas + "/QuestionPanelGui") == null);
        }

        [Fact]
        public void WinningTheFirstMosaicGivesThreeStarsCoinsAndUnlocksTheNextSublevel()
        {
            using var game = Mosaic("NormalButton");
            foreach (var (r, c) in Colour0)
            {
                Click(game, r, c);
            }
            // Dragging row 1 completes colour 0, which the completion icon on its button then
            // shows.
            Drag(game, (1, 0), (1, 4));
            Assert.NotNull(game.Find(Right + "/ColorButtonContainer/ColorButton_0/CompletionIcon"));
            // Selecting colour 1 is accepted, but the button of the completed colour no longer
            // takes a click.
            Assert.True(game.Click(Right + "/ColorButtonContainer/ColorButton_1"));
            Assert.False(game.Click(Right + "/ColorButtonContainer/ColorButton_0"));
            // (2, 1) is the last unfilled cell of the picture, so this fill wins.
            Click(game, 2, 1);
            game.RunUntil(() => game.Find(Canvas + "/WinResultPanelGui/OkButton") != null);

            var profile = MainMono._stateMachine.StateMachineData.ProfileManager;
            Assert.Equal(3, profile.GetSublevelStarLogic(Number(1, 1)));
            Assert.True(profile.GetCurrentProfileMoney() > 0);
            Assert.Equal(Localized(LocalizedTextType.UI_WinResult03), game.Text(Canvas + "/WinResultPanelGui/ResultRecord_2"));
            game.Click(Canvas + "/WinResultPanelGui/OkButton");
            // After OK, the level menu shows box 6 as the current sublevel 1.2 and box 7 with its
            // third star.
            game.RunUntil(() => game.Scene == "levelMenuState" && game.Find(Boxes + 6) != null);
            Assert.Equal("1.2", game.Find(Boxes + 6).GetChild("IconSimpleCurrent").GetChild("SublevelIndex").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(game.Find(Boxes + 7).GetChild("Lenta").GetChild("Star3").activeSelf);
            // The star count also reaches the profile file in the harness's data path.
            Assert.Contains("\"starLogic\":3", File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt")));
        }

        [Fact]
        public void GridClicksFillDotAndCostALifeOnAMistake()
        {
            using var game = Mosaic("NormalButton");
            // The first mistake costs one life and leaves one mistake marker.
            Assert.Equal("2", Life(game));
            Click(game, 0, 0);
            Assert.Equal("1", Life(game));
            Assert.Equal(1, Count("CellMistakePref(Clone)"));

            // right click dots an empty cell; the colour cells of a row, dragged, fill and complete the clue
            var dots = Count("CellDotPref(Clone)");
            Click(game, 4, 0, 1);
            Assert.Equal(dots + 1, Count("CellDotPref(Clone)"));
            Drag(game, (1, 0), (1, 4));
            // Five colour cells, all from row 1.
            Assert.Equal(5, Count("CellColorPref(Clone)"));
            Assert.Contains(Host.Dump().Split('\n'), line => line.Trim().Split(" ")[0] == "GroupCompletedMark");

            // the mode button swaps the buttons: left now dots, right fills
            game.Click(Grid + "/MosaicGridCanvasPref(Clone)/Root/ModeButtonState");
            // Mode2 under the button shows that the second mode is on.
            Assert.NotNull(game.Find(Grid + "/MosaicGridCanvasPref(Clone)/Root/ModeButtonState/Mode2"));
            dots = Count("CellDotPref(Clone)");
            Click(game, 4, 4);
            Assert.Equal(dots + 1, Count("CellDotPref(Clone)"));
            Click(game, 4, 2, 1);
            // (4, 2) is a colour-0 cell, so the right click now fills it, giving six colour cells.
            Assert.Equal(6, Count("CellColorPref(Clone)"));

            // hovering the eye button shows the picture alone
            Host.Trigger(Grid + "/MosaicGridCanvasPref(Clone)/Root/EyeButton", EventTriggerType.PointerEnter);
            game.Frames(30);
            // The right panel's CanvasGroup alpha is 0 while the pointer is over the eye button
            // and returns to 1 once it leaves.
            Assert.Equal(0f, game.Find(Right).GetComponent<CanvasGroup>().alpha);
            Host.Trigger(Grid + "/MosaicGridCanvasPref(Clone)/Root/EyeButton", EventTriggerType.PointerExit);
            game.Frames(30);
            Assert.Equal(1f, game.Find(Right).GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void ALoseOffersTheQuestionWhoseRightAnswerRestoresTheLives()
        {
            using var game = Mosaic("NormalButton");
            // On the first lose, the game offers the question dialog.
            Lose(game);
            game.RunUntil(() => game.Find(Dialog + "/OkButton") != null);
            Assert.Equal(Localized(LocalizedTextType.Tip_QuestionPreDialog), game.Text(Dialog + "/Caption"));
            Ok(game, Dialog);
            Answer(game, true);
            // A right answer brings the lives back to 2 and removes the mistake markers.
            Assert.Equal("2", Life(game));
            Assert.Equal(0, Count("CellMistakePref(Clone)"));

            // with this game's question used, the next lose shows the lose result, whose OK restarts
            Lose(game, false);
            // Checked right after Lose returns: no question dialog appears the second time.
            Assert.Null(game.Find(Dialog));
            Ok(game, Canvas + "/LoseResultPanelGui");
            game.Frames(30);
            Assert.Equal("2", Life(game));
            // The restart brings back full lives and an empty grid.
            Assert.Equal(0, Count("CellColorPref(Clone)") + Count("CellMistakePref(Clone)"));
        }

        [Fact]
        public void AWrongAnswerRestartsAndEasyShowsTheMonochromePicture()
        {
            using var game = Mosaic("EasyButton");
            // Easy shows no colour buttons at all.
            Assert.Null(game.Find(Right + "/ColorButtonContainer/ColorButton_0"));
            Lose(game);
            Ok(game, Dialog);
            // A wrong answer restarts the level at once, with full lives and no colour or mistake
            // cells.
            Answer(game, false);
            Assert.Equal("2", Life(game));
            Assert.Equal(0, Count("CellColorPref(Clone)") + Count("CellMistakePref(Clone)"));

            // in Easy the whole picture is one colour
            foreach (var (r, c) in Colour0.Append((2, 1)))
            {
                Click(game, r, c);
            }
            // The eleven clicked cells plus row 1 make up the whole picture, so the win panel
            // follows without any colour being chosen.
            Drag(game, (1, 0), (1, 4));
            game.RunUntil(() => game.Find(Canvas + "/WinResultPanelGui/OkButton") != null);
        }

        [Fact]
        public void RestartAsksToConfirmAndTheSettingsWindowSkipsLeavesOrChangesTheDifficulty()
        {
            using var game = Mosaic("NormalButton");
            const string settings = Canvas + "/SettingsPanelGui/SettingsWindowPanelGui";
            // (0, 1) is a colour-0 cell, which gives the restart one colour cell to clear.
            Click(game, 0, 1);
            game.Click(Right + "/RestartButton");
            game.RunUntil(() => game.Find(Dialog + "/OkButton") != null);
            Assert.Equal(Localized(LocalizedTextType.RestartLevelMessage), game.Text(Dialog + "/Caption"));
            Ok(game, Dialog);
            Assert.Equal(0, Count("CellColorPref(Clone)"));

            // a difficulty change asks to restart; Easy then shows no colour buttons
            game.Click(Right + "/CloseButton");
            game.Frames(30);
            // In these tests, the right panel's CloseButton opens the settings window, whose
            // buttons are reached under settings.
            game.Click(settings + "/DifficultyButton");
            game.Frames(30);
            game.Click(Canvas + "/DifficultyPanelGui/EasyButton");
            game.Click(Canvas + "/DifficultyPanelGui/OkButton");
            game.RunUntil(() => game.Find(Dialog + "/OkButton") != null);
            Assert.Equal(Localized(LocalizedTextType.RestartLevelMessage), game.Text(Dialog + "/Caption"));
            Ok(game, Dialog);
            game.Frames(30);
            Assert.Null(game.Find(Right + "/ColorButtonContainer/ColorButton_0"));
            // The difficulty change also reaches the current profile's gameplay mode.
            Assert.Equal(GameplayMode.Easy, MainMono._stateMachine.StateMachineData.ProfileManager.CurrentProfile.GameplayMode);

            // the main-menu button goes to the level menu; Skip completes 1.1 with one star
            game.Click(Right + "/CloseButton");
            game.Frames(30);
            game.Click(settings + "/MainMenuButton");
            game.RunUntil(() => game.Scene == "levelMenuState" && game.Find(Boxes + 7) != null);
            // Leaving for the menu records no stars for 1.1.
            Assert.Equal(0, MainMono._stateMachine.StateMachineData.ProfileManager.GetSublevelStarLogic(Number(1, 1)));
            game.Frames(60);
            game.Click(Boxes + 7);
            // Opening 1.1 again shows a message that must be closed before play.
            Ok(game, Canvas + "/MessagePanelGui(Clone)/MainPanel");
            game.Click(Right + "/CloseButton");
            game.Frames(30);
            game.Click(settings + "/SkipButton");
            game.RunUntil(() => game.Scene == "levelMenuState" && game.Find(Boxes + 6) != null);
            // Skip returns to the level menu and gives 1.1 one star.
            Assert.Equal(1, MainMono._stateMachine.StateMachineData.ProfileManager.GetSublevelStarLogic(Number(1, 1)));
        }
    }
}
