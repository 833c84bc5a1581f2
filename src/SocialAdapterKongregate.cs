/*
 * Connects the game's social layer to KongregateAPI, where only the player's identity and stat
 * submission use the service. Init fills a stat-name table, waits for a network connection and
 * hooks the login callback, then either loads the API or logs in directly. Login and
 * OnLoginFinished set the current player unless the user is a guest. SubmitScore maps a
 * leaderboard to a stat name by its position in the table and sends the score. The friends,
 * achievements and leaderboard members return empty or stored values, and their Load methods do
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialAdapterKongregate : ISocialAdapter
{
    List<Achievement> achievements = null;
    List<Leaderboard> leaderboards = null;
    List<string> statistics = new List<string>();

    SocialFriend me = null;

    public SocialAdapterKongregate()
    {
  
    }


    public override void Init()
    {
        // Each name's position in this list equals the integer value of the eLeaderboard that
        // getStatID maps to it, so any additions must keep that order.
        statistics.Add("Desert_Score");
        statistics.Add("Desert_Distance");
        statistics.Add("Desert_ZombiesKilled");

        statistics.Add("City_Score");
        statistics.Add("City_Distance");
        statistics.Add("City_ZombiesKilled");

        statistics.Add("Winter_Score");
        statistics.Add("Winter_Distance");
        statistics.Add("Winter_ZombiesKilled");

        statistics.Add("Total_ZombiesKilled");
        statistics.Add("Total_KM");

        statistics.Add("Loaded");

        PluginManager.OnConnectionOpened -= Init;
        Debug.Log("SocialAdapterKong init - 1");
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.OnConnectionOpened += Init;
            return;
        }

        Debug.Log("SocialAdapterKong init - 2");


        this.socialType = eSocialAdapter.Kongregate;
        this.featureMatrix = new FeatureMatrix(false, false, true, false, false);

        // Removing the handler before adding it keeps a single subscription even when Init runs
        // more than once.
        KongregateAPI.OnLoginFinished -= OnLoginFinished;
        KongregateAPI.OnLoginFinished += OnLoginFinished;

        if (!KongregateAPI.isConnected)
        {
            KongregateAPI.LoadApi();
        }
        else
        {
            Login();
        }

    }

    public string getStatID(eLeaderboard leaderboard)
    {
        int i = (int)leaderboard;
        if (i >= 0 && i < statistics.Count)
        {
            return statistics[i];
        }
        return string.Empty;
    }

    public override void Login()
    {
        // A guest gets the sign-in prompt and me stays null, so IsLoggedIn stays false until Login
        // runs again for a non-guest, as OnLoginFinished does.
        if (KongregateAPI.isGuest)
        {
            KongregateAPI.ShowSignIn();
            return;
        }

        me = new SocialFriend(KongregateAPI.UserName, KongregateAPI.UserId, null);
    }

    public void OnLoginFinished()
    {
        Login();
    }

    public override void Logout()
    {

    }

    public override void ShowAchievements()
    {

    }

    public override void ShowLeaderboards()
    {

    }

    public override bool IsFriendsLoaded()
    {
        return false;
    }

    public override List<SocialFriend> GetFriends()
    {
        return new List<SocialFriend>();
    }

    public override string GetID()
    {
        return me != null ? me.id : null;
    }

    public override bool IsLoggedIn()
    {
        return me != null;
    }

    public override List<Achievement> GetAchievements()
    {
        return achievements;
    }

    public override List<Leaderboard> GetLeaderboards()
    {
        return leaderboards;
    }

    public override SocialFriend GetMe()
    {
        return me;
    }

    public override List<Score> GetScores(eLeaderboard leaderBoard)
    {
        if (leaderboards == null)
        {
            return null;
        }

        // Guards against indexes past the end of the list. For example, a leaderboard value of 3
        // with three entries returns null.
        if (leaderboards.Count <= (int)leaderBoard)
        {
            return null;
        }

        return leaderboards[(int)leaderBoard].scores;
    }

    public override void LoadAchievements()
    {

    }

    public override void LoadFriends()
    {

    }

    public override void LoadLeaderboards()
    {

    }

    public override void SubmitScore(eLeaderboard leaderboard, Int64 score)
    {
        // A leaderboard outside the table sends an empty stat name, and the Int64 score is
        // narrowed to int before it is sent.
        KongregateAPI.SubmitStat(getStatID(leaderboard), (int)score);

    }

    public override void ReportAchievement(eAchievement achievement, float progress)
    {

    }

    public override void Share(Dictionary<string, string> pars, Texture2D pic = null)
    {

    }
}
