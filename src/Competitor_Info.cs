/// <summary>
/// One leaderboard entry shown as a marker along the course at its score.
/// </summary>
public class Competitor_Info
{
	public long _score;
	public string _ID;
	public string _name;
	public int _rank;
}
