/*
 * Runs an arena round with three AI opponents and the player. After a half-second start delay it
 * reads each vehicle's part count into a health slider, and on each in-game frame it lowers the
 * sliders by the number of detached parts. An AI's death is counted once, shows a notification for
 * one second and hides that AI's slider. Three deaths end the round as a win, and more than ten
 * lost player parts end it as a fail. The player's DamageManager is taken from GameManager, and
 * the three Add fields can raise its damage resistance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ArenaManager : MonoBehaviour
{
    public DamageManager ai1; 
    public DamageManager ai2;
    public DamageManager ai3;
    public DamageManager player; 

    public Slider ai1slider;
    public Slider ai2slider;
    public Slider ai3slider;
    public Slider playerSlider;

    /// <summary>
    /// Part counts are read once during preparation. Each slider shows this count minus the
    /// detached parts, so 12 parts with 3 detached reads 9.
    /// </summary>
    public int total1, total2, total3;
    public int totalDead;

    public GameObject notificationLabel;

    public bool overridePlayerData;
    public float velocityAdd; // added to the minimum impact velocity
    public float looseAdd; // detachable part loose value, increase in strength
    public float breakAdd; // detachable part break force, increase in strength

    void Start()
    {
        StartCoroutine(PrepareValues());
        StartCoroutine(OverridePlayerValues());
    }

    IEnumerator OverridePlayerValues()
    {
        // This waits the same half second as PrepareValues, which is the method that assigns
        // player from GameManager. The override acts on whatever player holds when this coroutine
        // resumes.
        yield return new WaitForSeconds(0.5f);

        if(overridePlayerData)
        {
            player.GetComponent<DamageManager>().OverridePlayerValues(velocityAdd, looseAdd, breakAdd);
        }
    }

    IEnumerator PrepareValues()
    {
        yield return new WaitForSeconds(0.5f);

        player = GameManager.I.playerObject.GetComponent<DamageManager>();

        total1 = ai1.totalParts;
        total2 = ai2.totalParts;
        total3 = ai3.totalParts;

        ai1slider.maxValue = total1;
        ai2slider.maxValue = total2;
        ai3slider.maxValue = total3;

        ai1slider.value = total1;
        ai2slider.value = total2;
        ai3slider.value = total3;

        int totalPlayerParts = player.totalParts;

        playerSlider.maxValue = totalPlayerParts;
        playerSlider.value = totalPlayerParts;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.I.inGame)
        {
            if (!ai1.isDead)
            {
                ai1slider.value = total1-ai1.detachedParts;
            }

            if (!ai2.isDead)
            {
                ai2slider.value = total2-ai2.detachedParts;
            }

            if (!ai3.isDead)
            {
                ai3slider.value = total3-ai3.detachedParts;
            }

            // Hiding the slider is what keeps a death from being counted twice, because
            // isActiveAndEnabled is false on every later frame.
            if (ai1.isDead && ai1slider.isActiveAndEnabled)
            {
                totalDead++;
                StartCoroutine(ShowDeadLabel());
                ai1slider.gameObject.SetActive(false);
            }

            if (ai2.isDead && ai2slider.isActiveAndEnabled)
            {
                totalDead++;
                ai2slider.gameObject.SetActive(false);

                StartCoroutine(ShowDeadLabel());
            }

            if (ai3.isDead && ai3slider.isActiveAndEnabled)
            {
                totalDead++;
                ai3slider.gameObject.SetActive(false);

                StartCoroutine(ShowDeadLabel());
            }

            int totalPlayerParts = player.totalParts;

            playerSlider.value = totalPlayerParts-player.detachedParts;

            // A frame where both hold ends the round once, as a win. The manager is disabled, not
            // deactivated, so the last "Opponent crushed!!!" label still hides.
            if(totalDead == 3)
            {
                GameManager.I.EndGame("Win");
                this.enabled = false;
            }

            else if(player.detachedParts > 10)
            {
                // This is reached only when the win check fails in the same frame, so eleven or
                // more lost player parts end the round.
                GameManager.I.EndGame("Fail");
                this.enabled = false;
            }
        }
    }

    IEnumerator ShowDeadLabel()
    {
        notificationLabel.gameObject.GetComponentInChildren<Text>().text = "Opponent crushed!!!";
        notificationLabel.SetActive(true);
        yield return new WaitForSeconds(1.0f); 
        notificationLabel.SetActive(false);
    }
}
