// Stand-in for Unity's immediate-mode GUI: UnityEngine.GUI, GUIStyle and GUILayout. Nothing is drawn; GUILayout.Button answers
// true once for a label the host tapped (Engine.Tap) before this frame's OnGUI pass.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
	}

	public class GUIStyle
	{
		public GUIStyle(string styleName) { }
		public int fontSize { get; set; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static bool Button(string text) => Engine.s_GuiPresses.Remove(text);
	}
}
