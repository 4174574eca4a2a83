/*
 * Persists the game's user settings and per-slot profile records. On mobile each value lives under
 * a PlayerPrefs key, and elsewhere each value lives in its own text file under
 * Application.persistentDataPath. The constructor first copies files from an older install's
 * folder when the new folder lacks them. It then builds one SettingsValue per setting for the
 * chosen backend and supplies defaults through InitDefault. Callers read and write the public
 * SettingsValue fields directly, while the index properties convert between stored ints and typed
 * indices.
 */
using System.IO;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class SettingsManager
    {
        private const int BuildProfileVersion = 11;

        /// <summary>
        /// Each name below is both the PlayerPrefs key on mobile and the file base name elsewhere,
        /// so renaming one makes previously stored values unreachable.
        /// </summary>
        private const string SoundVolumeParam = "SoundVolume";
        private const string MusicVolumeParam = "MusicVolume";
        private const string CurrentProfileParam = "CurrentProfile";
        private const string ProfileVersionParam = "ProfileVersion";
        private const string ProfileParam = "ProfileRecord";
        private const string ProfileUndefValue = "undef";
        private const string ShowGridVariantParam = "ShowGridVariant";
        private const string UseCustomCursorParam = "UseCustomCursor";
        private const string DarkThemeParam = "DarkTheme";
        private const string GameplayTrackParam = "GameplayTrack";
        private const string PurchaseUnlockAllLevelsParam = "PurchaseUnlockAllLevels";
        private const string LanguageIdParam = "LanguageId";
        private const string CrystalIndexValueParam = "CrystalIndexValue";
        private const string DotIndexValueParam = "DotIndexValue";

        public readonly SettingsValue<float> SoundVolume;
        public readonly SettingsValue<float> MusicVolume;
        public readonly SettingsValue<int> ProfileVersion;
        public readonly SettingsValue<int> CurrentProfile;
        public readonly SettingsValue<int> ShowGridVariantIndex;
        public readonly SettingsValue<bool> UseCustomCursor;
        public readonly SettingsValue<bool> DarkTheme;
        public readonly SettingsValue<int> GameplayTrack;
        public readonly SettingsValue<bool> PurchaseUnlockAllLevels;
        public readonly SettingsValue<string> LanguageId;
        public readonly SettingsValue<int> CrystalIndexValue;
        public readonly SettingsValue<int> DotIndexValue;

        /// <summary>
        /// One string slot per entry of SetInfoHelper.ProfileSet; a slot holding the "undef" marker
        /// counts as empty, as IsProfileUndefined checks.
        /// </summary>
        public readonly Array1<ProfileSet, SettingsValue<string>> Profile;

        public readonly ApplicationConfig ApplicationConfig;

        public SettingsManager(string applicationConfigDefaultLanguageId, string platformControllerDefaultLanguageId, ApplicationConfig applicationConfig)
        {
            // Must be assigned before CopyOldVersion runs, because that method reads
            // ApplicationConfig.OldVersionProfilePath.
            ApplicationConfig = applicationConfig;

            // Runs before any value object is built, so the file-backed values created below
            // already see files copied from the old folder.
            CopyOldVersion();

            if (PlatformHelper.IsMobile())
            {
                SoundVolume = new FloatPlayerPrefsValue(SoundVolumeParam);
                MusicVolume = new FloatPlayerPrefsValue(MusicVolumeParam);
                ProfileVersion = new IntPlayerPrefsValue(ProfileVersionParam);
                CurrentProfile = new IntPlayerPrefsValue(CurrentProfileParam);
                ShowGridVariantIndex = new IntPlayerPrefsValue(ShowGridVariantParam);
                UseCustomCursor = new BoolPlayerPrefsValue(UseCustomCursorParam);
                DarkTheme = new BoolPlayerPrefsValue(DarkThemeParam);
                GameplayTrack = new IntPlayerPrefsValue(GameplayTrackParam);
                PurchaseUnlockAllLevels = new BoolPlayerPrefsValue(PurchaseUnlockAllLevelsParam);
                LanguageId = new StringPlayerPrefsValue(LanguageIdParam);
                CrystalIndexValue = new IntPlayerPrefsValue(CrystalIndexValueParam);
                DotIndexValue = new IntPlayerPrefsValue(DotIndexValueParam);

                // Each slot gets its own key, "ProfileRecord_" followed by the index's string
                // form.
                Profile = new Array1<ProfileSet, SettingsValue<string>>(SetInfoHelper.ProfileSet);
                foreach (Index1<ProfileSet> index1 in Profile.TraverseIndex())
                    Profile[index1] = new StringPlayerPrefsValue(string.Format("{0}_{1}", ProfileParam, index1));
            }
            else
            {
                // Each path comes from PersistentDataPathFile; for example, SoundVolume becomes
                // "<persistentDataPath>/SoundVolume.txt".
                SoundVolume = new FloatFileValue(PersistentDataPathFile(SoundVolumeParam));
                MusicVolume = new FloatFileValue(PersistentDataPathFile(MusicVolumeParam));
                ProfileVersion = new IntFileValue(PersistentDataPathFile(ProfileVersionParam));
                CurrentProfile = new IntFileValue(PersistentDataPathFile(CurrentProfileParam));
                ShowGridVariantIndex = new IntFileValue(PersistentDataPathFile(ShowGridVariantParam));
                UseCustomCursor = new BoolFileValue(PersistentDataPathFile(UseCustomCursorParam));
                DarkTheme = new BoolFileValue(PersistentDataPathFile(DarkThemeParam));
                GameplayTrack = new IntFileValue(PersistentDataPathFile(GameplayTrackParam));
                PurchaseUnlockAllLevels = new BoolFileValue(PersistentDataPathFile(PurchaseUnlockAllLevelsParam));
                LanguageId = new StringFileValue(PersistentDataPathFile(LanguageIdParam));
                CrystalIndexValue = new IntFileValue(PersistentDataPathFile(CrystalIndexValueParam));
                DotIndexValue = new IntFileValue(PersistentDataPathFile(DotIndexValueParam));

                // Slot files follow the same "ProfileRecord_" plus index naming as the mobile
                // keys, each with a .txt file under persistentDataPath.
                Profile = new Array1<ProfileSet, SettingsValue<string>>(SetInfoHelper.ProfileSet);
                foreach (Index1<ProfileSet> index1 in Profile.TraverseIndex())
                    Profile[index1] = new StringFileValue(PersistentDataPathFile(string.Format("{0}_{1}", ProfileParam, index1)));
            }

            // The platform's language is used only when it is non-null and
            // ApplicationConfig.ExistLanguage accepts it; a platform id the config lacks falls
            // back to applicationConfigDefaultLanguageId.
            string defaultLanguageId = 
                platformControllerDefaultLanguageId != null && applicationConfig.ExistLanguage(platformControllerDefaultLanguageId)
                    ? platformControllerDefaultLanguageId
                    : applicationConfigDefaultLanguageId;
            Debug.Log(defaultLanguageId);

            // Defaults are supplied only after every value object exists, for either backend; both
            // volumes start at half level, 0.5, and ProfileVersion starts at 1.
            SoundVolume.InitDefault(0.5f);
            MusicVolume.InitDefault(0.5f);
            CurrentProfile.InitDefault(0);
            ProfileVersion.InitDefault(1);
            ShowGridVariantIndex.InitDefault(0);
            UseCustomCursor.InitDefault(false);
            DarkTheme.InitDefault(false);
            GameplayTrack.InitDefault(0);
            PurchaseUnlockAllLevels.InitDefault(false);
            LanguageId.InitDefault(defaultLanguageId);
            CrystalIndexValue.InitDefault(0);
            DotIndexValue.InitDefault(0);

            // Every profile slot defaults to the undefined marker, so a fresh install starts with
            // no defined profile.
            foreach (Index1<ProfileSet> index in Profile.TraverseIndex())
                Profile[index].InitDefault(ProfileUndefValue);
        }

        /// <summary>
        /// Stored as a plain int: the setter writes value.Value, and the getter wraps the stored
        /// int in a new Index1.
        /// </summary>
        public Index1<ProfileSet> CurrentProfileIndex
        {
            get { return new Index1<ProfileSet>(CurrentProfile.Value); }
            set { CurrentProfile.Value = value.Value; }
        }

        /// <summary>
        /// The stored int is SetInfoHelper.CrystalSet's internal index, not the Index1 itself;
        /// GetInternalIndex and FromInternalIndex convert in each direction.
        /// </summary>
        public Index1<CrystalSet> CurrentCrystalIndex
        {
            get { return SetInfoHelper.CrystalSet.FromInternalIndex(CrystalIndexValue.Value); }
            set { CrystalIndexValue.Value = SetInfoHelper.CrystalSet.GetInternalIndex(value); }
        }

        /// <summary>
        /// Same scheme as the crystal index, using SetInfoHelper.DotSet for the conversion.
        /// </summary>
        public Index1<DotSet> CurrentDotIndex
        {
            get { return SetInfoHelper.DotSet.FromInternalIndex(DotIndexValue.Value); }
            set { DotIndexValue.Value = SetInfoHelper.DotSet.GetInternalIndex(value); }
        }

        public static void SetProfileUndefined(SettingsValue<string> profile)
        {
            profile.Value = ProfileUndefValue;
        }

        public static bool IsProfileUndefined(SettingsValue<string> profile)
        {
            return profile.Value == ProfileUndefValue;
        }

        /// <summary>
        /// Marks every slot undefined and selects slot 0 again, leaving CurrentProfileIndex
        /// pointing at an empty slot.
        /// </summary>
        public void ResetAllProfile()
        {
            foreach (SettingsValue<string> settingsValue in Profile)
                SetProfileUndefined(settingsValue);
            CurrentProfile.Value = 0;
        }

        private static string PersistentDataPathFile(string param)
        {
            return string.Format("{0}/{1}.txt", Application.persistentDataPath, param);
        }

        /// <summary>
        /// The old folder is built as a sibling of persistentDataPath: the left part of splitting
        /// persistentDataPath at '/', joined to OldVersionProfilePath. A null OldVersionProfilePath
        /// turns the migration off.
        /// </summary>
        private void CopyOldVersion()
        {
            if (ApplicationConfig.OldVersionProfilePath == null)
                return;

            string newPath = Application.persistentDataPath;
            string left, right;
            FilePathHelper.SplitRight(Application.persistentDataPath, '/', out left, out right);
            string oldPath = string.Format("{0}/{1}", left, ApplicationConfig.OldVersionProfilePath);

            // Uses the same format as PersistentDataPathFile, so it names the exact file the file
            // backend writes for SoundVolume.
            string checkPath = string.Format("{0}/{1}.txt", newPath, SoundVolumeParam);

            // Если профиль еще не считывался(файл не существует), то надо его скопировать
            if (!File.Exists(checkPath) && Directory.Exists(oldPath))
            {
                // Created first because File.Copy needs the target folder to exist.
                Directory.CreateDirectory(newPath);
                foreach (string fileDir in Directory.GetFiles(oldPath))
                {
                    if (Directory.Exists(fileDir))
                        continue;

                    string newFileDir = newPath + "/" + FilePathHelper.GetFileName(fileDir);

                    // Only the file name is kept, and files already present in the new folder are
                    // left untouched, so the copy never overwrites.
                    if (!File.Exists(newFileDir))
                        File.Copy(fileDir, newFileDir);
                }
            }
        }
    }
}
