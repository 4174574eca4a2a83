/*
 * Builds the game's data at startup from the loaded asset bundles: sound, the item, puzzle and
 * achievement tables, localized text for the chosen language, the level palette and the level
 * data. The AssetBundleManager must have finished loading before construction, because the tables
 * are read straight from its Database bundle. SwitchLanguage keeps the settings value, number
 * splitting and localized text in step.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Data
    {
        private readonly AssetBundleManager AssetBundleManager;
        private readonly SettingsManager SettingsManager;
        public readonly SoundManager SoundManager;
        public readonly DataBase DataBase;
        public readonly PaletteData PaletteData;
        public readonly LevelDataBase LevelDataBase;
        public readonly ProfileManager ProfileManager;

        public Data(ApplicationConfig applicationConfig, IResourceLoader resourceLoader, AssetBundleManager assetBundleManager, LogMessager logMessager, SettingsManager settingsManager, System.Random random)
        {
            AssetBundleManager = assetBundleManager;
            SettingsManager = settingsManager;

            SoundManager = new SoundManager(settingsManager, assetBundleManager);

            DataBase = new DataBase(applicationConfig.DataBasePath, resourceLoader, true);
            ProfileManager = new ProfileManager(logMessager, settingsManager, DataBase, random);

            // A saved language that is not in the configured list falls back to the configured
            // default before any text is loaded.
            if (!applicationConfig.UsedLanguageList.Contains(settingsManager.LanguageId.Value))
            {
                settingsManager.LanguageId.Value = applicationConfig.GetDefaultLanguageId();
            }

            SwitchLanguage(settingsManager.LanguageId.Value);

            LoadDataBaseBundle(DataBase.AchievementTable, AssetBundleManager.AssetType.Database, "achievement_table");
            LoadDataBaseBundle(DataBase.ItemTable, AssetBundleManager.AssetType.Database, "item_table");
            LoadDataBaseBundle(DataBase.PuzzleTable, AssetBundleManager.AssetType.Database, "puzzle_table");

            // Level data gets two loaders, combined by AlternativeResourceLoader: a plain folder
            // under streaming assets named after the level-data bundle, and the LevelDataBase
            // bundle itself.
            var levelDataResourceLoader = new AlternativeResourceLoader(new SystemResourceLoader(Application.streamingAssetsPath + "/Bundles/" + applicationConfig.LevelDataBaseBundle + "/"), new AssetBundleResourceLoader(AssetBundleManager, AssetBundleManager.AssetType.LevelDataBase));
            PaletteData = new PaletteData(levelDataResourceLoader, "palette.txt");
            LevelDataBase = new LevelDataBase(levelDataResourceLoader, string.Empty);

            DataBaseHelper.LogBalance(DataBase);
        }

        private void LoadDataBaseBundle<T>(System.Collections.Generic.Dictionary<int, T> table, AssetBundleManager.AssetType assetType, string fileName) where T : DataBaseTable, IXmlReaderWriter
        {
            var textAssetBundle = AssetBundleManager.Load<TextAsset>(assetType, fileName);
            XmlHelper.LoadFromXml(table, textAssetBundle.text);
        }

        /// <summary>
        /// This overload is chosen over the generic one for LocalizedTextTable maps, and its third
        /// argument is a language id, not a file name. The text is read as a plain file from the
        /// Bundles folder, using the name configured for that type and language. Parse errors are
        /// rethrown with the file path.
        /// </summary>
        private void LoadDataBaseBundle(System.Collections.Generic.Dictionary<int, LocalizedTextTable> table, AssetBundleManager.AssetType assetType, string languageId)
        {
            var fileNameLocalized = AssetBundleManager.GetFileNameLocalized(assetType, languageId);
            string filePath = Application.streamingAssetsPath + "/Bundles/" + fileNameLocalized;
            string text = System.IO.File.ReadAllText(filePath);
            try
            {
                XmlHelper.LoadFromXml(table, text);
            }
            catch (System.Exception exception)
            {
                throw new System.Exception(string.Format("file '{0}'. Exception: {1}", filePath, exception));
            }
        }

        public void SwitchLanguage(string languageId)
        {
            // The setting is stored before loading, so a failure below still leaves the new id
            // saved.
            SettingsManager.LanguageId.Value = languageId;
            DataBase.SetNumberSplitterType(GetNumberSplitterType(languageId));
            LoadLanguage(languageId);
        }

        private static NumberSplitterType GetNumberSplitterType(string languageId)
        {
            // Maps a language id to a splitter type: "it" and "nl" give Dot, "fr" gives Space, and
            // any other id, such as "de", gives Comma.
            switch (languageId)
            {
                case "it": return NumberSplitterType.Dot;
                case "nl": return NumberSplitterType.Dot;
                case "fr": return NumberSplitterType.Space;
                default: return NumberSplitterType.Comma;
            }
        }

        private void LoadLanguage(string languageId)
        {
            // All five localization files for the language load into the same LocalizedTextTable,
            // in this order.
            LoadDataBaseBundle(DataBase.LocalizedTextTable, AssetBundleManager.AssetType.LocalizationBase, languageId);
            LoadDataBaseBundle(DataBase.LocalizedTextTable, AssetBundleManager.AssetType.LocalizationMobile, languageId);
            LoadDataBaseBundle(DataBase.LocalizedTextTable, AssetBundleManager.AssetType.LocalizationPuzzle, languageId);
            LoadDataBaseBundle(DataBase.LocalizedTextTable, AssetBundleManager.AssetType.LocalizationEasymode, languageId);
            LoadDataBaseBundle(DataBase.LocalizedTextTable, AssetBundleManager.AssetType.LocalizationSequel, languageId);
        }
    }
}
