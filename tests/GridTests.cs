/*
 * Checks the room grid against the default ship built by Play.Start: core at (0,0), bulwarks at
 * (1,0) and (-1,0), thruster at (0,1) and gun at (0,-1). The cases cover catalog order, layout
 * size and spacing, attach and move refusals with their reasons, cascading destruction and power
 * from energy rooms. AttachMaybe and MoveMaybe return results that convert to bool and carry a
 * FailureReason; Attach and Move do the change.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GridTests
{
    [Fact]
    public void CatalogLoadsBeforeTheSceneAndTheDefaultShipStandsAroundTheCore()
    {
        Play.Start();
        Assert.Equal(new[] { "Bulwark", "Thruster", "StandardGun", "EnergyBlock" }, RoomCatalog.Rooms.Select(room => room.Title));
        var grid = Play.Grid;
        Assert.Equal(new[] { "Core at (0,0)", "Bulwark at (1,0)", "Bulwark at (-1,0)", "Thruster at (0,1)", "StandardGun at (0,-1)" },
            grid.NodeList.Select(node => node.name));
        Assert.Same(grid.Core, grid.GridToNode(Vector2Int.zero));
        // Cells -1 to 1 on each axis give a 3 by 3 bounding box.
        Assert.Equal((3, 3, 3), (grid.TotalWidth, grid.TotalHeight, grid.MaxDimension));
        // Neighbouring cells sit 4 world units apart.
        Assert.True(grid.GridToNode(new Vector2Int(1, 0)).transform.position - grid.Core.transform.position == new Vector3(4, 0, 0));
    }

    [Fact]
    public void AttachPlacesARoomBesideTheShipAndRefusesOccupiedOrLooseCells()
    {
        Play.Start();
        var grid = Play.Grid;
        var bulwark = RoomCatalog.GetByComponent<Bulwark>();
        Assert.Equal(AttachFailure.NodeOccupied, grid.AttachMaybe(bulwark, new Vector2Int(1, 0)).FailureReason);
        // (3,0) has no occupied neighbour because (2,0) is still empty.
        Assert.False(grid.AttachMaybe(bulwark, new Vector2Int(3, 0)));
        Assert.Equal(AttachFailure.NoAdjacentNode, grid.AttachMaybe(bulwark, new Vector2Int(3, 0)).FailureReason);
        Assert.True(grid.AttachMaybe(bulwark, new Vector2Int(2, 0)));

        // The Left.Right round trip shows that the new room and its neighbour are linked in both
        // directions.
        var node = Play.Attach<Bulwark>(2, 0);
        Assert.Equal("Bulwark at (2,0)", node.name);
        Assert.Same(node, grid.GridToNode(new Vector2Int(2, 0)).Left.Right);
        Assert.Equal(new Vector2Int(2, 0), node.GridPosition);
        // The columns now run from -1 to 2, so the width grows to 4.
        Assert.Equal(4, grid.TotalWidth);
    }

    [Fact]
    public void MoveRelinksTheRoomAndEachRefusalNamesItsReason()
    {
        Play.Start();
        var grid = Play.Grid;
        var right = grid.GridToNode(new Vector2Int(1, 0));
        var outer = Play.Attach<Bulwark>(2, 0);
        // The refusals are checked in turn. The core may not move, (1,0) is not at the edge while
        // (2,0) hangs on it, and (0,1) is taken. (5,5) touches nothing, and (3,0) touches only the
        // moving room's own cell.
        Assert.Equal(MoveFailure.RoomIsCore, grid.MoveMaybe(grid.Core, new Vector2Int(1, 1)).FailureReason);
        Assert.Equal(MoveFailure.RoomNotAtShipEdge, grid.MoveMaybe(right, new Vector2Int(1, 1)).FailureReason);
        Assert.Equal(MoveFailure.DestinationOccupied, grid.MoveMaybe(outer, new Vector2Int(0, 1)).FailureReason);
        Assert.Equal(MoveFailure.DestinationNoAdjacentNode, grid.MoveMaybe(outer, new Vector2Int(5, 5)).FailureReason);
        Assert.Equal(MoveFailure.DestinationNoAdjacentNode, grid.MoveMaybe(outer, new Vector2Int(3, 0)).FailureReason);

        var result = grid.MoveMaybe(outer, new Vector2Int(1, 1));
        Assert.True(result);
        Assert.Equal(MoveFailure.None, result.FailureReason);
        // After the move, (2,0) is empty and the room is linked as the one above (1,0), at offset
        // (4,4) from the core.
        grid.Move(outer, new Vector2Int(1, 1));
        Assert.Null(grid.GridToNode(new Vector2Int(2, 0)));
        Assert.Same(outer, grid.GridToNode(new Vector2Int(1, 1)));
        Assert.Same(outer, right.Above);
        Assert.True(outer.transform.position - grid.Core.transform.position == new Vector3(4, 4, 0));
    }

    [Fact]
    public void ADestroyedRoomTakesTheRoomsThatHungOnItAlone()
    {
        Play.Start();
        var grid = Play.Grid;
        var right = grid.GridToNode(new Vector2Int(1, 0));
        var outer = Play.Attach<Bulwark>(2, 0);
        var beyond = Play.Attach<EnergyBlock>(3, 0);
        // Destroying (1,0) would cut off the two rooms beyond it, listed in order outward. The
        // outermost room cuts off nothing.
        Assert.Equal(new[] { outer, beyond }, right.GetSeparatedNodesIfDestructed());
        Assert.Empty(beyond.GetSeparatedNodesIfDestructed());

        // One frame later all three are gone, leaving 5 + 2 - 3 = 4 rooms, all still connected to
        // the core.
        right.Destruct(RoomDestructReason.DestroyedByEnemy);
        Host.RunFrames(1);
        Assert.True(right == null && outer == null && beyond == null);
        Assert.Equal(4, grid.NodeList.Count);
        Assert.Equal(4, grid.Core.GetAllConnected().Count);
    }

    [Fact]
    public void AGunHasPowerOnlyBesideAnEnergyRoom()
    {
        Play.Start();
        // HasPower changes at once, with no frame between attach, destruct and the check. An
        // energy room at (1,-1) sits directly beside the gun at (0,-1).
        var gun = Play.Grid.GridToNode(new Vector2Int(0, -1));
        Assert.False(gun.HasPower);
        var energy = Play.Attach<EnergyBlock>(1, -1);
        Assert.True(gun.HasPower);
        energy.Destruct(RoomDestructReason.DestroyedByEnemy);
        Assert.False(gun.HasPower);
    }
}
