// Stand-in for the Easy Save 2 plug-in's ES2: "file?tag=key" values kept as escaped key=value lines in one text file per file name under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Values go through Convert.ChangeType and Convert.ToString, so only simple convertible types such
/// as numbers, strings and bools round-trip here, while Easy Save 2 writes its own binary format
/// and also saves collections and Unity types.
/// </summary>
public static class ES2
{
	public static bool Exists(string identifier)
	{
		string key;
		string path = PathOf(identifier, out key);
		if (key == null)
			return File.Exists(path);
		return Read(path).ContainsKey(key);
	}

	public static T Load<T>(string identifier)
	{
		string key;
		string path = PathOf(identifier, out key);
		string value;
		if (!Read(path).TryGetValue(key ?? "", out value))
			throw new KeyNotFoundException("ES2: no tag '" + key + "' in " + path);
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public static void Save<T>(T value, string identifier)
	{
		string key;
		string path = PathOf(identifier, out key);
		var tags = Read(path);
		tags[key ?? ""] = Convert.ToString(value, CultureInfo.InvariantCulture);
		var text = new StringBuilder();
		foreach (var pair in tags)
			text.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value)).Append('\n');
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text.ToString());
	}

	public static void SaveRaw(byte[] bytes, string identifier)
	{
		string key;
		string path = PathOf(identifier, out key);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
	}

	static string PathOf(string identifier, out string key)
	{
		string file = identifier;
		key = null;
		int q = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		if (q >= 0)
		{
			file = identifier.Substring(0, q);
			key = identifier.Substring(q + 5);
		}
		return Path.Combine(UnityEngine.Application.persistentDataPath, file);
	}

	static Dictionary<string, string> Read(string path)
	{
		var tags = new Dictionary<string, string>();
		if (!File.Exists(path))
			return tags;
		foreach (string line in File.ReadAllText(path).Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq >= 0)
				tags[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1).TrimEnd('\r'));
		}
		return tags;
	}

	// Escaped text holds no '=', newline or carriage return.
	static string Escape(string s)
	{
		return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
	}

	static string Unescape(string s)
	{
		var sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (c == '\\' && i + 1 < s.Length)
			{
				char n = s[++i];
				sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'e' ? '=' : n);
			}
			else
				sb.Append(c);
		}
		return sb.ToString();
	}
}
