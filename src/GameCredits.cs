/*
 * Builds the ordered rows of the credits screen, each a title plus a list of names. Rows of type 0
 * show their title as written. Other types treat the title as a localization key and insert a
 * parameter into the localized text, which is how the version row shows CGame.VERSION. Some rows
 * carry only a marker name under an empty title.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCredits
{
	/// <summary>
	/// 0 means the title is shown literally; any other value means it is localized.
	/// </summary>
	int LocalizeType;
	string title;
	string localizeParam = string.Empty;
	public List<string> Names;
	
	public GameCredits(int localizeType, string _title, string param, List<string> names)
	{
		LocalizeType = localizeType;
		title = _title;
		localizeParam = param;
		Names = names;
	}

	public string Title { get { 
		// The parameter fills a {0} placeholder in the localized text, and text without one
		// ignores it; the lookup runs on every read.
		return LocalizeType == 0
			? title
			: string.Format(Localization.Localize(title), localizeParam);
		} 
	}

	public static List<GameCredits> GetGameCredits() {
		// Each call returns a new list, so changes made by a caller do not carry over to later
		// calls.
		List<GameCredits> list = new List<GameCredits>();
		//name - 0
		list.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>{"ROUTE Z Titanium"}));
		//version - 1 name_param
		list.Add(new GameCredits(1, "CREDITS_version", CGame.VERSION, new List<string>{string.Empty}));//CREDITS_version
		//copyright - 0
		list.Add(new GameCredits(0, "COPYRIGHT© 2014 Garvivio, Inc. All rights reserved", string.Empty, new List<string>{string.Empty}));
		//trademark - 0
		list.Add(new GameCredits(0, "GARVIVIO™ is a trademark of Garvivio, Inc", string.Empty, new List<string>{string.Empty}));
		
		list.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>{"****"}));
		list.Add(new GameCredits(1, "CREDITS_developed_by", string.Empty, new List<string>{"ZENNEZA GAMES"}));//CREDITS_developed_by
		list.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>{"****"}));
		list.Add(new GameCredits(1, "CREDITS_published_by", string.Empty, new List<string>{"GARVIVIO"}));//CREDITS_published_by
		list.Add(new GameCredits(1, "CREDITS_ceo", string.Empty, new List<string>{"Sam Carter"}));//CREDITS_ceo
		list.Add(new GameCredits(1, "CREDITS_producer", string.Empty, new List<string>{"Jordan Reed"}));//CREDITS_producer
		list.Add(new GameCredits(1, "CREDITS_marketing_manager", string.Empty, new List<string>{"Casey Morgan"}));//CREDITS_marketing_manager
		list.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>{"****"}));
		// A heading row with no names; the rows after it show their link text as literal titles.
		list.Add(new GameCredits(1, "CREDITS_get_more", string.Empty, new List<string>()));//CREDITS_get_more
		//website - 0
		list.Add(new GameCredits(0, "Website:\nhttp://www.routezgame.example", string.Empty, new List<string>()));
		//facebook - 0
		list.Add(new GameCredits(0, "Facebook:\nhttp://www.facebook.com/RouteZGame", string.Empty, new List<string>()));
		//twitter - 0
		list.Add(new GameCredits(0, "Twitter:\nhttp://www.twitter.com/GarvivioMobile", string.Empty, new List<string>()));
		//youtube - 0
		list.Add(new GameCredits(0, "Youtube:\nhttp://www.youtube.com/GarvivioMobile", string.Empty, new List<string>()));
		//privacy - 0
		list.Add(new GameCredits(0, "Privacy Policy:\nhttp://www.garvivio.example/privacy", string.Empty, new List<string>()));
		
		return list;
	}
}
