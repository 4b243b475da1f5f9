// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: one touch (also the mouse) and keys, set by the host through Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A single touch also serves as mouse button 0, and the host sets it. Keys count as pressed
	/// until EndFrame. Any axis but "Mouse X" reads 0 here, while Unity throws for an axis name it
	/// has not set up.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static bool s_Touching;
		internal static TouchPhase s_Phase;
		internal static Vector3 s_Mouse;
		internal static float s_LastX, s_AxisX;
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition => s_Mouse;
		public static int touchCount => s_Touching ? 1 : 0;
		public static Touch[] touches => s_Touching ? new[] { new Touch { phase = s_Phase } } : new Touch[0];
		public static bool GetMouseButton(int button) => button == 0 && s_Touching && s_Phase != TouchPhase.Ended && s_Phase != TouchPhase.Canceled;
		// "Mouse X": the mouse's x movement since the last frame, in screen pixels x 0.1.
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? s_AxisX : 0;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

		internal static void Set(TouchPhase phase, Vector2 point)
		{
			s_Touching = true;
			s_Phase = phase;
			s_Mouse = new Vector3(point.x, point.y, 0);
		}

		internal static void BeginFrame()
		{
			if (s_Touching && s_Phase == TouchPhase.Began)
				s_LastX = s_Mouse.x;
			s_AxisX = (s_Mouse.x - s_LastX) * 0.1f;
			s_LastX = s_Mouse.x;
		}

		internal static void EndFrame()
		{
			s_Keys.Clear();
			if (s_Phase == TouchPhase.Ended || s_Phase == TouchPhase.Canceled)
				s_Touching = false;
			else if (s_Touching)
				s_Phase = TouchPhase.Stationary;
		}

		internal static void Clear()
		{
			s_Touching = false;
			s_Keys.Clear();
			s_Mouse = Vector3.zero;
			s_LastX = s_AxisX = 0;
		}
	}
}
