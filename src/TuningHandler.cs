/*
 * Drives the tuning menu: it switches between an orbit camera around the car and a follow camera
 * aimed at a moving target, and keeps the buy controls in step with the selected part and the
 * player's coins. TuningController.Start registers the car through setCarGameObject. NextPart,
 * PrevPart, BackFromTuningBuy and BuySelectedPart all act on selectedPart, which SelectTunePart
 * sets. Buying writes the coins and the owned part index to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TuningHandler : ALRORIOSingleton<TuningHandler> {

    public TuningController tc;
    public TuningPart selectedPart;
    public SmootherFollow sf;
    public OrbitCamera oc;
    public Transform cameraTargets;
    public Transform startingTarget;
    public Transform flyingTarget;
    public Transform currentTargetPart;
    public bool switchingCam;
    /// <summary>
    /// Set by SwitchCamSettings; Update reads it only while switchingCam is true.
    /// </summary>
    CamHelper ch;
    public int selectedCarIndex;
    public GameObject tuningControls;
    public GameObject buyControls;
    public GameObject buyButton;
    public Text priceLabel;
    public Sprite buyOn;
    public Sprite buyOff;
    public int playerCash;

    /// <summary>
    /// Units per second the flying target travels toward the chosen part.
    /// </summary>
    public float speed = 3F;

    void Start () {

        currentTargetPart = startingTarget;
        buyControls.SetActive(false);
        sf.enabled = false;
        oc.enabled = true;

    }

    void Update () {

        float step = speed * Time.deltaTime;
        
        // MoveTowards never overshoots; with speed 3 at 60 frames per second the target moves 0.05
        // units a frame until it arrives.
        flyingTarget.position = Vector3.MoveTowards(flyingTarget.position, currentTargetPart.position, step);

        if (switchingCam)
        {
            // Mathf.Lerp clamps its factor to 0..1, so once the game has run past one second each
            // value is copied straight from the CamHelper for the whole one-second switch.
            sf.distance = Mathf.Lerp(sf.distance, ch.distance, Time.time);
            sf.maxDriftRange = Mathf.Lerp(sf.maxDriftRange, ch.maxDriftRange, Time.time);
            sf.angleX = Mathf.Lerp(sf.angleX, ch.angleX, Time.time);
            sf.angleY = Mathf.Lerp(sf.angleY, ch.angleY, Time.time);
        }
	}

    /// <summary>
    /// The follow camera tracks the flying target, while the orbit camera circles the car itself.
    /// </summary>
    public void setCarGameObject(GameObject car)
    {
        tc = car.GetComponent<TuningController>();

        sf.target = flyingTarget;
        oc.target = car.transform;
    }

    public void SelectTunePart(string goName)
    {
        // Matches by substring, and later matches overwrite earlier ones, so the last part whose
        // name contains goName wins; with no match, selectedPart keeps its previous value.
        foreach(TuningPart part in tc.tp)
        {
            if(part.gameObject.name.Contains(goName))
            {
                selectedPart = part;
                Debug.Log("Tuning selected for " + part.gameObject.name);
            }
        }

        foreach(Transform tr in cameraTargets)
        {
            // Camera targets match by exact name, unlike parts.
            if(tr.gameObject.name == goName)
            {
                currentTargetPart = tr;
                sf.target = flyingTarget;
                StartCoroutine( SwitchCamSettings(tr.gameObject) );

            }
        }

        sf.ChangeTarget();

        buyControls.SetActive(true);
        tuningControls.SetActive(false);
        
        sf.enabled = true;
        oc.enabled = false;

        playerCash = MenuHandlerMainMenu.Instance.playerCoins;

        // With 500 coins and a price of 800, the button shows buyOff and its Button component is
        // disabled.
        if (playerCash < this.selectedPart.partChangePrice)
        {
            buyButton.GetComponent<Image>().sprite = buyOff;
            buyButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            buyButton.GetComponent<Image>().sprite = buyOn;
            buyButton.GetComponent<Button>().enabled = true;
        }


        priceLabel.text = "$" + this.selectedPart.partChangePrice.ToString();

        // 999 means no part is shown; the buy button and the label's grandparent panel are also
        // hidden when the shown part is the one already owned.
        if (this.selectedPart.activePartIndex == 999 || this.selectedPart.oldActivePartIndex == this.selectedPart.activePartIndex )
        {
            buyButton.SetActive(false);
            priceLabel.transform.parent.parent.gameObject.SetActive(false);
        }
        else
        {
            buyButton.SetActive(true);
            priceLabel.transform.parent.parent.gameObject.SetActive(true);

        }
    }

    IEnumerator SwitchCamSettings(GameObject g)
    {
        // Keeps Update blending toward this target's CamHelper for one second.
        switchingCam = true;
        ch = g.GetComponent<CamHelper>();

        yield return new WaitForSeconds(1f);

        switchingCam = false;
    }

    /// <summary>
    /// Applies the same visibility and affordability rules as SelectTunePart, after the part
    /// changes.
    /// </summary>
    public void NextPart()
    {
        selectedPart.NextPart();

        playerCash = MenuHandlerMainMenu.Instance.playerCoins;

        if (this.selectedPart.activePartIndex == 999 || this.selectedPart.oldActivePartIndex == this.selectedPart.activePartIndex)
        {
            buyButton.SetActive(false);
            priceLabel.transform.parent.parent.gameObject.SetActive(false);
        }
        else
        {
            buyButton.SetActive(true);
            priceLabel.transform.parent.parent.gameObject.SetActive(true);

        }

        if (playerCash < this.selectedPart.partChangePrice)
        {
            buyButton.GetComponent<Image>().sprite = buyOff;
            buyButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            buyButton.GetComponent<Image>().sprite = buyOn;
            buyButton.GetComponent<Button>().enabled = true;
        }
    }

    public void PrevPart()
    {
        selectedPart.PrevPart();

        playerCash = MenuHandlerMainMenu.Instance.playerCoins;

        if (this.selectedPart.activePartIndex == 999 || this.selectedPart.oldActivePartIndex == this.selectedPart.activePartIndex)
        {
            buyButton.SetActive(false);
            priceLabel.transform.parent.parent.gameObject.SetActive(false);
        }
        else
        {
            buyButton.SetActive(true);
            priceLabel.transform.parent.parent.gameObject.SetActive(true);

        }

        if (playerCash < this.selectedPart.partChangePrice)
        {
            buyButton.GetComponent<Image>().sprite = buyOff;
            buyButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            buyButton.GetComponent<Image>().sprite = buyOn;
            buyButton.GetComponent<Button>().enabled = true;
        }
    }

    public void BackFromTuningBuy()
    {
        tuningControls.SetActive(true);
        buyControls.SetActive(false);
        oc.enabled = true;
        sf.enabled = false;
        sf.target = startingTarget;

        // Reverts the part to its owned choice.
        selectedPart.NoPartChange();
    }

    public void BuySelectedPart()
    {
        Debug.Log("Bought: " + selectedPart.name + ", partIndex: " + selectedPart.activePartIndex + ", price: " + selectedPart.partChangePrice);

        // There is no coin check here; only the button state set during selection guards the
        // purchase.
        MenuHandlerMainMenu.Instance.playerCoins -= selectedPart.partChangePrice;
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins);

        // The key is per car (the one shown, as TuningPart reads it in the menu) and per slot object
        // name; TuningPart reads it back as the owned part.
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_carIndex_" + Showroom.Instance.carIndex + "_part_" + this.selectedPart.gameObject.name, selectedPart.activePartIndex);
        // Committing the bought part as the old one makes NoPartChange and the owned check treat
        // it as owned.
        selectedPart.oldActivePart = selectedPart.currentActivePart;
        selectedPart.oldActivePartIndex = selectedPart.activePartIndex;
        
        buyControls.SetActive(false);

        // The buy panel closes at once; the cameras and tuning controls return after two seconds.
        StartCoroutine(ReturnCamDelayed());


    }

    IEnumerator ReturnCamDelayed()
    {
        yield return new WaitForSeconds(2f);

        tuningControls.SetActive(true);
        oc.enabled = true;
        sf.enabled = false;
        sf.target = startingTarget;
    }
}
