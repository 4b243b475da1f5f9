/// <summary>
/// Values are fixed by the level data and by the waypoint order in DraggableTileMove.
/// </summary>
public enum Orientation
{
	North = 0,
	East = 1,
	South = 2,
	West = 3,
	None = 8
}
