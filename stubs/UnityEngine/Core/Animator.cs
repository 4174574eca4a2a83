// Stand-in for Unity's UnityEngine.Animator: takes the triggers and bools set on it, plays nothing.
namespace UnityEngine
{
    public class Animator : Component
    {
        public void SetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }
    }
}
