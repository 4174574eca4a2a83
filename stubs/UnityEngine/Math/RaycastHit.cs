// Stand-in for Unity's UnityEngine.RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }

        public Collider collider { get; set; }
    }
}
