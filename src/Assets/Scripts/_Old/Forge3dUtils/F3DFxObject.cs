/*
 * Spawns a prefab that must carry an IF3DMono component and brackets its lifetime with that
 * component's OnSpawned and OnDespawned calls. A missing component throws in the constructor or in
 * Destroy. Destroy fetches the component again rather than caching it, then despawns before
 * destroying the object.
 */
using System;
using AssetsInfoPackage;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class F3DFxObject : IFxObject
    {
        public readonly GameObject GameObject;

        public F3DFxObject(string prefab)
        {
            GameObject = RenderHelper.CreateGameObject(prefab);
            var f3DMono = GameObject.GetComponent<IF3DMono>();
            if (f3DMono == null) throw new Exception($"Prefab {prefab.Envelope()} has no component IF3DMono");
            f3DMono.OnSpawned();
        }

        public void Destroy()
        {
            var f3DMono = GameObject.GetComponent<IF3DMono>();
            if (f3DMono == null)
                throw new Exception($"Gameobject {GameObject.name.Envelope()} has no component IF3DMono");
            f3DMono.OnDespawned();
            RenderHelper.DestroyGameObject(GameObject);
        }
    }
}
