using System;
using UnityEngine;

/// <summary>
/// The player's level and experience, kept in the character file as "Current Level" and
/// "Current Experience". Kills add experience; each level reached raises OnLevelUp with the new
/// level (0-based, shown as level + 1).
/// </summary>
public class Experience : MonoBehaviour
{
    public int curLvl;
    public int curExp;
    public int maxLvl = 99;
    /// <summary>Experience needed for the first level; each level needs this much more.</summary>
    public int expPerLevel = 100;

    public event Action<int> OnLevelUp;

    void Awake()
    {
        curLvl = CharPrefs.Current().GetInt("Current Level", 0);
        curExp = CharPrefs.Current().GetInt("Current Experience", 0);
    }

    /// <summary>Experience needed to go from level lvl to the next.</summary>
    private int MaxExp(int lvl)
    {
        return expPerLevel * (lvl + 1);
    }

    public void AddjustCurrentExperience(int adj)
    {
        curExp += adj;
        if (curExp < 0)
            curExp = 0;

        int oldLvl = curLvl;
        // One large award can give several levels; what is left over carries on.
        while (curLvl < maxLvl && curExp >= MaxExp(curLvl))
        {
            curExp -= MaxExp(curLvl);
            curLvl++;
        }
        if (curLvl >= maxLvl)
        {
            curLvl = maxLvl;
            curExp = Mathf.Min(curExp, MaxExp(curLvl));
        }

        CharPrefs.Current().SetInt("Current Level", curLvl);
        CharPrefs.Current().SetInt("Current Experience", curExp);

        if (curLvl > oldLvl && OnLevelUp != null)
            OnLevelUp(curLvl);
    }
}
