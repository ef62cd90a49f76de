// The engine's part of Unity that the start and the tests drive: the scene registry, the frame loop, the
// MonoBehaviour messages in Unity's order, coroutines, Invoke, SendMessage and Destroy. Not a Unity class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        class TimedDestroy
        {
            public Object target;
            public float time;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<TimedDestroy> timedDestroys = new List<TimedDestroy>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static int deferDepth;
        static int assetDepth;
        static AsyncOperation pendingOperation;

        internal static string currentScene;
        internal static string pendingScene;
        internal static float levelLoadTime;

        /// <summary>True once the game has asked to quit (Application.Quit).</summary>
        public static bool quitRequested;

        /// <summary>Registers a scene by the name the game loads it with.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        /// <summary>Registers a prefab that Resources.Load hands out by name.</summary>
        public static void RegisterPrefab(string name, Func<GameObject> builder)
        {
            prefabBuilders[name] = builder;
            prefabs.Remove(name);
        }

        public static bool HasScene(string name)
        {
            return scenes.ContainsKey(name);
        }

        /// <summary>Loads a scene at once, as at launch.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        /// <summary>Runs a builder; the objects it makes wake (Awake, OnEnable) only when it is done, as a loaded scene does.</summary>
        public static void Build(Action builder)
        {
            deferDepth++;
            try
            {
                builder();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0) FlushDeferred();
        }

        public static void Frame()
        {
            Time.frames++;
            Time.scaledTime += Time.step * Time.timeScale;
            Time.unscaledTime += Time.step;

            RunStarts();
            // Objects made during this frame have not started, so they get no updates until the next one.
            List<GameObject> scene = SceneObjects();
            // FixedUpdate runs exactly once per frame here, while Unity runs it once for each
            // whole fixed step that has passed, which can be none or several in one frame.
            CallAll(scene, "FixedUpdate");
            CallAll(scene, "Update");
            WWW.AwaitPending(Time.step);
            RunCoroutines(false);
            RunInvokes();
            CallAll(scene, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Runs frames for the given game seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int count = Math.Max(1, (int)Math.Ceiling(seconds / Time.step - 1e-4));
            for (int i = 0; i < count && !quitRequested; i++) Frame();
        }

        /// <summary>Destroys every object and forgets all running work, game time and PlayerPrefs held in memory.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            objects.Clear();
            deferred.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            timedDestroys.Clear();
            prefabs.Clear();
            currentScene = null;
            pendingScene = null;
            pendingOperation = null;
            quitRequested = false;
            Time.scaledTime = 0f;
            Time.unscaledTime = 0f;
            Time.frames = 0;
            Time.timeScale = 1f;
            levelLoadTime = 0f;
            PlayerPrefs.Unload();
        }

        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && go.transform.parent == null) roots.Add(go);
            return roots;
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed) list.Add(go);
            return list;
        }

        internal static GameObject Prefab(string name)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(name, out prefab)) return prefab;
            Func<GameObject> builder;
            if (!prefabBuilders.TryGetValue(name, out builder)) return null;
            assetDepth++;
            try
            {
                prefab = builder();
            }
            finally
            {
                assetDepth--;
            }
            prefabs[name] = prefab;
            return prefab;
        }

        internal static void Quit()
        {
            CallAll(SceneObjects(), "OnApplicationQuit");
            PlayerPrefs.Save();
            quitRequested = true;
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in Roots())
                if (!go.keepOnLoad) DestroyNow(go);
            currentScene = name;
            levelLoadTime = Time.scaledTime;
            Build(builder);
            if (op != null) op.done = true;
        }

        // ---- objects and components ----

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset) return;
            // A component added while a build is running wakes only when the outermost build ends,
            // while Unity wakes an added component before AddComponent returns.
            if (deferDepth > 0)
            {
                deferred.Add(c);
                return;
            }
            Wake(c);
        }

        static void FlushDeferred()
        {
            while (deferred.Count > 0)
            {
                List<Component> list = new List<Component>(deferred);
                deferred.Clear();
                foreach (Component c in list)
                    if (!c.destroyed) Wake(c);
            }
        }

        /// <summary>Awake once the object is active, then OnEnable if enabled; Start is queued for the next frame.</summary>
        static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (deferDepth > 0 && deferred.Contains(c)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake", null, false);
            }
            if (mb.enabledFlag && !mb.live && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.live = true;
                Invoke(mb, "OnEnable", null, false);
                if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Invoke(mb, "OnDisable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go, list);
            foreach (MonoBehaviour mb in list)
            {
                if (now) Wake(mb);
                else
                {
                    Sleep(mb);
                    StopCoroutines(mb, null, null);
                }
            }
        }

        static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelfFlag) CollectBehaviours(child.gameObject, list);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.gameObject == null || b.gameObject.isAsset) return;
            if (mb.enabledFlag) Wake(mb);
            else Sleep(mb);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                TimedDestroy t = new TimedDestroy();
                t.target = obj;
                t.time = Time.scaledTime + delay;
                timedDestroys.Add(t);
            }
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void RunDestroys()
        {
            foreach (TimedDestroy t in timedDestroys.ToArray())
            {
                if (Time.scaledTime < t.time) continue;
                timedDestroys.Remove(t);
                destroyQueue.Add(t.target);
            }
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<MonoBehaviour> list = new List<MonoBehaviour>();
                if (go.activeInHierarchy) CollectBehaviours(go, list);
                foreach (MonoBehaviour mb in list) Sleep(mb);
                DestroyTree(go);
                if (go.transform.mParent != null) go.transform.mParent.children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                // Destroying a Transform is silently ignored here, while Unity refuses it with a
                // logged error.
                if (c is Transform) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    if (mb.awoken) Invoke(mb, "OnDestroy", null, false);
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.awoken) Invoke(mb, "OnDestroy", null, false);
                    Forget(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, null, null);
            CancelInvoke(mb, null);
            startQueue.Remove(mb);
        }

        /// <summary>Copies an object with its children and their components' serialized fields, as Instantiate does.</summary>
        internal static GameObject Clone(GameObject source, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject copy = null;
            // When Clone runs inside a scene build or another Build, the copy wakes only when that
            // outer build ends, while Unity's Instantiate calls Awake and OnEnable before it
            // returns.
            Build(delegate
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(new IdentityComparer());
                List<Component[]> pairs = new List<Component[]>();
                copy = CloneTree(source, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map);
                if (place)
                {
                    copy.transform.localPosition = position;
                    copy.transform.localRotation = rotation;
                }
            });
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = copy.AddComponentInternal(c.GetType());
                map[c] = cc;
                pairs.Add(new Component[] { c, cc });
                deferred.Add(cc);
            }
            foreach (Transform child in source.transform)
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.mParent = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).enabledFlag = b.enabledFlag;
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy, while Unity's serializer fills a null field of
            // a serializable class with a new instance.
            if (value == null) return null;
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            // Any generic list type is copied here, while Unity's serializer keeps only arrays and
            // List<T>.
            if (value is IList && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsClass && type != typeof(string) && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = Activator.CreateInstance(type, true);
                // Every writable field of a nested object is copied, private and NonSerialized
                // ones included, while Unity's copy carries only the fields its serializer keeps.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        class IdentityComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methodCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                methodCache[type] = byName;
            }
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                if (list.Count > 0) break;
            }
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) none = m;
                else if (value != null && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                else if (value == null && !ps[0].ParameterType.IsValueType) return m;
            }
            if (none != null) return none;
            return methods.Length > 0 ? methods[0] : null;
        }

        /// <summary>Calls a message method by name, whatever its access; a thrown exception is logged, as Unity does.</summary>
        internal static object Invoke(MonoBehaviour mb, string name, object value, bool wantResult)
        {
            MethodInfo m = Pick(Methods(mb.GetType(), name), value);
            if (m == null) return null;
            object result = null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object arg = value;
                if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, ps[0].ParameterType);
                result = m.Invoke(m.IsStatic ? null : mb, ps.Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                if (RethrowErrors) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            // Any message that returns an enumerator starts a coroutine here, Awake and Update
            // included, while Unity allows a coroutine only for some messages such as Start and
            // reports an error for Update.
            if (!wantResult && result is IEnumerator && mb.gameObject.activeInHierarchy)
                StartCoroutine(mb, (IEnumerator)result, null);
            return result;
        }

        /// <summary>Set by the tests, so that an exception in game code fails them instead of only being logged.</summary>
        public static bool RethrowErrors;

        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || Methods(mb.GetType(), name).Length == 0) continue;
                received = true;
                Invoke(mb, name, value, false);
            }
            return received;
        }

        static void CallAll(List<GameObject> scene, string name)
        {
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || !mb.live || !mb.started) continue;
                    if (!go.activeInHierarchy) break;
                    if (Methods(mb.GetType(), name).Length > 0) Invoke(mb, name, null, false);
                }
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour mb = startQueue[0];
                startQueue.RemoveAt(0);
                if (mb.destroyed || mb.started || !mb.live) continue;
                mb.started = true;
                Invoke(mb, "Start", null, false);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.methodName = name;
            c.root = routine;
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waitingFor = null;
            c.lastFrame = Time.frames;
            while (!c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    if (RethrowErrors) throw;
                    return;
                }
                if (c.finished) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.finished = true;
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = current;
                WaitForSeconds w = current as WaitForSeconds;
                if (w != null) c.resumeTime = Time.scaledTime + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                object w = c.waitingFor;
                if ((w is WaitForEndOfFrame) != endOfFrame) continue;
                if (w is WaitForEndOfFrame)
                {
                    Step(c);
                    continue;
                }
                if (c.lastFrame == Time.frames) continue;
                if (w is WaitForSeconds && Time.scaledTime + 1e-5f < c.resumeTime) continue;
                if (w is Coroutine && !((Coroutine)w).finished) continue;
                if (w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
                if (w is WWW && !((WWW)w).isDone) continue;
                Step(c);
            }
            coroutines.RemoveAll(delegate(Coroutine c) { return c.finished; });
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner != owner) continue;
                if (name != null && c.methodName != name) continue;
                if (routine != null && c.root != routine) continue;
                c.Stop();
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = method;
            e.time = Time.scaledTime + time;
            e.repeat = repeat;
            invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(delegate(InvokeEntry e) { return e.owner == owner && (method == null || e.method == method); });
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (e.owner == owner && (method == null || e.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (Time.scaledTime + 1e-5f < e.time || !e.owner.gameObject.activeInHierarchy) continue;
                if (e.repeat >= 0f) e.time += Math.Max(e.repeat, Time.step);
                else invokes.Remove(e);
                Invoke(e.owner, e.method, null, false);
            }
        }
    }
}
