/// <summary>
/// Stone set kinds, where the normal set, value 0, is the only member.
/// </summary>
public enum eStoneSetType
{
    normalstone = 0,
}
