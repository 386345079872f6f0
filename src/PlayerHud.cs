/*
 * Shows the player's edit state in the world. Each frame it reads Player.EditState and the
 * positions Player computed, enables and places marker sprites, and opens or closes the move
 * helper and build grid panels. Awake gives both panels the player reference and subscribes to
 * BuiltRoom, so the room just built becomes the build grid's default. LateUpdate runs after every
 * Update, so it sees this frame's state and positions.
 */
using UnityEngine;

public class PlayerHud : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer _moveFromSprite;

    [SerializeField]
    SpriteRenderer _moveToSmoothSprite;

    [SerializeField]
    SpriteRenderer _moveToSnappedSprite;

    [SerializeField]
    Color _moveToGoodColor;

    [SerializeField]
    Color _moveToBadColor;

    [SerializeField]
    MoveHelper _moveHelper;

    [SerializeField]
    SpriteRenderer _buildSprite;

    [SerializeField]
    BuildGrid _buildGrid;

    [SerializeField]
    Player _player;
    RoomGrid _grid;

    private void Awake()
    {
        _player.BuiltRoom += Player_BuiltRoom;
        _buildGrid.Player = _player;
        _moveHelper.Player = _player;

        //rereference
        _grid = FindObjectOfType<RoomGrid>();
    }

    private void Player_BuiltRoom(int roomIndex)
    {
        print(roomIndex);
        // Logs the index, then makes the room just built the grid's default choice.
        _buildGrid.DefaultRoom = roomIndex;
    }

    private void LateUpdate()
    {
        if (_player.EditState == PlayerEditState.MaybeBuilding)
        {
            _buildSprite.enabled = true;
            _buildSprite.transform.position = _player.BuildTarget;
        }
        else
        {
            _buildSprite.enabled = false;
        }

        // The source marker is used in both MaybeMoving and Moving. This else turns it off during
        // Moving, and the next block turns it back on, so the two blocks must stay in this order.
        if (_player.EditState == PlayerEditState.MaybeMoving)
        {
            _moveFromSprite.enabled = true;
            _moveFromSprite.transform.position = _player.MoveSource;
        }
        else
        {
            _moveFromSprite.enabled = false;
        }

        if (_player.EditState == PlayerEditState.Moving)
        {
            _moveFromSprite.enabled = true;
            _moveFromSprite.transform.position = _player.MoveSource;

            _moveToSmoothSprite.enabled = true;
            _moveToSmoothSprite.transform.position = _player.MoveDestination;

            _moveToSnappedSprite.enabled = true;
            _moveToSnappedSprite.transform.position = _player.MoveDestinationSnappedPosition;

            // The move is re-checked every frame only to colour the snapped marker. The result
            // converts to bool through MoveResult's implicit operator.
            MoveResult result = _grid.MoveMaybe(_player.MoveNode, _player.MoveDestinationGridPosition);
            _moveToSnappedSprite.color = result ? _moveToGoodColor : _moveToBadColor;

            if (!_moveHelper.Visible)
            {
                _moveHelper.Show();
            }
        }
        else
        {
            _moveToSmoothSprite.enabled = false;
            _moveToSnappedSprite.enabled = false;

            if (_moveHelper.Visible)
            {
                _moveHelper.Hide();
            }
        }

        if (_player.EditState == PlayerEditState.Building)
        {
            // The earlier MaybeBuilding else has just turned this sprite off, so it is enabled
            // again here. It stays where MaybeBuilding last placed it.
            _buildSprite.enabled = true;

            if (!_buildGrid.Visible)
            {
                _buildGrid.Show();
            }

            // A negative index means nothing is selected, and the player keeps its previous
            // choice. Player builds whatever index is stored here when Action is pressed.
            int selection = _buildGrid.SelectedIndex;
            if (selection >= 0)
            {
                _player.BuildSelectedIndex = selection;
            }
        }
        else
        {
            if (_buildGrid.Visible)
            {
                _buildGrid.Hide();
            }
        }
    }
}
