// Stand-in for Unity's GameObject: components, active state, name, tag, Find by path and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool template;
        internal bool kept;
        internal int sceneIndex;
        internal long serial;

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Register(this);
        }

        internal GameObject(string name, bool isTemplate)
        {
            this.name = name;
            template = isTemplate;
            AddComponent<Transform>();
            if (!isTemplate)
            {
                Engine.Register(this);
            }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && !template && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            var before = Engine.LiveBehaviours(this);
            selfActive = value;
            Engine.ActivationChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            if (c is Transform t && components.Count > 0)
            {
                ((Transform)components[0]).ReplaceWith(t);
                components[0] = t;
                return t;
            }
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => c && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in transform.Subtree())
            {
                if (go.activeInHierarchy && go.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// Objects in the subtree are included even when inactive, unlike Unity, whose
        /// parameterless GetComponentsInChildren skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Subtree().SelectMany(go => go.GetComponents<T>()).ToArray();

        public static GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go.MatchesPath(parts, path.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        bool MatchesPath(string[] parts, bool fromRoot)
        {
            Transform t = transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !fromRoot || t == null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
    }
}
