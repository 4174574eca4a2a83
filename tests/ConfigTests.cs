/*
 * Checks that ApplicationConfig reads newline-separated key and value text: a language list,
 * single-valued keys, and one key per language for each localized bundle. It also checks that
 * leaving out one of those per-language keys makes the constructor throw. The expected results
 * show that list values split on runs of spaces and tabs, and that a trailing carriage return is
 * not kept in a value.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using Xunit;

namespace Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// The six localized bundle parameters. ConfigText writes one line for each of them per
        /// language, so three languages give 18 lines.
        /// </summary>
        private static readonly string[] LocalizedParams =
        {
            ApplicationConfig.LocalizationBaseBundleParam, ApplicationConfig.LocalizationMobileBundleParam,
            ApplicationConfig.LocalizationPuzzleBundleParam, ApplicationConfig.LocalizationEasymodeBundleParam,
            ApplicationConfig.LocalizationSequelBundleParam, ApplicationConfig.LocalizationFlagBundleParam,
        };

        /// <summary>
        /// Each line holds the key, a space, then param_language.xml and a carriage return. For the
        /// base bundle and de this gives the value localization_base_bundle_de.xml. A null skipKey
        /// leaves no line out.
        /// </summary>
        private static string ConfigText(string skipKey)
        {
            // The used_language value separates its languages with two spaces and then a tab, and
            // an empty line follows the plain keys.
            var lines = new List<string> { "platform OSX", "database_path Tables/", "used_language de  ru\tes", "music_bundle music", "" };
            foreach (var param in LocalizedParams)
            {
                foreach (var language in new[] { "de", "ru", "es" })
                {
                    string key = ApplicationConfig.ConfigParam(param, language);
                    if (key != skipKey)
                    {
                        lines.Add(key + " " + param + "_" + language + ".xml\r");
                    }
                }
            }
            return string.Join("\n", lines);
        }

        [Fact]
        public void ReadsListAndPerLanguageKeys()
        {
            var config = new ApplicationConfig(ConfigText(null));

            Assert.Equal(new[] { "de", "ru", "es" }, config.UsedLanguageList);
            // The default language is the first one listed.
            Assert.Equal("de", config.GetDefaultLanguageId());
            Assert.True(config.ExistLanguage("es"));
            Assert.False(config.ExistLanguage("en"));
            Assert.Equal(ApplicationConfig.PlatformType.Osx, config.Platform);
            Assert.Equal("Tables/", config.DataBasePath);
            Assert.Equal("music", config.MusicBundle);
            // No logo key is written, so LogoBundle stays null, and parsing the text alone leaves
            // Inited false.
            Assert.Null(config.LogoBundle);
            Assert.False(config.Inited());
            Assert.Equal(new Dictionary<string, string>
            {
                { "de", "localization_base_bundle_de.xml" },
                { "ru", "localization_base_bundle_ru.xml" },
                { "es", "localization_base_bundle_es.xml" },
            }, config.LocalizationBaseBundle);
            Assert.Equal("localization_flag_bundle_ru.xml", config.LocalizationFlagBundle["ru"]);
        }

        [Fact]
        public void MissingLanguageKeyIsAnError()
        {
            // Dropping only the Russian sequel key is enough to make the constructor fail.
            // Assert.Throws needs exactly Exception, not a subclass, and the message names the
            // missing key.
            var exception = Assert.Throws<Exception>(() => new ApplicationConfig(ConfigText("localization_sequel_bundle[ru]")));
            Assert.Equal("There is no param \"localization_sequel_bundle[ru]\"", exception.Message);
        }
    }
}
