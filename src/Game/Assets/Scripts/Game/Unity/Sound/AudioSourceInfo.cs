/*
 * Ties a playing AudioSource to its SoundInfo and clip. Construction starts playback at once,
 * RefreshVolume recomputes the volume, and Destroy removes the source's GameObject.
 */
using UnityEngine;

namespace GameLogic
{
    public class AudioSourceInfo
    {
        public float CurrentVolume;
        public SoundInfo SoundInfo;
        public AudioSource AudioSource;
        public AudioClip AudioClip;
        public Transform Transform;

        public AudioSourceInfo(float currentVolume, SoundInfo soundInfo, AudioSource audioSource, AudioClip audioClip,
            Transform transform)
        {
            CurrentVolume = currentVolume;
            SoundInfo = soundInfo;
            AudioSource = audioSource;
            AudioClip = audioClip;
            Transform = transform;

            AudioSource.loop = soundInfo.Loop;
            AudioSource.clip = audioClip;
            AudioSource.Play();
        }

        public void Destroy()
        {
            RenderHelper.DestroyGameObject(AudioSource.gameObject);
        }

        public void RefreshVolume(float soundVolume)
        {
            // Product of three factors; for example, 0.5 global volume, 0.8 SelfVolume and 1
            // CurrentVolume give 0.4.
            AudioSource.volume = soundVolume * SoundInfo.SelfVolume * CurrentVolume;
        }
    }
}
