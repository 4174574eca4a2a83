/*
 * Checks the shipped data as GameHarness.LoadData loads it: table sizes, a level list matching
 * LevelList.txt, a balance check that logs no error, and localized texts and numbers in English
 * and then in French after a language switch. A second test loads two XML texts into one table,
 * where a later row replaces an earlier one with the same Index.
 */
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
    /// <summary>
    /// Tests in the xUnit collection named Host don't run in parallel with one another, which
    /// matters because Host and its Errors list are reached statically.
    /// </summary>
    [Collection("Host")]
    public class DataBaseTests
    {
        /// <summary>
        /// The level bundle folder copied next to the test build under
        /// Assets/StreamingAssets/Bundles.
        /// </summary>
        private static string ShippedLevels
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "Bundles", "level_data_base"); }
        }

        [Fact]
        public void ShippedDataLoadsAsTheGameLoadsIt()
        {
            var stateMachineData = GameHarness.LoadData();
            Assert.True(stateMachineData.ApplicationConfig.Inited());
            Assert.True(stateMachineData.AssetBundleManager.Inited);

            // Data loads every table, the level bundle and the first language, and checks the balance (DataBaseHelper.LogBalance)
            var dataBase = stateMachineData.DataBase;
            Assert.Equal(20, dataBase.LevelTable.Count);
            Assert.Equal(24, dataBase.ItemTable.Count);
            Assert.Equal(7, dataBase.AchievementTable.Count);
            // Blank lines of LevelList.txt name no level, so only non-blank lines are counted.
            Assert.Equal(File.ReadAllLines(Path.Combine(ShippedLevels, "LevelList.txt")).Count(l => l.Trim() != ""), stateMachineData.LevelDataBase.LevelList.Count);
            dataBase.LogBalance();
            // Host.Errors must still be empty after both the loading and LogBalance have run.
            Assert.Empty(Host.Errors);

            Assert.Equal("en", stateMachineData.SettingsManager.LanguageId.Value);
            Assert.Equal("Back", stateMachineData.GetLocalizedText(LocalizedTextType.Back));
            Assert.Equal("The city of light on the Seine.", dataBase.GetLevel(1).GetDescription());
            // English groups thousands with commas. After the switch, French uses a space (1 234
            // 567), and -987 keeps its minus sign with no separator.
            Assert.Equal("1,234,567", stateMachineData.GetLocalizedNumber(1234567));
            // Enum.GetValues gives one entry per name, so a value shared by two names would
            // repeat. Distinct keeps ToDictionary from failing on a duplicate key. The English
            // texts are taken here, before the switch.
            var english = Enum.GetValues<LocalizedTextType>().Distinct().ToDictionary(t => t, dataBase.GetLocalizedText);

            stateMachineData.Data.SwitchLanguage("fr");
            Assert.Equal("fr", stateMachineData.SettingsManager.LanguageId.Value);
            Assert.Equal("Retour", stateMachineData.GetLocalizedText(LocalizedTextType.Back));
            Assert.Equal("La ville lumière, sur la Seine.", dataBase.GetLevel(1).GetDescription());
            Assert.Equal("1 234 567", stateMachineData.GetLocalizedNumber(1234567));
            Assert.Equal("-987", stateMachineData.GetLocalizedNumber(-987));
            // Every text type must have non-blank text in English and in French.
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
            // The second load replaces row 2 and adds row 3 while row 1 stays. The keys become 1,
            // 2 and 3, with row 1 still "one" and row 2 now "deux".
            XmlHelper.LoadFromXml(table, "<Table><Row Index=\"1\" Text=\"one\"/><Row Index=\"2\" Text=\"two\"/></Table>");
            XmlHelper.LoadFromXml(table, "<Table><Row Index=\"2\" Text=\"deux\"/><Row Index=\"3\" Text=\"trois\"/></Table>");

            Assert.Equal(new[] { 1, 2, 3 }, table.Keys.OrderBy(i => i));
            Assert.Equal("one", table[1].Text);
            Assert.Equal("deux", table[2].Text);
        }
    }
}
