using UnityEngine;

public class GameMode
{
	public enum eState
	{
		none,
		inprogress,
		paused,
		ended,
	}

	public enum eScoreReason
	{
		zombie_killed,
	}

	public eState State;
	public Vehicle vehicle;
	public RoadGenerator roadGenerator = new RoadGenerator();

	public void ChangeState(eState state)
	{
		State = state;
	}

	public void OnExplosion(Vector3 pos, float radius, float damage, bool byPlayer)
	{
	}

	public void AddKill()
	{
	}

	public void AddScore(int score, eScoreReason reason)
	{
	}
}
