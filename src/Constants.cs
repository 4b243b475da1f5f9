/// <summary>
/// Shared tuning values: audio volumes, delays, a minimum word count, a multiplier table, and a
/// letter table with a space at index 0, so letters A–Z sit at indices 1–26.
/// </summary>
public static class Constants
{
    public const char blank_letter = '?';
    public const float sheen_delay = 12f;
    public const float footsteps_volume = 0.2f;
    public const float sound_volume = 0.5f;
    public const float music_volume = 0.1f;
    public const float music_fade_duration = 1f;
    public const int min_words = 5;

    public static char[] m_letters = new char[]
    { ' ', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

    public static int[] multipliers = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 28, 30, 32, 34, 36, 38, 40 };

}
