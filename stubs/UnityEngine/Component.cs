// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages).
using System;
using System.Collections;
namespace UnityEngine {
public class Component : Object {
    internal GameObject go;
    internal bool awoken, onEnabledCalled, started;
    public GameObject gameObject { get { return go; } }
    public Transform transform { get { return go == null ? null : go.transform; } }
    public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
    public string tag { get { return go.tag; } set { go.tag = value; } }
    internal virtual bool EnabledForLifecycle { get { return true; } }

    public T GetComponent<T>() { return go.GetComponent<T>(); }
    public Component GetComponent(string type) { return go.GetComponent(type); }
    public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

    public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
}

public class Behaviour : Component {
    internal bool enabledFlag = true;
    public bool enabled { get { return enabledFlag; } set { if (enabledFlag == value) return; enabledFlag = value; Engine.Refresh(this); } }
    public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && go != null && go.activeInHierarchy; } }
    internal override bool EnabledForLifecycle { get { return enabledFlag; } }
}

public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    public Coroutine StartCoroutine(string methodName) {
        object r = Engine.CallByName(this, methodName);
        if (!(r is IEnumerator)) { Debug.LogError("No coroutine method " + methodName); return null; }
        Coroutine co = Engine.StartCoroutine(this, (IEnumerator)r);
        if (co != null) co.methodName = methodName;
        return co;
    }
    public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
    public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
    public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }

    public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
}
}
