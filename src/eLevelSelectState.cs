/// <summary>
/// Two states; ChangeLevelSelectState acts only on Opening.
/// </summary>
public enum eLevelSelectState
{
	Closed,
	Opening
}
