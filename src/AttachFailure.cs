/// <summary>
/// Two failure outcomes for attaching: an occupied node, or no adjacent node.
/// </summary>
public enum AttachFailure
{
    NodeOccupied,
    NoAdjacentNode,
}
