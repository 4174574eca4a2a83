// The developer jobs from the start: the cheats (on with developers.txt), the level editor and the bot as a solver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DataBaseLib;
using GameLogic;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test works on its own temp copy of the
    /// build's Assets folder with an empty developers.txt. Dispose puts back the culture and
    /// deletes the copy, so levels and palettes saved by one test don't reach another.
    /// </summary>
    public sealed class EditorCheatTests : IDisposable
    {
        // A copy of the build's Assets/ with developers.txt: the cheats are on and the editor writes its files there.
        private readonly string Assets = GameHarness.CopyAssets(Path.Combine(Path.GetTempPath(), "editortests-" + Guid.NewGuid().ToString("N")));

        public EditorCheatTests()
        {
            // Only the file's presence is used; its content is left empty.
            File.WriteAllText(Path.Combine(Assets, "StreamingAssets", "developers.txt"), "");
        }

        public void Dispose()
        {
            // Puts back the culture held in Culture, which EditorSavesADeletedAndRecreatedLevel
            // changes to de-DE.
            CultureInfo.CurrentCulture = Culture;
            Directory.Delete(Assets, true);
        }

        /// <summary>
        /// Set when the instance is made, before the test body runs, so it holds the culture the
        /// test started with.
        /// </summary>
        private readonly CultureInfo Culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Ends in a slash because file names are appended to it with +, as in LevelFolder +
        /// "LevelList.txt".
        /// </summary>
        private string LevelFolder => Path.Combine(Assets, "StreamingAssets", "Bundles", "level_data_base") + "/";

        /// <summary>
        /// Builds the LevelNumber that LevelDataBase.Get and Exist take, from a level number and a
        /// sublevel number.
        /// </summary>
        private static LevelNumber Number(int level, int sublevel) => new LevelNumber(new Index1<LevelSet>(level), new Index1<SublevelSet>(sublevel));

        // A sublevel completed with three stars, as the profile file keeps it.
        private static string Star3(int level, int sublevel) => "{\"level\":" + level + ",\"sublevel\":" + sublevel + "},\"starLogic\":3";

        /// <summary>
        /// GUI.Controls holds (kind, text) pairs, and a match needs both to be equal. Captions must
        /// therefore be given exactly, spaces included.
        /// </summary>
        private static bool Shows(string kind, string text) => GUI.Controls.Contains((kind, text));

        // Presses the IMGUI button once it is drawn, typing the given texts into the first text fields.
        private static void Press(GameHarness game, string caption, params string[] fields)
        {
            game.RunUntil(() => Shows("Button", caption));
            // Field i gets fields[i] before the press. This is how Create gets its level and
            // sublevel, and RESIZE its caption, row count and column count, when the click is
            // handled.
            for (var i = 0; i < fields.Length; i++)
            {
                GUI.SetTextField(i, fields[i]);
            }
            GUI.PressButton(caption);
            // One more frame lets the game handle the press before the caller goes on.
            game.Frames(1);
        }

        // A new player named debugplayer opens the editor from the main menu.
        private GameHarness StartEditor()
        {
            var game = GameHarness.NewPlayer("debugplayer", assetsPath: Assets);
            // Waits for the Create button, so the editor is open when the game is returned.
            Press(game, "Editor");
            game.RunUntil(() => Shows("Button", "Create"));
            return game;
        }

        // Holds a mouse button over a cell of the editor grid for a frame.
        private static void MouseOnCell(GameHarness game, int button, int row, int column)
        {
            var grid = game.Find("CenterGameObject/GridCenterGameObject/GridGameObject").transform;
            // The cell's position in the grid's local space, at depth 0.
            var local = GridHelper.ToVector3Local(row, column, 0f);
            // w is 1 so the grid's translation applies as well as its rotation and scale; the
            // conversion to Vector3 then drops w. The main camera turns this world point into the
            // screen point the mouse is moved to.
            Vector3 world = grid.localToWorldMatrix * new Vector4(local.x, local.y, local.z, 1f);
            var point = Camera.main.WorldToScreenPoint(world);
            Host.SetMousePosition(point.x, point.y);
            // The button is held for one frame and released on the next. As the saved grid shows,
            // button 0 paints the selected colour and button 1 clears a cell.
            Host.SetMouseButton(button, true);
            game.Frames(1);
            Host.SetMouseButton(button, false);
            game.Frames(1);
        }

        [Fact]
        public void EditorSavesADeletedAndRecreatedLevel()
        {
            // a device whose decimal separator is a comma reads and writes the palette's dots
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            using (var game = StartEditor())
            {
                Press(game, "File");
                Press(game, "X");
                Press(game, "Yes");
                Press(game, "Create", "1", "1");
                Press(game, "RESIZE", "cross", "3", "3");
                // ColorButton_2 picks colour slot 2 for painting.
                game.Click("Canvas/EditorPanel/ColorButton_2");
                foreach (var cell in new[] { (0, 1), (1, 0), (1, 1), (1, 2), (2, 1), (2, 2) })
                {
                    // Paints a cross, plus cell (2, 2), with the left button.
                    MouseOnCell(game, 0, cell.Item1, cell.Item2);
                }
                // The right button clears (2, 2) again. The saved rows therefore read -1 2 -1,
                // then 2 2 2, then -1 2 -1, with -1 for an empty cell.
                MouseOnCell(game, 1, 2, 2);
                game.Click("Canvas/EditorPanel/PaletteButton");
                game.Click("Canvas/PalettePanel/ColorButton_5");
                // The inputs 255, 0 and 51 out of 255 give the colour (1, 0, 0.2), which is
                // checked on the palette button just after.
                game.Type("Canvas/PalettePanel/RedInputField/InputField", "255");
                game.Type("Canvas/PalettePanel/GreenInputField/InputField", "0");
                game.Type("Canvas/PalettePanel/BlueInputField/InputField", "51");
                game.Click("Canvas/PalettePanel/SetColorButton");
                Assert.Equal(new Color(1, 0, 0.2f, 1), game.Find("Canvas/PalettePanel/ColorButton_5").GetComponent<UnityEngine.UI.Image>().color);
                // After Select, the saved level maps its colour slot 2 to palette slot 5.
                game.Click("Canvas/PalettePanel/SelectButton");
                Press(game, "SAVE ALL");
                Assert.Empty(Host.Errors);
            }

            var saved = new LevelDataBase(new SystemResourceLoader(LevelFolder), string.Empty);
            // The recreated level_1_1 is expected at index 139 of LevelList.txt.
            Assert.Equal("level_1_1", File.ReadAllLines(LevelFolder + "LevelList.txt")[139]);
            var level = saved.Get(Number(1, 1)).LevelData;
            Assert.Equal("cross", level.Caption);
            Assert.Equal(new[] { 3, 3 }, new[] { level.LevelGrid.RowCount, level.LevelGrid.ColumnCount });
            var painted = new List<string>();
            foreach (Index2<LevelGrid> index in level.LevelGrid)
            {
                painted.Add(level.CellColor[index].Value.ToString());
            }
            Assert.Equal("-1 2 -1 2 2 2 -1 2 -1", string.Join(" ", painted));
            Assert.Equal(5, level.ColorCrystalArray.Get(new Index1<LevelColorSlot>(2)).Value);
            Assert.Equal("paletteSlot5 1 0 0.2", File.ReadAllLines(LevelFolder + "palette.txt")[4]);
            Assert.Equal("paletteSlot1 0.85 0.16 0.16", File.ReadAllLines(LevelFolder + "palette.txt")[0]);
            // a level the editor did not touch is written back as it was shipped
            Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "Bundles", "level_data_base", "level_1_2.txt")), File.ReadAllText(LevelFolder + "level_1_2.txt"));
        }

        [Fact]
        public void CheckReportsASolvableAndAnUnsolvableLevel()
        {
            using var game = StartEditor();
            // Opens level_1_1 as shipped. CHECK takes several frames and reports OK for it.
            Press(game, "level_1_1");
            Press(game, "CHECK");
            game.RunUntil(() => Shows("Label", "OK"));
            // the heart's top left corner, less a cell: a diagonal that the line clues can't decide
            Press(game, "RESIZE", "heart", "2", "2");
            // Clears cell (1, 1) with the right button before checking again.
            MouseOnCell(game, 1, 1, 1);
            Press(game, "CHECK");
            game.RunUntil(() => Shows("Label", "Completeness: BAD"));
            // A level that fails the completeness check still offers SHOW.
            Assert.True(Shows("Button", "SHOW"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ShowSolvesALevelToAWin()
        {
            using var game = StartEditor();
            // Normal mode is set on the profile before the level is played.
            MainMono._stateMachine.StateMachineData.ProfileManager.SetGameplayMode(GameplayMode.Normal);
            Press(game, "level_1_1");
            // one row of seven single cells: the columns solve it, but a row of seven groups fails the group check
            Press(game, "RESIZE", "heart", "1", "15");
            foreach (var column in new[] { 5, 7, 9, 11, 13 })
            {
                // Paints cells 5, 7, 9, 11 and 13 of the single row.
                MouseOnCell(game, 0, 0, column);
            }
            Press(game, "CHECK");
            game.RunUntil(() => Shows("Label", "Group check: BAD"));
            // Only the group check fails; completeness passes.
            Assert.False(Shows("Label", "Completeness: BAD"));
            Press(game, "SHOW");
            // the bot plays every move of the level: the win is kept in the profile
            game.RunUntil(() => File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt")).Contains(Star3(1, 1)));
            // Returns to the editor scene, where the CHECK button is back.
            Press(game, "BACK TO EDITOR");
            game.RunUntil(() => game.Scene == "editorState" && Shows("Button", "CHECK"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FileModeMovesALevelAndPlayOpensALevelTheProfileHasNotReached()
        {
            using var game = StartEditor();
            MainMono._stateMachine.StateMachineData.ProfileManager.SetGameplayMode(GameplayMode.Normal);
            // In File mode, D moves a level down: afterwards the label level_1_2 comes before
            // level_1_1.
            Press(game, "File");
            Press(game, "D");
            game.Frames(1);
            Assert.True(GUI.Controls.IndexOf(("Label", "level_1_2")) < GUI.Controls.IndexOf(("Label", "level_1_1")));
            // a rename to the name of another level changes nothing
            Press(game, "R");
            Press(game, "Ok", "level_1_1");
            game.Frames(1);
            // level_1_2 is still listed, so the rename to an existing name had no effect.
            Assert.True(Shows("Label", "level_1_2"));
            Press(game, "Select");
            Press(game, "level_1_2");
            // PLAY opens the level in mosaicState even though this new profile has not reached it.
            Press(game, "PLAY");
            game.RunUntil(() => game.Scene == "mosaicState");
            Press(game, "BACK TO EDITOR");
            game.RunUntil(() => game.Scene == "editorState" && Shows("Button", "PLAY"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LevelMenuCheatCompletesASublevelWithThreeStars()
        {
            // A new player on the copied assets, so the cheats are on.
            using var game = GameHarness.NewPlayer("Alice", assetsPath: Assets);
            game.Play("NormalButton");
            // F1 is held for one frame and then released. The menu that follows offers Complete
            // 1.1, written with two spaces.
            Host.SetKey(KeyCode.F1, true);
            game.Frames(1);
            Host.SetKey(KeyCode.F1, false);
            Press(game, "Complete  1.1");
            // The extra frame in Press is enough for the three-star record to reach the profile
            // file.
            Assert.Contains(Star3(1, 1), File.ReadAllText(Path.Combine(game.DataPath, "ProfileRecord_0.txt")));
        }

        [Fact]
        public void CheatKeysWorkOnlyWithDevelopersFile()
        {
            // This reset gets only the data path, not this copy of Assets with developers.txt, so
            // a held B is not a cheat key.
            Host.Reset(Path.Combine(Assets, "data"));
            Host.SetKey(KeyCode.B, true);
            Assert.False(new CheatManager().GetCheatKey(KeyCode.B));
            // With Assets passed as well, the same held B counts as a cheat key.
            Host.Reset(Path.Combine(Assets, "data"), Assets);
            Host.SetKey(KeyCode.B, true);
            var cheats = new CheatManager();
            Assert.True(cheats.GetCheatKey(KeyCode.B));
            // the super cheats come with C, H, E, A and T held together
            Assert.False(cheats.SuperCheatEnabled);
            foreach (var key in new[] { KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T })
            {
                Host.SetKey(key, true);
            }
            // The held keys are read in OnUpdate, so the flag stays false until this call.
            cheats.OnUpdate(0);
            Assert.True(cheats.SuperCheatEnabled);
        }

        [Fact]
        public void SortColorPutsTheMostUsedColourFirstAndKeepsEmptyCells()
        {
            // One row of four cells. Cell 0 is never set and stays empty (-1).
            var level = new LevelData(1, 4);
            level.Set(new Index2<LevelGrid>(0, 1), new Index1<LevelColorSlot>(1));
            level.Set(new Index2<LevelGrid>(0, 2), new Index1<LevelColorSlot>(1));
            level.Set(new Index2<LevelGrid>(0, 3), new Index1<LevelColorSlot>(0));
            // Slot 1 is used twice and slot 0 once, so SortColor swaps their numbers. Cells 1 and
            // 2 become 0 and cell 3 becomes 1, while the empty cell keeps -1.
            level.SortColor();
            var cells = new List<int>();
            foreach (Index2<LevelGrid> index in level.LevelGrid)
            {
                cells.Add(level.CellColor[index].Value);
            }
            Assert.Equal(new[] { -1, 0, 0, 1 }, cells);
            // After the sort, colour slots 0 and 1 are expected to hold 3 and 1.
            Assert.Equal(new[] { 3, 1 }, new[] { level.ColorCrystalArray.Get(new Index1<LevelColorSlot>(0)).Value, level.ColorCrystalArray.Get(new Index1<LevelColorSlot>(1)).Value });
        }

        [Fact]
        public void LevelDataBaseKeepsMovesSwapsRenamesAndRemovalsAcrossSaving()
        {
            var levels = new LevelDataBase(new SystemResourceLoader(LevelFolder), string.Empty);
            // Read before the swap, to compare with the saved 2_1 afterwards.
            var caption22 = levels.Get(Number(2, 2)).LevelData.Caption;
            // the editor passes the LevelNumbers of the list (LevelNumber has no value equality)
            Func<int, int, LevelNumber> listed = (level, sublevel) => levels.Get(Number(level, sublevel)).LevelNumber;
            // Move with position 1 is expected to make LevelList.txt start with level_1_2 and then
            // level_1_1.
            levels.Move(listed(1, 1), 1);
            levels.Swap(listed(2, 1), listed(2, 2));
            levels.Rename(listed(3, 1), "level_3_9");
            levels.Remove(listed(4, 1));
            // Save writes into the copied folder, and a fresh LevelDataBase reads it back below.
            levels.Save();

            var saved = new LevelDataBase(new SystemResourceLoader(LevelFolder), string.Empty);
            Assert.Equal(new[] { "level_1_2", "level_1_1" }, File.ReadAllLines(LevelFolder + "LevelList.txt")[..2]);
            Assert.Equal(caption22, saved.Get(Number(2, 1)).LevelData.Caption);
            Assert.True(saved.Exist(Number(3, 9)));
            // The renamed level now exists only as 3_9, and the removed 4_1 is gone.
            Assert.False(saved.Exist(Number(3, 1)) || saved.Exist(Number(4, 1)));
        }
    }
}
