/// <summary>
/// Move outcomes; None is the first member, so it is the default value.
/// </summary>
public enum MoveFailure
{
    None,
    RoomIsCore,
    RoomNotAtShipEdge,
    DestinationOccupied,
    DestinationNoAdjacentNode,
}
