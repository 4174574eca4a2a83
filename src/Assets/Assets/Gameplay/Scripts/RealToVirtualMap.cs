/*
 * Converts positions between real and virtual screen space by uniform scaling. Map multiplies by
 * the factor, and BackMap multiplies by its reciprocal.
 */
namespace GameLogic
{
    public class RealToVirtualMap : IBilinearMap2<RealScreenSpace, VirtualScreenSpace>
    {
        public readonly float RealToVirtualFactor;
        public readonly float VirtualtoRealFactor;

        public RealToVirtualMap(float realToVirtualFactor)
        {
            RealToVirtualFactor = realToVirtualFactor;
            // The reciprocal is computed once. A factor of 2 gives 0.5, so BackMap undoes Map.
            VirtualtoRealFactor = 1f / realToVirtualFactor;
        }

        public XVector2<VirtualScreenSpace> Map(XVector2<RealScreenSpace> value)
        {
            return new XVector2<VirtualScreenSpace>(value.Vector2 * RealToVirtualFactor);
        }

        public XVector2<RealScreenSpace> BackMap(XVector2<VirtualScreenSpace> value)
        {
            return new XVector2<RealScreenSpace>(value.Vector2 * VirtualtoRealFactor);
        }
    }
}
