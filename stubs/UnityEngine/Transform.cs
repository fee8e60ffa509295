// Stand-in for Unity's Transform: a parent and children, local position, rotation and scale. The
// world position is the parent's plus the local one; scale multiplies down the tree.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObjectRef.activeInHierarchy;
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            bool isActive = gameObjectRef.activeInHierarchy;
            if (!EngineLoop.loading)
            {
                if (!wasActive && isActive) EngineLoop.Activate(gameObjectRef);
                else if (wasActive && !isActive) EngineLoop.Deactivate(gameObjectRef);
            }
        }

        public Transform root => parentRef == null ? this : parentRef.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (var c in current.children)
                    if (!c.gameObjectRef.destroyed && c.gameObjectRef.name == part) { found = c; break; }
                if (found == null) return null;
                current = found;
            }
            return current;
        }

        public new T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }
        void CollectInChildren<T>(List<T> list)
        {
            if (!gameObjectRef.activeInHierarchy) return;
            list.AddRange(gameObjectRef.GetComponents<T>());
            foreach (var c in children) c.CollectInChildren(list);
        }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale are not applied: a child at local
            // (1,0,0) under a parent at (5,0,0) scaled by 2 is at (6,0,0) here, where Unity gives
            // (7,0,0).
            get => parentRef == null ? localPositionValue : parentRef.position + localPositionValue;
            set => localPositionValue = parentRef == null ? value : value - parentRef.position;
        }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                for (var p = parentRef; p != null; p = p.parentRef) s = Vector3.Scale(s, p.localScaleValue);
                return s;
            }
        }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Quaternion rotation
        {
            get => parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue;
            set => localRotationValue = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }
        public void Rotate(Vector3 eulers) => localRotationValue = localRotationValue * Quaternion.Euler(eulers);
    }
}
