/*
 * Sits on a car and, at Start, hands the car to TuningHandler and applies the saved body colour.
 * TuningPart children register themselves through AddPart, and TuningHandler searches that list
 * when a part is picked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class TuningController : MonoBehaviour {

    public bool isBig;
    /// <summary>
    /// Filled by AddPart; partCount counts the same additions.
    /// </summary>
    public List<TuningPart> tp;
    public int partCount;
	
	void Start () {

        TuningHandler.I.setCarGameObject(this.gameObject);
        ApplyColorValues();
 	}
	
	void Update () {
	
	}

    public void AddPart(TuningPart tpart)
    {
        partCount++;
        tp.Add(tpart);
    }

    /// <summary>
    /// isBig decides both which showroom index is read and which key family holds the colour
    /// string.
    /// </summary>
    public void ApplyColorValues()
    {

        Renderer[] renderers;
        int carIndex = 0;
        string theColor = string.Empty;

        if (!isBig)
        {
            carIndex = Showroom.Instance.carIndex;
            theColor = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "current_color_carIndex_" + carIndex);
        }
        else
        {
            carIndex = Showroom.Instance.carBigIndex;
            theColor = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "current_color_carBigIndex_" + carIndex);
        }

        

        // No saved colour leaves materials untouched. The value is stored as "r,g,b" floats with
        // dot decimals, read the same in every culture; "1,0.5,0" gives orange with alpha 1.
        if (theColor != string.Empty)
        {
            string[] values = theColor.Split(',');
            Color customColor = new Color(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture));

            // Finds every object tagged Chasis in the scene, not only those under this car.
            GameObject[] go = GameObject.FindGameObjectsWithTag("Chasis");
            
            // Sized for all tagged objects; objects without a MeshRenderer leave null slots at the
            // end, which the null check below skips.
            renderers = new Renderer[go.Length];

            

            int counter = 0;

            foreach(GameObject g in go)
            {
                if(g.GetComponent<MeshRenderer>())
                {
                    renderers[counter] = g.GetComponent<MeshRenderer>();
                    counter++;
                }
            }
            
            if (renderers.Length > 0)
            {
                foreach (MeshRenderer m in renderers)
                {
                    if (m != null)
                    {
                        // Only materials using the car paint shader are recoloured; reading
                        // materials gives this renderer its own instances, so shared assets stay
                        // unchanged.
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
    }
}
