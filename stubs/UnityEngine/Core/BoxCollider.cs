// Stand-in for Unity's UnityEngine.BoxCollider: a box of the object's world scale (unit size, centred).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; }
        public Vector3 size { get; } = new Vector3(1, 1, 1);
    }
}
