/*
 * Checks what the player sees and hears: the sound and music toggles, translations for every text
 * key, the tutorial's steps, and frame-timed effects such as tree sway, water scrolling and UV
 * offsets. Each test drives the game through host commands and reads the result from the screen
 * dump or from the components themselves.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PresentationTests : GameTest
{
    [Fact]
    public void TheSoundButtonsSwitchTheirIconsAndState()
    {
        NewGame();
        // SetAudioStatus turns sound effects off, switches the icon, and stores the setting in the
        // player data.
        Run("click SoundEffectsManager.SetAudioStatus");
        Assert.Contains("icon AudioOffIcon", Screen());
        Assert.DoesNotContain("icon AudioOnIcon", Screen());
        Assert.False(PlayerDataManager.Shared.Data.PlayAudios);

        Run("click SoundEffectsManager.SetMusicStatus");
        Assert.Contains("icon MusicOffIcon", Screen());
        // Music toggles both ways, and the music source stops and then plays again.
        Assert.False(SoundEffectsManager.Shared.MusicSource.isPlaying);
        Run("click SoundEffectsManager.SetMusicStatus");
        Assert.True(SoundEffectsManager.Shared.MusicSource.isPlaying);
    }

    [Fact]
    public void EveryKeyHasItsText()
    {
        // The keys are the fixed strings plus one key for each material, goods and resource type,
        // each building's name, and each tutorial step numbered from 0.
        var keys = new[] { "STRING_LEVEL", "STRING_YELLOW", "WARNING_NO_POPULATION", "WARNING_NO_WORKER", "WARNING_NO_RESOURCES", "WARNING_PLACE_TAKEN", "WARNING_NEW_BUILDINGS" }
            .Concat(Enum.GetValues(typeof(MaterialType)).Cast<MaterialType>().Select(RawMaterial.ConvertToString))
            .Concat(Enum.GetValues(typeof(GoodsType)).Cast<GoodsType>().Select(Goods.ConvertToString))
            .Concat(Enum.GetValues(typeof(ResourceType)).Cast<ResourceType>().Select(ResourceToExtract.ConvertToString))
            .Concat(PoolOfBuildings.Shared.Pools.Select(p => p.Prefab.GetComponent<Building>().BuildingName))
            .Concat(Enumerable.Range(0, TutorialSystem.Shared.TutorialSteps).Select(i => "TUTORIAL_" + i));
        // A key with no entry would come back unchanged, so each key must give a different string.
        Assert.All(keys, key => Assert.NotEqual(key, LanguageLoader.GetString(key)));
        // None of the Text components found has an underscore in it, as a raw key would.
        Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>(), text => Assert.DoesNotContain("_", text.text));
    }

    [Fact]
    public void TheTutorialGoesStepByStepAndStepSevenWaitsForATouch()
    {
        // Without the NewGame helper, the tutorial has not been turned off, so the initial
        // tutorial window appears.
        Run("click IntroMenu.NewGame");
        Assert.Contains("window InitialTutorialWindow", Screen());
        Run("click TutorialSystem.SetTutorial true");
        Assert.DoesNotContain("window InitialTutorialWindow", Screen());
        Assert.Contains("text LabelTutorial: " + LanguageLoader.GetString("TUTORIAL_0"), Screen());
        // Seven clicks take the tutorial from step 0 to step 7.
        for (int i = 0; i < 7; i++) Run("click TutorialSystem.NextTutorial");
        Run("wait 1");
        Assert.Equal(7, TutorialSystem.Shared.CurrentTutorial);
        // Step 7 moves on when the screen is touched, and the new step is also stored in the
        // player data.
        Run("tap 400 300", "wait 0.1");
        Assert.Equal(8, TutorialSystem.Shared.CurrentTutorial);
        Assert.Equal(8, PlayerDataManager.Shared.Data.CurrentTutorial);
        // Two more steps close the tutorial and hide its window.
        Run("click TutorialSystem.NextTutorial", "click TutorialSystem.NextTutorial");
        Assert.False(TutorialSystem.Shared.ShowTutorial);
        Assert.DoesNotContain("window TutorialWindow", Screen());
    }

    [Fact]
    public void TheScreenMovesAtThirtyFramesASecond()
    {
        NewGame();
        var tree = UnityEngine.Object.FindObjectsOfType(typeof(TreeWindEffect)).Cast<TreeWindEffect>().First();
        var water = UnityEngine.Object.FindObjectsOfType(typeof(TextureMovement)).Cast<TextureMovement>().Single();
        Quaternion sway = tree.transform.rotation;
        Vector2 offset = water.GetComponent<Renderer>().material.mainTextureOffset;
        Run("wait 1");
        Assert.Contains("text LabelFPS: 30.00 FPS", Screen());
        // After one second the tree leans between 0.1 and 10 degrees from upright, and its
        // rotation has changed.
        Assert.InRange(Vector3.Angle(tree.transform.up, Vector3.up), 0.1f, 10f);
        Assert.NotEqual(sway.z, tree.transform.rotation.z);
        Assert.NotEqual(offset, water.GetComponent<Renderer>().material.mainTextureOffset);

        // With the arguments 1, 2 and 0.25, every UV of the target mesh is set to (0.5, 0.5).
        Run("click UvOffset.SetUV 1 2 0.25");
        var uv = UnityEngine.Object.FindObjectsOfType(typeof(UvOffset)).Cast<UvOffset>().Single().Target.sharedMesh.uv;
        Assert.All(uv, v => Assert.Equal(new Vector2(0.5f, 0.5f), v));
    }
}
