/*
 * Drives the game with scripted input and checks the title screen, walking inside the ship,
 * building and moving rooms, and the core's UI and game-over keys. Each test starts a scene
 * through Play, feeds buttons, axes and keys through Play and Host, advances frames, and then
 * asserts on objects found by name or type. The expected values assume the scene's starting
 * layout: a room at grid (1,0), an empty cell at (2,0) and a core with 20 health and 25 scrap.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleTogglesHelpWithBStartsWithAAndQuitsWithQ()
    {
        Play.Start(0);
        var main = GameObject.Find("MainStuff").GetComponent<Animator>();
        var help = GameObject.Find("HelpStuff").GetComponent<Animator>();
        // A pressed while help is open must not leave the title screen; the second B closes help,
        // so each animator records two triggers in opposite order.
        Play.Press("B Button");
        Play.Press("A Button");
        Assert.Equal("Title Screen", SceneManager.GetActiveScene().name);
        Play.Press("B Button");
        Assert.Equal(new[] { "Go", "Come" }, main.Triggers);
        Assert.Equal(new[] { "Come", "Go" }, help.Triggers);
        Play.Press("A Button");
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        // Build index 0 is reloaded so the quit key is tested from the title screen.
        Play.Start(0);
        Host.PressKey("q");
        Host.RunFrames(1);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ThePlayerWalksInsideTheShipAndNotOutOfIt()
    {
        Play.Start();
        var player = Play.Player;
        // The hold is long enough to reach the wall, so local x staying within 5.5 to 6 shows
        // walking stops at the ship's edge.
        Play.Hold("Horizontal", 1, 100);
        var local = player.transform.localPosition;
        Assert.InRange(local.x, 5.5f, 6f);
        Play.Hold("Vertical", -1, 100);
        Assert.InRange(player.transform.localPosition.y, -2f, -1.5f);
        // After both holds the player is still inside grid cell (1,0).
        Assert.Equal(new Vector2Int(1, 0), Play.Grid.WorldToGrid(player.transform.position));
    }

    [Fact]
    public void BuildingAtTheEdgeBuildsThePickedRoomWhereTheCoreHasTheScrap()
    {
        Play.Start();
        var player = Play.Player;
        var core = Play.Core;
        var menu = Object.FindObjectOfType<BuildGrid>();
        // A 70-step hold stops at the edge facing the empty cell (2,0), which offers building
        // rather than moving.
        Play.Hold("Horizontal", 1, 70);
        Assert.Equal(PlayerEditState.MaybeBuilding, player.EditState);
        Assert.Equal(new Vector2Int(2, 0), player.BuildTargetGridPosition);
        Assert.True(GameObject.Find("BuildSprite").GetComponent<SpriteRenderer>().enabled);
        Play.Press("A Button");
        Assert.Equal(PlayerEditState.Building, player.EditState);

        // Holding Vertical up while nudging Horizontal steps the menu selection to the Thruster
        // entry.
        Host.SetAxis("Vertical", 1);
        Play.Hold("Horizontal", 1, 2);
        Host.SetAxis("Vertical", 0);
        Assert.Equal("Thruster", GameObject.Find("RoomTitle").GetComponent<TMP_Text>().text);
        Assert.Equal("40", GameObject.Find("RoomPrice").GetComponent<TMP_Text>().text);
        // The price of 40 is more than the core's 25 scrap, so A only plays a sound and (2,0)
        // stays empty.
        Play.Press("A Button");
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Assert.Null(Play.Grid.GridToNode(new Vector2Int(2, 0)));

        Play.Hold("Horizontal", 1, 2);
        Assert.Equal(0, player.BuildSelectedIndex);
        // Scrap falls from 25 to 15, so the Bulwark costs 10; afterwards the menu hides and its
        // default resets to index 0.
        Play.Press("A Button", 2);
        Assert.Equal("Bulwark at (2,0)", Play.Grid.GridToNode(new Vector2Int(2, 0)).name);
        Assert.Equal(15, core.ScrapNum);
        Assert.Equal(PlayerEditState.Idle, player.EditState);
        Assert.False(menu.Visible);
        Assert.Equal(0, menu.DefaultRoom);

        Play.Hold("Horizontal", 1, 60);
        Play.Press("A Button");
        Assert.Equal(PlayerEditState.Building, player.EditState);
        // B backs out of the build menu.
        Play.Press("B Button");
        Assert.NotEqual(PlayerEditState.Building, player.EditState);
    }

    [Fact]
    public void MovingAnEdgeRoomPlacesItWhereTheGridAllows()
    {
        Play.Start();
        var player = Play.Player;
        var grid = Play.Grid;
        var room = grid.GridToNode(new Vector2Int(1, 0));
        // Forty steps bring the player to an edge of the room at (1,0), where A picks that room to
        // move.
        Play.Hold("Horizontal", 1, 40);
        Assert.Equal(PlayerEditState.MaybeMoving, player.EditState);
        Play.Press("A Button");
        Assert.Equal(PlayerEditState.Moving, player.EditState);
        Assert.Same(room, player.MoveNode);

        // Destination (1,2) is rejected: the room stays at (1,0) and the state stays Moving.
        Play.Hold("Vertical", 1, 60);
        Assert.Equal(new Vector2Int(1, 2), player.MoveDestinationGridPosition);
        Play.Press("A Button");
        Assert.Same(room, grid.GridToNode(new Vector2Int(1, 0)));
        Assert.Equal(PlayerEditState.Moving, player.EditState);
        Play.Press("B Button");
        Assert.NotEqual(PlayerEditState.Moving, player.EditState);

        // After B cancels, A restarts the move, and a shorter hold targets (1,1), which the grid
        // accepts.
        Play.Press("A Button");
        Play.Hold("Vertical", 1, 30);
        Assert.True(Object.FindObjectOfType<MoveHelper>().Visible);
        Play.Press("A Button");
        Assert.Same(room, grid.GridToNode(new Vector2Int(1, 1)));
        Assert.Null(grid.GridToNode(new Vector2Int(1, 0)));
        // The cell under the player is still occupied once the room has moved.
        Assert.True(grid.IsOccupied(grid.WorldToGrid(player.transform.position)));
    }

    [Fact]
    public void GameManagerShowsTheCoreAndHandlesGameOverAndKeys()
    {
        Play.Start();
        // One frame lets the UI texts refresh before they are read.
        Host.RunFrames(1);
        Assert.Equal("20/20", GameObject.Find("HealthText").GetComponent<Text>().text);
        Assert.Equal("Scrap: 25", GameObject.Find("ScrapText").GetComponent<Text>().text);
        Assert.Equal("Res.\n195/700", GameObject.Find("PressureText").GetComponent<Text>().text);
        Assert.StartsWith("Depth: ", GameObject.Find("DepthText").GetComponent<Text>().text);

        // Damage of 20 equals the full 20 health; two frames later the core is gone and game-over
        // text shows.
        Play.Core.TakeDamage(20);
        Host.RunFrames(2);
        Assert.Null(Play.Core);
        Assert.True(GameObject.Find("GameOverText"));
        // Two A presses restart play with the core back at 20 health.
        Play.Press("A Button", 2);
        Assert.Equal(20f, Play.Core.HealthVal);

        Host.PressKey("t");
        Host.RunFrames(1);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Play.Start();
        Play.Core.HealthVal = 5;
        // R restores health from 5 back to 20.
        Host.PressKey("r");
        Host.RunFrames(2);
        Assert.Equal(20f, Play.Core.HealthVal);
        Host.PressKey("q");
        Host.RunFrames(1);
        Assert.True(Host.QuitRequested);
    }
}
