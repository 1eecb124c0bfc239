// Stand-in for the Unity player itself: the host's side of the engine. It keeps the objects, runs the player loop
// (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, LateUpdate, OnDisable, OnDestroy), loads the scenes the
// host builds in code, clones objects for Instantiate and sends messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // Fields of this kind are copied by Instantiate through CloneRemapped, so references into the clone follow it.
    internal interface ICloneRemap
    {
        object CloneRemapped(Func<object, object> map);
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static long serial;
        static int building;
        static int? pendingScene;

        public static event Action Resetting;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; private set; }
        public static IEnumerable<GameObject> Objects => LiveObjects();
        internal static int ActiveScene { get; private set; }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
            }
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            doomed.Clear();
            Errors.Clear();
            building = 0;
            pendingScene = null;
            ActiveScene = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.templates.Clear();
            SceneManagement.SceneManager.sceneLoaded = null;
            Resetting?.Invoke();
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        public static void LoadFirstScene()
        {
            LoadNow(0);
        }

        internal static void RequestLoad(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        // Builds objects as a scene file would hold them: Awake and OnEnable run once the build is done.
        internal static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                foreach (GameObject go in LiveObjects().ToList())
                {
                    Activate(go, null);
                }
            }
        }

        public static GameObject Prefab(string name) => new GameObject(name, true);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            Time.Advance();
            foreach (MonoBehaviour mb in Running(false))
            {
                if (mb.awoken && mb.isActiveAndEnabled && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, whereas Unity runs
            // them zero or more times per frame, as the fixed timestep falls.
            SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            Resume(false);
            SendAll("LateUpdate");
            Resume(true);
            DestroyDue();
            if (pendingScene is int next)
            {
                pendingScene = null;
                LoadNow(next);
            }
            Input.EndFrame();
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }

        // Calls the method on every active and enabled behaviour that has it (as Photon's callbacks do).
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Running(false))
            {
                if (mb.isActiveAndEnabled)
                {
                    Call(mb, method, args);
                }
            }
        }

        // Calls one method by name on one component, private ones too; false when it has none.
        public static bool Invoke(Component target, string method, params object[] args)
        {
            if (Find(target.GetType(), method, args.Length) == null)
            {
                return false;
            }
            Call(target, method, args);
            return true;
        }

        internal static object Call(Component target, string method, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), method, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
                // While a scene is being built the exception is rethrown and stops the build,
                // whereas Unity logs an exception thrown in Awake or OnEnable and keeps loading.
                if (building > 0)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return null;
            }
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount)
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (found != null)
                {
                    break;
                }
            }
            return methods[(type, name, argCount)] = found;
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Running(true))
            {
                if (mb.isActiveAndEnabled && mb.started)
                {
                    Call(mb, message);
                }
            }
        }

        /// <summary>
        /// Behaviours run in the order their components were numbered, whereas Unity leaves the
        /// order between scripts undefined unless an execution order is set.
        /// </summary>
        static List<MonoBehaviour> Running(bool startedOnly) =>
            LiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(mb => !startedOnly || mb.started).OrderBy(mb => mb.serial).ToList();

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(go => !go.destroyed).ToList();

        internal static GameObject[] Roots(int sceneIndex) =>
            LiveObjects().Where(go => go.transform.parent == null && !go.kept && go.sceneIndex == sceneIndex).ToArray();

        internal static void Register(GameObject go)
        {
            go.serial = ++serial;
            go.sceneIndex = ActiveScene;
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            c.serial = ++serial;
            if (c is MonoBehaviour && building == 0)
            {
                Activate(c.gameObject, null);
            }
        }

        internal static HashSet<MonoBehaviour> LiveBehaviours(GameObject go) =>
            go.transform.Subtree().SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(mb => mb.awoken && mb.isActiveAndEnabled).ToHashSet();

        internal static void ActivationChanged(GameObject go, HashSet<MonoBehaviour> before)
        {
            if (building > 0)
            {
                return;
            }
            foreach (GameObject g in go.transform.Subtree().ToList())
            {
                Activate(g, before);
            }
            foreach (MonoBehaviour mb in before.Where(mb => !mb.isActiveAndEnabled))
            {
                if (!mb.gameObject.activeInHierarchy)
                {
                    StopCoroutines(mb, null);
                }
                Call(mb, "OnDisable");
            }
        }

        static void Activate(GameObject go, HashSet<MonoBehaviour> before)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            // before == null: only the behaviours that wake now get OnEnable.
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                bool woke = !mb.awoken;
                if (woke)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb && mb.isActiveAndEnabled && (woke || before != null && !before.Contains(mb)))
                {
                    Call(mb, "OnEnable");
                }
            }
        }

        internal static void Reparented(GameObject go, HashSet<MonoBehaviour> before)
        {
            Transform parent = go.transform.parent;
            if (parent != null && parent.gameObject.template && !go.template)
            {
                foreach (GameObject g in go.transform.Subtree())
                {
                    g.template = true;
                    objects.Remove(g);
                }
                return;
            }
            if (parent != null)
            {
                go.kept = false;
            }
            ActivationChanged(go, before);
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target)
            {
                doomed.Add((target, Time.time + delay));
            }
        }

        static void DestroyDue()
        {
            foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.target);
            }
        }

        static void DestroyNow(Object target)
        {
            if (!target)
            {
                return;
            }
            if (target is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Retire(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (target is GameObject go)
            {
                var subtree = go.transform.Subtree().ToList();
                foreach (GameObject g in subtree)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        Retire(mb);
                    }
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    g.components.ForEach(x => x.destroyed = true);
                    objects.Remove(g);
                }
                return;
            }
            target.destroyed = true;
        }

        static void Retire(MonoBehaviour mb)
        {
            if (mb.awoken && mb.isActiveAndEnabled)
            {
                Call(mb, "OnDisable");
            }
            StopCoroutines(mb, null);
            if (mb.awoken)
            {
                Call(mb, "OnDestroy");
            }
        }

        static void LoadNow(int index)
        {
            foreach (GameObject root in LiveObjects().Where(go => go.transform.parent == null && !go.kept).ToList())
            {
                DestroyNow(root);
            }
            doomed.RemoveAll(d => !d.target);
            ActiveScene = index;
            if (scenes.TryGetValue(index, out var scene))
            {
                Build(scene.build);
            }
            SceneManagement.SceneManager.RaiseLoaded(index);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            foreach (GameObject g in copy.transform.Subtree())
            {
                g.template = false;
                Register(g);
                g.components.ForEach(c => c.serial = ++serial);
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (position is Vector3 p)
            {
                copy.transform.position = p;
            }
            if (rotation is Quaternion r)
            {
                copy.transform.rotation = r;
            }
            if (building == 0 && parent == null)
            {
                ActivationChanged(copy, new HashSet<MonoBehaviour>());
            }
            return map[original] as Object;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer, selfActive = source.selfActive };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform && !(c is RectTransform) ? copy.transform : copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Assembly stubs = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool copied = t.Assembly == stubs
                        ? t != typeof(MonoBehaviour) && f.Name != nameof(Transform.parentTransform) && f.Name != nameof(Transform.children)
                        : (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType);
                    if (copied)
                    {
                        f.SetValue(to, CloneValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case ICloneRemap r:
                    return r.CloneRemapped(v => CloneValue(v, map));
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(CloneValue(a.GetValue(i), map), i);
                    }
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(CloneValue(item, map));
                    }
                    return copy;
                // Any other reference, such as an instance of a [Serializable] class or a
                // Dictionary, is handed to the clone as the same object, whereas Unity gives the
                // clone its own copy of a serializable class and does not copy a Dictionary at
                // all.
                default:
                    return value;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine only)
        {
            foreach (Coroutine co in routines.Where(c => c.owner == owner && (only == null || c == only)).ToList())
            {
                co.done = true;
                routines.Remove(co);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame || Time.frameCount <= co.yieldFrame && !endOfFrame)
                {
                    continue;
                }
                bool ready = co.waitFor != null ? co.waitFor.done
                    : co.custom != null ? !co.custom.keepWaiting
                    : Time.time + 1e-4f >= co.resumeAt;
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.custom = null;
            co.resumeAt = 0;
            co.endOfFrame = false;
            co.yieldFrame = Time.frameCount;
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Console.Error.WriteLine(e);
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        co.waitFor = other;
                        return;
                    case WaitForSeconds w:
                        co.resumeAt = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame:
                        co.endOfFrame = true;
                        return;
                    case CustomYieldInstruction c:
                        co.custom = c;
                        return;
                    default:
                        return;
                }
            }
            co.done = true;
            routines.Remove(co);
        }
    }
}
