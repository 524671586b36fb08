// Stand-in for the Unity engine (not the engine itself): objects, components and transforms as the
// game's scripts use them. A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o is null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Deferred to the end of the frame, as in the engine.</summary>
        public static void Destroy(Object obj) { EngineLoop.pendingDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied in this stub: passing a component fails the cast and
            // throws, unlike Unity, which copies the component's whole object and returns the
            // matching component of the copy.
            return (T)(Object)EngineLoop.Copy((GameObject)(Object)original);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keptOnLoad;
        internal bool prefab;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where a new GameObject gets a
            // plain Transform; the tests rely on this when they cast transform to RectTransform.
            Add(new RectTransform());
            if (register)
            {
                EngineLoop.roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy { get { return activeSelfField && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>In the scene: not part of a prefab asset and not destroyed.</summary>
        internal bool live { get { return !destroyed && !transform.root.gameObject.prefab; } }

        internal void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            Add(c);
            if (c is MonoBehaviour mb && live && activeInHierarchy && !EngineLoop.building)
            {
                EngineLoop.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Tree().Where(g => g == this || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray(); }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject g in child.gameObject.Tree())
                {
                    yield return g;
                }
            }
        }

        public void SetActive(bool value) { EngineLoop.SetActive(this, value); }

        public static GameObject Find(string name)
        {
            return EngineLoop.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    EngineLoop.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// position and rotation are plain stored values that neither follow the parent nor change
        /// on SetParent, unlike Unity, where they are world values composed through the hierarchy.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Transform parent { get { return parentField; } }
        public Transform root { get { return parentField is null ? this : parentField.root; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent)
        {
            EngineLoop.Detach(this);
            parentField = newParent;
            if (newParent is null)
            {
                EngineLoop.roots.Add(gameObject);
            }
            else
            {
                newParent.children.Add(this);
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector3 anchoredPosition3D { get; set; }
    }
}
