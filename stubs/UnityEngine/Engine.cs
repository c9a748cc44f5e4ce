// Stand-in for the Unity engine: the host's API (scenes, frames, keys, contacts, prefabs) and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine {
public static class Engine {
    /// <summary>Game time of one frame before timeScale.</summary>
    public const float FrameSeconds = 0.02f;
    /// <summary>Set by Application.Quit().</summary>
    public static bool QuitRequested;

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Component> comps = new List<Component>();
    internal static int deferDepth;
    internal static bool creatingAsset;
    internal static string sceneName = "";
    internal static int sceneIndex = -1;
    internal static float levelLoadTime;
    internal static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
    static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
    static int frameCount;
    static bool inFrame, loading;
    static string pendingScene;
    static readonly List<string> sceneNames = new List<string>();
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
    const float Eps = 1e-4f;

    class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; public bool cancelled; }

    // ================= host API =================
    /// <summary>Registers a scene builder; the build index is the registration order.</summary>
    public static void RegisterScene(string name, Action build) {
        if (!builders.ContainsKey(name)) sceneNames.Add(name);
        builders[name] = build;
    }

    /// <summary>Loads a scene at the end of the current frame, or now when no frame is running.</summary>
    public static void LoadScene(string name) {
        if (name == null || !builders.ContainsKey(name)) {
            Debug.LogError("No scene named '" + name + "'");
            return;
        }
        pendingScene = name;
        if (!inFrame && !loading) LoadPending();
    }
    internal static void LoadScene(int index) {
        if (index < 0 || index >= sceneNames.Count) { Debug.LogError("No scene number " + index); return; }
        LoadScene(sceneNames[index]);
    }

    /// <summary>One frame.</summary>
    public static void Step() {
        if (inFrame) return;
        inFrame = true;
        frameCount++;
        try {
            float dt = FrameSeconds * Time.scale;
            Time.deltaTime = dt; Time.time += dt;
            keysThisFrame = keysNext; keysNext = new HashSet<KeyCode>();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, unless time is stopped. Unity runs it
            // zero or more times per frame to keep a fixed physics step.
            if (dt > 0f) Phase("FixedUpdate");
            Phase("Update");
            TickInvokes();
            TickCoroutines(false);
            Phase("LateUpdate");
            TickCoroutines(true);
            ProcessDestroys();
        } finally { inFrame = false; }
        LoadPending();
    }

    /// <summary>Steps ceil(seconds / FrameSeconds) frames, whatever the timeScale.</summary>
    public static void Run(float seconds) {
        int n = (int)Math.Ceiling(seconds / FrameSeconds - Eps);
        for (int i = 0; i < n; i++) Step();
    }

    /// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
    public static void PressKey(KeyCode key) { keysNext.Add(key); }

    /// <summary>OnCollisionEnter(Collision) on the scripts of a (about b) and of b (about a), and of their Rigidbody's objects.</summary>
    public static void Collide(GameObject a, GameObject b, float relativeSpeed) {
        if (!a || !b || Time.timeScale == 0f) return; // physics stands still while time is stopped
        RunStarts();
        // Contact is delivered even when neither object has a Collider. Unity physics reports
        // collisions only between colliders.
        if (!CanTouch(a) || !CanTouch(b)) return;
        Vector3 d = (a.transform.position - b.transform.position).normalized;
        if (d.sqrMagnitude == 0f) d = Vector3.forward;
        Collision forA = new Collision(b, d * relativeSpeed);
        Collision forB = new Collision(a, -d * relativeSpeed);
        Contact(a, "OnCollisionEnter", forA);
        Contact(b, "OnCollisionEnter", forB);
    }

    /// <summary>a enters b's trigger: OnTriggerEnter then OnTriggerStay on both sides (a Collider is added where missing).</summary>
    public static void Trigger(GameObject a, GameObject b) {
        if (!a || !b) return;
        RunStarts();
        if (!CanTouch(a) || !CanTouch(b)) return;
        // A missing Collider is added and b's collider is made a trigger. Unity never changes
        // colliders when a contact happens.
        Collider ca = a.GetComponent<Collider>() ?? a.AddComponent<Collider>();
        Collider cb = b.GetComponent<Collider>() ?? b.AddComponent<Collider>();
        cb.isTrigger = true;
        Contact(b, "OnTriggerEnter", ca);
        Contact(a, "OnTriggerEnter", cb);
        Contact(b, "OnTriggerStay", ca);
        Contact(a, "OnTriggerStay", cb);
    }

    /// <summary>"Root/Child/Grandchild" among the scene roots, inactive ones too; null if none.</summary>
    public static GameObject Find(string path) {
        if (string.IsNullOrEmpty(path)) return null;
        foreach (GameObject r in SceneRoots()) { GameObject g = FindPath(r, path, true); if (g != null) return g; }
        return null;
    }

    /// <summary>A new GameObject kept outside the scene (an asset), registered by name.</summary>
    public static GameObject Prefab(string name) {
        creatingAsset = true;
        try { GameObject g = new GameObject(name); prefabs[name] = g; return g; } finally { creatingAsset = false; }
    }
    public static GameObject FindPrefab(string name) { GameObject g; return prefabs.TryGetValue(name, out g) && g ? g : null; }

    /// <summary>Everything in the scene destroyed, time 0, timeScale 1, keys cleared, PlayerPrefs reloaded.</summary>
    public static void Reset() {
        pendingScene = null;
        foreach (GameObject r in new List<GameObject>(SceneRoots())) if (!r.destroyed) DestroyNow(r);
        coroutines.Clear(); invokes.Clear(); destroys.Clear();
        Time.time = 0f; Time.deltaTime = 0f; Time.scale = 1f; levelLoadTime = 0f; frameCount = 0;
        keysThisFrame = new HashSet<KeyCode>(); keysNext = new HashSet<KeyCode>();
        QuitRequested = false; sceneName = ""; sceneIndex = -1;
        QualitySettings.SetQualityLevel(0);
        UnityEngine.Advertisements.Advertisement.Reset();
        Store.AppStore.Reset();
        Social.Reset();
        PlayerPrefs.Load();
    }

    /// <summary>Scene roots.</summary>
    public static IEnumerable<GameObject> Roots { get { return new List<GameObject>(SceneRoots()); } }

    /// <summary>Every PlayerPrefs key and its value as text, sorted by key.</summary>
    public static IEnumerable<KeyValuePair<string, string>> PlayerPrefsEntries {
        get {
            List<KeyValuePair<string, string>> r = new List<KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, object> kv in PlayerPrefs.Entries)
                r.Add(new KeyValuePair<string, string>(kv.Key, kv.Value is float ? ((float)kv.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
            return r;
        }
    }

    // ================= scene objects =================
    internal static IEnumerable<GameObject> SceneObjects() { foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.asset) yield return g; }
    internal static IEnumerable<GameObject> SceneRoots() { foreach (GameObject g in SceneObjects()) if (g.transform.parentTr == null) yield return g; }
    internal static IEnumerable<Object> SceneObjectsOfType(Type type) {
        if (type == typeof(GameObject)) { foreach (GameObject g in SceneObjects()) if (g.activeInHierarchy) yield return g; yield break; }
        foreach (Component c in comps.ToArray())
            if (!c.destroyed && !c.go.asset && type.IsInstanceOfType(c) && c.go.activeInHierarchy) yield return c;
    }
    internal static GameObject FindPath(GameObject root, string path, bool includeInactive) {
        string[] parts = path.Split('/');
        if (root.name != parts[0]) return null;
        Transform t = root.transform;
        for (int i = 1; i < parts.Length && t != null; i++) {
            Transform next = null;
            foreach (Transform c in t.children) if (!c.destroyed && c.gameObject.name == parts[i] && (includeInactive || c.gameObject.activeSelf)) { next = c; break; }
            t = next;
        }
        return t == null ? null : t.gameObject;
    }

    static void LoadPending() {
        if (loading) return;
        loading = true;
        try {
            int guard = 0;
            while (pendingScene != null && guard++ < 100) {
                string name = pendingScene; pendingScene = null;
                foreach (GameObject r in new List<GameObject>(SceneRoots())) if (!r.destroyed) DestroyNow(r);
                sceneName = name; sceneIndex = sceneNames.IndexOf(name); levelLoadTime = Time.time;
                deferDepth++;
                try { builders[name](); }
                catch (Exception e) { Report("scene builder", name, e); }
                finally { deferDepth--; }
                foreach (Component c in comps.ToArray()) Refresh(c);
            }
        } finally { loading = false; }
    }

    // ================= lifecycle =================
    internal static void Refresh(GameObject g) {
        if (deferDepth > 0 || g.destroyed || g.asset) return;
        foreach (Component c in g.components.ToArray()) Refresh(c);
        foreach (Transform t in g.transform.children.ToArray()) if (!t.destroyed) Refresh(t.gameObject);
    }
    internal static void Refresh(Component c) {
        if (deferDepth > 0 || c.destroyed || c.go == null || c.go.asset) return;
        bool active = c.go.activeInHierarchy;
        if (active && !c.awoken) {
            c.awoken = true; Call(c, "Awake");
            if (c.destroyed) return;
            active = c.go.activeInHierarchy;
        }
        bool want = active && c.awoken && c.EnabledForLifecycle;
        if (want && !c.onEnabledCalled) { c.onEnabledCalled = true; Call(c, "OnEnable"); }
        else if (!want && c.onEnabledCalled) { c.onEnabledCalled = false; Call(c, "OnDisable"); }
        if (!active && c.awoken && c is MonoBehaviour && coroutines.Count > 0) StopCoroutines((MonoBehaviour)c, co => true);
    }

    /// <summary>Start on each enabled script not yet started; a frame begins with it, before input and contacts.</summary>
    public static void RunStarts() {
        for (int pass = 0; pass < 100; pass++) {
            bool any = false;
            foreach (Component c in comps.ToArray())
                if (!c.started && c.onEnabledCalled && !c.destroyed && !c.go.asset) { c.started = true; any = true; Call(c, "Start"); }
            if (!any) return;
        }
    }
    static void Phase(string message) {
        foreach (Component c in comps.ToArray())
            if (c.started && c.onEnabledCalled && !c.destroyed && !c.go.asset) Call(c, message);
    }

    // ================= destruction =================
    internal static void ScheduleDestroy(Object obj, float t) {
        // A zero delay outside a frame, such as from a host command, destroys the object at once.
        // Unity always waits until after the current Update loop.
        if (t <= 0f && !inFrame) { DestroyNow(obj); return; }
        destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(t, 0f)));
    }
    static void ProcessDestroys() {
        List<KeyValuePair<Object, float>> due = destroys.FindAll(d => d.Value <= Time.time + Eps);
        destroys.RemoveAll(d => d.Value <= Time.time + Eps || d.Key.destroyed);
        foreach (KeyValuePair<Object, float> d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
    }
    internal static void DestroyNow(Object obj) {
        if (obj.destroyed) return;
        if (obj is Transform) { Debug.LogError("A Transform goes only with its GameObject"); return; }
        GameObject g = obj as GameObject;
        if (g != null) {
            List<GameObject> tree = new List<GameObject>();
            Collect(g, tree);
            List<Component> cs = new List<Component>();
            foreach (GameObject x in tree) cs.AddRange(x.components);
            foreach (Component c in cs) if (c.onEnabledCalled && !c.destroyed) { c.onEnabledCalled = false; Call(c, "OnDisable"); }
            foreach (Component c in cs) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            foreach (Component c in cs) Kill(c);
            foreach (GameObject x in tree) x.destroyed = true;
            if (g.transform.parentTr != null) g.transform.parentTr.children.Remove(g.transform);
            objects.RemoveAll(x => x.destroyed);
        } else if (obj is Component) {
            Component c = (Component)obj;
            if (c.onEnabledCalled) { c.onEnabledCalled = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            Kill(c);
            if (c.go != null) c.go.components.Remove(c);
        } else obj.destroyed = true;
        comps.RemoveAll(x => x.destroyed);
    }
    static void Collect(GameObject g, List<GameObject> into) { into.Add(g); foreach (Transform t in g.transform.children) Collect(t.gameObject, into); }
    static void Kill(Component c) {
        c.destroyed = true;
        MonoBehaviour mb = c as MonoBehaviour;
        if (mb != null) { StopCoroutines(mb, co => true); CancelInvokes(mb, null); }
    }

    // ================= coroutines =================
    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
        if (routine == null) { Debug.LogError("StartCoroutine got no routine"); return null; }
        if (owner.destroyed || owner.go == null) return null;
        if (!owner.go.activeInHierarchy) {
            Debug.LogError("No coroutine on '" + owner.name + "': it is inactive");
            return null;
        }
        Coroutine co = new Coroutine { owner = owner, routine = routine };
        co.stack.Push(routine);
        coroutines.Add(co);
        Advance(co);
        return co;
    }
    internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which) {
        foreach (Coroutine co in coroutines.ToArray()) if (co.owner == (object)owner && !co.done && which(co)) co.done = true;
        coroutines.RemoveAll(co => co.done);
    }
    static void Advance(Coroutine co) {
        co.endOfFrame = false; co.resumeAt = -1f; co.frame = frameCount;
        while (!co.done) {
            IEnumerator top = co.stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { co.done = true; Report(co.owner.GetType().Name, IteratorName(top), e); break; }
            if (co.done) break;
            if (!more) { co.stack.Pop(); if (co.stack.Count == 0) co.done = true; continue; }
            object y = top.Current;
            if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
            if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForEndOfFrame) co.endOfFrame = true;
            // Reaching this point with null or any other yielded value, a started Coroutine
            // included, resumes the routine on the next frame. Unity instead waits for a yielded
            // Coroutine to finish.
            break;
        }
    }
    static void TickCoroutines(bool endOfFrame) {
        foreach (Coroutine co in coroutines.ToArray()) {
            if (co.done || co.owner.destroyed || co.endOfFrame != endOfFrame) continue;
            if (!endOfFrame && co.frame == frameCount) continue;
            if (co.resumeAt >= 0f && Time.time + Eps < co.resumeAt) continue;
            Advance(co);
        }
        coroutines.RemoveAll(co => co.done);
    }
    static string IteratorName(IEnumerator it) {
        string n = it.GetType().Name; int a = n.IndexOf('<'), b = n.IndexOf('>');
        return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
    }

    // ================= Invoke =================
    internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) {
        if (owner.destroyed) return;
        invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + Math.Max(time, 0f), repeat = repeat });
    }
    internal static void CancelInvokes(MonoBehaviour owner, string method) {
        foreach (Invocation i in invokes) if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
        invokes.RemoveAll(i => i.cancelled);
    }
    static void TickInvokes() {
        foreach (Invocation i in invokes.ToArray()) {
            int guard = 0;
            while (!i.cancelled && !i.owner.destroyed && i.at <= Time.time + Eps && guard++ < 1000) {
                if (i.repeat > 0f) i.at += i.repeat; else i.cancelled = true;
                MethodInfo m = Method(i.owner.GetType(), i.method, 0);
                if (m == null) { Debug.LogError("No method " + i.owner.GetType().Name + "." + i.method + " to invoke"); i.cancelled = true; break; }
                Invoke(i.owner, m, null);
            }
        }
        invokes.RemoveAll(i => i.cancelled || i.owner.destroyed);
    }

    // ================= messages =================
    static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
    static MethodInfo[] Methods(Type t, string name) {
        KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(t, name);
        MethodInfo[] r;
        if (methodCache.TryGetValue(key, out r)) return r;
        List<MethodInfo> l = new List<MethodInfo>();
        for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object) && b != typeof(object); b = b.BaseType)
            foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
        return methodCache[key] = l.ToArray();
    }
    static MethodInfo Method(Type t, string name, int args) { foreach (MethodInfo m in Methods(t, name)) if (m.GetParameters().Length == args) return m; return null; }
    // The receiving method for a message: one taking the value, else one taking nothing.
    static MethodInfo Receiver(Type t, string name, object value, bool hasValue) {
        MethodInfo none = null, one = null;
        foreach (MethodInfo m in Methods(t, name)) {
            ParameterInfo[] p = m.GetParameters();
            if (p.Length == 0) none = none ?? m;
            else if (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
            else if (!hasValue) one = one ?? m;
        }
        return hasValue ? one ?? none : none ?? one;
    }
    static object Invoke(Component c, MethodInfo m, object value) {
        object[] args = null;
        if (m.GetParameters().Length == 1) {
            Type pt = m.GetParameters()[0].ParameterType;
            args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
        }
        object r = null;
        try { r = m.Invoke(c, args); }
        catch (TargetInvocationException e) { Report(c.GetType().Name, m.Name, e.InnerException ?? e); return null; }
        catch (Exception e) { Report(c.GetType().Name, m.Name, e); return null; }
        if (r is IEnumerator && c is MonoBehaviour && m.ReturnType == typeof(IEnumerator)) return StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
        return r;
    }
    static void Call(Component c, string message) {
        MethodInfo m = Method(c.GetType(), message, 0);
        if (m != null) Invoke(c, m, null);
    }
    // Calls a method by name without starting what it returns (StartCoroutine(string) does that).
    internal static object CallByName(MonoBehaviour c, string name) {
        MethodInfo m = Method(c.GetType(), name, 0);
        if (m == null) return null;
        try { return m.Invoke(c, null); }
        catch (TargetInvocationException e) { Report(c.GetType().Name, m.Name, e.InnerException ?? e); return null; }
    }
    static bool Deliver(GameObject g, string name, object value, bool hasValue) {
        bool received = false;
        foreach (Component c in g.components.ToArray()) {
            if (c.destroyed || !(c is MonoBehaviour)) continue;
            MethodInfo m = Receiver(c.GetType(), name, value, hasValue);
            if (m == null) continue;
            received = true;
            Invoke(c, m, value);
        }
        return received;
    }
    static void NoReceiver(string name, SendMessageOptions options) {
        if (options == SendMessageOptions.RequireReceiver) Debug.LogError("No script took message " + name);
    }
    internal static void Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions options) {
        if (g.destroyed || !g.activeInHierarchy) return;
        if (!Deliver(g, name, value, hasValue)) NoReceiver(name, options);
    }
    internal static void SendUpwards(GameObject g, string name, object value, bool hasValue, SendMessageOptions options) {
        bool any = false;
        for (Transform t = g.transform; t != null; t = t.parentTr) if (t.gameObject.activeInHierarchy) any |= Deliver(t.gameObject, name, value, hasValue);
        if (!any) NoReceiver(name, options);
    }
    // The engine makes no contact for an inactive object, a disabled collider or a body that detects no collisions.
    static bool CanTouch(GameObject g) {
        if (g.destroyed || !g.activeInHierarchy) return false;
        Collider c = g.GetComponent<Collider>();
        if (c != null && !c.enabled) return false;
        Rigidbody rb = BodyOf(g);
        return rb == null || rb.detectCollisions;
    }
    // The nearest Rigidbody on the object or above it.
    static Rigidbody BodyOf(GameObject g) {
        for (Transform t = g.transform; t != null; t = t.parentTr) {
            Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
            if (rb != null) return rb;
        }
        return null;
    }
    // A contact goes to the scripts of the object and of the object carrying its Rigidbody (disabled scripts too).
    static void Contact(GameObject g, string name, object arg) {
        if (g.destroyed || !g.activeInHierarchy) return;
        // The body's object is picked before any callback runs (a part may detach in its own handler).
        Rigidbody rb = BodyOf(g);
        GameObject body = rb != null && rb.gameObject != g ? rb.gameObject : null;
        Deliver(g, name, arg, true);
        if (body != null) Deliver(body, name, arg, true);
    }

    public static void Report(string type, string method, Exception e) {
        string[] lines = (e.StackTrace ?? "").Split('\n');
        // Only the message and the first stack line are printed. Unity logs the full stack trace
        // of the exception.
        Console.WriteLine("Exception in " + type + "." + method + ": " + e.Message + (lines[0].Trim().Length > 0 ? "\n  " + lines[0].Trim() : ""));
    }
}
}
