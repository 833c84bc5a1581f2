/*
 * Update spawns random prefabs end to end until the road reaches viewAhead past the car. It then
 * destroys segments that lie wholly more than keepBehind behind the car and notes the segment
 * under it.
 */
using UnityEngine;
using System.Collections.Generic;

// Spawns segments of the map's roads ahead of the car and removes the passed ones.
public class RoadGenerator
{
	public float viewAhead = 200;
	public float keepBehind = 30;

	private List<Road> prefabs = new List<Road>();
	private List<Road> segments = new List<Road>();
	private float nextZ = 0;
	private Road current;

	public RoadGenerator(string[] roadNames)
	{
		foreach(string n in roadNames)
		{
			Road r = CGame.Instance.getRoadFromBundle(n);
			// Names that load no road are skipped; with no prefabs, Update spawns nothing.
			if(r != null) prefabs.Add(r);
		}
	}

	public void Update(float carZ)
	{
		while(prefabs.Count > 0 && nextZ < carZ + viewAhead)
		{
			Road seg = Object.Instantiate(prefabs[Random.Range(0, prefabs.Count)], new Vector3(0, 0, nextZ), Quaternion.identity) as Road;
			// Example: from nextZ 0, with 50-long segments and the car at 0, four segments are
			// placed at 0, 50, 100 and 150 before nextZ reaches 200.
			nextZ += seg.length;
			foreach(ObjectRandomizer r in seg.GetComponentsInChildren<ObjectRandomizer>(true)) r.Randomize();
			foreach(RoadObject ro in seg.GetComponentsInChildren<RoadObject>()) ro.Activate();
			segments.Add(seg);
		}
		// Reset on every call, so it stays null when the car lies in no segment.
		current = null;
		// ToArray iterates over a copy, so segments can be removed inside the loop.
		foreach(Road seg in segments.ToArray())
		{
			float z = seg.transform.position.z;
			// Example: a 50-long segment at z 0 is removed once the car passes 80.
			if(z + seg.length < carZ - keepBehind)
			{
				// A zombie still on the car outlives its segment; the segment's other active road objects are done.
				foreach(RoadObject ro in seg.GetComponentsInChildren<RoadObject>())
				{
					// Once unparented, the zombie survives the Destroy of its segment.
					if(ro.IsAlive && ro.type == RoadObject.eType.zombie_jumper && ro.transform.position.z > carZ - 5) ro.transform.parent = null;
					else ro.Deactivate();
				}
				segments.Remove(seg);
				Object.Destroy(seg.gameObject);
			}
			else if(carZ >= z && carZ < z + seg.length)
			{
				current = seg;
			}
		}
	}

	public Road.eType GetCurrentRoadType()
	{
		// Outside any segment the road counts as normal, and the pattern id is -1.
		return current != null ? current.type : Road.eType.normal;
	}

	public int GetCurrentRoadPatternId()
	{
		return current != null ? current.patternId : -1;
	}
}
