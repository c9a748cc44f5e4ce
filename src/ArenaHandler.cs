/*
 * Sets up an arena match. Awake hides the gameplay camera, and Start takes the player car from
 * GameManager, spawns one opponent per aiCar prefab at shuffled spawn points, and starts a
 * countdown. During the intro the player controller, VehicleCamera and opponents are frozen, and
 * name tags face introCamera. When CountDown ends or SkipIntro is called, the cameras swap, the
 * tags retarget and control is enabled. LevelProgress counts knocked-out opponents and sends
 * GameWin to the player car.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class ArenaHandler : MonoBehaviour {

    //befor started
    internal GameObject playerCar;
	public GameObject[] aiCar;
    public Transform[] aiSpawn;
    //after started
    public Text[] AIBoardLabels;
    public Camera introCamera;
    public Camera gameplayCamera;
    public GameObject controllerHUD;
    private List<GameObject> allAiCars = new List<GameObject>();
    private int diedAICars = 0;
    internal AINameTag[] nametags;
    public int countDownTimer = 5;
    void Awake()
    {
        gameplayCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Camera>();
        gameplayCamera.gameObject.SetActive(false);
    }
    void Start()
    {
        playerCar = GameManager.I.playerObject;
        SpawnAI();
        // Started by name so that SkipIntro's StopCoroutine("CountDown") can stop it; Unity's
        // string overload only stops coroutines that were started with a string.
        StartCoroutine("CountDown");
    }


    public void SpawnAI()
    {

        // Shuffling before the spawn loop gives each prefab a random spawn point. Car i takes
        // aiSpawn[i], so aiSpawn needs at least aiCar.Length entries.
        reshuffle(aiSpawn);

        playerCar.SendMessage("DisableController");
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<VehicleCamera>().enabled = false; 

        // initilize wayponts
        List<Transform> waypoints = new List<Transform>();
        waypoints.Add(playerCar.transform);

        for (int i = 0; i < aiCar.Length; i++)
        {
            GameObject carAINew = Instantiate(aiCar[i], aiSpawn[i].transform.position, aiSpawn[i].transform.rotation) as GameObject;
            // Spawned frozen; CountDown or SkipIntro sets canControl back to true.
            carAINew.GetComponent<SAICSmartAICar>().canControl = false;
            carAINew.GetComponent<SAICSmartAICar>().AIIndex = i;
            waypoints.Add(carAINew.transform);
            allAiCars.Add(carAINew.gameObject);

        }
        // Opponent i stands at waypoints[i + 1], so the draw skips that entry.
        for (int i = 0; i < aiCar.Length; i++)
        {
            // The int Range excludes its upper bound, so w runs 0..Count-2 and the shift maps it
            // onto every index except i + 1. With three opponents (Count 4) and i = 1, w = 0, 1, 2
            // picks waypoints 0, 1, 3.
            int w = UnityEngine.Random.Range(0, waypoints.Count - 1);
            allAiCars[i].GetComponent<SAICSmartAICar>().waypoint = waypoints[w < i + 1 ? w : w + 1];
        }

        // Runs after the spawn loop, so tags on the cars just created are found too.
        nametags = FindObjectsOfType<AINameTag>();
        foreach (AINameTag tag in nametags)
        {
            tag.cam = introCamera.transform;
        }

    }
    private void reshuffle(Transform[] trans)
    {

        //Go through all the transform objects
        for (int t = 0; t < trans.Length; t++)
        {
            Transform holder = trans[t];
            // Range(t, Length) can return t itself, which leaves the element in place; each
            // position only swaps with itself or a later one.
            int r = UnityEngine.Random.Range(t, trans.Length);
            trans[t] = trans[r];
            trans[r] = holder;
        }
    }
    void Update () {
        
    }

    IEnumerator CountDown()
    {
        yield return new WaitForEndOfFrame();
        controllerHUD.SetActive(false);
        yield return new WaitForSeconds(countDownTimer);
        introCamera.gameObject.SetActive(false);
        gameplayCamera.gameObject.SetActive(true);

        foreach(AINameTag tag in nametags)
        {
            tag.cam = gameplayCamera.transform;
        }

        foreach(GameObject go in allAiCars)
        {
            go.GetComponent<SAICSmartAICar>().canControl = true;
        }

        playerCar.SendMessage("EnableController");
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<VehicleCamera>().enabled = true;
        introCamera.gameObject.SetActive(false);

        controllerHUD.SetActive(true);
       
    }

    private void LevelProgress()
    {
        diedAICars += 1;
        // Each call counts one, whichever car it concerns. Because the test is ==, calls after the
        // count passes aiCar.Length send nothing more.
        if(diedAICars==aiCar.Length)
        {
            playerCar.SendMessage("GameWin");
        }

    }
    public void SkipIntro()
    {
        // Brings the match to the same state CountDown reaches at its end, without the wait.
        StopCoroutine("CountDown");

        introCamera.gameObject.SetActive(false);
        gameplayCamera.gameObject.SetActive(true);

        foreach (AINameTag tag in nametags)
        {
            tag.cam = gameplayCamera.transform;
        }

        foreach (GameObject go in allAiCars)
        {
            go.GetComponent<SAICSmartAICar>().canControl = true;
        }

        playerCar.SendMessage("EnableController");
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<VehicleCamera>().enabled = true;
        controllerHUD.SetActive(true);
    }
}
