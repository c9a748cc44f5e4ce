using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// At Start, sorts direct children into size lists by exact name match and tags each match "Ring".
/// The "Ring" tag must exist in the Tag Manager, or setting it throws.
/// </summary>
public class PassableRings : MonoBehaviour {

    public string ringBigName = "Ring Big Name";
    public string ringMediumName = "Ring Medium Name";
    public string ringSmallName = "Ring Small Name";

    public List<Transform> ringObjects = new List<Transform>();
    public List<MeshRenderer> ringRenderers = new List<MeshRenderer>();

    public List<Transform> ringsBig = new List<Transform>();
    public List<Transform> ringsMedium = new List<Transform>();
    public List<Transform> ringsSmall = new List<Transform>();


    void Start () {
        InitializeObjects();
    }

    // This function Initilizes all game objects
    void InitializeObjects()
    {
        //Go through ring objects and put them in list, so they can be searched through
        foreach (Transform childTransform in transform)
        {
            // Only immediate children are collected; deeper descendants are ignored.
            ringObjects.Add(childTransform);
        }


        foreach (Transform ring in ringObjects)
        {
            if (ring.name == ringBigName)
            {
                ringsBig.Add(ring);
                ring.tag = "Ring";
            }
        }

        foreach (Transform ring in ringObjects)
        {
            if (ring.name == ringMediumName)
            {
                ringsMedium.Add(ring);
                ring.tag = "Ring";
            }
        }

        foreach (Transform ring in ringObjects)
        {
            if (ring.name == ringSmallName)
            {
                ringsSmall.Add(ring);
                ring.tag = "Ring";
            }
        }


        //Add ring renderers to a list
        foreach (Transform ring in ringObjects)
        {
            // Entry i matches ringObjects[i]; a child without a MeshRenderer adds null, which
            // keeps the indices aligned.
            ringRenderers.Add(ring.GetComponent<MeshRenderer>());
        }
}

    // Update is called once per frame
    void Update () {
	
	}
}
