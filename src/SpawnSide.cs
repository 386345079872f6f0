/// <summary>
/// Four sides, each mapped by LevelManager.SideToSpawnpoint to a formation's spawnpoint.
/// </summary>
public enum SpawnSide
{
    Top,
    Bottom,
    Left,
    Right
}
