/*
 * Manages one tuning slot whose children are the alternative parts. At Start it shows the owned
 * part from PlayerPrefs (or the first child when firstPartEnabled), registers with the root's
 * AddPart, and applies a saved colour to its renderers. TuningHandler then calls NextPart and
 * PrevPart to preview, and NoPartChange to fall back to the owned part kept in oldActivePart and
 * oldActivePartIndex. Big cars skip the part setup and only get the colour.
 */
using UnityEngine;
using System.Globalization;

public class TuningPart : MonoBehaviour {

    public bool isBig;
    public bool isShowroomDummy;
    public bool isPlayer;
    public GameObject oldActivePart;
    public GameObject currentActivePart;
    public int oldActivePartIndex = 999;
    /// <summary>
    /// 999 marks that no part is selected; both indexes start there.
    /// </summary>
    public int activePartIndex = 999;
    public int partChangePrice;
    public GameObject [] parts;
    public Renderer [] renderers;
    public bool firstPartEnabled;
    
    void Start() {
        if (!isBig)
        { 
            int tempCarIndex = 0;

            // Scene index 0 reads the car index from the showroom; other scenes read the saved
            // CarIndex.
            if(Application.loadedLevel == 0)
            {
                tempCarIndex = Showroom.Instance.carIndex;
            }
            else
            {

                tempCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
            }

            int tempActivePartIndex = 0;
            // This is the same key BuySelectedPart writes; without it the slot starts at 999,
            // meaning nothing is owned.
            bool hasPrefsKey = PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_carIndex_" + tempCarIndex + "_part_" + this.gameObject.name);

            
            if (hasPrefsKey)
            {
                tempActivePartIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_carIndex_" + tempCarIndex + "_part_" + this.gameObject.name);
            }
            else
            {
                tempActivePartIndex = 999;
            }

            // DontRequireReceiver keeps this silent when the root has no AddPart.
            this.transform.root.SendMessage("AddPart", this, SendMessageOptions.DontRequireReceiver);

            int count = this.transform.childCount;
            parts = new GameObject[count];
            int counter = 0;

            // Every child is hidden, then the saved child is shown, or child 0 when
            // firstPartEnabled. With both set, the later match sets activePartIndex, so a saved
            // index of 1 leaves children 0 and 1 shown and the index at 1.
            foreach (Transform tr in this.transform)
            {
                parts[counter] = tr.gameObject;
                tr.gameObject.SetActive(false);
                if (tempActivePartIndex == counter)
                {
                    tr.gameObject.SetActive(true);
                    this.currentActivePart = tr.gameObject;
                    this.activePartIndex = counter;
                }
                else if (firstPartEnabled && counter == 0)
                {
                    tr.gameObject.SetActive(true);
                    this.currentActivePart = tr.gameObject;
                    this.activePartIndex = counter;
                }

                counter++;
            }

            // CheckPrefs then hides child 0 and reshows the owned part, so in that example only
            // child 1 stays visible.
            CheckPrefs();

                // Reshows the child at oldActivePartIndex; with 999, no child matches.
                int oldCounter = 0;
                foreach (Transform tr in this.transform)
                {
                    if (oldCounter == this.oldActivePartIndex)
                    {
                        tr.gameObject.SetActive(true);
                    }

                    oldCounter++;
                }

        }


        this.ApplyColorValues();
	}

