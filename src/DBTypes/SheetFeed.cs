using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

using UnityEngine;

namespace DBTypes
{
	/// <summary>
	/// Loads a worksheet from its cells feed (basic projection, json-in-script). Row 1 holds the
	/// field names, every later row is one record in sheet order. Arrays are ',' separated, as
	/// Extensions.Join writes them.
	/// </summary>
	public static class SheetFeed
	{
		public static IEnumerator Load<T>(GameObject holder, string url, Action<T[]> onRows, Action onCallLoaded) where T : new()
		{
			WWW www = new WWW(url);
			yield return www;

			T[] rows = Parse<T>(www.text);
			Debug.Log("Loaded Sheet \"" + typeof(T).Name + "\": " + rows.Length + " rows");
			onRows(rows);
			// Destroyed at the end of the frame, so the callback below still runs.
			UnityEngine.Object.Destroy(holder);
			if (onCallLoaded != null)
				onCallLoaded();
		}

		public static T[] Parse<T>(string script) where T : new()
		{
			// Strip the "gdata.io.handleScriptLoaded(" ... ");" wrapper.
			string json = script.Substring(script.IndexOf('(') + 1);
			json = json.Substring(0, json.LastIndexOf(')'));

			var cells = new SortedDictionary<int, SortedDictionary<int, string>>();
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement entries;
				if (doc.RootElement.GetProperty("feed").TryGetProperty("entry", out entries))
				{
					foreach (JsonElement entry in entries.EnumerateArray())
					{
						// The title is the cell address, e.g. "B12": column letters, then row number.
						string address = entry.GetProperty("title").GetProperty("$t").GetString();
						int col = 0, i = 0;
						for (; char.IsLetter(address[i]); i++)
							col = col * 26 + char.ToUpperInvariant(address[i]) - 'A' + 1;
						int row = int.Parse(address.Substring(i));

						if (!cells.ContainsKey(row))
							cells[row] = new SortedDictionary<int, string>();
						cells[row][col] = entry.GetProperty("content").GetProperty("$t").GetString();
					}
				}
			}

			var result = new List<T>();
			SortedDictionary<int, string> header;
			if (!cells.TryGetValue(1, out header))
				return result.ToArray();

			foreach (var row in cells)
			{
				if (row.Key == 1)
					continue;

				T item = new T();
				foreach (var name in header)
				{
					FieldInfo field = typeof(T).GetField(name.Value.Trim());
					if (field == null)
						continue;
					string text;
					row.Value.TryGetValue(name.Key, out text);
					field.SetValue(item, ToValue(text ?? string.Empty, field.FieldType));
				}
				result.Add(item);
			}
			return result.ToArray();
		}

		static object ToValue(string text, Type type)
		{
			if (type == typeof(string))
				return text;

			if (type.IsArray)
			{
				Type element = type.GetElementType();
				string[] items = text.Trim() == string.Empty ? new string[0] : text.Split(',');
				Array array = Array.CreateInstance(element, items.Length);
				for (int i = 0; i < items.Length; i++)
					array.SetValue(ToValue(items[i].Trim(), element), i);
				return array;
			}

			if (text.Trim() == string.Empty)
				return Activator.CreateInstance(type);

			if (type.IsEnum)
				return Enum.Parse(type, text.Trim(), true);

			return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
		}
	}
}
