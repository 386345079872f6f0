using System;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    public PlayerBindings Bindings;

    //how fast we move
    public float MoveSpeed;

    //how fast the move reticle travels
    public float ReticleSpeed;

    //size of the build zone
    public float BuildEdgeDistance;

    //if the player is allowed to walk
    public bool CanWalk;

    //if the player can move rooms
    public bool MoveAllowed;

    //if the player can build
    public bool BuildAllowed;

    public event Action<int> BuiltRoom;

    RoomGrid _grid;

    //subset of input that the player class cares about
    Vector2 _moveInput;

    //position last frame
    Vector3 _lastFramePosition;

    //our position grid space last frame
    Vector2Int _lastFrameGridPosition;

    //current edit state
    public PlayerEditState EditState;

    //current centre of the room we're moving from (world space)
    public Vector3 MoveSource;

    //same thing but in grid coordinates
    public Vector2Int MoveSourceGridPosition;

    //doesn't need explanation
    public RoomNode MoveNode;

    //same thing but we're probably in the space of the room we're moving to
    //not guaranteed to be our current position though, and is used for snapping
    public Vector3 MoveDestination;
    public Vector2Int MoveDestinationGridPosition;
    public Vector3 MoveDestinationSnappedPosition;

    //where we want to build a new room
    public Vector3 BuildTarget;
    public Vector2Int BuildTargetGridPosition;

    //room we're going to build
    public int BuildSelectedIndex;

    //position last few of frame and last frame
    Vector3 _lastPosition;
    AudioSource Audio;

    //used for building
    GameObject PlayerCore;
    Core CoreScript;

    //used as a backup position
    static readonly List<Vector2Int> TestOrder = new List<Vector2Int>{
        new Vector2Int(0, 0),

        new Vector2Int(1, 0),
        new Vector2Int(-1, 0),

        new Vector2Int(0, 1),
        new Vector2Int(0, -1),

        new Vector2Int(1, 1),
        new Vector2Int(-1, 1),

        new Vector2Int(1, -1),
        new Vector2Int(-1, -1),
    };
    private void Start()
    {
        //reference
        _grid = FindObjectOfType<RoomGrid>();
        PlayerCore = GameObject.FindGameObjectWithTag("Core");
        CoreScript = PlayerCore.GetComponent<Core>();
        Audio = gameObject.GetComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update() {

        if (PlayerCore != null)
        {
            _moveInput = new Vector2(
                   Input.GetAxis(Bindings.MoveX),
                   Input.GetAxis(Bindings.MoveY)).normalized;

            UpdateBuilding();

        }
    }

    // Called once every physics step
    private void FixedUpdate() {

        //if theres input then move
        if (_moveInput != Vector2.zero)
        {
            MovePlayer();
        }

        //remove our chances of drifting to the side
        if (_lastPosition != transform.position) {
            MoveDestination += (transform.position - _lastPosition);
            _lastPosition = transform.position;
        }

        //record position and grid positions
        _lastFramePosition = transform.localPosition;
        _lastFrameGridPosition = _grid.WorldToGrid(transform.position);
    }

    //method for dealing with build shit.
    void UpdateBuilding() {
        if (PlayerCore != null)
        {
            //get grid position
            Vector2Int playerPos = _grid.WorldToGrid(transform.position);

            //if building
            if (EditState == PlayerEditState.Building)
            {
                if( BuildAllowed && Input.GetButtonDown(Bindings.Action))
                {
                    if (RoomCatalog.Rooms[BuildSelectedIndex].Price > CoreScript.ScrapNum)
                    {
                        Audio.Play();
                    }
                    else
                    {
                        //attach new room and set state
                        _grid.Attach(RoomCatalog.Rooms[BuildSelectedIndex], BuildTargetGridPosition);
                        BuiltRoom?.Invoke(BuildSelectedIndex);

                        EditState = PlayerEditState.Idle;
                    }
                }
                else if (Input.GetButtonDown(Bindings.Cancel))
                {
                    EditState = PlayerEditState.Idle;
                }
            }
            else if (EditState == PlayerEditState.Moving)
            {
                //record our position
                MoveSource = _grid.GridToWorld(MoveSourceGridPosition);

                //this is right, if the player moves after grabbing something, the object moves with them and that's not the point
                //of the thing being an item menu where you pick something
                MoveDestination += (Vector3)_moveInput * ReticleSpeed * Time.deltaTime;
                MoveDestinationGridPosition = _grid.WorldToGrid(MoveDestination);

                MoveDestinationSnappedPosition = _grid.SnapToCenter(MoveDestination);

                //if the player confirms the move
                if (MoveAllowed && Input.GetButtonDown(Bindings.Action))
                {
                    MoveResult result = _grid.MoveMaybe(MoveNode, MoveDestinationGridPosition);

                    //if we succeeded
                    if (result)
                    {
                        _grid.Move(MoveNode, MoveDestinationGridPosition);
                        FixPosition();
                        EditState = PlayerEditState.Idle;
                    }
                }
                //exit state if we press cancel, or the room being moved is gone
                else if (Input.GetButtonDown(Bindings.Cancel) || !MoveNode)
                {
                    EditState = PlayerEditState.Idle;
                }
            }
            //if we can build
            else if (BuildAllowed && CanBuild())
            {
                EditState = PlayerEditState.MaybeBuilding;
                BuildTarget = _grid.GridToWorld(BuildTargetGridPosition);

                if (Input.GetButtonDown(Bindings.Action))
                {
                    EditState = PlayerEditState.Building;
                }
            }
            //if we can't build but we can move
            else if (MoveAllowed && CanMove())
            {
                EditState = PlayerEditState.MaybeMoving;

                MoveSourceGridPosition = playerPos;
                MoveSource = _grid.GridToWorld(MoveSourceGridPosition);

                //initiate the move state
                if (Input.GetButtonDown(Bindings.Action))
                {
                    EditState = PlayerEditState.Moving;
                    MoveDestination = MoveSource;

                    MoveNode = _grid.WorldToNode(transform.position);
                }
            }
            //if there's stuff that we could do but we can't do it
            else
            {
                EditState = PlayerEditState.Idle;
            }

            //adjust player movement based on state
            if (EditState == PlayerEditState.Building || EditState == PlayerEditState.Moving)
            {
                CanWalk = false;
            }
            else
            {
                CanWalk = true;
            }
        }
    }

    //unfuuck player position
    public void FixPosition() {
        bool positionFound = false;
        Vector2Int playerPos = _grid.WorldToGrid(transform.position);

        //go through any room test positions that we can
        foreach (Vector2Int offset in TestOrder)
        {
            Vector2Int attempt = playerPos + offset;
            //if it works then break out
            if (_grid.IsOccupied(attempt))
            {
                transform.position = _grid.GridToWorld(attempt);
                positionFound = true;

                break;
            }
        }

        //fail safe
        if (!positionFound)
        {
            transform.position = _grid.Core.transform.position;
        }
    }

    //if the player can build a new room
    bool CanBuild() {
        //if we can attach or not. we'll change it later.
        bool buildable = false;

        //center relative stuff
        Vector3 centerOffset = _grid.SnapToCenter(transform.position);
        Vector2 roomSize = _grid.RoomSize;

        //get playergridpos
        Vector2Int playerGridPos = _grid.WorldToGrid(transform.position);

        //get relative position
        Vector2 posRelativeToCenter = transform.position - centerOffset;

        //transform the room size
        Vector2 halfSize = roomSize / 2f - Vector2.one * BuildEdgeDistance;

        //find direction to build in
        if (posRelativeToCenter.x < -halfSize.x)
        {
            BuildTargetGridPosition = _grid.GetAdjacentGrid(playerGridPos, RoomAdjacent.Left);
            buildable = true;
        }
        else if (posRelativeToCenter.x > halfSize.x)
        {
            BuildTargetGridPosition = _grid.GetAdjacentGrid(playerGridPos, RoomAdjacent.Right);
            buildable = true;
        }
        else if (posRelativeToCenter.y < -halfSize.y)
        {
            BuildTargetGridPosition = _grid.GetAdjacentGrid(playerGridPos, RoomAdjacent.Below);
            buildable = true;
        }
        else if (posRelativeToCenter.y > halfSize.y)
        {
            BuildTargetGridPosition = _grid.GetAdjacentGrid(playerGridPos, RoomAdjacent.Above);
            buildable = true;
        }

        //if there's something in the desired position the reset it
        if (_grid.IsOccupied(BuildTargetGridPosition))
        {
            buildable = false;
        }

        return buildable;
    }

    //if the player can move a room
    bool CanMove()
    {
        //find node
        RoomNode node = _grid.WorldToNode(transform.position);

        //if not node then no
        if (!node)
        {
            return false;
        }

        //else test
        MoveResult result = _grid.MoveMaybe(node, Vector2Int.zero);

        //if the test reports no failure or the room isn't at the ship edge then we can't move
        if (result.FailureReason == MoveFailure.None || result.FailureReason == MoveFailure.RoomNotAtShipEdge)
        {
            return false;
        }

        return true;
    }

    //plauer moving
    void MovePlayer()
    {
        if (PlayerCore != null)
        {
            //move based on input
            transform.localPosition += (Vector3)_moveInput * (CanWalk ? MoveSpeed : 0f) * Time.fixedDeltaTime;

            //check for occupation
            if (_grid.IsOccupied(_grid.WorldToGrid(transform.position)))
            {
                return;
            }

            //get position on grid grid
            Vector2Int playerPos = _grid.WorldToGrid(transform.position);

            //compare with player last frame value
            Vector2Int deltaGridPos = _lastFrameGridPosition - playerPos;

            //move player based on stuff
            if (deltaGridPos.x != 0 && deltaGridPos.y != 0)
            {
                transform.localPosition = _lastFramePosition;
            }
            else if (deltaGridPos.x != 0)
            {
                transform.localPosition = new Vector3(_lastFramePosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (deltaGridPos.y != 0)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, _lastFramePosition.y, transform.localPosition.z);
            }
        }
    }
}
