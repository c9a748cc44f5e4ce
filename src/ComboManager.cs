/*
 * Groups hits that come close together in time into combos and sums the damage reported during
 * each one, keeping every finished combo's total. RecordHit starts or extends a combo based on the
 * time since the last combo hit, and RecordDamage adds amounts to the running total. Update closes
 * the combo once half of timeStepMax passes without a combo hit. While a combo runs, time plays at
 * half the global scale and a slow-motion camera is shown. The label shows the largest combo total
 * and turns green once it beats the level's best score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ComboManager : MonoBehaviour
{
    /// <summary>
    /// This is a window in seconds. Hits closer together than this join a combo, and a combo closes
    /// after half this time passes with no new hit.
    /// </summary>
    public float timeStepMax;
    public float lastHitTime;
    public float lastComboTime;
    public string[] partHitList;
    public string[] tempList;
    public int listStartingSize;
    public bool isCrashing;

    public GameObject crashSloMoCam;
    public GameObject maxDamageLabel;

    Text damageAmountUI;
    Image damageBg;

    public float[] comboDamages;
    public float lastComboDamage;
    float levelScore;
    Coroutine pointsLabelRoutine;
    


    private void Start()
    {
        
        crashSloMoCam.gameObject.SetActive(false);

        damageAmountUI = maxDamageLabel.GetComponentInChildren<Text>();
        damageBg = maxDamageLabel.GetComponentInChildren<Image>();

        damageBg.color = Color.red;

        // The best score is read only once, so a best score that changes later in the level does
        // not move the green threshold.
        levelScore = SimulatorManager.I.currentActiveLevel.gameObject.GetComponent<LevelScore>().bestScore;
    }

    private void Update()
    {
        // Example with timeStepMax 2: hits at 10.0 and 11.5 form a combo, and it closes on the
        // first frame where the timer passes 12.5.
        if (isCrashing)
        {
            if (TimeManager.I.timer - lastComboTime > timeStepMax/2)
            {
                isCrashing = false;

                if (comboDamages.Length > 0)
                {
                    float[] oldList = new float[comboDamages.Length];

                    int i = 0;
                    foreach (float item in comboDamages)
                    {
                        oldList[i] = item;
                        i++;
                    }

                    comboDamages = new float[oldList.Length + 1];

                    int j = 0;
                    foreach (float item in oldList)
                    {
                        comboDamages[j] = item;

                        j++;
                    }

                    // The finished total is appended as a new last element, so comboDamages holds
                    // one entry per closed combo, in order.
                    comboDamages[comboDamages.Length - 1] = lastComboDamage;
                }
                else
                {
                    comboDamages = new float[comboDamages.Length + 1];
                    comboDamages[comboDamages.Length - 1] = lastComboDamage;
                }



                lastComboDamage = 0f;
            }
        }

        if(isCrashing)
        {
            Time.timeScale = GameManager.I.globalTimeScale/2;
            crashSloMoCam.gameObject.SetActive(true);
        }
        else if (crashSloMoCam.activeSelf)
        {
            // The time scale is restored only on the frame the camera is still active, so normal
            // play does not rewrite timeScale every frame.
            Time.timeScale = GameManager.I.globalTimeScale;
            crashSloMoCam.gameObject.SetActive(false);
        }

        if (comboDamages.Length != 0)
        {
            damageAmountUI.text = "Max Combo Damage: $" + comboDamages.Max();

            if(comboDamages.Max() > levelScore)
            {
                damageBg.color = Color.green;
            }
        }
    }

    public void RecordHit(string partName)
    {
        lastHitTime = TimeManager.I.timer;

        // A hit within timeStepMax of the previous combo hit extends the combo; a later hit starts
        // a new part list with only this part, and a new damage total.
        if (TimeManager.I.timer-lastComboTime < timeStepMax)
        {
            if (isCrashing == false)
            {
                isCrashing = true;
            }

            tempList = new string[partHitList.Length + 1];

            int i = 0;
            foreach (string item in partHitList)
            {
                tempList[i] = item;

                i++;
            }

            tempList[tempList.Length - 1] = partName;

            partHitList = new string[tempList.Length];

            int j = 0;
            foreach (string item in tempList)
            {
                partHitList[j] = item;

                j++;
            }

            tempList = new string[0];

            lastComboTime = lastHitTime;
        }
        else
        {
            // A lone hit does not slow time, because isCrashing is only set by a second hit inside
            // the window.
            lastComboTime = lastHitTime;
            partHitList = new string[1];
            partHitList[0] = partName;
            lastComboDamage = 0f;
        }
    }

    public void RecordDamage(float amount)
    {
        if(amount!=0)
        {
            lastComboDamage += amount;

            // A newer amount restarts the label's second.
            if (pointsLabelRoutine != null) StopCoroutine(pointsLabelRoutine);
            pointsLabelRoutine = StartCoroutine(ShowPointsLabel(amount));
        }
    }

    public void AllGrounded()
    {

    }

    /// <summary>
    /// Shows the single amount just recorded, not the combo total, for one second.
    /// </summary>
    IEnumerator ShowPointsLabel(float amount)
    {
        MenuHandlerGameplay.Instance.lostPointsLabel.GetComponentInChildren<Text>().text = "+ $" + amount.ToString();
        MenuHandlerGameplay.Instance.lostPointsLabel.SetActive(true);
        yield return new WaitForSeconds(1.0f); 
        MenuHandlerGameplay.Instance.lostPointsLabel.SetActive(false);
    }

    IEnumerator SloMoOff()
    {
        yield return new WaitForSeconds(timeStepMax/2);
        isCrashing = false;
    }
}
