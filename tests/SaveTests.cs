/*
 * Checks saving and loading. The save file is read straight back with BinaryFormatter as
 * PlayerData and compared with the live game or with an earlier save, across exit and load. The
 * tests cover the autosave, saving on quit, a full round trip of buildings, resources, popularity,
 * tutorial and audio settings, and recovery from a save file that cannot be read.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// The save lives under persistentDataPath, which the base class points at a temporary folder
    /// of its own for each test.
    /// </summary>
    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "gameSave.dat"); } }

    static PlayerData ReadSave()
    {
        // The file is disposed after reading, so the game can write it again later in the same
        // test.
        using (var file = File.OpenRead(SavePath))
            return (PlayerData)new BinaryFormatter().Deserialize(file);
    }

    [Fact]
    public void TheGameSavesItselfAndWhenSentToTheBackground()
    {
        NewGame();
        Assert.False(File.Exists(SavePath));
        // A new game does not save at once, but within 11 seconds an autosave has written the
        // file.
        Run("wait 11");
        Assert.True(File.Exists(SavePath));

        Build();
        // Quitting writes the save again, and it now includes the building that was just placed.
        Run("quit");
        Assert.Single(ReadSave().ActiveBuildings);
    }

    [Fact]
    public void ExitAndLoadBringTheGameBackWhole()
    {
        Run("click IntroMenu.NewGame", "click TutorialSystem.SetTutorial true");
        // With the tutorial on, two steps leave CurrentTutorial at 2, which the reload must keep.
        Run("click TutorialSystem.NextTutorial", "click TutorialSystem.NextTutorial");
        Build(0);
        var extractor = Staffed<Extractor>(106, 100, 1, 2);
        Run("wait 20");
        ResourcesManager.AddRawMaterial(MaterialType.Ink, 7);
        ResourcesManager.AddGoods(GoodsType.Faith, 3);
        PopularityManager.Shared.UpdatePopularityLevel(-12);
        Run("click SoundEffectsManager.SetMusicStatus");
        // Exiting from the pause menu saves the game, and three seconds bring back the intro menu.
        Run("click GameManager.PauseGame", "click PlayerDataManager.ExitGame", "wait 3");
        Assert.Contains("window IntroMenu", Screen());
        var saved = ReadSave();
        Assert.Equal(2, saved.ActiveBuildings.Values.Single(b => b.BuildingName == "GreenExtractor").CurrentWorkers);

        // Loading restores the game state and unlocks the player, and the tutorial window shows
        // because the tutorial was still on.
        Run("click IntroMenu.LoadGame", "wait 1");
        Assert.True(GameManager.IsRunning);
        Assert.False(Player.PlayerMovement.Locked);
        Assert.DoesNotContain("window IntroMenu", Screen());
        Assert.Contains("window TutorialWindow", Screen());
        Assert.Contains("icon MusicOffIcon", Screen());
        // Resources[0] is the green amount shown on the screen.
        Assert.Contains("text LabelGreen: " + saved.Resources[0], Screen());
        Assert.Equal(2, BuildingAt(106, 100).GetComponent<Extractor>().WorkersCount);
        // Quitting after the load writes a second save, and each field is then compared with the
        // first.
        Run("quit");
        var again = ReadSave();

        Assert.Equal(saved.Resources, again.Resources);
        Assert.Equal(saved.Materials, again.Materials);
        Assert.Equal(saved.TradingGoods, again.TradingGoods);
        // Popularity comes back as 88 after the change of -12.
        Assert.Equal(88f, again.Popularity);
        Assert.Equal((saved.ShowTutorial, saved.CurrentTutorial, saved.PlayAudios, saved.PlayMusic),
                     (again.ShowTutorial, again.CurrentTutorial, again.PlayAudios, again.PlayMusic));
        Assert.Equal(2, again.CurrentTutorial);
        Assert.Equal(saved.TreesRawResourceAmount, again.TreesRawResourceAmount);
        Assert.Equal(saved.StonesRawResourceAmount, again.StonesRawResourceAmount);
        Assert.Equal(saved.PlayerPosition.ToVector, again.PlayerPosition.ToVector);
        // Buildings are compared in the order of the two dictionaries' values, field by field as
        // tuples.
        Assert.Equal(saved.ActiveBuildings.Values.Select(b => (b.BuildingName, b.BuildingPosition.ToVector, b.CurrentWorkers, b.WorkersSetAmount, b.ExtratorResourceIndex, b.ResidenceLevel)),
                     again.ActiveBuildings.Values.Select(b => (b.BuildingName, b.BuildingPosition.ToVector, b.CurrentWorkers, b.WorkersSetAmount, b.ExtratorResourceIndex, b.ResidenceLevel)));
    }

    [Fact]
    public void AnUnreadableSaveStartsTheVillageAfresh()
    {
        // The file is written before Boot runs again, so the new intro menu finds a save and the
        // load button works.
        File.WriteAllText(SavePath, "not a saved game");
        Boot();
        Run("click IntroMenu.LoadGame", "wait 2");
        Assert.True(GameManager.IsRunning);
        Assert.DoesNotContain("window IntroMenu", Screen());
        Run("quit");
        // Even though the save could not be read, loading starts a running game, and the next save
        // holds the live resource amounts.
        Assert.Equal(ResourcesManager.Shared.CurrentResources, ReadSave().Resources);
    }
}
