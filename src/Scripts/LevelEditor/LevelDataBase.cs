/*
 * Level editor store that loads every level listed in LevelList.txt under a base path, keeps each
 * one keyed by level number, and writes them back. A level file holds a caption, the row and
 * column counts, one palette slot for each level color slot, then a grid of cells that are either
 * '.' for empty or a color slot number. LevelDictionary holds the data and LevelList the save
 * order; Create, Rename and Remove update both, and Save writes the list file in LevelList order
 * and then every level file. All file access goes through the IResourceLoader.
 */
namespace GameLogic
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DataBaseLib;
    using Utils;
    using UnityEngine;
    using System;

    public class LevelDataBase
    {
        private const string LevelListFileName = "LevelList.txt";

        private const string LevelExtension = ".txt";

        private const string CaptionToken = "caption";

        private const string RowToken = "row";

        private const string ColumnToken = "column";

        private const string ColorToken = "color";

        private readonly Dictionary<LevelNumber, LevelPair> LevelDictionary = new Dictionary<LevelNumber, LevelPair>();

        private readonly IResourceLoader ResourceLoader;

        /// <summary>
        /// Joined directly to file names, so it must end with a path separator.
        /// </summary>
        private readonly string Path;

        /// <summary>
        /// Save order for the list file; every entry must be a key of LevelDictionary, or
        /// SaveLevelList throws KeyNotFoundException.
        /// </summary>
        public List<LevelNumber> LevelList = new List<LevelNumber>();

        public LevelDataBase(
            IResourceLoader resourceLoader,
            string path)
        {
            this.ResourceLoader = resourceLoader;
            this.Path = path;
            this.Load();
        }

        private void Load()
        {
            this.LevelDictionary.Clear();
            var levelFiles = this.LoadLevelList(this.Path + LevelListFileName);
            foreach (var levelName in levelFiles)
            {
                LevelData levelData = this.LoadLevel(this.Path + levelName + LevelExtension);
                // The number comes from the file name, so level_3_2 becomes level 3, sublevel 2;
                // two names that give the same number make Add throw.
                LevelNumber levelNumber = NameToLevelNumber(levelName);
                this.LevelDictionary.Add(levelNumber, new LevelPair(levelNumber, levelName, levelData));
            }

            this.LevelList = this.LevelDictionary.Values.Select(p => p.LevelNumber).ToList();
        }

        public void Save()
        {
            this.SaveLevelList(this.Path + LevelListFileName);
            // Writes every level file, whether it has changed or not.
            foreach (var pair in this.LevelDictionary)
            {
                this.SaveLevel(this.Path + pair.Value.LevelName + LevelExtension, pair.Value.LevelData);
            }

            Debug.Log("SAVED");
        }

        private List<string> LoadLevelList(string path)
        {
            string text = this.ResourceLoader.ReadAllText(path);
            var parser = new StringParser(text);
            var list = new List<string>();
            // Every token up to the end of the text is one level file name without its extension.
            while (!parser.EndOfFile())
            {
                string s = parser.ReadString();
                list.Add(s);
            }

            return list;
        }

        public void SaveLevelList(string file)
        {
            string listText = string.Empty;
            foreach (var levelNumber in this.LevelList)
            {
                // One name per line, each ending in a newline.
                listText += this.LevelDictionary[levelNumber].LevelName + "\n";
            }

            this.ResourceLoader.WriteAllText(file, listText);
        }

        private void SaveLevel(
            string file,
            LevelData levelData)
        {
            var writer = new StringWriter();
            writer.WriteLine("{0} {1}", CaptionToken, levelData.Caption);
            writer.WriteLine("{0} {1}", RowToken, levelData.LevelGrid.RowCount);
            writer.WriteLine("{0} {1}", ColumnToken, levelData.LevelGrid.ColumnCount);
            writer.WriteLine();

            // The token and the slot are written with no space between them, which is the
            // ColorToken + colorSlot token that LoadLevel expects.
            foreach (var colorSlot in SetInfoHelper.LevelColorSlot)
            {
                writer.WriteLine("{0}{1} {2}", ColorToken, colorSlot, levelData.ColorCrystalArray.Get(colorSlot));
            }

            writer.WriteLine();

            foreach (var cellRow in levelData.LevelGrid.LevelRow)
            {
                foreach (var cellColumn in levelData.LevelGrid.LevelColumn)
                {
                    var levelGridIndex = levelData.LevelGrid.GetIndex(cellRow, cellColumn);

                    // Empty cells are written as '.', the others as their color slot, each
                    // followed by a tab, with one grid row per line.
                    if (GameplayHelper.IsEmptyColor(levelData.CellColor.Get(levelGridIndex)))
                    {
                        writer.Write(".\t");
                    }
                    else
                    {
                        writer.Write("{0}\t", levelData.CellColor.Get(levelGridIndex));
                    }
                }

                writer.WriteLine();
            }

            levelData.ExistChanges = false;
            writer.Close();
            this.ResourceLoader.WriteAllText(file, writer.ToString());
        }

        private LevelData LoadLevel(
            string path)
        {
            string text = this.ResourceLoader.ReadAllText(path);
            var parser = new StringParser(text);

            // The caption is optional; a file without the caption token gets ".".
            string caption = ".";
            if (parser.TryReadString(CaptionToken))
            {
                caption = parser.ReadString();
            }

            // The row and column counts are required, in that order, each after its token.
            parser.ReadString(RowToken);
            int rowCount = parser.ReadInt();
            parser.ReadString(ColumnToken);
            int columnCount = parser.ReadInt();

            var levelData = new LevelData(rowCount, columnCount);
            levelData.Caption = caption;

            // Color slots are read in the same order SaveLevel writes them.
            foreach (var colorSlot in SetInfoHelper.LevelColorSlot)
            {
                parser.ReadString(ColorToken + colorSlot);
                Index1<PaletteSlot> colorCrystal = parser.ReadIndex<PaletteSlot>();
                levelData.ColorCrystalArray.Set(colorSlot, colorCrystal);
            }

            // Cells are read row by row in SaveLevel's order, one token per cell, so the grid must
            // have rowCount times columnCount tokens.
            foreach (var cellRow in levelData.LevelGrid.LevelRow)
            {
                foreach (var cellColumn in levelData.LevelGrid.LevelColumn)
                {
                    var levelGridIndex = levelData.LevelGrid.GetIndex(cellRow, cellColumn);
                    string s = parser.ReadString();

                    // Only the first character is checked, so any token starting with '.' is
                    // empty; any other token must parse as an integer or int.Parse throws.
                    if (s[0] == '.')
                    {
                        levelData.CellColor.Set(levelGridIndex, LevelColorSlot.EmptyColor());
                    }
                    else
                    {
                        int index = int.Parse(s);
                        levelData.CellColor.Set(levelGridIndex, new Index1<LevelColorSlot>(index));
                    }
                }
            }

            // Called after every cell is set, so it sees the whole loaded grid.
            levelData.RecalculateColorUsage();

            return levelData;
        }

        public LevelPair Create(LevelNumber levelNumber)
        {
            string name = GetName(levelNumber);
            // New levels get 15 rows and 20 columns and are marked as changed; the number must be
            // unused, or Dictionary.Add throws.
            LevelData levelData = new LevelData(15, 20);
            levelData.ExistChanges = true;
            LevelPair levelPair = new LevelPair(levelNumber, name, levelData);
            this.LevelDictionary.Add(levelNumber, levelPair);
            this.LevelList.Add(levelNumber);
            return levelPair;
        }

        /// <summary>
        /// Matches by reference, not by content, and throws when the data belongs to no level.
        /// </summary>
        public LevelNumber GetLevelNumber(LevelData levelData)
        {
            foreach (var pair in this.LevelDictionary)
            {
                if (pair.Value.LevelData == levelData)
                {
                    return pair.Key;
                }
            }

            throw new Exception();
        }

        public bool Exist(LevelNumber levelNumber)
        {
            foreach (var pair in this.LevelDictionary)
            {
                if (pair.Key.IsEqual(levelNumber))
                {
                    return true;
                }
            }

            return false;
        }

        public LevelPair Get(LevelNumber levelNumber)
        {
            foreach (var pair in this.LevelDictionary)
            {
                if (pair.Key.IsEqual(levelNumber))
                {
                    return pair.Value;
                }
            }

            throw new Exception(string.Format("There is no level with number {0} {1}", levelNumber.Level, levelNumber.Sublevel));
        }

        private static string GetName(LevelNumber levelNumber)
        {
            return string.Format("level_{0}_{1}", levelNumber.Level, levelNumber.Sublevel);
        }

        /// <summary>
        /// Inverse of GetName: the text between the first and second underscore is the level and
        /// the rest is the sublevel, so level_3_12 gives 3 and 12. A name with fewer than two
        /// underscores makes Substring throw, and non-numeric parts make int.Parse throw.
        /// </summary>
        public static LevelNumber NameToLevelNumber(string name)
        {
            int end1 = name.IndexOf('_');
            int end2 = name.IndexOf('_', end1 + 1);
            string sLevel = name.Substring(end1 + 1, end2 - end1 - 1);
            string sSublevel = name.Substring(end2 + 1);
            return new LevelNumber(new Index1<LevelSet>(int.Parse(sLevel)), new Index1<SublevelSet>(int.Parse(sSublevel)));
        }

        public void Rename(
            LevelNumber levelNumber,
            string name)
        {
            var newLevelNumber = NameToLevelNumber(name);
            var levelPair = this.LevelDictionary[levelNumber];

            // If the name maps to a different number that already exists, the rename is dropped
            // and the old name stays.
            if (levelNumber.NotEqual(newLevelNumber) && this.Exist(newLevelNumber))
            {
                return;
            }

            // Moves the pair to its new key and replaces the number at the same place in
            // LevelList, so the order is kept.
            if (levelNumber.NotEqual(newLevelNumber) && !this.LevelDictionary.ContainsKey(newLevelNumber))
            {
                levelPair.LevelNumber = newLevelNumber;
                this.LevelDictionary.Remove(levelNumber);
                this.LevelDictionary.Add(newLevelNumber, levelPair);

                int index = this.LevelList.IndexOf(levelNumber);
                this.LevelList[index] = newLevelNumber;
            }

            // When the number does not change, only the name is updated.
            levelPair.LevelName = name;
        }

        /// <summary>
        /// Removes the level from memory only; its file stays on disk, and Save writes a list file
        /// that leaves it out.
        /// </summary>
        public void Remove(LevelNumber levelNumber)
        {
            this.LevelDictionary.Remove(levelNumber);
            this.LevelList.Remove(levelNumber);
        }

        /// <summary>
        /// Swaps the level with the one delta places away in LevelList, and a move past either end
        /// does nothing. Example: in [A, B, C], Move(C, -2) gives [C, B, A].
        /// </summary>
        public void Move(LevelNumber levelNumber1, int delta)
        {
            int currentIndex = this.LevelList.IndexOf(levelNumber1);
            int nextIndex = currentIndex + delta;
            if (nextIndex >= 0 && nextIndex < this.LevelList.Count)
            {
                var levelNumber2 = this.LevelList[nextIndex];
                this.LevelList[nextIndex] = levelNumber1;
                this.LevelList[currentIndex] = levelNumber2;
            }
        }

        public void Swap(
            LevelNumber levelNumber1,
            LevelNumber levelNumber2)
        {
            // Exchanges only the level data; numbers, names and list order stay, so after Save
            // each file holds the other level's grid.
            LevelPair levelPair1 = this.Get(levelNumber1);
            LevelPair levelPair2 = this.Get(levelNumber2);
            LevelData levelData1 = levelPair1.LevelData;
            LevelData levelData2 = levelPair2.LevelData;
            levelPair1.LevelData = levelData2;
            levelPair2.LevelData = levelData1;
        }
    }
}
