/*
 * Minimal effect object: it instantiates a prefab by path through RenderHelper and destroys its
 * GameObject on Destroy. Transform is a shortcut for subclasses and callers.
 */
using AssetsInfoPackage;
using UnityEngine;

namespace GameLogic
{
    public class SimpleFxObject : IFxObject
    {
        public readonly GameObject GameObject;

        public SimpleFxObject(string prefab)
        {
            GameObject = RenderHelper.CreateGameObject(prefab);
        }

        public Transform Transform => GameObject.transform;

        public void Destroy()
        {
            RenderHelper.DestroyGameObject(GameObject);
        }
    }
}
