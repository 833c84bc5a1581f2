/*
 * Keeps the score of one run: the car, the road generator and the run's score, kill count and
 * farthest distance. Gamelogic calls Update once a frame, and the road keeps being generated from
 * the car's z in every state. Distance and the alive check run only while the state is inprogress;
 * nothing in this class sets that state, so a caller must do it with ChangeState. When the car is
 * no longer alive, EndRun writes the run into the player's records, submits stats, stops the
 * sounds and hands over to Gamelogic for the way back to the garage.
 */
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
	public RoadGenerator roadGenerator;

	public int score;
	public int kills;
	public float distance;

	public GameMode(Vehicle v, RoadGenerator generator)
	{
		vehicle = v;
		roadGenerator = generator;
	}

	public void ChangeState(eState state)
	{
		State = state;
	}

	public void Update()
	{
		roadGenerator.Update(vehicle.Position.z);
		if(State != eState.inprogress) return;
		// Only the farthest z counts, so driving backwards never lowers the distance.
		distance = Mathf.Max(distance, vehicle.Position.z);
		SoundManager.Instance.UpdateZombieSound();
		// EndRun sets the state to ended, so later frames skip this check and a run ends only
		// once.
		if(!vehicle.GetAlive) EndRun();
	}

	// The blast hurts the car when the car set it off.
	public void OnExplosion(Vector3 pos, float radius, float damage, bool byPlayer)
	{
		ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxGroundExplosion, pos, 1f);
		SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_ExplosionBig, false);
		// The test is strict: a car exactly at the radius takes no damage.
		if(byPlayer && Vector3.Distance(pos, vehicle.Position) < radius)
			vehicle.Damage(damage);
	}

	public void AddKill()
	{
		kills++;
	}

	public void AddScore(int score, eScoreReason reason)
	{
		// The reason is not used; every reason adds the same way.
		this.score += score;
	}

	// Records and totals go into the player; the end music plays and the garage follows.
	void EndRun()
	{
		State = eState.ended;
		Player player = CGame.Instance.player;
		int meters = (int)distance;
		// The log calls the run "car dead" when Life is at most 0.1, and "out of fuel" in every
		// other case.
		Debug.Log("Run ended (" + (vehicle.Life <= 0.1f ? "car dead" : "out of fuel") + "): " + kills + " kills, " + meters + " m, score " + score);
		player.DrivenDistance += meters;
		player.ZombiesKilled += kills;
		if(meters > player.DistanceRecord) player.DistanceRecord = meters;
		if(kills > player.ZombiesKilledInOneRunMax) player.ZombiesKilledInOneRunMax = kills;
		if(score > player.HiScore) player.HiScore = score;
		SubmitStats(player, meters);
		SoundManager.Instance.stopSounds();
		SoundManager.Instance.stopBeastLoop();
		SoundManager.Instance.StopCarSkidding();
		SoundManager.Instance.playEndGameMusic();
		Gamelogic.Instance.BackToGarage();
	}

	// The run's score, distance and kills under its map's stats, and the player's totals.
	void SubmitStats(Player player, int meters)
	{
		// Any map other than desert or city uses the winter stats; the distance and kills boards
		// are taken as the next two enum values after the score board, for example Desert_Score +
		// 1 and Desert_Score + 2.
		eLeaderboard first = player.MapId == Map.eMapId.desert ? eLeaderboard.Desert_Score : player.MapId == Map.eMapId.city ? eLeaderboard.City_Score : eLeaderboard.Winter_Score;
		PluginManager.social.SubmitScore(first, score);
		PluginManager.social.SubmitScore(first + 1, meters);
		PluginManager.social.SubmitScore(first + 2, kills);
		PluginManager.social.SubmitScore(eLeaderboard.Total_ZombiesKilled, player.ZombiesKilled);
		// Integer division drops the rest: 2500 m in total submits 2.
		PluginManager.social.SubmitScore(eLeaderboard.Total_KM, player.DrivenDistance / 1000);
	}
}
