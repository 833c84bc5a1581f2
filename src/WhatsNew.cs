using System.Collections.Generic;

public class WhatsNew
{
	public static List<string> GetStrings()
	{
		return new List<string>();
	}
}
