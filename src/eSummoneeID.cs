/// <summary>
/// Summonee IDs, where the eagle, value 0, is the only member.
/// </summary>
public enum eSummoneeID
{
    ST_Eagle = 0,
}
