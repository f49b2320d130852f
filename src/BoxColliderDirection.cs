/// <summary>
/// The four sides of a box collider.
/// </summary>
public enum BoxColliderDirection
{
    /// <summary>
    /// Unity serializes enum fields by number; keep these values fixed.
    /// </summary>
    North = 0,
    East = 1,
    South = 2,
    West = 3,
}
