// A stand-in for Unity's Transform and RectTransform, not the engine: a parent moves its children, nothing more.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Offsets each child by its parent's position. Unlike Unity, parent rotation and scale never
    /// affect position, and SetParent keeps only world position, not rotation or scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Transform root => parent is null ? this : parent.root;
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            StandIn.ChangeActivity(gameObject, () =>
            {
                parent?._children.Remove(this);
                parent = newParent;
                newParent?._children.Add(this);
            });
            if (worldPositionStays)
                position = world;
        }

        internal IEnumerable<Transform> Subtree(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in _children.ToArray())
                foreach (Transform t in child.Subtree(includeInactive))
                    yield return t;
        }
    }

    public class RectTransform : Transform { }
}
