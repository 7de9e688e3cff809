using UnityEngine;

/// <summary>
/// The level being played: its number, the tasks left and how it ended. The last task completes the level;
/// GameLoose fails it, with reason 0 for running dry and any other for the level time running out. Either end
/// stops the game, and once the level has ended another end is ignored.
/// </summary>
public class GameManager : MonoBehaviour {

    public enum LevelStatus { Playing, Complete, Lost }

    public static GameManager Instance;

    public int CurrentLevel;
    public int TasksLeft;
    public LevelStatus Status;

    void Awake () {
        Instance = this;
        // An existing SaveData is kept, so fuel carries over to the next level.
        if (SaveData.Instance == null)
        {
            SaveData.Instance = new SaveData();
        }
    }

    public void TaskComplete()
    {
        TasksLeft--;
        if (TasksLeft <= 0)
        {
            End(LevelStatus.Complete, "Level complete");
        }
    }

    public void GameLoose(int reason)
    {
        End(LevelStatus.Lost, reason == 0 ? "Level lost: out of fuel" : "Level lost: out of time");
    }

    void End(LevelStatus status, string message)
    {
        if (Status != LevelStatus.Playing)
        {
            return;
        }
        Status = status;
        Time.timeScale = 0;
        Debug.Log(message);
    }
}
