/*
 * A Unity component whose public fields hold audio clips assigned in the inspector. The list
 * fields group variants of one effect, and GetRandom picks one of them at random.
 */
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class SoundLoaderMono : MonoBehaviour
    {
        public AudioClip MusicTrack1;
        public List<AudioClip> SfxShipImpact;
        public AudioClip SfxMenuNeutralLatch;
        public AudioClip SfxMenuHover;
        public AudioClip SfxMenuPositive;
        public AudioClip SfxMenuNegative;
        public AudioClip SfxShipFlyby;
        public AudioClip ShipHullBurning;
        public List<AudioClip> Sfx1secExplosion;
        public List<AudioClip> Sfx3secExplosion;
        public List<AudioClip> Sfx7secExplosion;
        public AudioClip SfxIngameGuiMarkerOn;
        public AudioClip SfxIngameGuiMarkerOff;
        public AudioClip SfxIngameGuiBeeper;
        public AudioClip SfxIngameGuiAbilityRecover;
        public AudioClip SfxIngameGuiAbilityNoWay;
        public AudioClip SfxIngameGuiMenuOpen;
        public AudioClip SfxAbilityMatterTransformerActivation;
        public AudioClip SfxAbilityMatterTransformerDeactivation;
        public AudioClip SfxAbilityMatterTransformerImpact;
        public AudioClip SfxAbilityMatterTransformerLoop;
        public AudioClip SfxAbilityDamageReflectionActivation;
        public AudioClip SfxAbilityDamageReflectionDeactivation;
        public AudioClip SfxAbilityDamageReflectionImpact;
        public AudioClip SfxAbilityDamageReflectionLoop;
        public AudioClip SfxAbilityEmiImpact;
        public AudioClip SfxAbilityEmiLoop;
        public AudioClip SfxAbilityEmiShipRecover;
        public AudioClip SfxAbilityBlink;
        public AudioClip SfxEngine1;
        public AudioClip SfxEngine2;
        public AudioClip SfxEngine3;

        /// <summary>
        /// One generator per component instance, created together with the component.
        /// </summary>
        private System.Random Random = new System.Random();

        public AudioClip GetAudioClip(SoundType type)
        {
            throw new Utils.NotActualException();
        }

        /// <summary>
        /// Random.Next(count) yields 0 through count-1, so every clip is equally likely; a
        /// three-clip list gives index 0, 1 or 2. An empty list yields index 0, and the list
        /// indexer then throws ArgumentOutOfRangeException.
        /// </summary>
        public AudioClip GetRandom(List<AudioClip> list)
        {
            int index = Random.Next(list.Count);
            return list[index];
        }
    }
}
