// Stand-in for Unity's UnityEngine.Transform: translation-only hierarchy (position = parent position + localPosition).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        private Transform parentTransform;
        private Vector3 local;
        private Vector3 angles;
        private Vector3 scale = new Vector3(1f, 1f, 1f);

        public Transform parent => parentTransform;

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        public Vector3 position
        {
            // World position adds only parent positions, whereas in Unity the parent's rotation
            // and scale also move the child.
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles
        {
            get { return angles; }
            set { angles = value; }
        }

        /// <summary>
        /// Built from this transform's own angles, so parent rotation is ignored, unlike Unity's
        /// world-space rotation.
        /// </summary>
        public Quaternion rotation => Quaternion.Euler(angles);

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            Detach();
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }

            position = world;
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.PropagateActivation(!wasActive);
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

        internal void TakeOver(Transform old)
        {
            local = old.local;
            angles = old.angles;
            scale = old.scale;
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }

            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }

            old.children.Clear();
            old.parentTransform = null;
        }
    }
}
