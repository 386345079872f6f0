public enum MoveFailure
{
    RoomIsCore,
    RoomNotAtShipEdge,
    DestinationOccupied,
    DestinationNoAdjacentNode,
}
