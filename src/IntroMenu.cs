/*
 * Runs the intro menu and moves the game from Intro to Running. When saved data exists, NewGame
 * first asks for confirmation; ConfirmNewGame then overwrites the data and starts play. LoadGame
 * fires the menu animator's Load trigger. StartLoadProcess, invoked separately, begins loading,
 * and a coroutine polls until PlayerDataManager reports LoadFinished. The menu buttons are
 * disabled while the confirm dialog or a load is pending.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IntroMenu : MonoBehaviour
{
    public Animator ConfirmNewGameWindow;
    public Animator Animator;
    public Animator AboutWindow;
    public Animator PauseButton;
    public Button[] Buttons;

    void Start()
    {
        GameManager.CurrentGameCondition = GameCondition.Intro;
    }

    public void NewGame()
    {
        if (PlayerDataManager.Shared.DataExist())
        {
            // The buttons stay disabled until ConfirmNewGame or CancelNewGame re-enables them.
            SetButtonsStatus(false);
            ConfirmNewGameWindow.SetBool("Show", true);
        }
        else
        {
            ConfirmNewGame();
        }
    }

    public void ConfirmNewGame()
    {
        if (ConfirmNewGameWindow.GetBool("Show"))
        {
            ConfirmNewGameWindow.SetBool("Show", false);
        }
        InputManager.Shared.InputOverGUI = false;
        PlayerDataManager.Shared.OverrideData();
        SetButtonsStatus(true);
        Animator.SetBool("Play", true);
        PauseButton.SetTrigger("Show");
        GameManager.CurrentGameCondition = GameCondition.Running;
        // The resources record is built from the current resource totals, after the old data has
        // been overridden.
        PlayerDataManager.Shared.CreateResourcesData(ResourcesManager.Shared.CurrentResources);
        TutorialSystem.Shared.ShowInitialWindow();
    }

    public void CancelNewGame()
    {
        ConfirmNewGameWindow.SetBool("Show", false);
        SetButtonsStatus(true);
    }

    public void LoadGame()
    {
        if (PlayerDataManager.Shared.DataExist())
        {
            SetButtonsStatus(false);
            Animator.SetTrigger("Load");
        }
    }

    public void StartLoadProcess()
    {
        PlayerDataManager.Shared.LoadGame();
        StartCoroutine("WaitForLoadProcess");
    }

    IEnumerator WaitForLoadProcess()
    {
        // Polls once a second, so the switch to Running can trail the end of loading by up to a
        // second. If LoadFinished never becomes true, the coroutine keeps polling.
        while (!PlayerDataManager.Shared.LoadFinished)
        {
            yield return new WaitForSeconds(1f);
        }
        StopLoadProcess();
    }

    void StopLoadProcess()
    {
        Animator.SetBool("Play", true);
        PauseButton.SetTrigger("Show");
        Animator.SetTrigger("LoadFinished");
        GameManager.CurrentGameCondition = GameCondition.Running;
    }

    /// <summary>
    /// Flips the about window's Show bool, opening it if closed and closing it if open.
    /// </summary>
    public void About()
    {
        if (AboutWindow.GetBool("Show"))
        {
            AboutWindow.SetBool("Show", false);
        }
        else
        {
            AboutWindow.SetBool("Show", true);
        }
    }

    public void StartPlayer()
    {
        Player.Shared.Animator.SetTrigger("Start");
        Player.PlayerMovement.Locked = false;
        Player.PlayerMovement.SetGrid(true);
    }

    void SetButtonsStatus(bool status)
    {
        if (Buttons.Length > 0)
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].interactable = status;
            }
        }
    }
}
