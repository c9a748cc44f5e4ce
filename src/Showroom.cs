/*
 * Shows one dummy vehicle at spawnTransform in the menu showroom and lets arrow buttons cycle
 * through cars, big cars and tanks. Each spawn destroys the object tagged DummyCar and
 * instantiates the chosen dummy. A ShowroomRotate is added to cars unless the tuning menu is open,
 * and to tanks in every case. Update keeps adding to coolDownTime; the arrow methods ignore input
 * until 0.5 s have passed, wrap the index at both ends, respawn, and reset the timer. Start
 * applies a pending new unlock from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Showroom : MonoBehaviour
{
    private static Showroom _Instance;
    internal GameObject[] playerCars;

    internal GameObject[] playerBigCars;

    /// <summary>
    /// Cars and tanks share this index, and carBigIndex is used only for big cars.
    /// </summary>
    internal int carIndex;
    internal int carBigIndex;
    public Transform spawnTransform;

    public bool arenaMode;
    public bool highwayMode;

    private GameObject currentCar;
    /// <summary>
    /// Seconds since the last accepted arrow press. It starts at 0, so presses in the first half
    /// second after load are ignored.
    /// </summary>
    private float coolDownTime;

    public UpgradeHandler upg;
    public BigUpgradeHandler bupg;

    private GameObject[] playerTanks;

    public static Showroom Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<Showroom>();
            }
            return _Instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        playerCars = VehicleList.Instance.dummyCars;
        playerTanks = VehicleList.Instance.tankDummies;
        playerBigCars = VehicleList.Instance.bigDummyCars;

        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        // A pending unlock selects that car, marks it owned, and deletes the key so it is applied
        // only once.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_newUnlock"))
        {
            int getNewIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_newUnlock");
            carIndex = getNewIndex;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + getNewIndex, 1);
            PlayerPrefs.DeleteKey(VehicleList.Instance.getPrefsPrefix() + "_newUnlock");
        }
        else
        {
            carIndex = 0;
        }

    }

    private void Update()
    {
        coolDownTime += Time.deltaTime;
    }


    public void SpawnCar()
    {
        // The spawn methods check the cooldown but do not reset it; only the arrow methods set it
        // back to 0.
        if (coolDownTime < .5f)
        {
            return;

        }
        // The dummy is found again by tag because the showroom car may have been placed or removed
        // by other code since the last spawn.
        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        if (currentCar)
        {
            Destroy(currentCar);
        }

   

        currentCar = Instantiate(playerCars[carIndex], spawnTransform.position, spawnTransform.rotation) as GameObject;
        if(!MenuHandlerMainMenu.Instance.tuningMenuOn)
        {
            currentCar.AddComponent<ShowroomRotate>();
        }
    }

    public void SpawnBigCar()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        if (currentCar)
        {
            Destroy(currentCar);
        }
        currentCar = Instantiate(playerBigCars[carBigIndex], spawnTransform.position, spawnTransform.rotation) as GameObject;
        
        if (!MenuHandlerMainMenu.Instance.tuningMenuOn)
        {
            currentCar.AddComponent<ShowroomRotate>();
        }
    }

    /// <summary>
    /// Stops the dummy's spin and puts it back to the spawn rotation.
    /// </summary>
    public void RemoveShowroomRotation()
    {
        currentCar.GetComponent<ShowroomRotate>().enabled = false;
        currentCar.transform.rotation = spawnTransform.rotation;
    }

    public void SpawnTank()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        if (currentCar)
        {
            Destroy(currentCar);
        }

      

        // Always shows the single dummySpecial; no index is used.
        currentCar = Instantiate(VehicleList.Instance.dummySpecial, spawnTransform.position, spawnTransform.rotation) as GameObject;
        currentCar.AddComponent<ShowroomRotate>();


    }

    public void SpawnOneTank()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        if (currentCar)
        {
            Destroy(currentCar);
        }

        
        currentCar = Instantiate(playerTanks[carIndex], spawnTransform.position, spawnTransform.rotation) as GameObject;
        currentCar.AddComponent<ShowroomRotate>();


    }

    IEnumerator changeVehicleInfo()
    {

        yield return new WaitForSeconds(.1f);

    }

    public void positiveCarIndex()
    {
       
        if (coolDownTime < .5f)
        {
            return;

        }
        // Wraps around. For example, with 5 cars, index 4 goes to 0, and in the negative method
        // index 0 goes to 4.
        if (carIndex < playerCars.Length - 1)
            carIndex++;
        else
            carIndex = 0;

        upg.selectedCarIndex = carIndex;

        SpawnCar();
        ShowroomHandler.Instance.notEnoughCoins.gameObject.SetActive(false);
        coolDownTime = 0;
    }

    public void negativeCarIndex()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        if (carIndex > 0)
            carIndex--;
        else
            carIndex = playerCars.Length - 1;

        upg.selectedCarIndex = carIndex;

        SpawnCar();
        ShowroomHandler.Instance.notEnoughCoins.gameObject.SetActive(false);
        coolDownTime = 0;
    }

    public void DestroyShowroomCar()
    {
        var getCarHandler = FindObjectOfType<UpgradeHandler>();
        var getBigHandler = FindObjectOfType<BigUpgradeHandler>();

        // Both handlers are found by search here instead of through upg and bupg. A selection
        // equal to baitCarIndex is set back to 0 before the dummy is removed.
        if (getCarHandler.selectedCarIndex == getCarHandler.baitCarIndex)
        {
            getCarHandler.selectedCarIndex = 0;
        }
        if (getBigHandler.selectedCarIndex == getBigHandler.baitCarIndex)
        {
            getBigHandler.selectedCarIndex = 0;
        }

        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        if (currentCar)
        {
            Destroy(currentCar);
        }
    }

    public void positiveTankIndex()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        // Tanks wrap on playerTanks.Length, and the result is copied to activeCarIndex, which
        // SelectTank reads.
        if (carIndex < playerTanks.Length - 1)
            carIndex++;
        else
            carIndex = 0;

        SpawnOneTank();
        TankShowroomHandler.Instance.notEnoughCoins.gameObject.SetActive(false);
        coolDownTime = 0;
        MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;
    }

    public void negativeTankIndex()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        if (carIndex > 0)
            carIndex--;
        else
            carIndex = playerTanks.Length - 1;

        SpawnOneTank();
        TankShowroomHandler.Instance.notEnoughCoins.gameObject.SetActive(false);
        coolDownTime = 0;
        MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;
    }

    public void positiveBigIndex()
    {

        if (coolDownTime < .5f)
        {
            return;

        }
        // Big cars wrap on their own array and index, and the result is passed to the big upgrade
        // handler.
        if (carBigIndex < playerBigCars.Length - 1)
            carBigIndex++;
        else
            carBigIndex = 0;

        bupg.selectedCarIndex = carBigIndex;

        SpawnBigCar();
        BigShowroomHandler.Instance.notEnoughCoins.gameObject.SetActive(false);
        coolDownTime = 0;
        MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;
    }

    public void negativeBigIndex()
    {
        if (coolDownTime < .5f)
        {
            return;

        }
        if (carBigIndex > 0)
            carBigIndex--;
        else
            carBigIndex = playerBigCars.Length - 1;

        bupg.selectedCarIndex = carBigIndex;

        SpawnBigCar();
        BigShowroomHandler.Instance.notEnoughCoins.gameObject.SetActive(false);
        coolDownTime = 0;
        MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;
    }


}
