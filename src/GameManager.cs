using UnityEngine;

/// <summary>
/// Holds the game condition and the pause, sets up the world when the game scene starts and shows
/// the win and lose windows.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Shared;
    public static GameCondition CurrentGameCondition = GameCondition.Intro;

    public static bool IsRunning { get { return CurrentGameCondition == GameCondition.Running; } }
    /// <summary>
    /// Follows Time.timeScale, which ExitGame sets back to 1.
    /// </summary>
    public static bool IsPaused { get { return Time.timeScale == 0f; } }

    public Animator WinWindow;
    public Animator LoseWindow;
    public Animator PauseWindow;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;
    }

    void Start()
    {
        WorldManager.Shared.SetupWorldData();
        WorldManager.Shared.SpawnEnviroments();
    }

    void Update()
    {
        WinWindow.SetBool("Show", CurrentGameCondition == GameCondition.Win);
        LoseWindow.SetBool("Show", CurrentGameCondition == GameCondition.Lose);
    }

    /// <summary>
    /// The pause button: stops game time and shows the pause window, or resumes.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = IsPaused ? 1f : 0f;
        PauseWindow.SetBool("Show", IsPaused);
    }
}
