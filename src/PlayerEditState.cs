/// <summary>
/// Five editing states; Idle is the first member and so the default.
/// </summary>
public enum PlayerEditState
{
    Idle,
    MaybeMoving,
    Moving,
    MaybeBuilding,
    Building,
}
