// Stand-in for the detachable car part script: a part that comes off on a hard impact and tells the game.
using System;
using System.Reflection;
using UnityEngine;

public class DetachablePart : MonoBehaviour
{
    public float looseForce = 5f;
    public float breakForce = 10f;

    bool detached;

    // The forces are compared with the impact's relative speed. One beating breakForce takes the part off, once:
    // the vehicle's DamageManager hears DeductPart(), then the part leaves the vehicle. In crash mode the hit and
    // the damage it did (the rise of the DamageManager's currentDamage) also go to the ComboManager.
    void OnCollisionEnter(Collision collision)
    {
        if (detached || collision.relativeVelocity.magnitude <= breakForce) return;
        detached = true;
        Component owner = FindUpwards("DamageManager");
        int before = ReadInt(owner, "currentDamage");
        SendMessageUpwards("DeductPart", SendMessageOptions.DontRequireReceiver);
        int damage = ReadInt(owner, "currentDamage") - before;
        transform.SetParent(null);

        if (!(Field(FindInScene("GameManager"), "isCrashMode") is bool crash) || !crash) return;
        Component combo = FindInScene("ComboManager");
        if (combo == null) return;
        combo.GetType().GetMethod("RecordHit").Invoke(combo, new object[] { gameObject.name });
        combo.GetType().GetMethod("RecordDamage").Invoke(combo, new object[] { (float)damage });
    }

    Component FindUpwards(string typeName)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            Component c = t.GetComponent(typeName);
            if (c != null) return c;
        }
        return null;
    }

    static Component FindInScene(string typeName)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = a.GetType(typeName);
            if (type != null) return FindObjectOfType(type) as Component;
        }
        return null;
    }

    static object Field(Component c, string name)
    {
        FieldInfo f = c == null ? null : c.GetType().GetField(name);
        return f == null ? null : f.GetValue(c);
    }

    static int ReadInt(Component c, string name)
    {
        return Field(c, name) is int i ? i : 0;
    }
}
