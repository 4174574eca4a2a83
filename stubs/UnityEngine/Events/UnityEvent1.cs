// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: runtime listeners called in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        /// <summary>
        /// Calls only listeners added at run time, whereas Unity also calls persistent ones.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
