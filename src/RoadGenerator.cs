using UnityEngine;

public class RoadGenerator
{
	public Road.eType GetCurrentRoadType()
	{
		return Road.eType.normal;
	}

	public int GetCurrentRoadPatternId()
	{
		return 0;
	}
}
