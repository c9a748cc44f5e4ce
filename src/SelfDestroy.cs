using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Removes its game object one second after it starts.
/// </summary>
public class SelfDestroy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("DestroyObject");
    }

    IEnumerator DestroyObject()
    {
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }
}
