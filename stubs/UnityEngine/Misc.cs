// Stand-in for Unity's small static services: UnityEngine.Time, Screen, Application, Debug, PlayerPrefs and Handheld,
// plus AnimationCurve and Canvas (used only as field types).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Time, Screen and the data path read values the host set on Engine; the platform services
	/// only log, set a flag or keep a JSON file.
	/// </summary>
	public static class Time
	{
		public static float time => (float)Engine.s_Time;
		public static float deltaTime => Engine.s_Delta;
	}

	public static class Screen
	{
		public static int width => Engine.s_Width;
		public static int height => Engine.s_Height;
		public static float dpi => Engine.s_Dpi;
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.s_DataPath);
				return Engine.s_DataPath;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only logs, while Unity opens the URL in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			if (Engine.logToConsole)
				Console.WriteLine(message ?? "Null");
		}

		public static void LogWarning(object message)
		{
			if (Engine.logToConsole)
				Console.WriteLine("Warning: " + (message ?? "Null"));
		}

		public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message ?? "Null"));
	}

	// Kept as JSON in PlayerPrefs.json under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string s_File;

		static Dictionary<string, string> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Values == null || s_File != file)
				{
					s_File = file;
					s_Values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		public static void SetString(string key, string value) => Values[key] = value;
		public static void Save()
		{
			var values = Values;
			File.WriteAllText(s_File, JsonSerializer.Serialize(values));
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill = 2
	}

	public static class Handheld
	{
		/// <summary>
		/// Nothing plays and true comes back at once, while Unity plays the movie full screen.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie " + path);
			return true;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
	}

	public class Canvas : Behaviour
	{
	}
}
