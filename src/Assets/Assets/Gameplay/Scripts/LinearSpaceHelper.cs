/*
 * Holds the global real and virtual screen spaces and the map between them. The static constructor
 * builds them from Screen.width and Screen.height, and Init can rebuild them for another size.
 * Virtual dimensions are the real ones multiplied by GuiHelper's scale factor, and mouse positions
 * are converted with that same factor.
 */
using UnityEngine;

namespace GameLogic
{
    public static class LinearSpaceHelper
    {
        static LinearSpaceHelper()
        {
            Init(Screen.width, Screen.height);
        }

        /// <summary>
        /// Replaces all three statics together, so the spaces and the map always come from one size
        /// and one factor.
        /// </summary>
        public static void Init(int width, int height)
        {
            RealScreenSpace = new RealScreenSpace(width, height);
            float realToVirtualScaleFactor = GuiHelper.GetRealToVirtualScaleFactor(width, height);
            RealToVirtualMap = new RealToVirtualMap(realToVirtualScaleFactor);
            // Example: a factor of 0.5 on a 1920 by 1080 screen gives a 960 by 540 virtual space.
            VirtualScreenSpace = new VirtualScreenSpace(width * realToVirtualScaleFactor, height * realToVirtualScaleFactor);
        }

        public static RealScreenSpace RealScreenSpace;
        public static VirtualScreenSpace VirtualScreenSpace;
        public static RealToVirtualMap RealToVirtualMap;

        /// <summary>
        /// Takes the sprite's rect width and height as a virtual-space size.
        /// </summary>
        public static XVectorDelta2<VirtualScreenSpace> GetSize(this Sprite sprite)
        {
            var size = sprite.rect;
            return new XVectorDelta2<VirtualScreenSpace>(size.width, sprite.rect.height);
        }

        public static XVector2<RealScreenSpace> GetMouseRealPosition()
        {
            return new XVector2<RealScreenSpace>(Input.mousePosition);
        }

        public static XVector2<VirtualScreenSpace> GetMouseVirtualPosition()
        {
            // Reads Input.mousePosition and scales it into virtual space with the current map.
            return RealToVirtualMap.Map(GetMouseRealPosition());
        }
    }
}
