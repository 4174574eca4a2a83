// Stand-in for Unity's UnityEngine.Component: a part of a GameObject.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(this) is Events.UnityEventBase)
                    {
                        // Copies get fresh, empty UnityEvents here; Unity's Instantiate keeps an
                        // event's serialized listeners.
                        f.SetValue(copy, Activator.CreateInstance(f.FieldType));
                    }
                    else if (f.GetValue(this) is IList list && !f.FieldType.IsArray)
                    {
                        var newList = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var item in list)
                        {
                            newList.Add(item);
                        }
                        f.SetValue(copy, newList);
                    }
                    else if (f.GetValue(this) is Array array)
                    {
                        f.SetValue(copy, array.Clone());
                    }
                }
            }
            if (copy is MonoBehaviour mb)
            {
                mb.started = false;
            }
            return copy;
        }
    }
}
