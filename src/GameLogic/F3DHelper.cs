/*
 * Creates effect objects from prefabs under PathHelper.Frge3dPrefab. Star scatters and fireworks
 * use numbered prefab names, explosions use the enum member's name, and trail flashes are built
 * directly. Each effect is attached to a parent and positioned.
 */
using UnityEngine;

namespace GameLogic
{
    public static class F3DHelper
    {
        // The fireworks callers count up their type; it cycles through the fireworks prefabs.
        private const int FireworksCount = 3;

        public static IFxObject CreateStarScatter(int type, GameObject parent, Vector3 position)
        {
            return Create(PathHelper.Frge3dPrefab + "StarScatter" + type, parent, position);
        }

        public static IFxObject CreateFireworks(int type, GameObject parent, Vector3 position)
        {
            // % binds tighter than +, so type 4 loads Fireworks1 and type 3 loads Fireworks0.
            return Create(PathHelper.Frge3dPrefab + "Fireworks" + type % FireworksCount, parent, position);
        }

        public static IFxObject CreateExplosion(ExplosionType type, Vector3 position, GameObject parent)
        {
            // The prefab name is the ExplosionType member name, taken through ToString.
            return Create(PathHelper.Frge3dPrefab + type, parent, position);
        }

        public static TrailFlashFxObject CreateTrailFlash(Transform parent, Vector3 localPosition)
        {
            var result = new TrailFlashFxObject();
            // The parent is set before localPosition, so the position is taken relative to the
            // parent.
            result.Transform.SetParent(parent, false);
            result.Transform.localPosition = localPosition;
            return result;
        }

        // Without a parent the position is a world position.
        private static SimpleFxObject Create(string prefab, GameObject parent, Vector3 position)
        {
            var result = new SimpleFxObject(prefab);
            if (parent != null)
            {
                // worldPositionStays is false, so the localPosition set next is relative to the
                // parent.
                result.Transform.SetParent(parent.transform, false);
            }
            result.Transform.localPosition = position;
            return result;
        }
    }
}
