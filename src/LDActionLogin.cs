/*
 * Captures a snapshot of player progress when it is constructed. The snapshot holds the level from
 * character prefs, third-person time, diamonds, quest strings and activity flags from game state,
 * the last stored login time reformatted, and seconds since startup. All reads happen in the
 * constructor, so each instance holds the values current at the moment it was created.
 */
using System;
using UnityEngine;

public class LDActionLogin
{
    public int level;

    public float durationThirdPerson;

    public int diamonds;

    public string questsProgress1;

    public string questsProgress2;

    public bool activity1;

    public bool activity2;

    public bool activity3;

    public string loginTime;

    public float durationLastTime;

    public string shareMode;

    public LDActionLogin()
    {
        var playerObj = GameObject.FindWithTag("Player");
        level = CharPrefs.Current().GetInt("Current Level", 1); ;
        durationThirdPerson = LDGameState.ThirdTimeSum;
        diamonds = DiamondManager.value;
        questsProgress1 = LDGameState.Quest1;
        questsProgress2 = LDGameState.Quest2;
        activity1 = LDGameState.Act1;
        activity2 = LDGameState.Act2;
        activity3 = LDGameState.Act3;
        // With no stored login time, a fixed placeholder timestamp is used instead of parsing.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("LDLoginTime")))
        {
            loginTime = "2000/12/01 11:12:36";
        }
        else
        {
            // DateTime.Parse throws if the stored string cannot be parsed under the current
            // culture.
            DateTime lastLogin = DateTime.Parse(PlayerPrefs.GetString("LDLoginTime"));
            // The parts are concatenated without zero padding, so a minute of 5 is written as "5",
            // not "05".
            loginTime = lastLogin.Year+"/"+lastLogin.Month+"/"+lastLogin.Day+" "+lastLogin.Hour+":"+lastLogin.Minute+":"+lastLogin.Second;
        }      
        // This is seconds since the application started, not since this login.
        durationLastTime = Time.realtimeSinceStartup;
        shareMode = ""; ;
    }
}
