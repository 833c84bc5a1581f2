/*
 * Declares the social-platform contract and the small types it passes: leaderboard and achievement
 * ids, friend records, a matrix of supported features, and score, achievement and leaderboard
 * classes. Concrete adapters implement every abstract member, and callers start one through
 * InitAdapter.
 */
using System.Collections.Generic;
using UnityEngine;

public enum eSocialAdapter
{
	None,
	Kongregate,
}

public enum eLeaderboard
{
	Desert_Score,
	Desert_Distance,
	Desert_ZombiesKilled,
	City_Score,
	City_Distance,
	City_ZombiesKilled,
	Winter_Score,
	Winter_Distance,
	Winter_ZombiesKilled,
	Total_ZombiesKilled,
	Total_KM,
	/// <summary>
	/// Total_KM is 10, so Loaded at 11 sits right after the eleven leaderboard ids, which run from
	/// 0 to 10.
	/// </summary>
	Loaded = 11,
}

public enum eAchievement
{
	UpgradeMaximum,
}

public class SocialFriend
{
	public string name;
	public string id;
	/// <summary>
	/// picture is an untyped object, so callers must know which form the adapter stored there.
	/// </summary>
	public object picture;

	public SocialFriend(string name, string id, object picture)
	{
		this.name = name;
		this.id = id;
		this.picture = picture;
	}
}

public class FeatureMatrix
{
	public bool achievements, leaderboards, stats, friends, share;

	public FeatureMatrix(bool achievements, bool leaderboards, bool stats, bool friends, bool share)
	{
		this.achievements = achievements;
		this.leaderboards = leaderboards;
		this.stats = stats;
		this.friends = friends;
		this.share = share;
	}
}

/// <summary>
/// Score and Achievement carry no data; they only give the lists an element type.
/// </summary>
public class Score
{
}

public class Achievement
{
}

public class Leaderboard
{
	/// <summary>
	/// Starts as an empty list, so scores is never null on a new leaderboard.
	/// </summary>
	public List<Score> scores = new List<Score>();
}

public abstract class ISocialAdapter
{
	public eSocialAdapter socialType;
	public FeatureMatrix featureMatrix;

	/// <summary>
	/// InitAdapter only forwards to the adapter's own Init.
	/// </summary>
	public void InitAdapter()
	{
		Init();
	}

	public abstract void Init();
	public abstract void Login();
	public abstract void Logout();
	public abstract void ShowAchievements();
	public abstract void ShowLeaderboards();
	public abstract bool IsFriendsLoaded();
	public abstract List<SocialFriend> GetFriends();
	public abstract string GetID();
	public abstract bool IsLoggedIn();
	public abstract List<Achievement> GetAchievements();
	public abstract List<Leaderboard> GetLeaderboards();
	public abstract SocialFriend GetMe();
	public abstract List<Score> GetScores(eLeaderboard leaderBoard);
	public abstract void LoadAchievements();
	public abstract void LoadFriends();
	public abstract void LoadLeaderboards();
	public abstract void SubmitScore(eLeaderboard leaderboard, long score);
	public abstract void ReportAchievement(eAchievement achievement, float progress);
	public abstract void Share(Dictionary<string, string> pars, Texture2D pic = null);
}
