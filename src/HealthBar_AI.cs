/*
 * Drives a slider from the health of the DamageManager on the parent object, counting either
 * remaining parts or remaining damage capacity, and reports the AI's death to the
 * ArenaEndlessManager once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HealthBar_AI : MonoBehaviour
{
    public DamageManager ai;
    public Slider aislider;
    public bool useDeform;
    public int totalAIParts;
    public bool isDead;
    private bool isActive;

    // Use this for initialization
    private void Start()
    {
        // Requires the parent to carry a DamageManager; the deform flag is copied here and not
        // reread later.
        ai = transform.parent.GetComponent<DamageManager>();
        useDeform = ai.useDeform;
        StartCoroutine(PrepareAI());
        isDead = false;
    }

    private IEnumerator PrepareAI()
    {
        // Waits 0.3 s before reading totalParts; Update stays idle through isActive until the
        // slider ranges are set.
        yield return new WaitForSeconds(0.3f);
        totalAIParts = ai.totalParts;

        if (!useDeform)
        {
            aislider.maxValue = totalAIParts;
            aislider.value = totalAIParts;
        }

        if (useDeform)
        {
            aislider.maxValue = ai.maxDamage;
            aislider.value = ai.maxDamage;
        }

        isActive = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!isActive)
        {
            return;
        }

        if (GameManager.I.inGame)
        {
            if (!ai.isDead)
            {
                if (!useDeform)
                {
                    // For example, 10 parts with 3 detached shows 7.
                    aislider.value = totalAIParts - ai.detachedParts;
                }

                if (useDeform)
                {
                    aislider.value = ai.maxDamage - ai.currentDamage;
                }
            }

            if (ai.isDead)
            {
                // Deactivating this object stops Update, so the death is reported once.
                SimulatorManager.I.gameObject.GetComponent<ArenaEndlessManager>().AI_Died(ai.gameObject);
                isDead = true;
                gameObject.SetActive(false);
            }
        }
    }
}
