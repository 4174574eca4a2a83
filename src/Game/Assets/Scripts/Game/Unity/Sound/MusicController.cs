/*
 * Plays music through two AudioSources found as children of the sound manager object, switching to
 * the other source on every PlayMusic call. This lets the previous track fade out while the next
 * one starts. Both sources receive OnUpdate, the listener and volume changes, because the outgoing
 * source must keep fading after it stops being current.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class MusicController
    {
        private const string MusicSource1Name = "MusicSource1";
        private const string MusicSource2Name = "MusicSource2";

        private readonly MusicSourceInfo MusicSourceInfo1;
        private readonly MusicSourceInfo MusicSourceInfo2;

        private MusicSourceInfo CurrentMusicSourceInfo;

        public MusicController(GameObject soundManagerGameObject)
        {
            MusicSourceInfo1 = new MusicSourceInfo(RenderHelper.GetChild(soundManagerGameObject, MusicSource1Name).GetComponent<AudioSource>());
            MusicSourceInfo2 = new MusicSourceInfo(RenderHelper.GetChild(soundManagerGameObject, MusicSource2Name).GetComponent<AudioSource>());
            // The first PlayMusic call stops this source and starts on the second one.
            CurrentMusicSourceInfo = MusicSourceInfo1;
        }

        public void SetListener(MusicSourceInfo.IListener listener)
        {
            MusicSourceInfo1.SetListener(listener);
            MusicSourceInfo2.SetListener(listener);
        }

        public void OnUpdate(float elapse)
        {
            MusicSourceInfo1.OnUpdate(elapse);
            MusicSourceInfo2.OnUpdate(elapse);
        }

        public void PlayMusic(AudioClip audioClip, float musicVolume)
        {
            // Stop only begins the outgoing source's fade; the alternation below picks the other
            // source for the new clip.
            CurrentMusicSourceInfo.Stop();
            if (CurrentMusicSourceInfo == MusicSourceInfo1)
                CurrentMusicSourceInfo = MusicSourceInfo2;
            else if (CurrentMusicSourceInfo == MusicSourceInfo2)
                CurrentMusicSourceInfo = MusicSourceInfo1;
            else
                throw new ImpossibleHappenException();

            // A null clip only fades the current track out, leaving the newly current source
            // silent.
            if (audioClip != null)
            {
                CurrentMusicSourceInfo.Play(audioClip);
                // The volume is pushed right after Play, because Play itself never sets
                // GlobalSoundVolume.
                CurrentMusicSourceInfo.RefreshVolume(musicVolume);
            }
        }

        public void SetMusicVolume(float volume)
        {
            MusicSourceInfo1.RefreshVolume(volume);
            MusicSourceInfo2.RefreshVolume(volume);
        }
    }
}
