// Stand-in for the Unity engine (not the engine itself): the frame loop that a host drives. Each
// frame is one fixed step of 0.02 s: Start, FixedUpdate, Update, coroutines, scene loads, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;

        /// <summary>Errors that a script threw; the engine logs them and goes on.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static int frameCount { get; private set; }
        internal static double time { get { return frameCount * 0.02; } }

        /// <summary>
        /// Builds a scene's objects as the engine loads them: all fields are wired before any Awake,
        /// then each active behaviour gets Awake and OnEnable.
        /// </summary>
        public static void Build(Action build)
        {
            building = true;
            try { build(); } finally { building = false; }
            foreach (GameObject root in roots.ToList())
            {
                ActivateTree(root, true);
            }
        }

        /// <summary>Turns a built tree into an asset: no life cycle, not found, copied by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            Detach(go.transform);
            go.prefab = true;
            return go;
        }

        public static void Frame()
        {
            frameCount++;
            ProcessDestroys();
            List<MonoBehaviour> behaviours = Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                if (b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour b in behaviours)
                {
                    if (b.started && b.isActiveAndEnabled && !b.destroyed)
                    {
                        Call(b, message);
                    }
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && c.Ready())
                {
                    Step(c);
                }
            }
            foreach (AsyncOperation op in loads.ToList())
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation)
                {
                    break;
                }
                loads.Remove(op);
                foreach (GameObject root in roots.Where(r => !r.keptOnLoad).ToList())
                {
                    DestroyNow(root);
                }
                op.progress = 1f;
                op.isDone = true;
                SceneManager.Activate(op.sceneName);
            }
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the condition holds; false when maxFrames pass first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frame();
            }
            return condition();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Destroys every object, kept ones too, and forgets all engine state.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                DestroyNow(root);
            }
            roots.Clear();
            pendingDestroy.Clear();
            loads.Clear();
            coroutines.Clear();
            Errors.Clear();
            frameCount = 0;
            SceneManager.Reset();
            Input.EndFrame();
            Advertisement.Reset();
        }

        internal static IEnumerable<GameObject> Live()
        {
            return roots.ToList().SelectMany(r => r.Tree());
        }

        internal static void Detach(Transform t)
        {
            if (t.parentField is null)
            {
                roots.Remove(t.gameObject);
            }
            else
            {
                t.parentField.children.Remove(t);
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed)
            {
                Call(mb, "OnEnable");
            }
        }

        /// <summary>Awake and OnEnable for the behaviours of a tree's active objects; only the never-awoken ones when onlyNew.</summary>
        static void ActivateTree(GameObject g, bool onlyNew)
        {
            foreach (GameObject o in g.Tree().Where(o => o.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().Where(mb => !onlyNew || !mb.awoken).ToList())
                {
                    Activate(mb);
                }
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelfField == value)
            {
                return;
            }
            bool lifeCycle = g.live && !building;
            if (!value && lifeCycle)
            {
                List<MonoBehaviour> leaving = g.Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
                coroutines.RemoveAll(c => leaving.Contains(c.owner));
                foreach (MonoBehaviour mb in leaving.Where(mb => mb.awoken && mb.enabled))
                {
                    Call(mb, "OnDisable");
                }
            }
            g.activeSelfField = value;
            if (value && lifeCycle)
            {
                ActivateTree(g, false);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && !building && mb.gameObject.live && mb.gameObject.activeInHierarchy)
            {
                Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
            }
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            List<Component> parts = go is null ? new List<Component> { (Component)o } : go.Tree().SelectMany(g => g.components).ToList();
            foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>().Where(mb => mb.awoken))
            {
                if (mb.isActiveAndEnabled)
                {
                    Call(mb, "OnDisable");
                }
                Call(mb, "OnDestroy");
            }
            coroutines.RemoveAll(c => parts.Contains(c.owner));
            foreach (Component c in parts)
            {
                c.destroyed = true;
            }
            if (go is null)
            {
                ((Component)o).gameObject.components.Remove((Component)o);
                return;
            }
            foreach (GameObject g in go.Tree().ToList())
            {
                g.destroyed = true;
            }
            Detach(go.transform);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a life cycle message by name, private ones too; a throw is logged, as in the engine.</summary>
        static void Call(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                // Only parameterless methods match, and the return value of Invoke is dropped, so
                // an IEnumerator Start never runs its body here, unlike Unity, which runs such a
                // Start as a coroutine.
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method is null)
            {
                return;
            }
            try
            {
                method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Fail(type.Name + "." + message, e.InnerException);
            }
        }

        static void Fail(string where, Exception e)
        {
            Errors.Add(where + ": " + e);
            Debug.LogError(where + ": " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Fail("Coroutine of " + c.owner.GetType().Name, e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = frameCount;
            if (c.wait is WaitForSeconds w)
            {
                c.resumeAt = time + w.seconds;
            }
        }

        /// <summary>Deep copy of a tree; fields that point into the original point at the copy.</summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            roots.Add(copy);
            if (!building)
            {
                ActivateTree(copy, false);
            }
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name, false);
            g.activeSelfField = source.activeSelfField;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                g.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, map);
                childCopy.transform.parentField = g.transform;
                g.transform.children.Add(childCopy.transform);
            }
            return g;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "parentField" || f.Name == "children")
                    {
                        continue;
                    }
                    // Every instance field is copied, private non-serialized ones too, and a list
                    // or array is shared by reference. Unity's Instantiate differs: it copies only
                    // serialized fields, gives a fresh copy of each list, and leaves
                    // non-serialized fields at their defaults.
                    object value = f.GetValue(source);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    f.SetValue(target, value);
                }
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _:
                    return EngineLoop.time >= resumeAt - 1e-9;
                case Coroutine inner:
                    return inner.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return EngineLoop.frameCount > yieldFrame;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
