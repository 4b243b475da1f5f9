/// <summary>
/// Holds one user's score for a level, with name and date.
/// </summary>
public class ScoreData {
    public string UserID;
    public string LevelID;
    public string FacebookID;
    public string Name;
    public string Date;
    public int Score;
}
