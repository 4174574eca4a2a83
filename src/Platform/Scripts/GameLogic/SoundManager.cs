/*
 * Loads every music track and sound clip once, then plays short sounds as spawned child objects
 * that carry an AudioSource, and drives background music through a MusicController. Music is
 * grouped by MusicType: the menu group has one clip, and the gameplay group holds the numbered
 * tracks found in the asset bundle. When the controller reports that a track has stopped through
 * OnMusicStop, the next clip of the current group is requested. Each played sound is tracked in
 * SoundSourceInfoList, and OnUpdate must run every frame to prune finished or destroyed sources.
 * Volumes are persisted through SettingsManager and pushed to live sources whenever they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    /// <summary>
    /// Registers itself as the MusicController's listener so that OnMusicStop advances the
    /// playlist.
    /// </summary>
    public class SoundManager : MusicSourceInfo.IListener
    {
        /// <summary>
        /// Upper bound for probing gameplay tracks; probing stops at the first missing track, so
        /// GameplayTrackCount can be lower.
        /// </summary>
        private const int MaxGameplayTrackCount = 5;

        /// <summary>
        /// Init looks for an existing scene object with this name before instantiating the prefab,
        /// so a second manager reuses the same object.
        /// </summary>
        private const string SoundManagerName = "SoundManager";
        private const string SoundManagerPref = "SoundManagerPref";

        private const string SoundSource2DPref = "SoundSource2DPref";
        private const string SoundSource3DPref = "SoundSource3DPref";

        /// <summary>
        /// Sounds currently owned by the manager: added in Play and removed by StopAndDespawn or by
        /// OnUpdate once a source stops or is destroyed.
        /// </summary>
        private readonly List<AudioSourceInfo> SoundSourceInfoList = new List<AudioSourceInfo>();

        private readonly System.Random Random = new System.Random();

        private readonly Dictionary<MusicType, MusicGroup> MusicGroupDictionary = new Dictionary<MusicType, MusicGroup>();
        private readonly SettingsManager SettingsManager;
        private readonly Dictionary<SoundType, SoundInfo> SoundDictionary = new Dictionary<SoundType, SoundInfo>();
        private readonly AssetBundleManager AssetBundleManager;

        /// <summary>
        /// Init runs from here, so both dependencies must already be assigned, because Init loads
        /// clips through AssetBundleManager.
        /// </summary>
        public SoundManager(SettingsManager settingsManager, AssetBundleManager assetBundleManager)
        {
            SettingsManager = settingsManager;
            AssetBundleManager = assetBundleManager;
            Init();
        }

        private GameObject SoundManagerGameObject;
        private MusicController MusicController;

        /// <summary>
        /// Resolves through the state machine's shared data rather than a static field, so it only
        /// works once that data holds a manager.
        /// </summary>
        public static SoundManager Instance
        {
            get { return MainMono._stateMachine.StateMachineData.SoundManager; }
        }

        /// <summary>
        /// The setter persists the value and immediately re-applies it to every sound that is still
        /// listed.
        /// </summary>
        public float SoundVolume
        {
            get { return SettingsManager.SoundVolume.Value;}
            set
            {
                SettingsManager.SoundVolume.Value = value;
                SetSoundVolume(value);
            }
        }

        /// <summary>
        /// The setter persists the value and forwards it to the MusicController for the running
        /// track.
        /// </summary>
        public float MusicVolume
        {
            get { return SettingsManager.MusicVolume.Value; }
            set
            {
                SettingsManager.MusicVolume.Value = value;
                SetMusicVolume(value);
            }
        }

        /// <summary>
        /// Init is public and also called by the constructor; this flag turns later calls into
        /// no-ops so clips are not reloaded and no second controller is built.
        /// </summary>
        private bool Inited = false;

        public void Init()
        {
            if (Inited)
            {
                return;
            }
            Inited = true;

            // The menu group holds a single clip, and GetMusicGroupNextAudioClip always returns
            // its first entry.
            MusicGroupDictionary[MusicType.Menu] = new MusicGroup
            {
                AudioClipList = new List<AudioClip>
                {
                    AssetBundleManager.Load<AudioClip>(AssetBundleManager.AssetType.Music, "music_track_start")
                }
            };

            List<AudioClip> gameplayAudioClipList = new List<AudioClip>();
            // The loop breaks at the first missing track, so a gap ends the list: if tracks
            // numbered 1, 2 and 4 exist, only 1 and 2 load and GameplayTrackCount becomes 2.
            foreach (int i in Helper.Traverse(MaxGameplayTrackCount))
            {
                Maybe<AudioClip> audioClip = AssetBundleManager.LoadIfExist<AudioClip>(AssetBundleManager.AssetType.Music, $"music_track_{Helper.Digit2(i + 1)}");
                if (audioClip.IsJust)
                {
                    gameplayAudioClipList.Add(audioClip.Value);
                    // Only set on success, so it stays 0 when no gameplay track exists.
                    GameplayTrackCount = i + 1;
                    continue;
                }

                break;
            }
            MusicGroupDictionary[MusicType.Gameplay] = new MusicGroup {AudioClipList = gameplayAudioClipList};

            // The arguments are volume, loop and oneInstance. Looping sounds keep isPlaying true,
            // so OnUpdate never prunes them and they stay listed until StopAndDespawn. Sounds
            // flagged oneInstance restart instead of overlapping.
            InitSound(SoundType.PuzzlePreview, "QuestionShow", 1.0f, true, false);
            InitSound(SoundType.PuzzleDone, "QuestionAnswered", 1.0f, true, false);

            InitSound(SoundType.PuzzleWrong, "jingle_chime_19_negative", 1.0f, false, false);
            InitSound(SoundType.PuzzleRight, "jingle_chime_12_positive", 1.0f, false, false);

            InitSound(SoundType.ButtonStartRight, "ui_menu_button_click_24", 1.0f, false, false);
            InitSound(SoundType.ButtonStartWrong, "ui_menu_button_error_02", 1.0f, false, false);

            InitSound(SoundType.ButtonEditorWrong, "ui_menu_button_error_05", 1.0f, false, false);

            InitSound(SoundType.CoinOne, "points_ticker_bonus_score_reward_single_04", 1.0f, false, false);
            InitSound(SoundType.CoinStack, "coin_bag_ring_gemstone_item_15", 1.0f, false, false);

            InitSound(SoundType.PowerupPlaceWrong, "ui_menu_button_error_04", 1.0f, false, false);

            InitSound(SoundType.ButtonLeft, "points_ticker_bonus_score_reward_single_03", 1.0f, false, false);
            InitSound(SoundType.ButtonRight, "points_ticker_bonus_score_reward_single_04", 1.0f, false, false);
            InitSound(SoundType.ButtonClose, "points_ticker_bonus_score_reward_single_02", 1.0f, false, false);
            InitSound(SoundType.ButtonDone, "jingle_chime_12_positive", 1.0f, false, false);

            InitSound(SoundType.MosaicReadyClick, "points_ticker_bonus_score_reward_jingle_01", 1.0f, false, false);

            InitSound(SoundType.VideoAccept, "Magic_loop_1", 1.0f, true, false);

            InitSound(SoundType.ButtonError, "ui_menu_button_scroll_page_03", 1.0f, false, false);
            InitSound(SoundType.ButtonPopupInPage, "ui_menu_button_scroll_20", 1.0f, false, false);
            InitSound(SoundType.ButtonPopupPage, "ui_menu_button_scroll_03", 1.0f, false, true);
            InitSound(SoundType.PopupDialog, "Menu1C", 1.0f, false, false);
            InitSound(SoundType.PopupDialogAccept, "jingle_chime_04_positive", 1.0f, false, false);
            InitSound(SoundType.PopupDialogError, "Menu3D", 1.0f, false, false);

            InitSound(SoundType.Shop, "Menu4A", 1.0f, false, false);
            InitSound(SoundType.ShopGrab, "coin_bag_ring_gemstone_item_14", 1.0f, false, false);
            InitSound(SoundType.ShopUsePowerup, "Menu1A", 1.0f, false, false);

            // puzzle

            InitSound(SoundType.GridMaskFinished, "Fire_2", 1.0f, false, false);
            InitSound(SoundType.GridMaskFinishing, "Ice_2", 1.0f, false, true);
            InitSound(SoundType.PowerupGrab, "weapon_railgun_001", 1.0f, false, false);

            InitSound(SoundType.RedPopupButton, "ui_menu_button_click_24", 1.0f, false, false);
            InitSound(SoundType.YellowPopupButtonClick, "ui_menu_button_scroll_17", 1.0f, false, false);
            InitSound(SoundType.Hint, "item1C", 1.0f, false, false);

            InitSound(SoundType.LevelComplete, "Item1D", 1.0f, false, false);

            InitSound(SoundType.StoreMusic, "Menu4A", 1.0f, false, false);
            InitSound(SoundType.RedPopupClickSecond, "ui_menu_button_scroll_whoosh_01", 1.0f, false, false);

            InitSound(SoundType.SkipVideoRepeat, "ui_menu_button_scroll_17", 1.0f, false, true);
            InitSound(SoundType.SkipVideo, "ui_menu_button_scroll_17", 1.0f, false, false);

            InitSound(SoundType.DialogPopupOk, "ui_menu_button_click_24", 1.0f, false, false);

            // This must run after the clips are registered and before any Play call, since Play
            // parents new sources to SoundManagerGameObject.
            CreateGameObject();
        }

        /// <summary>
        /// A repeated sound type overwrites the earlier entry, and every path is resolved under the
        /// "Sound/" prefix.
        /// </summary>
        private void InitSound(SoundType soundType, string path, float volume, bool loop, bool oneInstance)
        {
            SoundDictionary[soundType] = new SoundInfo(soundType, volume, loop, oneInstance, RenderHelper.LoadAucioClip("Sound/" + path));
        }

        /// <summary>
        /// DontDestroyOnLoad keeps the new object alive across the single-mode scene loads done by
        /// the state machine. A new MusicController is still built even when an existing object is
        /// found.
        /// </summary>
        private void CreateGameObject()
        {
            SoundManagerGameObject = GameObject.Find(SoundManagerName);
            if (SoundManagerGameObject == null)
            {
                SoundManagerGameObject = RenderHelper.CreateGameObject($"Sound/{SoundManagerPref}");
                SoundManagerGameObject.name = SoundManagerName;
                GameObject.DontDestroyOnLoad(SoundManagerGameObject);
            }

            MusicController = new MusicController(SoundManagerGameObject);
            MusicController.SetListener(this);
        }

        private int GameplayTrackCount = 0;

        private MusicType CurrentMusic;

        /// <summary>
        /// Requests for the group already playing are ignored, so re-entering a state with the same
        /// music does not restart the track.
        /// </summary>
        public void PlayMusic(MusicType type)
        {
            if (CurrentMusic != type)
            {
                CurrentMusic = type;
                PlayNextMusicInGroup();
            }
        }

        /// <summary>
        /// Called both on a group change and from OnMusicStop when a track ends.
        /// </summary>
        private void PlayNextMusicInGroup()
        {
            AudioClip nextAudioClip = GetMusicGroupNextAudioClip(CurrentMusic);
            MusicController.PlayMusic(nextAudioClip, MusicVolume);
        }

        /// <summary>
        /// For gameplay, the persisted index is advanced before the clip is chosen and wraps at
        /// GameplayTrackCount. With 3 tracks and a stored index of 2, the index becomes 3, wraps to
        /// 0, and the first track plays. With no tracks loaded, the index resets to 0 and indexing
        /// the empty list throws.
        /// </summary>
        private AudioClip GetMusicGroupNextAudioClip(MusicType musicType)
        {
            switch (musicType)
            {
                case MusicType.Menu:
                    return MusicGroupDictionary[musicType].AudioClipList.First();
                case MusicType.Gameplay:
                    SettingsManager.GameplayTrack.Value += 1;
                    if (SettingsManager.GameplayTrack.Value >= GameplayTrackCount)
                    {
                        SettingsManager.GameplayTrack.Value = 0;
                    }
                    return MusicGroupDictionary[musicType].AudioClipList[SettingsManager.GameplayTrack.Value];
                case MusicType.None:
                    return null;
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Sounds are always parented to the manager's own object, which survives scene loads.
        /// </summary>
        public AudioSourceInfo Play(SoundType type)
        {
            return Play(type, SoundManagerGameObject.transform);
        }

        /// <summary>
        /// Returns null both for an unregistered type and when a one-instance sound is restarted,
        /// so callers must handle null. Only the first clip is used, and priority is fixed at 1.
        /// </summary>
        private AudioSourceInfo Play(SoundType type, Transform transform)
        {
            if (!SoundDictionary.ContainsKey(type))
            {
                return null;
            }
            SoundInfo soundInfo = SoundDictionary[type];
            AudioClip audioClip = soundInfo.AudioClipList.First();
            bool oneInstance = soundInfo.OneInstance;
            int priority = 1;

            // The check relies on IsPlaying seeing a listed entry, which covers a sound that ended
            // this frame but has not been pruned yet.
            if (oneInstance && IsPlaying(type))
            {
                Restart(type);
                return null;
            }

            GameObject go = RenderHelper.CreateGameObject($"Sound/{SoundSource2DPref}");
            go.name = "SoundSource_" + audioClip.name;

            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;

            // The 2D prefab is expected to carry an AudioSource component.
            AudioSource audioSource = go.GetComponent<AudioSource>();

            AudioSourceInfo audioSourceInfo = new AudioSourceInfo(priority, soundInfo, audioSource, audioClip, transform);
            // The current persisted volume is applied at spawn time, so later volume changes reach
            // this source through SetSoundVolume.
            audioSourceInfo.RefreshVolume(SoundVolume);
            SoundSourceInfoList.Add(audioSourceInfo);

            return audioSourceInfo;
        }

        public void StopAndDespawn(SoundType type)
        {
            // ToList copies the matches first, because StopAndDespawn removes entries from
            // SoundSourceInfoList, and removing them while enumerating the lazy Where query would
            // throw.
            List<AudioSourceInfo> audioSourceInfoList = SoundSourceInfoList.Where(sourceInfo => sourceInfo.SoundInfo.SoundType == type).ToList();
            foreach (AudioSourceInfo sourceInfo in audioSourceInfoList)
            {
                StopAndDespawn(sourceInfo);
            }
        }

        /// <summary>
        /// A null argument is ignored, which matches the null that Play can return.
        /// </summary>
        public void StopAndDespawn(AudioSourceInfo sourceInfo)
        {
            if (sourceInfo != null)
            {
                SoundSourceInfoList.Remove(sourceInfo);
                RenderHelper.DestroyGameObject(sourceInfo.AudioSource.gameObject);
            }
        }

        /// <summary>
        /// Must be called every frame. An entry whose AudioSource compares equal to null, which for
        /// Unity objects includes destroyed ones, is only dropped; a stopped source is destroyed as
        /// well.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            MusicController.OnUpdate(elapse);

            SoundSourceInfoList.RemoveAll(delegate(AudioSourceInfo audioSourceInfo)
            {
                if (audioSourceInfo.AudioSource == null)
                {
                    return true;
                }
                if (!audioSourceInfo.AudioSource.isPlaying)
                {
                    audioSourceInfo.Destroy();
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Precondition: IsPlaying returned true. Only the first matching entry is stopped and
        /// replayed from the start.
        /// </summary>
        private void Restart(SoundType soundType)
        {
            AudioSourceInfo audioSourceInfo = SoundSourceInfoList.First(s => s.SoundInfo.SoundType == soundType);
            audioSourceInfo.AudioSource.Stop();
            audioSourceInfo.AudioSource.Play();
        }

        /// <summary>
        /// Being listed counts as playing, whatever the source's isPlaying says.
        /// </summary>
        private bool IsPlaying(SoundType soundType)
        {
            return SoundSourceInfoList.Any(s => s.SoundInfo.SoundType == soundType);
        }

        /// <summary>
        /// Does not persist the value; the SoundVolume setter does that and then calls this method.
        /// </summary>
        public void SetSoundVolume(float volume)
        {
            foreach (AudioSourceInfo sourceInfo in SoundSourceInfoList)
            {
                sourceInfo.RefreshVolume(volume);
            }
        }

        public void SetMusicVolume(float volume)
        {
            MusicController.SetMusicVolume(volume);
        }

        /// <summary>
        /// Triggered by the MusicController; in the gameplay group this moves on to the next track
        /// index.
        /// </summary>
        public void OnMusicStop()
        {
            PlayNextMusicInGroup();
        }

        private class MusicGroup
        {
            public List<AudioClip> AudioClipList;
        }
    }
}
