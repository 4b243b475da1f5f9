/// <summary>
/// Three multiplier rules, numbered 0 to 2 in this order.
/// </summary>
public enum eMultiplierType
{
	RevertOnFail,
	Minus1OrReset,
	WordCountMinus1
}
