/// <summary>
/// A container whose only member is the in-game tutorial ID enum.
/// </summary>
public class Tutorial
{
	public enum eIngameID
	{
		start,
		steering,
		jumper,
	}
}
