/*
 * Pairs one stored settings string with its in-memory profile: Save writes Profile as JSON into
 * the stored value, Load parses it back, and whether the record is defined is judged only from the
 * stored value by SettingsManager, not from Profile.
 */
namespace GameLogic
{
    public class ProfileRecord
    {
        public readonly SettingsValue<string> ProfilePlayerPrefsValue;
        public ProfileV1 Profile;
        public readonly Index1<ProfileSet> Index;

        public ProfileRecord(SettingsValue<string> profilePlayerPrefsValue, ProfileV1 profile, Index1<ProfileSet> index)
        {
            ProfilePlayerPrefsValue = profilePlayerPrefsValue;
            Profile = profile;
            Index = index;
        }

        public bool IsDef()
        {
            return !IsUndef();
        }

        public bool IsUndef()
        {
            return SettingsManager.IsProfileUndefined(ProfilePlayerPrefsValue);
        }

        /// <summary>
        /// Changes made to Profile reach the stored value only through this call.
        /// </summary>
        public void Save()
        {
            string data = MiniJSON.MiniJsonHelper.Serialize(Profile);
            ProfilePlayerPrefsValue.Value = data;
        }

        public void Load()
        {
            string json = ProfilePlayerPrefsValue.Value;
            UnityEngine.Debug.Log(json);
            Profile = ProfileHelper.Deserialize(json, 1);
        }

        /// <summary>
        /// Both copies are taken before record.Remove() runs, because Remove clears the source's
        /// Profile and marks its stored value undefined.
        /// </summary>
        public void MoveFrom(ProfileRecord record)
        {
            Profile = record.Profile;
            ProfilePlayerPrefsValue.Value = record.ProfilePlayerPrefsValue.Value;
            record.Remove();
        }

        /// <summary>
        /// Index is left as it is, so the record keeps its slot.
        /// </summary>
        public void Remove()
        {
            Profile = null;
            SettingsManager.SetProfileUndefined(ProfilePlayerPrefsValue);
        }
    }
}
