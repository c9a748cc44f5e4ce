// Stand-in for the Unity engine: GameObject (components, activity, tags, look-ups, messages).
using System;
using System.Collections.Generic;
namespace UnityEngine {
public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfFlag = true, asset;
    Transform tr;
    public GameObject(string name, params Type[] components) {
        this.name = name;
        asset = Engine.creatingAsset;
        tr = new Transform(); Attach(tr);
        Engine.objects.Add(this);
        foreach (Type t in components) AddComponent(t);
    }
    public Transform transform { get { return tr; } }
    public GameObject gameObject { get { return this; } }
    public string tag { get; set; } = "Untagged";
    /// <summary>
    /// Any int is stored here; Unity accepts only layers 0 to 31 and reports an error for any other
    /// value.
    /// </summary>
    public int layer { get; set; }
    public bool activeSelf { get { return activeSelfFlag; } }
    public bool activeInHierarchy {
        get { for (Transform t = tr; t != null; t = t.parentTr) if (!t.gameObject.activeSelfFlag || t.gameObject.destroyed) return false; return true; }
    }
    public void SetActive(bool value) {
        if (destroyed || value == activeSelfFlag) return;
        activeSelfFlag = value;
        Engine.Refresh(this);
    }

    internal void Attach(Component c) { c.go = this; components.Add(c); Engine.comps.Add(c); }
    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type type) {
        if (type == typeof(Transform)) return tr;
        Component c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        Engine.Refresh(c);
        return c;
    }

    public Component GetComponent(Type type) { foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
    public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }
    public Component GetComponent(string type) { foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c; return null; }
    public T GetComponentInChildren<T>(bool includeInactive = false) { List<Component> l = Collect(typeof(T), includeInactive, 1, true); return l.Count > 0 ? (T)(object)l[0] : default(T); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(Collect(type: typeof(T), includeInactive: includeInactive, mode: 1)); }

    static T[] Cast<T>(List<Component> l) { T[] r = new T[l.Count]; for (int i = 0; i < r.Length; i++) r[i] = (T)(object)l[i]; return r; }
    // mode 0: this object; 1: this and children depth first.
    List<Component> Collect(Type type, bool includeInactive, int mode, bool first = false) {
        List<Component> r = new List<Component>();
        Walk(this, type, includeInactive, mode, first, r);
        return r;
    }
    // The object asked is always searched itself, so a hidden label's own Text is found.
    static void Walk(GameObject g, Type type, bool includeInactive, int mode, bool first, List<Component> r, bool self = true) {
        if (self || includeInactive || g.activeInHierarchy)
            foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (first) return; }
        if (mode == 1) foreach (Transform ch in g.tr.children.ToArray()) { if (first && r.Count > 0) return; if (!ch.destroyed) Walk(ch.gameObject, type, includeInactive, 1, first, r, false); }
    }

    public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options); }
    public void SendMessageUpwards(string methodName, SendMessageOptions options) { Engine.SendUpwards(this, methodName, null, false, options); }

    // ---- static look-ups over active scene objects ----
    public static GameObject Find(string name) {
        foreach (GameObject g in Engine.SceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
        return null;
    }
    /// <summary>
    /// An undefined tag gives null in this stub, while Unity throws a UnityException for a tag that
    /// is not in its tag list.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject g in Engine.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) return g; return null; }
    /// <summary>
    /// An undefined tag gives an empty array here, while Unity throws for it.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) {
        List<GameObject> r = new List<GameObject>();
        foreach (GameObject g in Engine.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) r.Add(g);
        return r.ToArray();
    }
}
}
