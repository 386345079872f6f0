/*
 * Keeps the ship's rooms on an integer grid. A dictionary maps each cell to its RoomNode for
 * lookup, a list holds the same nodes for iteration, and each node links to its four neighbours.
 * AttachMaybe and MoveMaybe check a placement without changing anything, and Attach and Move carry
 * it out. Every insertion and removal goes through AddToLists and RemoveFromLists, which refresh
 * the bounds and raise GridChanged. When a node reports destruction, it is unlinked, rooms cut off
 * from the Core are destroyed in turn, and every player is repositioned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//for attachment responses
public struct AttachResult
{
    public bool Success;
    public AttachFailure FailureReason;

    //represent success
    public static AttachResult MakeSuccess() => new AttachResult { Success = true };

    //represent failure
    public static AttachResult MakeFailure(AttachFailure reason) => new AttachResult { Success = false, FailureReason = reason };

    /// <summary>
    /// Lets callers test a result directly, for example if (result).
    /// </summary>
    public static implicit operator bool(AttachResult result) => result.Success;
}

//for movement responses
public struct MoveResult
{
    public bool Success;
    public MoveFailure FailureReason;

    //represent success
    public static MoveResult MakeSuccess() => new MoveResult { Success = true };

    //represent failure
    public static MoveResult MakeFailure(MoveFailure reason) => new MoveResult { Success = false, FailureReason = reason };

    public static implicit operator bool(MoveResult result) => result.Success;
}

public class RoomGrid : MonoBehaviour {
    public event Action GridChanged;

    public bool CreateDefaultShip;
    public Player[] Players;
    public RoomNode Core;
    public Vector2 RoomSize;

    /// <summary>
    /// Both collections hold the same nodes. The dictionary key is GridPosition, so a node's
    /// GridPosition must not change while it is in the dictionary.
    /// </summary>
    public Dictionary<Vector2Int, RoomNode> NodeGrid;
    public List<RoomNode> NodeList;
    public int LeftmostColumn;
    public int RightmostColumn;
    public int TopmostRow;
    public int BottomRow;

    /// <summary>
    /// The bounds are inclusive. For example, columns -1 to 1 give a TotalWidth of 3.
    /// </summary>
    public int TotalWidth;
    public int TotalHeight;
    public int MaxDimension;

    /// <summary>
    /// Returns every listed node that the Core can no longer reach through its neighbour links.
    /// </summary>
    public RoomNode[] GetSeparatedNodes() {
        var connectedNodes = Core.GetAllConnected();
        var nonConnectedNodes = NodeList.Except(connectedNodes).ToArray();
        return nonConnectedNodes;
    }

    public void DestructSeparatedNodes() {
        foreach (var node in GetSeparatedNodes()) {
            // Passing SeparatedFromCore stops Node_Destructed from running this sweep again for
            // each removed node.
            node.Destruct(RoomDestructReason.SeparatedFromCore);
        }
    }

    public AttachResult AttachMaybe(RoomDescriptor room, Vector2Int gridPosition) {
        // Occupancy is checked first, so an occupied cell reports NodeOccupied even when it has no
        // neighbours.
        if (IsOccupied(gridPosition)) {
            return AttachResult.MakeFailure(AttachFailure.NodeOccupied);
        }

        if (!HasAdjacent(gridPosition)) {
            return AttachResult.MakeFailure(AttachFailure.NoAdjacentNode);
        }

        return AttachResult.MakeSuccess();
    }

    public RoomNode Attach(RoomDescriptor room, Vector2Int gridPosition) {
        var position = GridToWorld(gridPosition);

        // The instantiated prefab must carry a RoomNode. GridPosition is set before
        // AddExistingNode, because neighbour lookup and the dictionary key both use it.
        var instance = Instantiate(room);
        var node = instance.GetComponent<RoomNode>();
        node.transform.position = position;

        node.GridPosition = gridPosition;

        node.transform.SetParent(transform);
        node.transform.position = position;

        AddExistingNode(node);

        return node;
    }


    // MOVING

    public MoveResult MoveMaybe(RoomNode node, Vector2Int destination) {
        // The Core can never be moved.
        if (node == Core) {
            return MoveResult.MakeFailure(MoveFailure.RoomIsCore);
        }

        // Must make sure the node is attached to the ship after the move

        if (node.GetSeparatedNodesIfDestructed().Count > 0) {
            // If removing this room would cut other rooms off, the move is refused.
            return MoveResult.MakeFailure(MoveFailure.RoomNotAtShipEdge);
        }

        if (IsOccupied(destination)) {
            return MoveResult.MakeFailure(MoveFailure.DestinationOccupied);
        }

        if (!HasAdjacent(destination)) {
            return MoveResult.MakeFailure(MoveFailure.DestinationNoAdjacentNode);
        }

        // HasAdjacent also counts the moving room itself. Example: a room at (2,0) moved to (3,0)
        // with nothing else around (3,0) finds only itself and fails.
        var adjacents = GetAdjacents(destination);

        // Moving to the spot that we came from

        if (adjacents.Count == 0 || (adjacents.Count == 1 && adjacents[0] == node)) {
            return MoveResult.MakeFailure(MoveFailure.DestinationNoAdjacentNode);
        }

        return MoveResult.MakeSuccess();
    }

    /// <summary>
    /// Does no checking, so callers run MoveMaybe first. The node is unlinked and removed under its
    /// old key, then given its new position, then relinked and added under the new key. GridChanged
    /// fires twice.
    /// </summary>
    public RoomNode Move(RoomNode node, Vector2Int destination) {
        // Remove its adjacents and remove it from grid/lists.
        ClearAdjacents(node);
        RemoveFromLists(node);

        var position = GridToWorld(destination);
        node.GridPosition = destination;
        node.transform.position = position;

        // Set and re-add its adjacents and put back it into grid/lists.
        SetAdjacents(node);
        AddToLists(node);

        return node;
    }

    // Use this only when attaching a pre-existing node
    // e.g.: The core or a node that is detached from the rces
    private void AddExistingNode(RoomNode node) {
        // Subscribes to destruction so the grid can clean up. SetAdjacents runs before AddToLists,
        // so the node never finds itself as a neighbour.
        node.Destructed += Node_Destructed;
        SetAdjacents(node);
        RenameNode(node);
        AddToLists(node);
    }

    public Vector2Int GetAdjacentGrid(Vector2Int gridPosition, RoomAdjacent adjacent) {
        var offset = RoomNode.AdjacentGridOffsets[adjacent];
        return new Vector2Int(gridPosition.x + offset.x, gridPosition.y + offset.y);
    }

    public RoomNode GetAdjacentNode(Vector2Int gridPosition, RoomAdjacent adjacent) {
        return GridToNode(GetAdjacentGrid(gridPosition, adjacent));
    }

    public RoomNode WorldToNode(Vector2 worldPosition) {
        return GridToNode(WorldToGrid(worldPosition));
    }

    /// <summary>
    /// Converts relative to the grid's own transform, rounding to the nearest cell. With RoomSize
    /// (2,2), an offset of (2.9,-0.9) becomes (1.45,-0.45), which rounds to (1,0). Mathf.RoundToInt
    /// rounds exact halves to the even number.
    /// </summary>
    public Vector2Int WorldToGrid(Vector2 worldPosition) {
        worldPosition -= (Vector2)transform.position;
        return new Vector2Int(Mathf.RoundToInt(worldPosition.x / RoomSize.x), Mathf.RoundToInt(worldPosition.y / RoomSize.y));
    }

    public RoomNode GridToNode(Vector2Int gridPosition) {
        return NodeGrid.TryGetValue(gridPosition, out var found) ? found : null;
    }

    /// <summary>
    /// Rounds relative to the grid transform but rebuilds the position from the Core's origin.
    /// Without a Core it returns zero.
    /// </summary>
    public Vector2 SnapToCenter(Vector2 worldPosition) {
        if (Core != null) {
            worldPosition -= (Vector2)transform.position;
            return GridToWorld(new Vector2Int(Mathf.RoundToInt(worldPosition.x / RoomSize.x), Mathf.RoundToInt(worldPosition.y / RoomSize.y)));
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Cells are laid out from the Core's position. The Vector2 return type drops the z value.
    /// </summary>
    public Vector2 GridToWorld(Vector2Int gridPosition) {
        if (Core != null) {
            var origin = Core.transform.position;
            return new Vector3(origin.x + gridPosition.x * RoomSize.x, origin.y + gridPosition.y * RoomSize.y, origin.z);
        }

        return Vector3.zero;
    }

    public bool IsOccupied(Vector2Int gridPosition) {
        return NodeGrid.ContainsKey(gridPosition);
    }

    /// <summary>
    /// Only the four orthogonal cells count; diagonal cells do not.
    /// </summary>
    public bool HasAdjacent(Vector2Int gridPosition) {
        return NodeGrid.ContainsKey(new Vector2Int(gridPosition.x + 1, gridPosition.y)) ||
               NodeGrid.ContainsKey(new Vector2Int(gridPosition.x - 1, gridPosition.y)) ||
               NodeGrid.ContainsKey(new Vector2Int(gridPosition.x, gridPosition.y + 1)) ||
               NodeGrid.ContainsKey(new Vector2Int(gridPosition.x, gridPosition.y - 1));
    }

    public List<RoomNode> GetAdjacents(Vector2Int gridPosition) {
        var adjacents = new List<RoomNode>();

        foreach (var pair in RoomNode.AdjacentGridOffsets) {
            var adjacentPos = gridPosition + pair.Value;
            var adjacent = GridToNode(adjacentPos);

            if (adjacent) {
                adjacents.Add(adjacent);
            }
        }

        return adjacents;
    }

    /// <summary>
    /// Runs when a node reports destruction. Unless the node was itself a separated room, any rooms
    /// now cut off are destroyed. Players are moved afterwards, so anyone standing in a removed
    /// cell lands on an occupied one.
    /// </summary>
    private void Node_Destructed(RoomNode node, RoomDestructReason reason) {
        // Remove its adjacents and remove it from grid/lists.
        ClearAdjacents(node);
        RemoveFromLists(node);

        if (reason != RoomDestructReason.SeparatedFromCore) {
            DestructSeparatedNodes();
        }

        foreach (var player in Players) {
            player.FixPosition();
        }
    }

    /// <summary>
    /// Clears only the neighbours' links back to this node. The node's own links are left as they
    /// are.
    /// </summary>
    public void ClearAdjacents(RoomNode node) {
        if (Core != null) {
            if (node.Above) node.Above.Below = null;
            if (node.Below) node.Below.Above = null;
            if (node.Left) node.Left.Right = null;
            if (node.Right) node.Right.Left = null;
        }
    }

    /// <summary>
    /// Links the node to its neighbours in both directions.
    /// </summary>
    public void SetAdjacents(RoomNode node) {
        if (Core != null) {
            var pos = node.GridPosition;
            node.Above = GetAdjacentNode(pos, RoomAdjacent.Above);
            node.Below = GetAdjacentNode(pos, RoomAdjacent.Below);
            node.Left = GetAdjacentNode(pos, RoomAdjacent.Left);
            node.Right = GetAdjacentNode(pos, RoomAdjacent.Right);

            if (node.Above) node.Above.Below = node;
            if (node.Below) node.Below.Above = node;
            if (node.Left) node.Left.Right = node;
            if (node.Right) node.Right.Left = node;
        }
    }

    private void UpdateDimensions() {
        if (Core != null) {
            // Rows grow upward: TopmostRow is the largest Row and BottomRow the smallest.
            LeftmostColumn = NodeList.Min(node => node.Column);
            RightmostColumn = NodeList.Max(node => node.Column);
            TopmostRow = NodeList.Max(node => node.Row);
            BottomRow = NodeList.Min(node => node.Row);

            TotalWidth = RightmostColumn - LeftmostColumn + 1;
            TotalHeight = TopmostRow - BottomRow + 1;
            MaxDimension = Mathf.Max(TotalWidth, TotalHeight);
        }
    }

    private static void RenameNode(RoomNode node) {
        // For example, "Bulwark(Clone)" at column 1, row 0 becomes "Bulwark at (1,0)".
        node.name = string.Format(node.name.Replace("(Clone)", string.Empty) + " at ({0},{1})", node.Column, node.Row);
    }

    // EVENTS

    void Awake() {
        NodeGrid = new Dictionary<Vector2Int, RoomNode>();
        NodeList = new List<RoomNode>();

        // Players are gathered once here, so players created later are not repositioned when rooms
        // are destroyed.
        Players = FindObjectsOfType<Player>();

        // The Core must be assigned beforehand. It is added first, so later rooms have a neighbour
        // to attach to.
        AddExistingNode(Core);
    }

    void Start() {
        // This runs after Awake has already named the Core from its earlier Row and Column.
        Core.Row = 0;
        Core.Column = 0;

        if (CreateDefaultShip) {
            // GetByComponent returns the first catalog room that has the given component.
            Attach(RoomCatalog.GetByComponent<Bulwark>(), new Vector2Int(1, 0));
            Attach(RoomCatalog.GetByComponent<Bulwark>(), new Vector2Int(-1, 0));
            Attach(RoomCatalog.GetByComponent<Thruster>(), new Vector2Int(0, 1));
            Attach(RoomCatalog.GetByComponent<StandardGun>(), new Vector2Int(0, -1));
        }
    }

    void Update() {
        if (Core != null) {
            var mouse = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
            var snapped = SnapToCenter(mouse);
        }
    }

    private void AddToLists(RoomNode node) {
        if (Core != null) {
            // Dictionary.Add throws on a duplicate key, so each cell can hold at most one node.
            NodeGrid.Add(node.GridPosition, node);
            NodeList.Add(node);
            UpdateDimensions();
            GridChanged?.Invoke();
        }
    }

    private void RemoveFromLists(RoomNode node) {
        if (Core != null) {
            NodeGrid.Remove(node.GridPosition);
            NodeList.Remove(node);
            UpdateDimensions();
            GridChanged?.Invoke();
        }
    }
}
