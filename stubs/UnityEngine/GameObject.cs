// Stand-in for Unity's UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), registry of live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> LIVE = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();
        private Transform ownTransform;
        private bool active = true;
        private bool destroying;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            LIVE.Add(this);
        }

        public Transform transform => ownTransform;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = ownTransform.parent;
                return active && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public bool isStatic { get; set; }

        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in LIVE)
            {
                // Matches the whole name only; Unity also reads a name containing '/' as a
                // hierarchy path.
                if (gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }

            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (FindComponent(required.requiredType) == null)
                {
                    AddComponent(required.requiredType);
                }
            }

            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(ownTransform))
                {
                    ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
                }

                return ownTransform;
            }

            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Activate();
            }

            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }

            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }

            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                PropagateActivation(!wasActive);
            }
        }

        internal void PropagateActivation(bool activating)
        {
            foreach (Component component in components.ToArray())
            {
                if (destroyed)
                {
                    return;
                }

                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    if (activating)
                    {
                        behaviour.Activate();
                    }
                    else
                    {
                        behaviour.Deactivate();
                    }
                }
            }

            foreach (Transform child in ownTransform.children.ToArray())
            {
                if (!destroyed && child.gameObject.activeSelf)
                {
                    child.gameObject.PropagateActivation(activating);
                }
            }
        }

        internal void RemoveComponent(Component component)
        {
            // A Transform is silently kept here; Unity refuses to destroy it and logs an error.
            if (component is Transform || component.destroyed)
            {
                return;
            }

            if (component is MonoBehaviour behaviour)
            {
                if (activeInHierarchy)
                {
                    behaviour.Deactivate();
                }

                behaviour.SendDestroy();
            }

            component.destroyed = true;
            components.Remove(component);
        }

        internal void DestroyNow()
        {
            if (destroying)
            {
                return;
            }

            destroying = true;
            bool wasActive = activeInHierarchy;
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    if (wasActive)
                    {
                        behaviour.Deactivate();
                    }

                    behaviour.SendDestroy();
                }
            }

            foreach (Transform child in ownTransform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }

            foreach (Component component in components)
            {
                component.destroyed = true;
            }

            destroyed = true;
            ownTransform.Detach();
            LIVE.Remove(this);
        }

        internal void CollectBehaviours(List<MonoBehaviour> result)
        {
            foreach (Component component in components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    result.Add(behaviour);
                }
            }
        }

        private Component FindComponent(Type componentType)
        {
            foreach (Component component in components)
            {
                if (componentType.IsInstanceOfType(component))
                {
                    return component;
                }
            }

            return null;
        }

        private void ReplaceTransform(Transform replacement)
        {
            replacement.owner = this;
            replacement.TakeOver(ownTransform);
            components[components.IndexOf(ownTransform)] = replacement;
            ownTransform.destroyed = true;
            ownTransform = replacement;
        }
    }
}
