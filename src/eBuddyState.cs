/// <summary>
/// Four compass states in Orientation's order, plus Waiting as 4.
/// </summary>
public enum eBuddyState
{
	North,
	East,
	South,
	West,
	Waiting
}
