/// <summary>
/// Four neighbour directions relative to a room: above, below, left, right.
/// </summary>
public enum RoomAdjacent
{
    Above,
    Below,
    Left,
    Right,
}
