// Stand-in for Unity's UnityEngine.Transform: parent, ordered children, local and world placement.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Public in Unity, internal in this stub.
        /// </summary>
        internal Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is not reordered here, while Unity moves it among the scene's
            // roots.
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(System.Math.Min(index, parentTransform.children.Count), this);
            }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.gameObject.isAsset != gameObject.isAsset)
                {
                    // Moving under a parent of the other kind carries the whole subtree into or
                    // out of Host.objects.
                    SetAsset(gameObject, newParent.gameObject.isAsset);
                }
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = newParent == null ? new Vector3(1, 1, 1) : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            if (asset)
            {
                Host.objects.Remove(go);
            }
            else if (!Host.objects.Contains(go))
            {
                Host.objects.Add(go);
            }
            foreach (var child in go.transform.children)
            {
                SetAsset(child.gameObject, asset);
            }
        }

        static float Div(float a, float b)
        {
            return b == 0 ? a : a / b;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                var p = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
                // Scales multiply per axis with no regard to rotation, while Unity's lossyScale
                // accounts for rotated parents.
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            var m = localToWorldMatrix;
            return m.MultiplyPoint(vector) - m.MultiplyPoint(Vector3.zero);
        }

        internal string Path()
        {
            return parentTransform == null ? name : parentTransform.Path() + "/" + name;
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            if (this is RectTransform rt && other is RectTransform ro)
            {
                rt.sizeDelta = ro.sizeDelta;
                rt.anchorMin = ro.anchorMin;
                rt.anchorMax = ro.anchorMax;
            }
        }
    }
}
