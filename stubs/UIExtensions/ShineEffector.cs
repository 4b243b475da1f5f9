// Stand-in for Unity UI Extensions' ShineEffector, an outside UI library: nothing is drawn, so a new shine offset changes nothing on screen.
namespace UnityEngine.UI.Extensions
{
	public class ShineEffector : Shine
	{
		protected override void ChangeVal(float value)
		{
		}
	}
}
