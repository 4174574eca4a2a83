/*
 * Converts between screen pixels and a virtual 2560 by 1706 layout. The real-to-virtual factor
 * fits by height when the screen is narrower than the default aspect and by width otherwise. The
 * virtual-to-real factor is its reciprocal under the same choice.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public static class GuiHelper
    {
        public const int DefaultWidth = 2560;
        public const int DefaultHeight = 1706;
        /// <summary>
        /// Equals 2560 divided by 1706.
        /// </summary>
        public const float DefaultAspect = 1.5005862f;

        public static Vector2 Vector3ToRealPosition(this Vector3 position, Camera camera)
        {
            // WorldToScreenPoint returns a Vector3, and the implicit conversion to Vector2 drops
            // the depth component.
            return camera.WorldToScreenPoint(position);
        }

        public static Vector2 RealPositionToVirtualPosition(this Vector2 position)
        {
            return position * GetRealToVirtualScaleFactor();
        }

        public static Vector2 VirtualPositionToRealPosition(this Vector2 position)
        {
            return position * GetVirtualToRealScaleFactor();
        }

        public static Vector2 GetMouseRealPosition()
        {
            return Input.mousePosition;
        }

        public static Vector2 GetMouseVirtualPosition()
        {
            throw new System.Exception();
        }

        public static float GetRealToVirtualScaleFactor(int width, int height)
        {
            var aspect = (float) width / (float) height;
            // For example, 1920 by 1080 has aspect 1.78, above the default, so the factor is 2560
            // / 1920 = 1.333. 1024 by 768 has aspect 1.33, below it, so the factor is 1706 / 768 ≈
            // 2.221.
            if (aspect < DefaultAspect)
                return DefaultHeight / (float) height;

            return DefaultWidth / (float) width;
        }

        public static float GetRealToVirtualScaleFactor()
        {
            return GetRealToVirtualScaleFactor(Screen.width, Screen.height);
        }

        public static float GetVirtualToRealScaleFactor()
        {
            // For 1920 by 1080 this gives 1920 / 2560 = 0.75, the reciprocal of the
            // real-to-virtual factor.
            var aspect = Screen.width / (float) Screen.height;
            if (aspect < DefaultAspect)
                return Screen.height / (float) DefaultHeight;

            return Screen.width / (float) DefaultWidth;
        }
    }
}
