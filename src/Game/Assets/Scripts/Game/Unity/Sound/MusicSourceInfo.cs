/*
 * Fades one AudioSource in and out by driving its volume from a MoveableBool. It tells a listener
 * when a track ends by itself rather than through Stop.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class MusicSourceInfo
    {
        private readonly AudioSource AudioSource;

        /// <summary>
        /// While playing, Volume.ValueFloat times GlobalSoundVolume becomes AudioSource.volume on
        /// each update.
        /// </summary>
        private readonly MoveableBool Volume = new MoveableBool(false);

        private IListener Listener;
        private bool IsPlaying;
        /// <summary>
        /// True from Play until the natural end is reported or Stop is called; Stop clears it, so a
        /// fade-out never notifies the listener.
        /// </summary>
        private bool NeedTrigger;
        private float GlobalSoundVolume;

        public MusicSourceInfo(AudioSource audioSource)
        {
            AudioSource = audioSource;
            Volume.SetSpeed(0.3f);
        }

        public void SetListener(IListener listener)
        {
            Listener = listener;
        }

        public void OnUpdate(float elapse)
        {
            if (IsPlaying)
            {
                Volume.OnUpdate(elapse);
                AudioSource.volume = GlobalSoundVolume * Volume.ValueFloat;
                // Once the fade reaches zero the source is stopped, and updates do nothing until
                // the next Play.
                if (Volume.IsZero())
                {
                    AudioSource.Stop();
                    IsPlaying = false;
                }
                // if Application.isFocused == false, music does not stop
                if (AudioSource.isPlaying == false && Application.isFocused && NeedTrigger)
                {
                    NeedTrigger = false;
                    IsPlaying = false;
                    Volume.Set(false, true);
                    // The listener must be set by SetListener before a track can end here, since
                    // it is called without a null check.
                    Listener.OnMusicStop();
                }
            }
        }

        public void Play(AudioClip audioClip)
        {
            IsPlaying = true;
            NeedTrigger = true;
            // The two-argument Set followed by Set(true) makes each Play fade in from zero rather
            // than from the previous level, and the volume of 0 below matches that start.
            Volume.Set(false, true);
            Volume.Set(true);
            AudioSource.clip = audioClip;
            AudioSource.loop = false;
            AudioSource.volume = 0;
            AudioSource.Play();
        }

        public void Stop()
        {
            NeedTrigger = false;
            Volume.Set(false);
        }

        public void RefreshVolume(float soundVolume)
        {
            GlobalSoundVolume = soundVolume;
        }

        public interface IListener
        {
            void OnMusicStop();
        }
    }
}
