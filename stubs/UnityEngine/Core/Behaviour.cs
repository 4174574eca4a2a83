// Stand-in for Unity's UnityEngine.Behaviour: the base of MonoBehaviour.
namespace UnityEngine
{
    public class Behaviour : Component
    {
    }
}
