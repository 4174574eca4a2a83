using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataBaseLib;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class DataBaseTests
    {
        private static string ShippedLevels
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "Bundles", "level_data_base"); }
        }

        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ruletests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ShippedDataLoadsAsTheGameLoadsIt()
        {
            Host.Reset(TempDir());
            var stateMachineData = new StateMachineData();
            Assert.True(stateMachineData.ApplicationConfig.Inited());
            stateMachineData.AssetBundleManager.Init();
            for (int frame = 0; frame < 100 && stateMachineData.AssetBundleManager.InProcess; frame++)
            {
                Host.Step();
                stateMachineData.AssetBundleManager.OnUpdate();
            }
            Assert.True(stateMachineData.AssetBundleManager.Inited);

            // Data loads every table, the level bundle and the first language, and checks the balance (DataBaseHelper.LogBalance)
            stateMachineData.InitData();
            var dataBase = stateMachineData.DataBase;
            Assert.Equal(20, dataBase.LevelTable.Count);
            Assert.Equal(24, dataBase.ItemTable.Count);
            Assert.Equal(7, dataBase.AchievementTable.Count);
            Assert.Equal(File.ReadAllLines(Path.Combine(ShippedLevels, "LevelList.txt")).Count(l => l.Trim() != ""), stateMachineData.LevelDataBase.LevelList.Count);
            dataBase.LogBalance();
            Assert.Empty(Host.Errors);

            Assert.Equal("en", stateMachineData.SettingsManager.LanguageId.Value);
            Assert.Equal("Back", stateMachineData.GetLocalizedText(LocalizedTextType.Back));
            Assert.Equal("The city of light on the Seine.", dataBase.GetLevel(1).GetDescription());
            Assert.Equal("1,234,567", stateMachineData.GetLocalizedNumber(1234567));
            var english = Enum.GetValues<LocalizedTextType>().Distinct().ToDictionary(t => t, dataBase.GetLocalizedText);

            stateMachineData.Data.SwitchLanguage("fr");
            Assert.Equal("fr", stateMachineData.SettingsManager.LanguageId.Value);
            Assert.Equal("Retour", stateMachineData.GetLocalizedText(LocalizedTextType.Back));
            Assert.Equal("La ville lumière, sur la Seine.", dataBase.GetLevel(1).GetDescription());
            Assert.Equal("1 234 567", stateMachineData.GetLocalizedNumber(1234567));
            Assert.Equal("-987", stateMachineData.GetLocalizedNumber(-987));
            foreach (var type in english.Keys)
            {
                Assert.False(string.IsNullOrWhiteSpace(english[type]), type.ToString());
                Assert.False(string.IsNullOrWhiteSpace(dataBase.GetLocalizedText(type)), type.ToString());
            }
        }

        [Fact]
        public void SecondXmlFileKeepsEarlierRows()
        {
            var table = new Dictionary<int, LocalizedTextTable>();
            XmlHelper.LoadFromXml(table, "<Table><Row Index=\"1\" Text=\"one\"/><Row Index=\"2\" Text=\"two\"/><Row Name=\"Back\" Text=\"Back\"/></Table>");
            XmlHelper.LoadFromXml(table, "<?xml version=\"1.0\"?><Table><Row Index=\"2\" Text=\"deux\"/><Row Index=\"3\" Text=\"trois\"/></Table>");
            XmlHelper.LoadFromXml(table, "<Table></Table>");

            Assert.Equal(new[] { 1, 2, 3, (int)LocalizedTextType.Back }.OrderBy(i => i), table.Keys.OrderBy(i => i));
            Assert.Equal("one", table[1].Text);
            Assert.Equal("deux", table[2].Text);
            Assert.Equal("trois", table[3].Text);
            Assert.Equal("Back", table[(int)LocalizedTextType.Back].Text);
        }

        [Fact]
        public void LevelFileRoundTripsThroughLevelDataBase()
        {
            // the game's own loader writes nowhere (AssetBundleResourceLoader), so the level editor's save goes to a copy of the shipped folder
            string dir = TempDir();
            foreach (string file in Directory.GetFiles(ShippedLevels))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            var loader = new SystemResourceLoader(dir + "/");
            var levelDataBase = new LevelDataBase(loader, string.Empty);
            var shipped = levelDataBase.Get(levelDataBase.LevelList[0]);

            var created = levelDataBase.Create(new LevelNumber(new Index1<LevelSet>(21), new Index1<SublevelSet>(3)));
            created.LevelData.Caption = "new_level";
            created.LevelData.Resize(4, 3);
            created.LevelData.Set(new Index2<LevelGrid>(0, 0), new Index1<LevelColorSlot>(5));
            created.LevelData.Set(new Index2<LevelGrid>(3, 2), new Index1<LevelColorSlot>(0));
            created.LevelData.Set(new Index2<LevelGrid>(1, 2), new Index1<LevelColorSlot>(2));
            created.LevelData.ColorCrystalArray.Set(new Index1<LevelColorSlot>(2), new Index1<PaletteSlot>(7));
            levelDataBase.Save();

            Assert.Equal(File.ReadAllText(Path.Combine(ShippedLevels, shipped.LevelName + ".txt")), File.ReadAllText(Path.Combine(dir, shipped.LevelName + ".txt")));
            Assert.False(created.LevelData.ExistChanges);

            var reloaded = new LevelDataBase(loader, string.Empty);
            Assert.Equal(levelDataBase.LevelList.Select(n => levelDataBase.Get(n).LevelName), reloaded.LevelList.Select(n => reloaded.Get(n).LevelName));
            var read = reloaded.Get(reloaded.LevelList.Last());
            Assert.Equal("level_21_3", read.LevelName);
            Assert.Equal(21, read.LevelNumber.Level.Value);
            Assert.Equal(3, read.LevelNumber.Sublevel.Value);
            Assert.Equal("new_level", read.LevelData.Caption);
            Assert.Equal(4, read.LevelData.LevelGrid.RowCount);
            Assert.Equal(3, read.LevelData.LevelGrid.ColumnCount);
            Assert.Equal(created.LevelData.ColorCrystalArray.ToArray(), read.LevelData.ColorCrystalArray.ToArray());
            Assert.Equal(created.LevelData.CellColor.ToArray(), read.LevelData.CellColor.ToArray());
            Assert.Equal(-1, read.LevelData.CellColor.Get(new Index2<LevelGrid>(2, 1)).Value);
            Assert.Equal(3, read.LevelData.ColorUsedCount);
        }
    }
}
