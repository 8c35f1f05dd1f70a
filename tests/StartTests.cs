/*
 * Checks the start of the game: the loader opens on the intro menu, new game and load game act on
 * whether a save exists, About toggles, and pause blocks input. Exiting a game goes through scene
 * 0, the loading screen, before the intro menu comes back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheLoaderOpensOnTheIntroMenu()
    {
        // After boot the scene with index 1 is loaded, and with no save the load button cannot be
        // used.
        Assert.Equal(1, Engine.LoadedScene);
        Assert.Contains("window IntroMenu", Screen());
        Assert.Contains("button LoadGameButton: not interactable", Screen());
        Assert.Equal(GameCondition.Intro, GameManager.CurrentGameCondition);
        // The player stays locked until a game starts.
        Assert.True(Player.PlayerMovement.Locked);
    }

    [Fact]
    public void NewGameStartsAndUnlocksThePlayer()
    {
        Run("click IntroMenu.NewGame");
        Assert.True(GameManager.IsRunning);
        Assert.False(Player.PlayerMovement.Locked);
        Assert.Contains("window InitialTutorialWindow", Screen());
        Assert.DoesNotContain("window IntroMenu", Screen());
        Assert.Contains("window PauseButton", Screen());
    }

    [Fact]
    public void NewGameOverASaveAsksFirst()
    {
        NewGame();
        // Halfway through the exit, scene 0 is loaded and the screen shows only the loading gear
        // as it fades.
        Run("click GameManager.PauseGame", "click PlayerDataManager.ExitGame", "wait 1.5");
        Assert.Equal(0, Engine.LoadedScene);
        Assert.StartsWith("loading: Gear alpha 0.", Screen().Single());
        Run("wait 1.5");
        Assert.Contains("window IntroMenu", Screen());

        // Exiting saved the game, so NewGame asks for confirmation first and disables its own
        // button while the question is open.
        Run("click IntroMenu.NewGame");
        Assert.Contains("window ConfirmNewGameWindow", Screen());
        Assert.Contains("button NewGameButton: not interactable", Screen());
        Run("click IntroMenu.CancelNewGame");
        Assert.DoesNotContain("window ConfirmNewGameWindow", Screen());
        Assert.Equal(GameCondition.Intro, GameManager.CurrentGameCondition);

        Run("click IntroMenu.NewGame", "click IntroMenu.ConfirmNewGame");
        Assert.True(GameManager.IsRunning);
        // Confirming starts the new game and removes the old save.
        Assert.False(PlayerDataManager.Shared.DataExist());
    }

    [Fact]
    public void LoadGameWithoutASaveDoesNothing()
    {
        Assert.Contains("not interactable", Run("click IntroMenu.LoadGame"));
        // Calling LoadGame directly, past the disabled button, still leaves the game at the intro
        // when there is no save.
        Object.FindObjectsOfType(typeof(IntroMenu)).Cast<IntroMenu>().Single().LoadGame();
        Run("wait 1");
        Assert.Equal(GameCondition.Intro, GameManager.CurrentGameCondition);
    }

    [Fact]
    public void AboutShowsAndHides()
    {
        Run("click IntroMenu.About");
        Assert.Contains("window AboutWindow", Screen());
        Run("click IntroMenu.About");
        Assert.DoesNotContain("window AboutWindow", Screen());
    }

    [Fact]
    public void PauseBlocksInputAndThePausedButtons()
    {
        NewGame();
        // The extractor under the player opens the workers panel, so its AddWorker button can be
        // checked while paused.
        Build(1);
        Run("click GameManager.PauseGame");
        Assert.True(GameManager.IsPaused);
        Assert.Contains("window PauseWindow", Screen());
        Assert.Contains("button AddWorkerButton: not interactable", Screen());
        Assert.Contains("not interactable", Run("click WorkerManager.AddWorker"));
        // While paused, taps and swipes move nothing and do not open build mode.
        Run("tap 400 380", "wait 2", "swipe up");
        Assert.Equal(new Vector3(100, 0.5f, 100), Player.Shared.transform.position);
        Assert.False(BuilderManager.Shared.InBuildMode);

        Run("click GameManager.PauseGame");
        Assert.False(GameManager.IsPaused);
        Assert.DoesNotContain("button AddWorkerButton: not interactable", Screen());
        // After unpausing, taps move the player again.
        MoveTo(100, 104);
        Assert.Equal(new Vector3(100, 0.5f, 104), Player.Shared.transform.position);
    }
}
