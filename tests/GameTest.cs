using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host, as `dotnet run --project host` does, with its own save folder
/// and a fixed world (seed 1: trees at (98, 104) and (110, 102) near the player's start, (100, 100)).
/// A test fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string _folder = Path.Combine(Path.GetTempPath(), "village-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = _folder;
        Boot();
    }

    protected void Boot()
    {
        Engine.Errors.Clear();
        UnityEngine.Random.InitState(1);
        Host.Boot();
    }

    public void Dispose()
    {
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        Assert.Empty(Engine.Errors);
    }

    protected static string Run(params string[] commands)
    {
        return string.Join("\n", commands.Select(Host.Execute));
    }

    protected static string[] Screen() { return Host.Show().Split('\n'); }

    protected static void NewGame()
    {
        Run("click IntroMenu.NewGame", "click TutorialSystem.SetTutorial false");
    }

    /// <summary>Taps the screen where the world point is, and waits for the player to come to rest.</summary>
    protected static void MoveTo(float x, float z)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
        Run($"tap {point.x} {point.y}");
        for (int i = 0; i < 60 && !Player.Shared.GetComponent<Movement>().Finished || i < 2; i++) Run("wait 1");
    }

    /// <summary>Builds the n-th building of the build list where the player stands.</summary>
    protected static void Build(int next = 0)
    {
        Run("swipe up");
        for (int i = 0; i < next; i++) Run("swipe left");
        Vector3 player = Camera.main.WorldToScreenPoint(Player.Shared.transform.position);
        Run($"tap {player.x} {player.y}", "wait 1");
    }

    /// <summary>Builds the n-th building at the point and sends it workers from the residences.</summary>
    protected static T Staffed<T>(float x, float z, int next, int workers) where T : Component
    {
        MoveTo(x, z);
        Build(next);
        for (int i = 0; i < workers; i++) Run("click WorkerManager.AddWorker", "wait 0.5");
        return BuildingAt(x, z).GetComponent<T>();
    }

    protected static Building BuildingAt(float x, float z)
    {
        return StructuresManager.Shared.GetBuildingList().First(b => b.transform.position.x == x && b.transform.position.z == z);
    }
}
