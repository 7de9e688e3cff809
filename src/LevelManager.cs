/*
 * Runs the fuel gauge for whichever of three trucks the current level puts under player control.
 * PlayerStart reads GameManager.Instance.CurrentLevel to activate one truck, point the RCC camera
 * and minimap at it, move it to that level's spawn point and set one of truck1, truck2 or truck3.
 * Start then restores all three gauge fills from SaveData. On each physics step, FixedUpdate
 * drains the selected gauge while its engine runs, or refills it while its Parking component
 * reports isFuel. It writes the value back to SaveData so the fuel level carries into later
 * levels, and an empty gauge ends the level through GameManager.Instance.GameLoose(0).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class LevelManager : MonoBehaviour {



    /// <summary>
    /// Truck for level 3; its gauge is fulebar2 and its saved fuel is SaveData.Instance.f2.
    /// </summary>
    public GameObject openTruck;

    /// <summary>
    /// Truck for levels 6 to 8; its gauge is fulebar3 and its saved fuel is SaveData.Instance.f3.
    /// </summary>
    public GameObject closeTruck;

    /// <summary>
    /// Truck for levels 1, 2, 4 and 5; its gauge is fulebar1 and its saved fuel is
    /// SaveData.Instance.f1.
    /// </summary>
    public GameObject containerTruck;

    /// <summary>
    /// Must carry an RCC_Camera, which PlayerStart hands the active truck; map must likewise carry
    /// a bl_MiniMap.
    /// </summary>
    public GameObject cam;
    public GameObject map;

    /// <summary>
    /// Gauge images where fillAmount 0 is empty and 1 is full; a gauge is only enabled once its
    /// truck's flag is set.
    /// </summary>
    public Image fulebar1;
    public Image fulebar2;
    public Image fulebar3;
    /// <summary>
    /// Selection flags set by PlayerStart, with at most one true. For a level outside 1 to 8 all
    /// stay false and FixedUpdate changes nothing.
    /// </summary>
    bool truck1;
    bool truck2;
    bool truck3;

    /// <summary>
    /// Indexed by CurrentLevel minus one, so level 8 needs at least eight entries.
    /// </summary>
    public GameObject[] spawn;




    public GameObject fulepoint;


    /// <summary>
    /// Set when any truck's refuel reaches a full gauge; nothing in this class clears it.
    /// </summary>
    public bool fuelComplete;
    /// <summary>
    /// Fuel UI objects switched on during each physics step for the selected truck.
    /// </summary>
    public GameObject fuel1;
    public GameObject fuel2;
    public GameObject fuel3;
	// Use this for initialization
	void Start () {
        // PlayerStart runs first so a truck flag is set before the first physics step; the saved
        // fills are applied after it.
        PlayerStart();
        Debug.Log(SaveData.Instance.f1);
        // Fills come from SaveData, so a level starts with whatever fuel the previous level left.
        fulebar1.fillAmount = SaveData.Instance.f1;
        fulebar2.fillAmount =  SaveData.Instance.f2;
        fulebar3.fillAmount = SaveData.Instance.f3;
    }
	
	void FixedUpdate () {
        // Skips both draining and refilling while the game is paused at zero time scale.
        if (Time.timeScale != 0)
        {
            if (truck1)
            {
                fuel1.SetActive(true);
                fulebar1.enabled = true;
                // Drains only while the engine runs and the truck is not at a pump; with the
                // engine off and no refuel, the gauge holds still.
                if (containerTruck.GetComponent<RCC_CarControllerV3>().engineRunning && !containerTruck.GetComponent<Parking>().isFuel)
                {  
                    // At 0.00002 per step, a full gauge needs 50,000 steps to empty, about 1,000
                    // seconds at Unity's default 0.02 s fixed step.
                    fulebar1.fillAmount -= 0.00002f;
                    // Written on every step so the saved value always matches the gauge.
                    SaveData.Instance.f1 = fulebar1.fillAmount;
                    if (fulebar1.fillAmount <= 0)
                    {
                        GameManager.Instance.GameLoose(0);
                    }
                }
                else if (containerTruck.GetComponent<Parking>().isFuel)
                {
                    // At 0.001 per step, refilling from empty takes 1,000 steps, about 20 seconds
                    // at the default fixed step.
                    fulebar1.fillAmount += 0.001f;
                    SaveData.Instance.f1 = fulebar1.fillAmount;
                    if (fulebar1.fillAmount >= 1)
                    {
                        // Clears isFuel and releases the kinematic freeze that Parking set when
                        // the truck docked at the pump, so the truck can drive away.
                        containerTruck.GetComponent<Parking>().isFuel = false;
                        containerTruck.GetComponent<Rigidbody>().isKinematic = false;
                        fuelComplete = true;
                    }
                }
                    
                    
            }
            // Same drain and refill rules for the level 3 truck, saved in f2.
            if (truck2)
            {
                fuel2.SetActive(true);
                fulebar2.enabled = true;
                if (openTruck.GetComponent<RCC_CarControllerV3>().engineRunning && !openTruck.GetComponent<Parking>().isFuel)
                {  
                    fulebar2.fillAmount -= 0.00002f;
                    SaveData.Instance.f2 = fulebar2.fillAmount;
                    if (fulebar2.fillAmount <= 0)
                    {
                        GameManager.Instance.GameLoose(0);
                    }
                }
                else if (openTruck.GetComponent<Parking>().isFuel)
                {
                    fulebar2.fillAmount += 0.001f;
                    SaveData.Instance.f2 = fulebar2.fillAmount;
                    if (fulebar2.fillAmount >= 1)
                    {
                        openTruck.GetComponent<Parking>().isFuel = false;
                        openTruck.GetComponent<Rigidbody>().isKinematic = false;
                        fuelComplete = true;
                    }
                }
            }
            // Same drain and refill rules for the truck of levels 6 to 8, saved in f3.
            if (truck3)
            {
                fuel3.SetActive(true);
                fulebar3.enabled = true;
                if (closeTruck.GetComponent<RCC_CarControllerV3>().engineRunning && !closeTruck.GetComponent<Parking>().isFuel)
                {  
                    fulebar3.fillAmount -= 0.00002f;
                    SaveData.Instance.f3 = fulebar3.fillAmount;
                    if (fulebar3.fillAmount <= 0)
                    {
                        GameManager.Instance.GameLoose(0);
                    }
                }
                else if (closeTruck.GetComponent<Parking>().isFuel)
                {
                    fulebar3.fillAmount += 0.001f;
                    SaveData.Instance.f3 = fulebar3.fillAmount;
                    if (fulebar3.fillAmount >= 1)
                    {
                        closeTruck.GetComponent<Parking>().isFuel = false;
                        closeTruck.GetComponent<Rigidbody>().isKinematic = false;
                        fuelComplete = true;
                    }
                }
            }

        }
            
	}



    public void PlayerStart()
    {

        // Levels 1, 2, 4 and 5 use the container truck, level 3 the open truck, and levels 6 to 8
        // the closed truck; each spawns at spawn[level - 1].
        if (GameManager.Instance.CurrentLevel == 1)
        {
            // The truck is activated before being handed to the camera and minimap so both follow
            // the live object.
            containerTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(containerTruck);
            map.GetComponent<bl_MiniMap>().m_Target = containerTruck;
            containerTruck.transform.position = spawn[0].transform.position;
            truck2 = false;
            truck1 = true;
            truck3 = false;
        }
        else if (GameManager.Instance.CurrentLevel == 2)
        {
            containerTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(containerTruck);
            map.GetComponent<bl_MiniMap>().m_Target = containerTruck;
            containerTruck.transform.position = spawn[1].transform.position;
            truck2 = false;
            truck1 = true;
            truck3 = false;
        }
        else if (GameManager.Instance.CurrentLevel == 3)
        {
            openTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(openTruck);
            map.GetComponent<bl_MiniMap>().m_Target = openTruck;
            openTruck.transform.position = spawn[2].transform.position;
            truck2 = true;
            truck1 = false;
            truck3 = false;
        }
        else if (GameManager.Instance.CurrentLevel == 4)
        {
            containerTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(containerTruck);
            map.GetComponent<bl_MiniMap>().m_Target = containerTruck;
            containerTruck.transform.position = spawn[3].transform.position;
            truck2 = false;
            truck1 = true;
            truck3 = false;
        }
        else if (GameManager.Instance.CurrentLevel == 5)
        {
            containerTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(containerTruck);
            map.GetComponent<bl_MiniMap>().m_Target = containerTruck;
            containerTruck.transform.position = spawn[4].transform.position;
            truck2 = false;
            truck1 = true;
            truck3 = false;
        }
        else if (GameManager.Instance.CurrentLevel == 6)
        {
            closeTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(closeTruck);
            map.GetComponent<bl_MiniMap>().m_Target = closeTruck;
            closeTruck.transform.position = spawn[5].transform.position;
            truck2 = false;
            truck1 = false;
            truck3 = true;
        }
        else if (GameManager.Instance.CurrentLevel == 7)
        {
            closeTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(closeTruck);
            map.GetComponent<bl_MiniMap>().m_Target = closeTruck;
            closeTruck.transform.position = spawn[6].transform.position;
            truck2 = false;
            truck1 = false;
            truck3 = true;
        }
        else if (GameManager.Instance.CurrentLevel == 8)
        {
            closeTruck.SetActive(true);
            cam.GetComponent<RCC_Camera>().SetPlayerCar(closeTruck);
            map.GetComponent<bl_MiniMap>().m_Target = closeTruck;
            closeTruck.transform.position = spawn[7].transform.position;
            truck2 = false;
            truck1 = false;
            truck3 = true;
        }

    }
}
