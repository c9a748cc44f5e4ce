/*
 * Destroys the whole hierarchy this object belongs to, from its root down, destroyTime seconds
 * after it starts.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float destroyTime = 1f;

    private void Start()
    {
        StartCoroutine(DestroyAfterTime());
    }

    IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(destroyTime);

        if(transform.root.gameObject!=null)
            Destroy(transform.root.gameObject);
    }
}
