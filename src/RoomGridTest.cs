/*
 * Debug harness for the room grid: number keys 0 to 9 try to attach the matching catalog room at
 * the grid cell under the mouse, logging the failure reason or attaching it on success, and a
 * right click destroys whatever room node occupies that cell.
 */
using UnityEngine;

public class RoomGridTest : MonoBehaviour {
    public RoomGrid Grid;

    void Start() {
        Grid = FindObjectOfType<RoomGrid>();
    }

    void Update() {
        for (var i = 0; i < Mathf.Min(RoomCatalog.Rooms.Length, 10); ++i) {
            if (Input.GetKeyDown(i.ToString())) {
                var gridPosition = GetMouseGridPosition();
                var attachResult = Grid.AttachMaybe(RoomCatalog.Rooms[i], gridPosition);
                if (!attachResult) {
                    Debug.LogFormat("Failure: {0}", attachResult.FailureReason);
                } else {
                    Debug.LogFormat("Success");
                    var node = Grid.Attach(RoomCatalog.Rooms[i], gridPosition);
                    node.GetAllConnected();
                }
            }
        }

        if (Input.GetMouseButtonDown(1)) {
            var gridPosition = GetMouseGridPosition();
            var conflicting = Grid.GridToNode(gridPosition);
            if (conflicting) {
                conflicting.Destruct(RoomDestructReason.DestroyedByEnemy);
            }
        }
    }

    private Vector2Int GetMouseGridPosition() {
        // The distance is the negated camera z so the point lands on the z = 0 plane, e.g. a
        // camera at z = -10 gives a distance of 10.
        var mouse = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
        var gridPosition = Grid.WorldToGrid(mouse);
        return gridPosition;
    }
}
