/// <summary>
/// Holds the player's ranking class summary: aggregate date, current rank name and score, and the
/// next range's score and name.
/// </summary>
public class MusicalRankingClassData
{
    public string aggregate_date;
    public string user_rank_name;
    public int user_score;
    public int next_range_score;
    public string next_range_name;
}
