// Stand-in for the Unity engine: Object identity, destruction, Instantiate and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine {
public class Object {
    internal bool destroyed;
    string objName = "";
    public virtual string name { get { return objName; } set { objName = value; } }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }

    static bool Dead(Object o) { return (object)o == null || o.destroyed; }
    public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !Dead(o); }
    public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
    public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.ScheduleDestroy(obj, t); }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    public static T[] FindObjectsOfType<T>() where T : Object { List<T> r = new List<T>(); foreach (Object o in Engine.SceneObjectsOfType(typeof(T))) r.Add((T)o); return r.ToArray(); }
    public static Object FindObjectOfType(Type type) { foreach (Object o in Engine.SceneObjectsOfType(type)) return o; return null; }

    // ---- Instantiate: deep copy of the hierarchy; references inside the copy point at the copies ----
    static Object Clone(Object original, Vector3 position, Quaternion rotation) {
        if (Dead(original)) throw new ArgumentException("Instantiate got nothing to copy");
        GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
        // Only GameObjects and Components are copied in this stub. Any other Object, such as a
        // ScriptableObject, comes back as the original itself, whereas Unity returns a new copy of
        // it.
        if (srcRoot == null) return original;
        Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        Engine.deferDepth++;
        GameObject copy;
        try {
            copy = CopyTree(srcRoot, map, false);
            copy.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, kv.Key.GetType().Assembly == typeof(Object).Assembly);
            Transform ct = copy.transform;
            ct.position = position; ct.rotation = rotation;
        } finally { Engine.deferDepth--; }
        Engine.Refresh(copy);
        return map.ContainsKey(original) ? (Object)map[original] : copy;
    }

    static GameObject CopyTree(GameObject src, Dictionary<object, object> map, bool asset) {
        GameObject dst = new GameObject(src.name);
        map[src] = dst; map[src.transform] = dst.transform;
        dst.tag = src.tag; dst.layer = src.layer; dst.asset = asset; dst.activeSelfFlag = src.activeSelf;
        Transform st = src.transform, dt = dst.transform;
        dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
        foreach (Component c in src.components) {
            if (c is Transform || c.destroyed) continue;
            Component n = dst.AddComponent(c.GetType());
            if (n is Behaviour && c is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
            map[c] = n;
        }
        foreach (Transform child in st.children.ToArray()) {
            if (child.destroyed) continue;
            GameObject cc = CopyTree(child.gameObject, map, asset);
            cc.transform.AttachTo(dt);
        }
        return dst;
    }

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    internal static FieldInfo[] Fields(Type t) {
        FieldInfo[] r;
        if (fieldCache.TryGetValue(t, out r)) return r;
        List<FieldInfo> l = new List<FieldInfo>();
        for (Type b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour); b = b.BaseType)
            foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) l.Add(f);
        return fieldCache[t] = l.ToArray();
    }

    static bool Serialized(FieldInfo f) {
        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
    }

    // Engine types copy all their state; game scripts copy their serialized fields only (as Unity does).
    static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all) {
        foreach (FieldInfo f in Fields(src.GetType())) {
            if (!all && !Serialized(f)) continue;
            object v = CopyValue(f.GetValue(src), map, all);
            if (v != Keep) f.SetValue(dst, v);
        }
    }

    static readonly object Keep = new object(); // not serialized by Unity: the copy keeps its own initial value
    static object CopyValue(object v, Dictionary<object, object> map, bool all) {
        if (v == null) return null;
        object m;
        if (v is Object) return map.TryGetValue(v, out m) ? m : v;
        Type t = v.GetType();
        if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
        if (map.TryGetValue(v, out m)) return m;
        // Unity does not serialize delegates, so a script copied there keeps its own initial value
        // for such a field. This stub copies the delegate instead, rebinding each part whose
        // target was copied to that copy.
        if (v is Delegate) {
            List<Delegate> parts = new List<Delegate>();
            foreach (Delegate d in ((Delegate)v).GetInvocationList()) {
                object target;
                if (d.Target != null && map.TryGetValue(d.Target, out target) && !d.Method.IsStatic) parts.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else parts.Add(d);
            }
            return map[v] = Delegate.Combine(parts.ToArray());
        }
        if (v is Array) {
            Array a = (Array)v, n = (Array)a.Clone(); map[v] = n;
            // Arrays of rank above one keep the shallow clone made above, so they share their
            // elements with the source. Unity does not serialize multidimensional arrays, so there
            // the copied script keeps its own initial value for such a field.
            if (a.Rank == 1) for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, all); n.SetValue(e == Keep ? null : e, i); }
            return n;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
            IList l = (IList)Activator.CreateInstance(t); map[v] = l;
            foreach (object e in (IList)v) { object ce = CopyValue(e, map, all); l.Add(ce == Keep ? null : ce); }
            return l;
        }
        bool engineType = t.Assembly == typeof(Object).Assembly;
        if (!engineType && (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System"))) return all ? v : Keep;
        object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); map[v] = c;
        for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
            foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            { object fv = CopyValue(f.GetValue(v), map, all || engineType); f.SetValue(c, fv == Keep ? f.GetValue(v) : fv); }
        return c;
    }
}
}
