/// <summary>
/// Open and close states with their transitions; Closed is 0, the default.
/// </summary>
public enum eIGMStates
{
	Closed,
	Closing,
	Opened,
	Opening
}
