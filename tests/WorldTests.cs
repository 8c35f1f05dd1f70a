/*
 * Checks the world grid: where trees and stones spawn, how building tiles are marked, how the
 * pathfinder goes round blocked tiles, how pooled buildings and citizens are reset for reuse, how
 * duplicate managers are handled, and how much a resource can give. The counts and positions
 * depend on the fixed seed set in the base class.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Collects every Resource component that FindObjectsOfType returns.
    /// </summary>
    static List<Resource> Spawned()
    {
        return Object.FindObjectsOfType(typeof(Resource)).Cast<Resource>().ToList();
    }

    [Fact]
    public void TreesAndStonesStandApartOnTilesNothingCrosses()
    {
        NewGame();
        var spawned = Spawned();
        // With seed 1, the world holds between 170 and 280 trees and between 1 and 100 stones.
        Assert.InRange(spawned.Count(r => r.ResourceType == ResourceType.Green), 170, 280);
        Assert.InRange(spawned.Count(r => r.ResourceType == ResourceType.Grey), 1, 100);
        foreach (var resource in spawned)
        {
            Vector3 p = resource.transform.position;
            // Each resource blocks movement on its own tile.
            Assert.Equal(TileType.BlockMovement, WorldManager.Shared.GetWorldData((int)p.x, (int)p.z).Status);
            // No two resources lie within 4 tiles of each other on both axes at once.
            Assert.DoesNotContain(spawned, other => other != resource &&
                Mathf.Abs(other.transform.position.x - p.x) < 4 && Mathf.Abs(other.transform.position.z - p.z) < 4);
        }
    }

    [Fact]
    public void ABuildingMarksItsTilesWhileItStands()
    {
        NewGame();
        Build();
        // A residence at (100, 100) marks the 5 by 5 tiles from 98 to 102 as Building, and the
        // tile just outside holds no data.
        for (int x = 98; x <= 102; x++)
            for (int y = 98; y <= 102; y++)
                Assert.Equal(TileType.Building, WorldManager.Shared.GetWorldData(x, y).Status);
        Assert.Null(WorldManager.Shared.GetWorldData(103, 100));

        Run("click DeleteBuildingButton.DeleteBuilding");
        Assert.Null(WorldManager.Shared.GetWorldData(100, 100));
    }

    [Fact]
    public void ThePathfinderWalksRoundBlockedTiles()
    {
        NewGame();
        // Tree (110, 102) lies on the straight line between the two points, so the path has to go
        // round it, one tile at a time.
        var path = Pathfinder.Shared.FindPath(new Vector3(106, 0.5f, 102), new Vector3(114, 0.5f, 102));
        Assert.Equal(new Vector3(114, 0.5f, 102), path.Last());
        Assert.DoesNotContain(new Vector3(110, 0.5f, 102), path);
        for (int i = 1; i < path.Count; i++) Assert.Equal(1, Pathfinder.Shared.GetDistance(path[i - 1], path[i]));

        // Outside the world nothing is found, and the edge does not break the search.
        Assert.Null(WorldManager.Shared.GetWorldData(-1, 0));
        Assert.NotNull(Pathfinder.Shared.FindPath(new Vector3(0, 0.5f, 0), new Vector3(2, 0.5f, 0)));
    }

    [Fact]
    public void APooledObjectComesBackReset()
    {
        NewGame();
        Build();
        var residence = BuildingAt(100, 100);
        var citizens = CitizenManager.Shared.ActiveCitizens.ToList();
        // The residence is abandoned and then deleted, which deactivates its citizens and returns
        // them to their pool.
        residence.Abandoned = true;
        Run("wait 3");
        Run("click DeleteBuildingButton.DeleteBuilding");
        Assert.All(citizens, c => Assert.False(c.gameObject.activeSelf));

        // Building again reuses the same pooled residence and citizens, reset to level 1, not
        // abandoned, idle, visible and facing forward.
        Build();
        Assert.Same(residence, BuildingAt(100, 100));
        Assert.False(residence.Abandoned);
        Assert.Equal(1, residence.GetComponent<Residence>().Level);
        Assert.True(citizens.All(CitizenManager.Shared.ActiveCitizens.Contains));
        Assert.All(citizens, c =>
        {
            Assert.Null(c.Workplace);
            Assert.True(c.transform.FindChild("Mesh").gameObject.activeSelf);
            Assert.IsType<StateIdle>(c.GetComponent<Brain>().CurrentState);
            Assert.Equal(Vector3.forward, c.transform.forward);
        });
    }

    [Fact]
    public void ASecondManagerLeavesTheFirstInCharge()
    {
        NewGame();
        Build();
        // GetID gives the next ID, and the added UniqueIDSystem does not take over counting, so
        // the next ID is id + 1.
        int id = UniqueIDSystem.GetID();
        new GameObject("UniqueIDSystem").AddComponent<UniqueIDSystem>();
        new GameObject("StructuresManager").AddComponent<StructuresManager>();
        Run("wait 1");
        Assert.Equal(id + 1, UniqueIDSystem.GetID());
        // The second StructuresManager does not replace the shared one, and the shared one still
        // lists only the first building.
        Assert.Same(BuildingAt(100, 100), StructuresManager.Shared.GetBuildingList().Single());
    }

    [Fact]
    public void ResourceGivesNoMoreThanItHolds()
    {
        NewGame();
        var tree = Spawned().First(r => r.ResourceType == ResourceType.Green);
        // A tree holding 15 gives 10 and then the 5 that are left, is then depleted and gives 0,
        // and its saved amount under its UniqueID becomes 0.
        tree.SetCurrentAmount(15);
        Assert.Equal(10, tree.GetResource(10));
        Assert.Equal(5, tree.GetResource(10));
        Assert.True(tree.Depleted);
        Assert.Equal(0, tree.GetResource(10));
        Assert.Equal(0, PlayerDataManager.Shared.Data.TreesRawResourceAmount[tree.PoolItem.UniqueID]);
    }
}
