// Stand-in for the engine's Transform and RectTransform: a parent/child tree with local position,
// rotation and scale. World position is the parent's world position plus the local one (parent
// rotation and scale are not applied to positions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Quaternion local = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation
        {
            get { return local; }
            set { local = value.Normalized(); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? local : parentTransform.rotation * local; }
            set
            {
                var q = value.Normalized();
                local = parentTransform is null ? q : Quaternion.Inverse(parentTransform.rotation) * q;
            }
        }

        public Vector3 eulerAngles
        {
            // Read-only here; Unity's eulerAngles can also be set.
            get { return rotation.eulerAngles; }
        }

        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var worldPos = position;
            var worldRot = rotation;
            SetParentQuiet(p);
            // localScale is left as it was, unlike Unity, which also adjusts it so the world scale
            // stays when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            Engine.Refresh(gameObject);
        }

        internal void SetParentQuiet(Transform p)
        {
            if (parentTransform is object) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p is object) p.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform is null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void Rotate(Vector3 eulers) { localRotation = local * Quaternion.Euler(eulers); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            var forward = worldPosition - position;
            if (forward.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(forward);
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            local = other.local;
            localScale = other.localScale;
            if (ReferenceEquals(other.gameObject, gameObject) || gameObject is null)
            {
                parentTransform = other.parentTransform;
                if (parentTransform is object) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
                children.AddRange(other.children);
                foreach (var c in children) c.parentTransform = this;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 sizeDelta;

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                anchoredPosition = r.anchoredPosition;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                sizeDelta = r.sizeDelta;
            }
        }
    }
}
