/*
 * Checks player input: taps roll the player to a tile, touches that start over the UI are ignored,
 * long presses and the arrow keys move the camera, and standing on a building selects it for the
 * delete button. Positions are world coordinates, and the player's y is always checked as 0.5.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Shortcut to the player's world position, read fresh on each access.
    /// </summary>
    static Vector3 PlayerPosition { get { return Player.Shared.transform.position; } }

    [Fact]
    public void TapRollsThePlayerToTheTileAndNotOntoABlockedOne()
    {
        NewGame();
        MoveTo(104, 100);
        // The player rests at y 0.5 on the tile and ends each roll with no rotation left over.
        Assert.Equal(new Vector3(104, 0.5f, 100), PlayerPosition);
        Assert.Equal(Quaternion.identity, Player.Shared.transform.rotation);
        MoveTo(104, 94);
        Assert.Equal(new Vector3(104, 0.5f, 94), PlayerPosition);
        Assert.Contains("player (104, 94)", Screen());

        // Tile (110, 102) holds a tree of the fixed world, so the tap is refused and the player
        // stays where it was.
        MoveTo(110, 102);
        Assert.Equal(new Vector3(104, 0.5f, 94), PlayerPosition);
    }

    [Fact]
    public void ATouchStartingOverTheUiIsNoTap()
    {
        NewGame();
        // While InputIsOverGUI is true the tap is ignored. Once it is cleared, the same screen
        // point rolls the player to (102, 100).
        Run("click InputManager.InputIsOverGUI true", "tap 440 300", "wait 2");
        Assert.Equal(new Vector3(100, 0.5f, 100), PlayerPosition);
        Run("click InputManager.InputIsOverGUI false", "tap 440 300", "wait 2");
        Assert.Equal(new Vector3(102, 0.5f, 100), PlayerPosition);

        // A touch held over the UI pans nothing and leaves the next tap free.
        Vector3 camera = Camera.main.transform.position;
        // A drag made while over the UI moves the camera by less than 0.1 and does not block the
        // next tap.
        Run("click InputManager.InputIsOverGUI true", "hold 400 300 420 300 1", "click InputManager.InputIsOverGUI false");
        Assert.InRange((Camera.main.transform.position - camera).magnitude, 0f, 0.1f);
        MoveTo(100, 100);
        Assert.Equal(new Vector3(100, 0.5f, 100), PlayerPosition);
    }

    [Fact]
    public void ALongPressPansTheCameraAndDoesNotMoveThePlayer()
    {
        NewGame();
        Vector3 camera = Camera.main.transform.position;
        // Dragging 200 pixels to the right over one second pans the camera toward lower x, and the
        // player does not move.
        Run("hold 400 300 600 300 1", "wait 1");
        Assert.Equal(new Vector3(100, 0.5f, 100), PlayerPosition);
        Assert.True(Camera.main.transform.position.x < camera.x - 1);
    }

    [Fact]
    public void TheArrowKeysMoveTheCamera()
    {
        NewGame();
        float x = Camera.main.transform.position.x;
        // Holding the Vertical axis at 1 for one second moves the camera about 12 to 13 units
        // along world x.
        Run("key Vertical 1 1");
        Assert.InRange(Camera.main.transform.position.x - x, 12f, 13f);
    }

    [Fact]
    public void StandingOnABuildingSelectsItAndDeleteRemovesIt()
    {
        NewGame();
        // Build(1) places an extractor under the player, which selects it and opens its panels.
        Build(1);
        var extractor = BuildingAt(100, 100);
        Assert.Same(extractor, Player.Shared.CurrentBuilding);
        Assert.Contains("window WorkersPanel", Screen());
        Assert.Contains("window DeleteBuildingButton", Screen());
        int balance = ResourcesManager.Shared.YellowBalance;
        // With no residence there is no tax, so the balance is only the extractor's expense, as a
        // negative number.
        Assert.Equal(-extractor.YellowExpense, balance);

        MoveTo(106, 100);
        Assert.Null(Player.Shared.CurrentBuilding);
        Assert.DoesNotContain("window WorkersPanel", Screen());
        // Away from the building the delete button is hidden, and the host replies that there is
        // no button.
        Assert.Contains("no button", Run("click DeleteBuildingButton.DeleteBuilding"));
        MoveTo(100, 100);
        Assert.Same(extractor, Player.Shared.CurrentBuilding);

        Run("click DeleteBuildingButton.DeleteBuilding");
        // The deleted building is deactivated and not destroyed, and it is removed from the world
        // tiles, the balance and the saved building list.
        Assert.False(extractor.gameObject.activeSelf);
        Assert.Null(Player.Shared.CurrentBuilding);
        Assert.Null(WorldManager.Shared.GetWorldData(100, 100));
        Assert.Equal(0, ResourcesManager.Shared.YellowBalance);
        Assert.Empty(PlayerDataManager.Shared.Data.ActiveBuildings);
        Assert.DoesNotContain("window DeleteBuildingButton", Screen());
    }
}
