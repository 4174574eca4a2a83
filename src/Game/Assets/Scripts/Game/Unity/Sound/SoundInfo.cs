/*
 * Describes one sound type. SelfVolume scales its playback volume in
 * AudioSourceInfo.RefreshVolume, Loop is copied to AudioSource.loop, and the params array lets
 * clips be passed one by one.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class SoundInfo
    {
        public readonly SoundType SoundType;
        public readonly float SelfVolume;
        public readonly bool Loop;
        public readonly bool OneInstance;
        public AudioClip[] AudioClipList;

        public SoundInfo(SoundType soundType, float selfVolume, bool loop, bool oneInstance, params AudioClip[] audioClipList)
        {
            SoundType = soundType;
            SelfVolume = selfVolume;
            Loop = loop;
            OneInstance = oneInstance;
            AudioClipList = audioClipList;
        }
    }
}
