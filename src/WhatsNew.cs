/*
 * Returns the two localized what's-new lines, in a new list on each call.
 */
using System.Collections.Generic;

public class WhatsNew
{
	public static List<string> GetStrings()
	{
		return new List<string> { Localization.Localize("WHATSNEW_1"), Localization.Localize("WHATSNEW_2") };
	}
}
