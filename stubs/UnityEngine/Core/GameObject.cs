// Stand-in for Unity's UnityEngine.GameObject: a scene-graph node holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool isAsset;
        bool active = true;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, where Unity gives a new object a plain
            // Transform.
            transform = new RectTransform();
            Attach(transform);
            if (!asset)
            {
                Host.objects.Add(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Unlike Unity, no OnEnable or OnDisable message is sent when this changes.
            active = value;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Host.objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy && (name.Contains('/') ? go.transform.Path() == name.TrimStart('/') : go.name == name))
                {
                    return go;
                }
            }
            return null;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Host.Send(mb, "OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }

        internal static bool IsEngineComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // Unlike Unity, which returns null, a missing engine component is added and returned,
            // and a Collider request adds a BoxCollider.
            if (IsEngineComponent(type))
            {
                return AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.components.OfType<T>().FirstOrDefault();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            // Unlike Unity, when the chain has no match this falls back to the root's
            // GetComponent, which may add an engine component.
            return transform.root.gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(list);
            }
        }

        internal void DestroyHierarchy()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyHierarchy();
            }
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Host.Send(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            transform.Detach();
            Host.objects.Remove(this);
            destroyed = true;
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name, false);
            copy.active = active;
            var t = transform;
            copy.transform.CopyFrom(t);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (var c in components)
            {
                if (c is Transform)
                {
                    continue;
                }
                copy.components.Add(c.CloneFor(copy));
            }
            foreach (var child in t.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }
}
