// Stand-in for the Unity engine: the Transform tree and its positions and rotations.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine {
public class Transform : Component, IEnumerable {
    internal Transform parentTr;
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 localPos, localScl = Vector3.one;
    Quaternion localRot = Quaternion.identity;

    public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
    public Quaternion localRotation { get { return localRot; } set { localRot = value.normalized; } }
    public Vector3 localScale { get { return localScl; } set { localScl = value; } }
    public Vector3 position {
        get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
        set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
        get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
        set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
    }
    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
    public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
    public Vector3 forward { get { return rotation * Vector3.forward; } }
    public Vector3 right { get { return rotation * Vector3.right; } }
    public Vector3 up { get { return rotation * Vector3.up; } }

    /// <summary>
    /// Public in Unity; internal here, so only this stub's own code can call it.
    /// </summary>
    internal Vector3 TransformPoint(Vector3 p) {
        for (Transform t = this; t != null; t = t.parentTr) p = t.localRot * Vector3.Scale(t.localScl, p) + t.localPos;
        return p;
    }
    /// <summary>
    /// Public in Unity; internal here. An axis with zero scale gives 0 instead of dividing.
    /// </summary>
    internal Vector3 InverseTransformPoint(Vector3 p) {
        List<Transform> chain = new List<Transform>();
        for (Transform t = this; t != null; t = t.parentTr) chain.Insert(0, t);
        foreach (Transform t in chain) {
            p = Quaternion.Inverse(t.localRot) * (p - t.localPos);
            p = new Vector3(t.localScl.x != 0 ? p.x / t.localScl.x : 0, t.localScl.y != 0 ? p.y / t.localScl.y : 0, t.localScl.z != 0 ? p.z / t.localScl.z : 0);
        }
        return p;
    }

    public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
    public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) {
        if (index < 0 || index >= children.Count) throw new System.ArgumentOutOfRangeException("index", "No child " + index + " under " + name);
        return children[index];
    }
    public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    public Transform Find(string path) {
        Transform t = this;
        foreach (string part in path.Split('/')) {
            Transform found = null;
            foreach (Transform c in t.children) if (c.gameObject.name == part && !c.destroyed) { found = c; break; }
            if (found == null) return null;
            t = found;
        }
        return t;
    }

    public void SetParent(Transform p) { SetParent(p, true); }
    public void SetParent(Transform p, bool worldPositionStays) {
        for (Transform t = p; t != null; t = t.parentTr) if (t == this) { Debug.LogError(name + " can't go under itself or its own child"); return; }
        Vector3 wp = position; Quaternion wr = rotation;
        AttachTo(p);
        if (worldPositionStays) { position = wp; rotation = wr; }
        if (p != null && p.gameObject.asset) MarkAsset(this);
        Engine.Refresh(gameObject);
    }
    internal void AttachTo(Transform p) {
        if (parentTr != null) parentTr.children.Remove(this);
        parentTr = p;
        if (p != null) p.children.Add(this);
    }
    static void MarkAsset(Transform t) { t.gameObject.asset = true; foreach (Transform c in t.children) MarkAsset(c); }

    public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }
    public void Rotate(Vector3 axis, float angle) { localRotation = localRot * Quaternion.AngleAxis(angle, axis); }
    /// <summary>
    /// Unity also has LookAt(Transform) and an overload whose up vector defaults to Vector3.up;
    /// here worldUp must always be given.
    /// </summary>
    public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
        Vector3 d = worldPosition - position;
        if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
    }
}
}
