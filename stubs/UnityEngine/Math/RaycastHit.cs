// Stand-in for Unity's UnityEngine.RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }
}
