/*
 * Drives a new game through build mode and checks the results: which component each placed
 * building carries, the green spent, the saved building records, the tree an extractor claims,
 * refusals on taken tiles or short resources, and swiping through the building choices. Each test
 * calls NewGame first, then moves the player, builds or runs input commands. Results are read from
 * the scene, from the shared managers and from the lines that Screen returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    /// <summary>
    /// Reads the green amount by indexing the current resources with ResourceType.Green cast to
    /// int.
    /// </summary>
    static int Green { get { return ResourcesManager.Shared.CurrentResources[(int)ResourceType.Green]; } }

    [Fact]
    public void BuildsAResidenceAnExtractorAndTheProducers()
    {
        NewGame();
        Build(0);
        MoveTo(106, 100);
        Build(1);
        MoveTo(100, 94);
        Build(2);
        MoveTo(106, 94);
        Build(3);

        Assert.NotNull(BuildingAt(100, 100).GetComponent<Residence>());
        var extractor = BuildingAt(106, 100).GetComponent<Extractor>();
        // The extractor built at (106, 100) must hold the tree at (110, 0, 102) as its current
        // resource, with that tree's collider switched off.
        Assert.Equal(new Vector3(110, 0, 102), extractor.CurrentResource.transform.position);
        Assert.False(extractor.CurrentResource.GetComponent<Collider>().enabled);
        Assert.NotNull(BuildingAt(100, 94).GetComponent<MaterialsProducer>());
        Assert.NotNull(BuildingAt(106, 94).GetComponent<GoodsProducer>());
        // 1500 green at the start, less one cost for each of the four buildings, in the order they
        // were built.
        Assert.Equal(1500 - 50 - 20 - 40 - 60, Green);
        Assert.Equal(4, PlayerDataManager.Shared.Data.ActiveBuildings.Count);
        // The saved record of the single GreenExtractor must store the pool index of the same tree
        // that the extractor holds.
        Assert.Equal(ResourcesManager.Shared.PoolOfTrees.GetIndexOf(extractor.CurrentResource.PoolItem),
                     PlayerDataManager.Shared.Data.ActiveBuildings.Values.Single(b => b.BuildingName == "GreenExtractor").ExtratorResourceIndex);
        Assert.DoesNotContain("window BuildPanel", Screen());
    }

    [Fact]
    public void AnExtractorTakesTheNearestTreeNoOtherHolds()
    {
        NewGame();
        MoveTo(106, 100);
        Build(1);
        MoveTo(114, 106);
        Build(1);
        var second = BuildingAt(114, 106).GetComponent<Extractor>();
        // The second extractor must get some other tree than the one at (110, 0, 102), which the
        // first extractor already holds.
        Assert.NotEqual(new Vector3(110, 0, 102), second.CurrentResource.transform.position);
    }

    [Fact]
    public void BuildingIsRefusedOnTakenTilesAndWithTooFewResources()
    {
        NewGame();
        Build();
        MoveTo(102, 102);
        Run("swipe up");
        Assert.Contains(" blocked", Screen().Single(l => l.StartsWith("preview")));
        // Tapping the screen point of the player's own position must be answered with the taken
        // message.
        Assert.Contains("This place is taken.", Run($"tap {Camera.main.WorldToScreenPoint(Player.Shared.transform.position).x} {Camera.main.WorldToScreenPoint(Player.Shared.transform.position).y}"));
        Assert.Single(StructuresManager.Shared.GetBuildingList());
        Run("swipe down");

        MoveTo(106, 94);
        // The final assert expects 10 green, so this call leaves exactly 10, and the refused build
        // spends none of it.
        ResourcesManager.GetResource(ResourceType.Green, Green - 10);
        Build();
        Assert.Contains("text LabelWarning: Not enough resources to build this.", Screen());
        Assert.Single(StructuresManager.Shared.GetBuildingList());
        Assert.Equal(10, Green);
    }

    [Fact]
    public void SwipesStepThroughTheAvailableBuildingsBothWaysAndLeave()
    {
        NewGame();
        Run("swipe up");
        Assert.True(BuilderManager.Shared.InBuildMode);
        Assert.Contains("text LabelBuildingTitle: Residence", Screen());
        Run("swipe left");
        Assert.Contains("text LabelBuildingTitle: Woodcutter", Screen());
        Assert.Contains("text LabelBuildingDescription: 60 green / min", Screen());
        Run("swipe right", "swipe right");
        Assert.Contains("text LabelBuildingTitle: Brewery", Screen());
        Assert.Contains("text LabelBuildingCost: -4 yellow / min | 5 grain / min", Screen());
        // After the wait, exactly one preview line must show, the goods producer's, and the single
        // active preview must report IsProducer.
        Run("wait 1");
        Assert.Single(Screen(), l => l.StartsWith("preview GoodsProducerPreview"));
        Assert.True(BuilderManager.Shared.Previews.Single(p => p.gameObject.activeSelf).IsProducer);

        // Leaving build mode must hide the panel and every preview, leave the building list null
        // rather than empty, and spend no green.
        Run("swipe down", "wait 1");
        Assert.False(BuilderManager.Shared.InBuildMode);
        Assert.DoesNotContain("window BuildPanel", Screen());
        Assert.DoesNotContain(Screen(), l => l.StartsWith("preview"));
        Assert.Null(StructuresManager.Shared.GetBuildingList());
        Assert.Equal(1500, Green);
    }
}
