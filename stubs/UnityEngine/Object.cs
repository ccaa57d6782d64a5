// Stands in for Unity (UnityEngine): objects, game objects, components and transforms
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) { return (T)(Object)Clone(go, null); }
            // A copy of anything but a game object is a shallow copy of that object alone; Unity
            // instead copies a component's whole game object.
            Object copy = (Object)original.MemberwiseClone();
            copy.objectName = original.objectName + "(Clone)";
            return (T)copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Clone(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Copies the object with its children and components; references inside the copy point at the copy
        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v != null && map.TryGetValue(v, out object mapped)) { f.SetValue(c, mapped); }
                    }
                }
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (original.transform is RectTransform r) { ((RectTransform)copy.transform).anchoredPosition = r.anchoredPosition; }
            copy.activeSelf = original.activeSelf;
            foreach (var c in original.components.Skip(1))
            {
                var cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour mb) { mb.started = false; }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children.ToList()) { CloneTree(child.gameObject, copy.transform, map); }
            return copy;
        }

        // Takes effect at the end of the frame
        public static void Destroy(Object obj)
        {
            // Only game objects are queued; a component passed here stays, whereas Unity removes
            // it.
            if (obj is GameObject go) { Engine.destroyed.Add(go); }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isDestroyed;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object", params Type[] types) : this(name, true, types) { }

        GameObject(string name, bool inScene, Type[] types)
        {
            this.name = name;
            components.Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            transform.gameObject = this;
            if (inScene) { SceneManager.GetActiveScene().roots.Add(this); }
            foreach (var t in types.Where(t => t != typeof(RectTransform))) { AddComponent(t); }
        }

        // A prefab: an object kept outside the scene, to be instantiated
        public static GameObject Prefab(string name) => new GameObject(name, false, new[] { typeof(RectTransform) });

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Inactive objects are searched too, whereas Unity's default skips them.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found != null) { break; }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public static GameObject Find(string name) => FindIn(SceneManager.GetActiveScene().roots, name);

        static GameObject FindIn(IEnumerable<GameObject> objects, string name)
        {
            foreach (var go in objects.Where(o => o.activeSelf && !o.isDestroyed))
            {
                if (go.name == name) { return go; }
                var found = FindIn(go.transform.children.Select(t => t.gameObject), name);
                if (found != null) { return found; }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>
        /// The local pose is kept, so the world pose moves; Unity's SetParent keeps the world pose
        /// by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var roots = SceneManager.GetActiveScene().roots;
            if (parentTransform != null) { parentTransform.children.Remove(this); } else { roots.Remove(gameObject); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); } else { roots.Add(gameObject); }
        }

        public Vector3 position
        {
            // The parent's scale is ignored here, unlike in Unity's position.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
