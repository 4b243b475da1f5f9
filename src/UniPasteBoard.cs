/// <summary>
/// Clipboard helpers: reading returns an empty string and writing is ignored.
/// </summary>
public class UniPasteBoard {

    public static string GetClipBoardString()
    {
        return (string.Empty);
    }

    public static void SetClipBoardString(string text)
    {

    }
}
