/// <summary>
/// Reasons given to RoomNode.Destruct; gun and thruster deaths pass DestroyedByEnemy.
/// </summary>
public enum RoomDestructReason
{
    Debug,
    SeparatedFromCore,
    DestroyedByEnemy,
    PlayerChoice,
}
