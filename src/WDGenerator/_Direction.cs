/*
 * Two directions; Direction_Across is another name for HORIZONTAL.
 */
namespace WDGenerator
{
	public enum _Direction
	{
		VERTICAL,
		HORIZONTAL,
		Direction_Across = HORIZONTAL
	}
}
