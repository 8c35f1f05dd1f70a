/*
 * Checks the economy by running the game clock and comparing resource counts, goods counts and
 * screen lines before and after. The tests cover green extraction until a tree runs out, a chain
 * of two producers that turns grain into drink, residence consumption with popularity and
 * upgrading, taxes against upkeep, and both end conditions, losing at zero popularity and winning
 * with the Monolith. Buildings are placed around the residence at the start tile (100, 100).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
    /// <summary>
    /// Resource amounts are stored in an array indexed by the ResourceType value cast to int.
    /// </summary>
    static int Resource(ResourceType type) { return ResourcesManager.Shared.CurrentResources[(int)type]; }
    /// <summary>
    /// Single throws unless exactly one screen line describes a building from that pool, so this
    /// helper only works when one such building exists.
    /// </summary>
    static string BuildingLine(string pool) { return Screen().Single(l => l.StartsWith("building " + pool)); }

    [Fact]
    public void AStaffedExtractorAddsGreenUntilItsTreeIsSpent()
    {
        NewGame();
        Build(0);
        var extractor = Staffed<Extractor>(106, 100, 1, 2);
        // With the tree cut down to 20, it runs out within this test: 10 after the first 12
        // seconds and 0 after the next 20.
        extractor.CurrentResource.SetCurrentAmount(20);
        int green = Resource(ResourceType.Green);
        Run("wait 12");
        Assert.Equal(green + 10, Resource(ResourceType.Green));
        Assert.Equal(10, extractor.CurrentResource.GetCurrentAmount());
        Assert.Contains(Screen(), l => l.StartsWith("text LabelExtractorProgress: ") && l != "text LabelExtractorProgress: 0%");
        // The line ends with the last yield and its multiplier, here +10 x1.
        Assert.EndsWith("working +10 x1", BuildingLine("GreenExtractor"));

        Run("wait 20");
        Assert.Equal(green + 20, Resource(ResourceType.Green));
        // Once its tree is spent, the extractor shows the exclamation mark on its screen line.
        Assert.Contains(" !", BuildingLine("GreenExtractor"));

        extractor.CurrentResource = null;
        // With no resource and the mark cleared by hand, one second later the extractor has raised
        // the mark again.
        extractor.Warnings.SetExclamation(false);
        Run("wait 1");
        Assert.Contains(" !", BuildingLine("GreenExtractor"));
    }

    [Fact]
    public void TheProducersTurnGrainIntoDrink()
    {
        NewGame();
        // A second residence at (94, 100) supplies the extra citizens that the two producers need
        // as workers.
        Build(0);
        MoveTo(94, 100);
        Build(0);
        // The fourth build-list entry, a goods producer with one worker, has no grain yet, so it
        // makes no drink and raises a warning.
        var brewery = Staffed<GoodsProducer>(106, 94, 3, 1);
        Run("wait 30");
        Assert.Contains(" !", BuildingLine("GoodsProducer"));
        Assert.Contains("icon GrainIcon", Screen());
        // NeedsIcon1Bar reads 0.00 because no drink has been made yet.
        Assert.Contains("bar NeedsIcon1Bar: 0.00", Screen());
        Assert.Contains("text LabelGoodsProgress: 100%", Screen());
        Assert.Equal(0, ResourcesManager.Shared.CurrentGoods[(int)GoodsType.Drink]);

        // The third entry produces materials, and its grain lets the goods producer turn out 5
        // drink.
        Staffed<MaterialsProducer>(100, 94, 2, 1);
        Run("wait 25");
        Assert.Contains("text LabelMaterialProduct: +5 grain", Screen());
        Assert.Equal(5, ResourcesManager.Shared.CurrentGoods[(int)GoodsType.Drink]);
        Assert.DoesNotContain(" !", BuildingLine("GoodsProducer"));
        Assert.EndsWith("+5 x1", BuildingLine("GoodsProducer"));
    }

    [Fact]
    public void AResidenceConsumesDrinkAndPopularityAndItsLevelFollow()
    {
        NewGame();
        Build(0);
        // With no drink, popularity falls to 90 in 91 seconds. The bar shows level / 100, which is
        // 0.90.
        Run("wait 91");
        Assert.Equal(90f, PopularityManager.Shared.PopularityLevel);
        Assert.Contains("bar PopularityBar: 0.90", Screen());
        Assert.Contains("text LabelNeedsDrink: drink 0%", Screen());

        // Of the 10 drink added, 5 are used in 45 seconds, and popularity climbs to 97.5.
        ResourcesManager.AddGoods(GoodsType.Drink, 10);
        Run("wait 45");
        Assert.Equal(97.5f, PopularityManager.Shared.PopularityLevel);
        Assert.Equal(5, ResourcesManager.Shared.CurrentGoods[(int)GoodsType.Drink]);
        Assert.Contains(" upgrade", BuildingLine("Residence"));
        Assert.Contains("text LabelNeedsDrink: drink 100%", Screen());

        // Upgrading raises the residence to level 2, lifts the village level, and swaps the
        // residence mesh from the first entry to the second.
        Run("click Residence.Upgrade", "wait 1");
        Assert.Contains("level 2", BuildingLine("Residence"));
        Assert.DoesNotContain(" upgrade", BuildingLine("Residence"));
        Assert.Equal(2, BuilderManager.Shared.VillageLevel);
        Assert.Contains("text LabelWarning: New buildings are available.", Screen());
        Assert.False(BuildingAt(100, 100).GetComponent<Residence>().ResidencesMesh[0].activeSelf);
        Assert.True(BuildingAt(100, 100).GetComponent<Residence>().ResidencesMesh[1].activeSelf);
        // In the build list opened by swipe up, two left swipes show the third entry, which is now
        // Quarry.
        Run("swipe up", "swipe left", "swipe left");
        Assert.Contains("text LabelBuildingTitle: Quarry", Screen());
    }

    [Fact]
    public void TaxesArePaidEachCycleLessTheUpkeep()
    {
        NewGame();
        Build(0);
        MoveTo(106, 100);
        Build(1);
        // The residence's tax minus the extractor's upkeep gives a balance of +8 per cycle.
        Assert.Contains("text LabelBalance: +8", Screen());
        int yellow = Resource(ResourceType.Yellow);
        // Sixty seconds make one tax cycle, so yellow rises by exactly the balance.
        Run("wait 60");
        Assert.Equal(yellow + 8, Resource(ResourceType.Yellow));
        Assert.Contains("text LabelYellow: " + (yellow + 8), Screen());

        // An abandoned building costs nothing, and removing it gives back nothing more.
        BuildingAt(106, 100).Abandoned = true;
        Run("wait 1");
        // Without the extractor's upkeep the balance becomes +10, so that upkeep was 10 - 8 = 2.
        Assert.Contains("text LabelBalance: +10", Screen());
        Run("click DeleteBuildingButton.DeleteBuilding");
        Assert.Contains("text LabelBalance: +10", Screen());
    }

    [Fact]
    public void PopularityAtZeroLosesTheGame()
    {
        NewGame();
        Build(0);
        // From popularity 5, running without drink reaches zero within 46 seconds and the game is
        // lost.
        PopularityManager.Shared.PopularityLevel = 5;
        Run("wait 46");
        Assert.Equal(GameCondition.Lose, GameManager.CurrentGameCondition);
        Assert.Contains("window LoseWindow", Screen());
    }

    [Fact]
    public void AStaffedMonolithRisesAndWinsTheGame()
    {
        NewGame();
        Build(0);
        // Setting village level 3 and then calling SetVillageLevel(false) makes the sixth
        // build-list entry, the Monolith, available without upgrading.
        BuilderManager.Shared.VillageLevel = 3;
        BuilderManager.Shared.SetVillageLevel(false);
        var monolith = Staffed<Monolith>(106, 100, 5, 2);
        Run("wait 20");
        Assert.InRange(monolith.Progress, 0.0001f, 0.1f);
        // The Monolith mesh rises from below the ground as progress grows, so its local y is above
        // -2.6.
        Assert.True(monolith.MonolithMesh.localPosition.y > -2.6f);
        Assert.Contains(Screen(), l => l.StartsWith("text LabelMonolithProgress: ") && l != "text LabelMonolithProgress: 0.00%");

        // Two of four workers dig 50 ticks a second, whatever the frame rate.
        float progress = monolith.Progress;
        Run("wait 2");
        Assert.Equal(2, monolith.CurrentWorkers.Count);
        // At 50 ticks a second, two seconds make 100 ticks, and a gain of about 0.0028 works out
        // to roughly 0.000028 per tick.
        Assert.InRange(monolith.Progress - progress, 0.0027f, 0.0029f);

        // Progress set just under 1 is completed within one second, and that wins the game.
        monolith.Progress = 0.99999f;
        Run("wait 1");
        Assert.Equal(GameCondition.Win, GameManager.CurrentGameCondition);
        Assert.Contains("window WinWindow", Screen());
    }
}
