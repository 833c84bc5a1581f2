/*
 * Tracks a consecutive-day bonus kept in PlayerPrefs as a streak count and the ticks of the last
 * pick. GetActualDailyBonus only reads the bonus that is due. ChangeActualDailyBonus then
 * advances, keeps or resets the streak and stamps the current time, so the bonus must be read
 * first: after the stamp, the same day yields no bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonus
{
	public int ID;
	public int RewardCash;

    private static List<DailyBonus> _dailyBonuses;

	public DailyBonus(int id, int rewardCash)
	{
		ID = id;
		RewardCash = rewardCash;
    }

    public static List<DailyBonus> DailyBonuses
    {
        get
        {
            // Built on first read; the cash rises by 500 per day, from 1000 to 3000.
            if (_dailyBonuses == null) {
                _dailyBonuses = new List<DailyBonus>();

                _dailyBonuses.Add(new DailyBonus(1, 1000));
                _dailyBonuses.Add(new DailyBonus(2, 1500));
                _dailyBonuses.Add(new DailyBonus(3, 2000));
                _dailyBonuses.Add(new DailyBonus(4, 2500));
                _dailyBonuses.Add(new DailyBonus(5, 3000));
            }

            return _dailyBonuses;
        }
    }

    private static DailyBonus GetDailyBonus(int id) {
        foreach (var bonus in DailyBonuses){
            if (bonus.ID == id){
                return bonus;
            }
        }

        return null;
    }

    public static DailyBonus GetDailyBonusByDay(int day) {
        switch (day){
            case 1:{
                return GetDailyBonus(1);
            }
            case 2:{
                return GetDailyBonus(2);
            }
            case 3:{
                return GetDailyBonus(3);
            }
            case 4:{
                return GetDailyBonus(4);
            }
            case 5:{
                return GetDailyBonus(5);
            }
        }

        // Day 0, negative days and days past 5 all get the top bonus.
        return GetDailyBonus(5);
    }

    private static System.DateTime GetNow()
    {
        return System.DateTime.Now;
    }
    
    public static DailyBonus GetActualDailyBonus()
    {
        int actualDay = PlayerPrefs.GetInt("z_dailybonusdays", 0);
        string lastBonusPicked = PlayerPrefs.GetString("z_lastdailybonustime", string.Empty);
        // With no stored time the day difference is 0, so no bonus is due; a stored value that is
        // not a number makes Parse throw.
        var lastBonusTime = lastBonusPicked != string.Empty ? System.Int64.Parse(lastBonusPicked) : GetNow().Ticks;
        var lastDateTime = new System.DateTime(lastBonusTime);
        int dayDiff = GetDayDiff(lastDateTime, GetNow());
        // For example, a streak of 2 picked yesterday returns day 3, which pays 2000.
        if (dayDiff == 1) {
            return GetDailyBonusByDay(actualDay + 1);
        }

        return null;
    }

    public static void ChangeActualDailyBonus()
    {
        int actualDay = PlayerPrefs.GetInt("z_dailybonusdays", 0);
        string lastBonusPicked = PlayerPrefs.GetString("z_lastdailybonustime", string.Empty);
        var lastBonusTime = lastBonusPicked != string.Empty ? System.Int64.Parse(lastBonusPicked) : GetNow().Ticks;
        var lastDateTime = new System.DateTime(lastBonusTime);
        int dayDiff = GetDayDiff(lastDateTime, GetNow());
        if (dayDiff == 1) {
            PlayerPrefs.SetInt("z_dailybonusdays", actualDay + 1);
        }
        else if (dayDiff != 0) {
            PlayerPrefs.SetInt("z_dailybonusdays", 0);
        }

        // A negative difference is not stamped, so the later stored time is kept.
        if (dayDiff >= 0) {
            PlayerPrefs.SetString("z_lastdailybonustime", GetNow().Ticks.ToString());
        }
    }

    public static int GetDayDiff(System.DateTime day, System.DateTime newDay)
    {
        // Both times are cut to midnight, so 23:59 to 00:01 the next day counts as 1.
        System.DateTime momentA = new System.DateTime(day.Year, day.Month, day.Day);
        System.DateTime momentB = new System.DateTime(newDay.Year, newDay.Month, newDay.Day);
        return (int)(momentB - momentA).TotalDays;
    }
}
