/// <summary>
/// Enumerates a none case and four directions.
/// </summary>
public enum ThrusterOrientation
{
    /// <summary>
    /// Being first, this is zero and every unset field's default.
    /// </summary>
    None,
    Right,
    Left,
    Up,
    Down,
}
