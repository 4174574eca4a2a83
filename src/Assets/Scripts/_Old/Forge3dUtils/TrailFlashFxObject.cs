/*
 * Scales the TrailFlash effect by Impulse of its normalised age, mapped through Interpolate(0,
 * MaxScale), while the age is under Duration, then holds the scale at zero. Callers must feed
 * OnUpdate each frame's elapsed time.
 */
using AssetsInfoPackage;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class TrailFlashFxObject : SimpleFxObject
    {
        private const float Duration = 1;
        private const float MaxScale = 5;
        private float Time;

        public TrailFlashFxObject() : base("Forge3d/TrailFlash")
        {
        }

        public void OnUpdate(float elapse)
        {
            Time += elapse;
            var alpha = Time > Duration ? 0 : Helper.Impulse(Time / Duration).Interpolate(0, MaxScale);
            GameObject.transform.localScale = RenderHelper.FloatToScale(alpha);
        }
    }
}
