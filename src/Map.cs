/*
 * A map is only an id; GetMap wraps the given id in a new instance.
 */
using UnityEngine;

public class Map
{
	public enum eMapId
	{
		city = 0,
		desert = 1,
		winter = 2,
	}

	public eMapId ID;

	public static Map GetMap(eMapId id)
	{
		Map map = new Map();
		map.ID = id;
		return map;
	}
}
