/*
 * Drives a truck's job stops: the player holds the truck inside a tagged trigger zone until an
 * on-screen progress image fills. The truck is then frozen and the screen fades, and after two
 * seconds a coroutine swaps the cargo look and engine torque, unfreezes the truck and reports the
 * task to GameManager. The isTrigger flag locks out further zones while a job runs and is cleared
 * by each coroutine or by leaving a trigger. Fuel zones instead set isFuel and leave the truck
 * frozen, so LevelManager can refill its gauge and release it. Crashing into buildings or traffic
 * costs level time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Parking : MonoBehaviour {

    /// <summary>
    /// Body textures chosen by job: index 0 after scrap, 2 after airport, 3 after sea and 4 after
    /// parking, so at least five entries are needed.
    /// </summary>
    public Texture[] truck;
    /// <summary>
    /// Progress image filled while the truck stays inside a job zone; it is hidden and reset to
    /// zero when a job starts or the truck leaves a trigger.
    /// </summary>
    public Image parking;
    /// <summary>
    /// True while a job or refuel is in progress; every OnTriggerStay branch checks it, so only one
    /// job can start at a time.
    /// </summary>
    public bool isTrigger;
    /// <summary>
    /// Its MeshRenderer needs at least three materials, since the third material's texture is
    /// swapped per job.
    /// </summary>
    public GameObject body; 

    /// <summary>
    /// Cargo models shown after a loading job and hidden after the matching unloading job.
    /// </summary>
    public GameObject food;
    public GameObject cement;

    public GameObject wood;
    /// <summary>
    /// Read by LevelManager on each physics step: while true, LevelManager refills this truck's
    /// gauge, and it clears the flag once the gauge is full.
    /// </summary>
    public bool isFuel;
    /// <summary>
    /// Pump object whose first two children carry MeshRenderers; the first child also carries a
    /// bl_MiniMapItem.
    /// </summary>
    public GameObject fuelpoint;
    /// <summary>
    /// Must carry a GSF_GameController, whose LevelTime is reduced on crashes.
    /// </summary>
    public GameObject con;
    public Image hand;

	// Update is called once per frame
	void Update () {

        // The hand image is the inverse of the engine state, shown only while the engine is off.
        if (gameObject.GetComponent<RCC_CarControllerV3>().engineRunning)
        {
            hand.enabled = false;
        }
        else
        {
            hand.enabled = true;
        }
	}

    public void OnTriggerEnter(Collider col)
    {
        
        Debug.Log(col.gameObject.tag);
        // Spawn-tagged triggers complete a task on first contact, with no hold and no freeze, and
        // remove their minimap marker.
        if (col.gameObject.CompareTag("Spawn"))
        {
             Debug.Log(col.gameObject.tag);
            col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
            GameManager.Instance.TaskComplete();
            
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        // Each new collision with a building or traffic car takes 10 off the level time, so
        // repeated bumps add up.
        if (col.gameObject.CompareTag("Buildnigs") || col.gameObject.CompareTag("TrafficCar"))
        {
            con.GetComponent<GSF_GameController>().LevelTime -= 10;
        }
    }

    /// <summary>
    /// Unity calls this once per physics step for each overlapped trigger, so each branch adds 0.01
    /// per step; from zero the bar fills after 100 steps, about two seconds at the default 0.02 s
    /// step.
    /// </summary>
    public void OnTriggerStay(Collider col)
    {
        if (col.gameObject.CompareTag("Scrap") && !isTrigger)
        {
            
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            // Image keeps fillAmount within 0 to 1, so once the running sum passes 1 it reads
            // exactly 1 and the job starts.
            if (parking.fillAmount == 1)
            {
                // Locking first stops any zone from restarting while the coroutine waits, and the
                // kinematic body keeps the truck still during the fade.
                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                // The marker is destroyed so the finished stop disappears from the minimap.
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                // The Scrap coroutine does not report the task, so it is counted here as the job
                // starts.
                GameManager.Instance.TaskComplete();
                StartCoroutine(Scrap());
            }


        }
        if (col.gameObject.CompareTag("Parking") && !isTrigger)
        {
            
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {
                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                GameManager.Instance.TaskComplete();
                StartCoroutine(ParkingWork());
            }


        }
        // The airport, sea, army, food, cement and wood branches leave TaskComplete to their
        // coroutines, two seconds after the bar fills.
        if (col.gameObject.CompareTag("Airport") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {
                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(Airport());
            }


        }
        if (col.gameObject.CompareTag("Sea") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {

                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(Sea());
            }


        }
        if (col.gameObject.CompareTag("Army") && !isTrigger )
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {

                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(Army());
            }


        }
        if (col.gameObject.CompareTag("ParkingFood") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {

                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(ParkingFood());
            }


        }
        if (col.gameObject.CompareTag("Cement") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {

                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(Cement());
            }


        }
        if (col.gameObject.CompareTag("CementParking") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {

                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(CementParking());
            }


        }
        if (col.gameObject.CompareTag("Wood") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {

                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(Wood());
            }


        }
        if (col.gameObject.CompareTag("WoodParking") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {
                isTrigger = true;
                Fader.Instance.FadeIn(1f);
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                col.gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                StartCoroutine(WoodParking());
            }


        }
        // The fuel zone uses no fade or coroutine; the truck stays kinematic with isFuel set until
        // LevelManager fills the gauge and clears both.
        if (col.gameObject.CompareTag("Fuel") && !isTrigger)
        {
            parking.enabled = true;
            parking.fillAmount += 0.01f;

            if (parking.fillAmount == 1)
            {
                isTrigger = true;
                isFuel = true;
                GetComponent<Rigidbody>().isKinematic = true;
                parking.enabled = false;
                parking.fillAmount = 0;
                // The pump's two meshes are hidden and its marker only hidden, not destroyed, so
                // OnTriggerExit can bring them back for later refuels.
                fuelpoint.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
                fuelpoint.transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
                col.gameObject.GetComponent<bl_MiniMapItem>().HideItem();
                
            }


        }
    }


    IEnumerator Scrap()
    {
        // The wait lets the fade-in cover the texture and torque swap.
        yield return new WaitForSeconds(2f);
        body.GetComponent<MeshRenderer>().materials[2].mainTexture = truck[0];
        // Loading jobs set engine torque to 800 and unloading jobs set it to 1200, so a loaded
        // truck pulls less.
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 800;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Fader.Instance.FadeOut(1f);
        // Clearing the lock lets the next zone start; the bar begins from zero because it was
        // reset when this job began.
        isTrigger = false;
    }

    /// <summary>
    /// Runs on leaving any trigger, not only the pump. It restores the pump meshes and marker,
    /// clears isFuel and the lock, and resets the bar, so leaving mid-hold loses the progress.
    /// </summary>
    public void OnTriggerExit()
    {
        parking.fillAmount = 0;
        parking.enabled = false;
        fuelpoint.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
        fuelpoint.transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
        fuelpoint.transform.GetChild(0).GetComponent<bl_MiniMapItem>().ShowItem();
        isFuel = false;
        isTrigger = false;
    }
    /// <summary>
    /// Unloading at a Parking zone: switches the body to the truck[4] texture and restores the
    /// higher torque.
    /// </summary>
    IEnumerator ParkingWork()
    {
        yield return new WaitForSeconds(2f);
        body.GetComponent<MeshRenderer>().materials[2].mainTexture = truck[4];
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 1200;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        isTrigger = false; 
        Fader.Instance.FadeOut(1f);
        GameManager.Instance.TaskComplete();
        
    }
    /// <summary>
    /// Unloading food: hides the food cargo that Army showed.
    /// </summary>
    IEnumerator ParkingFood()
    {
        yield return new WaitForSeconds(2f);
        food.SetActive(false);
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 1200;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        isTrigger = false; 
        Fader.Instance.FadeOut(1f);
        GameManager.Instance.TaskComplete();
        
    }
    /// <summary>
    /// Unloading cement: hides the cement cargo that Cement showed.
    /// </summary>
    IEnumerator CementParking()
    {
        yield return new WaitForSeconds(2f);
        cement.SetActive(false);
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 1200;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        isTrigger = false; 
        Fader.Instance.FadeOut(1f);
        GameManager.Instance.TaskComplete();
        
    }
    /// <summary>
    /// Unloading wood: hides the wood cargo that Wood showed.
    /// </summary>
    IEnumerator WoodParking()
    {
        yield return new WaitForSeconds(2f);
        wood.SetActive(false);
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 1200;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        isTrigger = false;
        Fader.Instance.FadeOut(1f);
        GameManager.Instance.TaskComplete();
    }

    /// <summary>
    /// Airport and Sea loads are shown by a body texture rather than a cargo object.
    /// </summary>
    IEnumerator Airport()
    {
        yield return new WaitForSeconds(2f);
        body.GetComponent<MeshRenderer>().materials[2].mainTexture = truck[2];
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 800;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Fader.Instance.FadeOut(1f);
        isTrigger = false;
        GameManager.Instance.TaskComplete();
        
    }
    IEnumerator Sea()
    {
        yield return new WaitForSeconds(2f);
        body.GetComponent<MeshRenderer>().materials[2].mainTexture = truck[3];
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 800;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Fader.Instance.FadeOut(1f);
        isTrigger = false;
        GameManager.Instance.TaskComplete();
        
    }

    /// <summary>
    /// Loads the food cargo that ParkingFood later unloads.
    /// </summary>
    IEnumerator Army()
    {
        yield return new WaitForSeconds(2f);
        food.SetActive(true);
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 800;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Fader.Instance.FadeOut(1f);
        isTrigger = false;
        GameManager.Instance.TaskComplete();
        
    }

    /// <summary>
    /// Loads the cement cargo that CementParking later hides.
    /// </summary>
    IEnumerator Cement()
    {
        yield return new WaitForSeconds(2f);
        cement.SetActive(true);
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 800;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Fader.Instance.FadeOut(1f);
        isTrigger = false;
        GameManager.Instance.TaskComplete();
        
    }

    /// <summary>
    /// Loads the wood cargo that WoodParking later hides.
    /// </summary>
    IEnumerator Wood()
    {
        yield return new WaitForSeconds(2f);
        wood.SetActive(true);
        gameObject.GetComponent<RCC_CarControllerV3>().engineTorque = 800;
        gameObject.GetComponent<RCC_CarControllerV3>().brakeTorque = 2500f;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Fader.Instance.FadeOut(1f);
        isTrigger = false;
        GameManager.Instance.TaskComplete();
    }

  
}
