/// <summary>
/// Holds a user's save data string with its device and date.
/// </summary>
public class SaveGameData {
    public string UserID;
    public string SaveData;
    public string Device;
    public string Date;
}
