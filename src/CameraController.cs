/*
 * Keeps the room grid in view. Each frame it aims at the midpoint of the grid's top-left and
 * bottom-right cells. Whenever the grid changes, it computes how far back along z it must sit, and
 * LateUpdate eases toward both targets.
 */
using static UnityEngine.Mathf;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public RoomGrid Grid;
    public AnimationCurve BaseFractionOfScreen;

    public float TargetDistance => -_targetZ;

    private Camera _camera;
    private float _targetZ;
    private Vector2 _targetPosition;
    private Vector2Int _targetGridPosition;

    // Start is called before the first frame update
    void Start()
    {
        _camera = GetComponent<Camera>();
        Grid = FindObjectOfType<RoomGrid>();

        Grid.GridChanged += Grid_GridChanged;
        UpdateTargetZ();
    }

    private void Grid_GridChanged()
    {
        UpdateTargetZ();
    }

    // Update is called once per frame
    void Update()
    {
        _targetPosition = (Grid.GridToWorld(new Vector2Int(Grid.LeftmostColumn, Grid.TopmostRow)) + Grid.GridToWorld(new Vector2Int(Grid.RightmostColumn, Grid.BottomRow))) * 0.5f;
    }

    void UpdateTargetZ()
    {
        
        // A single room is framed as one room size; otherwise the size covers the full row span.
        // Dividing by the curve value makes the grid fill only that fraction of the screen, so 0.5
        // doubles the size to frame.
        var verticalSize = Grid.NodeList.Count <= 1 ? Grid.RoomSize.y : (Grid.TopmostRow - Grid.BottomRow + 1) * Grid.RoomSize.y;
        verticalSize /= BaseFractionOfScreen.Evaluate(Grid.MaxDimension);

        var horizontalSize = Grid.NodeList.Count <= 1 ? Grid.RoomSize.x : (Grid.RightmostColumn - Grid.LeftmostColumn + 1) * Grid.RoomSize.x;
        horizontalSize /= BaseFractionOfScreen.Evaluate(Grid.MaxDimension);

        print(BaseFractionOfScreen.Evaluate(Grid.MaxDimension));

        print($"{horizontalSize / verticalSize} ??? {_camera.aspect}");

        // Half the span over tan of half the field of view gives the distance at which it fits; the
        // horizontal view is the vertical one widened by the aspect. The larger of the two distances wins.
        float widthZ = horizontalSize * 0.5f / (Tan(_camera.fieldOfView * 0.5f * Deg2Rad) * _camera.aspect);
        float heightZ = verticalSize * 0.5f / Tan(_camera.fieldOfView * 0.5f * Deg2Rad);

        _targetZ = -Max(widthZ, heightZ);



    }

    void LateUpdate()
    {
        // Moving half the remaining gap per frame in x and y but a tenth in z gives a quick pan
        // and a slower zoom, both tied to frame rate.
        transform.position = new Vector3(
            Lerp(transform.position.x, _targetPosition.x, 0.5f),
            Lerp(transform.position.y, _targetPosition.y, 0.5f),
            Lerp(transform.position.z, _targetZ, 0.1f));
    }
}
