/*
 * Spawns the effect prefab for a bonus type and caches its Main and Trail children and the Main
 * sprite renderer for callers to animate. The prefab path is chosen through the static
 * GetPrefabName before the base constructor runs.
 */
using System;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class BonusFxObject : SimpleFxObject
    {
        public readonly GameObject MainGameObject;
        public readonly GameObject TrailGameObject;
        public readonly SpriteRenderer MainSpriteRenderer;

        public BonusFxObject(BonusType bonusType) : base(GetPrefabName(bonusType))
        {
            MainGameObject = RenderHelper.GetChild(GameObject, "Main");
            TrailGameObject = RenderHelper.GetChild(GameObject, "Trail");
            MainSpriteRenderer = MainGameObject.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Maps each BonusType to a prefab under Gameplay/, with MinusLine using the BonusLife
        /// prefab. Any other value throws InvalidOperationException, so a new bonus type needs a
        /// case here.
        /// </summary>
        public static string GetPrefabName(BonusType bonusType)
        {
            switch (bonusType)
            {
                case BonusType.Eye:
                    return "Gameplay/BonusEyePref";
                case BonusType.Area:
                    return "Gameplay/BonusAreaPref";
                case BonusType.Money:
                    return "Gameplay/BonusMoneyPref";
                case BonusType.MinusLine:
                    return "Gameplay/BonusLifePref";
                case BonusType.Fill:
                    return "Gameplay/BonusFillPref";
                case BonusType.Blast:
                    return "Gameplay/BonusBlastPref";
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
