/// <summary>
/// Holds the perk id enum, whose only value, None, is 0.
/// </summary>
public class PerkItem
{
	public enum eID
	{
		None = 0,
	}
}
