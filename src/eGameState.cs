/// <summary>
/// Game phases; Loading is 0, so a default value means Loading.
/// </summary>
public enum eGameState
{
	Loading,
	Playing,
	Won,
	Lost
}
