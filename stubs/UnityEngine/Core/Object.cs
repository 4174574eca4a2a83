// Stand-in for Unity's UnityEngine.Object: names, Unity's null rule for destroyed objects, Destroy, Instantiate.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // Destroyed after the current frame phase, as in Unity.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !Host.doomed.Contains(obj))
            {
                Host.doomed.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyHierarchy();
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
            {
                return (T)(Object)go.Clone(null);
            }
            if (original is Component c)
            {
                var copy = c.gameObject.Clone(null);
                return (T)(Object)copy.components[c.gameObject.components.IndexOf(c)];
            }
            // A shallow copy here, so list fields stay shared with the original; Unity's
            // Instantiate gives the copy its own serialized lists.
            var clone = (T)original.MemberwiseClone();
            clone.name = original.name + "(Clone)";
            return clone;
        }
    }
}
