using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//a room on the ship's grid, linked to the rooms beside it
public class RoomNode : MonoBehaviour {
    public static readonly Dictionary<RoomAdjacent, Vector2Int> AdjacentGridOffsets = new Dictionary<RoomAdjacent, Vector2Int> {
        { RoomAdjacent.Above, new Vector2Int(0, 1) },
        { RoomAdjacent.Below, new Vector2Int(0, -1) },
        { RoomAdjacent.Left, new Vector2Int(-1, 0) },
        { RoomAdjacent.Right, new Vector2Int(1, 0) },
    };

    public event Action<RoomNode, RoomDestructReason> Destructed;

    public int Row;
    public int Column;

    public RoomNode Above;
    public RoomNode Below;
    public RoomNode Left;
    public RoomNode Right;

    public Vector2Int GridPosition {
        get => new Vector2Int(Column, Row);
        set {
            Row = value.y;
            Column = value.x;
        }
    }

    //powered while an energy room is beside it
    public bool HasPower => Adjacents().Any(node => node.GetComponent<EnergyBlock>());

    public void Destruct(RoomDestructReason reason) {
        Destructed?.Invoke(this, reason);
        Destroy(gameObject);
    }

    //every room reachable through the links, this one included
    public List<RoomNode> GetAllConnected() {
        return GetConnected(this, null);
    }

    //the rooms that would no longer reach the core if this room were gone
    public List<RoomNode> GetSeparatedNodesIfDestructed() {
        var core = GetComponentInParent<RoomGrid>().Core;
        var reachable = core == this ? new List<RoomNode>() : GetConnected(core, this);
        return GetAllConnected().Where(node => node != this && !reachable.Contains(node)).ToList();
    }

    private IEnumerable<RoomNode> Adjacents() {
        return new[] { Above, Below, Left, Right }.Where(node => node);
    }

    private static List<RoomNode> GetConnected(RoomNode start, RoomNode without) {
        var found = new List<RoomNode> { start };
        for (var i = 0; i < found.Count; ++i) {
            found.AddRange(found[i].Adjacents().Where(node => node != without && !found.Contains(node)).ToList());
        }
        return found;
    }
}