    /// <summary>
    /// The car index comes from the showroom handlers in scene 0 and from saved indexes elsewhere;
    /// the colour key is per car and per slot object name.
    /// </summary>
    public void ApplyColorValues()
    {
        int carIndex = 0;

        if (Application.loadedLevel == 0)
        {
            if (!isBig)
            {
                carIndex = Showroom.Instance.carIndex;
            }
            else
            {
                carIndex = BigShowroomHandler.Instance.carIndex;
            }
            
        }
        else
        {
            if (!isBig)
            {
                carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
            }
            else
            {
                carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarBigIndex");
            }
        }

        string theColor = string.Empty;

        if (!isBig)
        {
            theColor = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "_carIndex_" + carIndex + "_current_color_" + this.gameObject.name);
        }
        else
        {
            theColor = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "_carBigIndex_" + carIndex + "_current_color_" + this.gameObject.name);
        }
        if (theColor != string.Empty)
        {
            string[] values = theColor.Split(',');
            Color customColor = new Color(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture));

            // GetComponentsInChildren skips inactive objects by default, so only the parts shown
            // right now are recoloured.
            renderers = this.gameObject.GetComponentsInChildren<Renderer>();

            if (renderers.Length > 0)
            {
                foreach (Renderer m in renderers)
                {
                    foreach (Material mat in m.materials)
                    {
                        if (mat.shader.name == "3DAutosports/Car Paint")
                        {
                            mat.SetColor("_Color", customColor);
                        }
                    }
                }
            }
        }
    }
    void CheckPrefs()
    {
        int theIndex = 0;
        int tempCarIndex = 0;

        if (Application.loadedLevel == 0)
        {
            tempCarIndex = Showroom.Instance.carIndex;
        }
        else
        {

            tempCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
        }

        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_carIndex_" + tempCarIndex + "_part_" + this.gameObject.name))
        {
            theIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_carIndex_" + tempCarIndex + "_part_" + this.gameObject.name);
            this.oldActivePartIndex = theIndex;
            // A saved index must be below the child count, or this indexing throws.
            this.oldActivePart = parts[oldActivePartIndex];
            this.activePartIndex = oldActivePartIndex;
            this.currentActivePart = oldActivePart;

            parts[0].SetActive(false);
            oldActivePart.SetActive(true);



        }
        else
        {

            // Without a saved key, the current state becomes the owned state; with
            // firstPartEnabled, child 0 is turned off and straight back on, so it stays shown.
            this.oldActivePartIndex = this.activePartIndex;
            this.oldActivePart = this.currentActivePart;

            if (parts[0] != null)
            {
                parts[0].SetActive(false);
            }
            
            if (oldActivePart != null)
            {
                oldActivePart.SetActive(true);
            }

        }
    }

    public void NextPart()
    {
        // Starting from 999, the index goes to 1000 and wraps to 0; with three parts, 2 wraps to
        // 0.
        activePartIndex += 1;

        if (activePartIndex > parts.Length - 1 )
        {
            activePartIndex = 0;
        }


        foreach (GameObject go in parts)
        {
            go.gameObject.SetActive(false);
        }

        parts[activePartIndex].gameObject.SetActive(true);

        currentActivePart = parts[activePartIndex];


    }

    public void PrevPart()
    {
        // 999 goes straight to the first part, and stepping back from 0 wraps to the last, so with
        // three parts 0 becomes 2.
        if (activePartIndex == 999)
        {
            activePartIndex = 0;
        }
        else
        {
            activePartIndex -= 1;
        }

        if (activePartIndex < 0)
        {
            activePartIndex = parts.Length - 1;
        }


        foreach (GameObject go in parts)
        {
            go.gameObject.SetActive(false);
        }

        parts[activePartIndex].gameObject.SetActive(true);

        currentActivePart = parts[activePartIndex];


    }

    void Update() {
	
	}

    /// <summary>
    /// Restores the owned part, then rescans the children: child 0 is reshown when
    /// firstPartEnabled, and the last active child in order becomes current. So, while the slot is
    /// active, an owned index of 999 with firstPartEnabled ends at index 0.
    /// </summary>
    public void NoPartChange()
    {
        this.currentActivePart = this.oldActivePart;
        this.activePartIndex = this.oldActivePartIndex;

        foreach (Transform tr in this.transform)
        {
            tr.gameObject.SetActive(false);
        }

        if (this.activePartIndex != 999)
        {
            currentActivePart.SetActive(true);
        }


        int counter = 0;
        foreach (Transform tr in this.transform)
        {
            if (this.firstPartEnabled && counter == 0)
            {
                tr.gameObject.SetActive(true);
            }

            if (tr.gameObject.activeInHierarchy)
            {
                this.currentActivePart = tr.gameObject;
                this.activePartIndex = counter;
            }

            counter++;
        }
    }
}
