using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial: a new game asks whether to show it, then each step's text is shown until the last
/// one. Step 7 is passed by a touch on the world (InputManager.TutorialFlag), the others by the
/// window's button. Its state goes into the save data.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
    public static TutorialSystem Shared;
    public Animator InitialWindow;
    public Animator TutorialWindow;
    public Text LabelTutorial;
    public int TutorialSteps = 10;
    public bool ShowTutorial;
    public int CurrentTutorial;
    public bool ShowInitialTutorialWindow = true;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;
    }

    void Update()
    {
        if (ShowTutorial && CurrentTutorial == 7 && InputManager.TutorialFlag)
        {
            NextTutorial();
        }
    }

    /// <summary>
    /// A new game: asks whether to show the tutorial.
    /// </summary>
    public void ShowInitialWindow()
    {
        if (ShowInitialTutorialWindow)
        {
            InitialWindow.SetBool("Show", true);
        }
    }

    /// <summary>
    /// The initial window's yes or no, and the saved choice on load; either starts from the first step.
    /// </summary>
    public void SetTutorial(bool value)
    {
        InitialWindow.SetBool("Show", false);
        ShowInitialTutorialWindow = false;
        ShowTutorial = value;
        CurrentTutorial = 0;
        PlayerDataManager.Shared.Data.ShowTutorial = value;
        ResumeTutorial();
    }

    /// <summary>
    /// Shows the current step, or hides the window when the tutorial is off.
    /// </summary>
    public void ResumeTutorial()
    {
        PlayerDataManager.Shared.Data.CurrentTutorial = CurrentTutorial;
        TutorialWindow.SetBool("Show", ShowTutorial);

        if (ShowTutorial)
        {
            LabelTutorial.text = LanguageLoader.GetString("TUTORIAL_" + CurrentTutorial);
        }
    }

    /// <summary>
    /// The tutorial window's button: the next step, or the end of the tutorial after the last.
    /// </summary>
    public void NextTutorial()
    {
        if (CurrentTutorial + 1 >= TutorialSteps)
        {
            SetTutorial(false);
            return;
        }

        CurrentTutorial++;
        ResumeTutorial();
    }
}
