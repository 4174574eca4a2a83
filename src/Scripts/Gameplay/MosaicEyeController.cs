/*
 * Holds the animated display state for the mosaic eye view: the eye's visibility fade, the total
 * and border alphas, a line colour, the selected crystal and dot indices, and the current level
 * state. OnUpdate advances each moveable value and writes the derived colours into Version
 * containers that consumers can check for changes. SetColor and SetMonochrome start RGB
 * transitions with a time argument of 2.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class MosaicEyeController
    {
        public bool Monochrome;
        public float BorderAlpha;

        private readonly MoveableBool EyeVisible = new MoveableBool(true);
        private VersionFloat01 EyeVisibleVersion = new VersionFloat01();

        public readonly MoveableFloat Red = new MoveableFloat(0);
        public readonly MoveableFloat Green = new MoveableFloat(0);
        public readonly MoveableFloat Blue = new MoveableFloat(0);

        public readonly MoveableBool TotalVisible = new MoveableBool(false);
        public readonly MoveableBool BorderVisible = new MoveableBool(false);

        public VersionColor TotalVersionColor = new VersionColor();
        public VersionColor BorderVersionColor = new VersionColor();
        public VersionColor LineColorVersion = new VersionColor();

        public Index1<CrystalSet> CrystalIndex { get; private set; }
        public Index1<DotSet> DotIndex { get; private set; }
        public LevelProgress.StateType LevelProgressState { get; private set; }
        public bool ButtonsAvailable { get; private set; }

        public MosaicEyeController()
        {
            CrystalIndex = SetInfoHelper.CrystalSet.MinIndex;
            DotIndex = SetInfoHelper.DotSet.MinIndex;
            LevelProgressState = GameLogic.LevelProgress.StateType.Start;

            // The eye fades in and out with speed 3.
            EyeVisible.SetSpeed(3f);
        }

        public float Visible => EyeVisibleVersion.CurrnetValue;

        public void OnUpdate(float elapse)
        {
            EyeVisible.OnUpdate(elapse);
            EyeVisibleVersion.Set(EyeVisible.ValueFloat);

            Red.OnUpdate(elapse);
            Green.OnUpdate(elapse);
            Blue.OnUpdate(elapse);

            TotalVisible.OnUpdate(elapse);
            // Each alpha is scaled by the eye's visibility. For example, with TotalVisible at 1
            // and the eye at 0.5, the alpha is 0.5.
            float alpha = TotalVisible.ValueFloat * EyeVisibleVersion.CurrnetValue;
            TotalVersionColor.Set(RenderHelper.WhiteColor(alpha));

            BorderVisible.OnUpdate(elapse);
            BorderAlpha = BorderVisible.ValueFloat * EyeVisibleVersion.CurrnetValue;
            BorderVersionColor.Set(RenderHelper.WhiteColor(BorderAlpha));

            // The line colour reuses BorderAlpha, so the line fades together with the border.
            LineColorVersion.Set(new Color(Red.Current, Green.Current, Blue.Current, BorderAlpha));
        }

        public void SetCrystalIndex(Index1<CrystalSet> crystalIndex)
        {
            CrystalIndex = crystalIndex;
        }

        public void SetDotIndex(Index1<DotSet> dotIndex)
        {
            DotIndex = dotIndex;
        }

        public void SetVisible(bool visible)
        {
            EyeVisible.Set(visible);
        }

        /// <summary>
        /// Buttons are available only in the Gameplay state.
        /// </summary>
        public void SetState(LevelProgress.StateType levelProgressState)
        {
            LevelProgressState = levelProgressState;
            ButtonsAvailable = LevelProgressState == GameLogic.LevelProgress.StateType.Gameplay;
        }

        public void SetColor(Color color)
        {
            Monochrome = false;
            Red.MoveToWithConstTime(color.r, 2, Helper.Trivial);
            Green.MoveToWithConstTime(color.g, 2, Helper.Trivial);
            Blue.MoveToWithConstTime(color.b, 2, Helper.Trivial);
        }

        public void SetMonochrome()
        {
            Monochrome = true;
            // Monochrome moves all three channels to the same grey, 0.6.
            Color color = new Color(0.6f, 0.6f, 0.6f);
            Red.MoveToWithConstTime(color.r, 2, Helper.Trivial);
            Green.MoveToWithConstTime(color.g, 2, Helper.Trivial);
            Blue.MoveToWithConstTime(color.b, 2, Helper.Trivial);
        }
    }
}
