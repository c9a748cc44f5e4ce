/*
 * Sorts the direct children of this object into typed lists by exact name match, tags them, and
 * keeps one MeshRenderer per child. A coroutine then runs every 0.04 seconds and measures each
 * active child's distance to the Player-tagged object. It shows the renderer within 50 units,
 * hides it farther out, and spins the child's first child within 30 units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectableObjets : MonoBehaviour
{
    private Transform player;
    private float distance;
    public string batteryName = "Battery Name";
    public string twentyFiveDollarsName = "25 Coins Name";
    public string fiftyDollarsName = "50 Coins Name";
    public string hundredDollarsName = "100 Coins Name";
    public string fiveHundredDollarsName = "500 Coins Name";

    /// <summary>
    /// Entries here line up by index with collectableRenderers, because both lists are filled in
    /// the same child order.
    /// </summary>
    public List<Transform> collectableObjects = new List<Transform>();
    public List<MeshRenderer> collectableRenderers = new List<MeshRenderer>();
    public List<Transform> batteries = new List<Transform>();
    public List<Transform> fiftyDollars = new List<Transform>();
    public List<Transform> twentyFiveDollars = new List<Transform>();
    public List<Transform> hundredDollars = new List<Transform>();
    public List<Transform> fiveHundredDollars = new List<Transform>();

    public float objectRotateSpeed = 100.0f;

    void Start()
    {
        InitializeObjects();
        StartCoroutine(AnimateObjects());
    }

    void InitializeObjects()
    {
        // Only direct children are walked; deeper descendants are not collected.
        foreach (Transform o in this.transform) {
            collectableObjects.Add(o);
        }

        foreach (Transform o in collectableObjects) {
            if (o.name == batteryName) {
                batteries.Add(o);
                // Assigning a tag throws unless the tag exists in the project's tag list. A child
                // that matches no name field stays in collectableObjects without a tag.
                o.tag = "Battery";
            }
        }
        foreach (Transform o in collectableObjects) {
            if (o.name == twentyFiveDollarsName) {
                twentyFiveDollars.Add(o);
                o.tag = "TwentyFiveCoins";
            }
        }
        foreach (Transform o in collectableObjects) {
            if (o.name == fiftyDollarsName) {
                fiftyDollars.Add(o);
                o.tag = "FiftyCoins";
            }
        }
        foreach (Transform o in collectableObjects) {
            if (o.name == hundredDollarsName) {
                hundredDollars.Add(o);
                o.tag = "HundredCoins";
            }
        }
        foreach (Transform o in collectableObjects) {
            if (o.name == fiveHundredDollarsName) {
                fiveHundredDollars.Add(o);
                o.tag = "FiveHundredCoins";
            }
        }
        foreach (Transform o in collectableObjects) {
            // Uses the first MeshRenderer found on the child or below it.
            collectableRenderers.Add(o.GetComponentInChildren<MeshRenderer>());
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator AnimateObjects()
    {
        // One WaitForSeconds is reused for every tick. With objectRotateSpeed 100, each tick turns
        // 4 degrees.
        WaitForSeconds wait = new WaitForSeconds(0.04f);
        while (true) {
            yield return wait;
            // Also true after the player object is destroyed, so a new Player-tagged object is
            // picked up.
            if (!player) {
                player = GameObject.FindGameObjectWithTag("Player").transform;
            }
            for (int i = 0; i < collectableObjects.Count; i++) {
                // Inactive children are skipped, so their renderers keep whatever state they last
                // had.
                if (collectableObjects[i].gameObject.activeSelf) {
                    distance = Vector3.Distance(collectableObjects[i].transform.position, player.position);
                    // Between 30 and 50 units (at 40, for example) the object is drawn but not
                    // spun.
                    if (distance < 50) {
                        if (!collectableRenderers[i].enabled) {
                            collectableRenderers[i].enabled = true;
                        }
                        if (distance < 30) {
                            // Turns by one 0.04 s tick's share of objectRotateSpeed (degrees a
                            // second), not by the frame time.
                            collectableObjects[i].GetChild(0).transform.Rotate(Vector3.up * objectRotateSpeed * 0.04f);
                        }
                    } else {
                        if (collectableObjects[i].gameObject.activeSelf) {
                            if (collectableRenderers[i].enabled) {
                                collectableRenderers[i].enabled = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
