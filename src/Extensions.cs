/*
 * Extension helpers for joining and splitting comma-separated lists, editing strings and vectors
 * one component at a time, parsing hex colours, wrapping textures as sprites, listing category
 * names, and putting thousands separators into integers. Each method works only on its arguments
 * and shares no state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

using eCategory = DBTypes.LEVELS.eCategory;

public static class Extensions
{
    /// <summary>
    /// Writes each item with the glue in front, then drops the first character: {1, 2, 3} gives
    /// "1,2,3". A null array throws.
    /// </summary>
    public static string Join(this int[] source, char glue = ',')
    {
        if (source.Length == 0)
            return string.Empty;
        string result = string.Empty;
        foreach (int item in source)
            result += string.Format("{0}{1}", glue, item);
        return result.Substring(1);
    }

    public static string ReplaceCharacter(this string source, int index, char replacement)
    {
        // An index out of range returns the string unchanged instead of throwing.
        if (index < 0 || index >= source.Length)
            return source;

        char[] letters = source.ToCharArray();
        letters[index] = replacement;
        return new string(letters);
    }

    public static string Join(this string[] source, char glue = ',')
    {
        if (source.Length == 0)
            return string.Empty;
        string result = string.Empty;
        foreach (string item in source)
            result += string.Format("{0}{1}", glue, item);
        return result.Substring(1);
    }

    public static Vector3 SetX(this Vector3 source, float value)
    {
        source.x = value;
        return source;
    }

    public static Vector3 SetY(this Vector3 source, float value)
    {
        source.y = value;
        return source;
    }

    public static Vector3 SetZ(this Vector3 source, float value)
    {
        source.z = value;
        return source;
    }

    public static Color ToColor(this string hex)
    {
        // Accepts RRGGBB or RRGGBBAA with an optional 0x or # prefix, and alpha defaults to 255:
        // "#FF8000" gives opaque orange. Fewer than six digits throws.
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte a = 255;
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        // Alpha is read only for exactly eight digits; any other length ignores characters past
        // the sixth.
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    public static Color SetAlpha(this Color source, float value)
    {
        source.a = value;
        return source;
    }

    public static Sprite AsSprite(this Texture2D source)
    {
        // Covers the whole texture, with the pivot at its centre.
        return Sprite.Create(source, new Rect(0, 0, source.width, source.height), new Vector2(0.5f, 0.5f));
    }

    public static int[] Explodei(this string source, char glue = ',')
    {
        // A string with no glue returns an empty array, so a single value such as "7" gives no
        // entries.
        if (source.IndexOf(glue) < 0)
            return new int[0];
        string[] contents = source.Split(glue);
        int[] result = new int[contents.Length];
        int index = 0;
        foreach (string word in contents)
        {
            int val;
            // Unparsable entries become 0, because TryParse sets val to 0 when it fails.
            int.TryParse(word.Trim(), out val);
            result[index++] = val;
        }
        return result;
    }

    public static List<string> ToList(this eCategory source)
    {
        string[] display_titles = System.Enum.GetNames(typeof(eCategory));
        List<string> titles = new List<string>();
        foreach (string title in display_titles)
        {
            // Lists every eCategory name except NULL.
            if (title != "NULL")
                titles.Add(title);
        }
        return titles;
    }

    public static string AsCurrency(this int source)
    {
        string result = source.ToString();
        int index = result.Length;
        // Inserts a comma every three digits from the right: 1234567 becomes 1,234,567.
        while (index > 3)
        {
            index -= 3;
            if (index >= 0)
                result = result.Insert(index, ",");
        }
        return result;
    }
}
