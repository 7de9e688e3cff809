using UnityEngine;

/// <summary>
/// Counts down the seconds left for the level; at 0 the level is lost for running out of time.
/// </summary>
public class GSF_GameController : MonoBehaviour {

    public float LevelTime;

    void Update () {
        LevelTime -= Time.deltaTime;
        if (LevelTime <= 0)
        {
            // Reason 1: out of time (0 is running dry).
            GameManager.Instance.GameLoose(1);
        }
    }
}
