/*
 * Drives a money counter panel. The shown amount eases toward a target and is drawn as a localized
 * integer each frame. The chest icon pulses when AnimateChest starts its animator, and a rotating
 * specular overlay flashes on a repeating cycle. OnUpdate must run every frame for any of this to
 * move. ShowReward sets the start value, moves to the end value, restarts the flash and plays a
 * coin sound.
 */
using System;
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class MoneyPanelGui : GameObjectGui
    {
        private readonly ILocalizer Localizer;
        readonly TextGui MoneyCount;
        readonly GameObjectGui ChestIcon;
        readonly GameObjectGui ChestSpecular;

        /// <summary>
        /// Once Time passes this many seconds it resets to zero, so the flash and rotation cycle
        /// repeats.
        /// </summary>
        private const float SpecularPeriod = 13f;
        
        private float Time;

        private readonly SimpleAnimator ChestIconAnimator = new SimpleAnimator(1f);
        private readonly MoveableFloat MoneyValue = new MoveableFloat(0f);

        public MoneyPanelGui(ILocalizer localizer, GameObject gameObject)
            : base(gameObject)
        {
            Localizer = localizer;
            MoneyCount = new TextGui(GetChild("MoneyCount"));
            ChestIcon = new GameObjectGui(GetChild("ChestIcon"));
            ChestSpecular = new GameObjectGui(ChestIcon.GetChild("ChestSpecular"));
        }

        public void Set(int money)
        {
            MoneyValue.Set(money);
        }

        public void MoveTo(int money)
        {
            // Reaches the target in 0.5 seconds whatever the distance, on the Slow curve, without
            // wrapping.
            MoneyValue.MoveToWithConstTime(money, 0.5f, Helper.Slow, wrapping: false);
        }

        public void OnUpdate(float elapse)
        {
            Time += elapse;
            MoneyValue.OnUpdate(elapse);

            ChestIconAnimator.OnUpdate(elapse);
            // Maps the animator's progress through Impulse onto a scale between 1 and 1.2.
            var scale = Helper.Interpolate(Helper.Impulse(ChestIconAnimator.Progress), 1f, 1.2f);
            ChestIcon.SetScale(scale, scale);

            // The eased value is cast to int, so intermediate amounts show as whole numbers.
            MoneyCount.SetText(Localizer.GetLocalizedNumber((int)MoneyValue.Current));
            ChestSpecular.SetRotation(Time * 90f);
            // The flash follows Impulse at half the elapsed time and is passed through LimitDown
            // with 0 before it is used as alpha.
            var specular = Helper.Impulse(Time / 2f);
            Helper.LimitDown(ref specular, 0f);
            ChestSpecular.SetCanvasGroupAlpha(specular);

            if (Time > SpecularPeriod)
            {
                Time = 0f;
            }
        }

        public void ShowReward(int moneyStart, int moneyEnd)
        {
            Set(moneyStart);
            MoveTo(moneyEnd);
            ShowSpecular();

            // The coin sound is skipped when the reward adds nothing.
            if (moneyEnd != moneyStart)
            {
                SoundManager.Instance.Play(SoundType.Level_Add_Coins);
            }
        }

        public void AnimateChest()
        {
            ChestIconAnimator.Start();
          
        }

        public void ShowSpecular()
        {
            // Rewinds the shared Time to −1, so the flash and rotation restart one second before
            // the cycle's zero point.
            Time = -1f;
        }

        public Vector3 GetChestGuiWorldPosition()
        {
            return ChestIcon.GetWorldPosition();
        }

    }
}
