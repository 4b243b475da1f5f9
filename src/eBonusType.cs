/*
 * Bonus kinds, with numbers set explicitly to 0 and 1.
 */
namespace BoardObjects
{
	public enum eBonusType
	{
		First_Try = 0,
		Combos = 1
	}
}
