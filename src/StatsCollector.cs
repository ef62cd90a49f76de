using UnityEngine;

/// <summary>
/// The player's skill points: one for every level above the first, less the points spent on
/// skills (CharPrefs "Skill Points Spent"). A reset, bought for ResetSkillCost diamonds, gives the
/// spent points back.
/// </summary>
public class StatsCollector : MonoBehaviour
{
    public UILabel skillPointsLabel;
    public int ResetSkillCost = 50;

    public void RefreshSkillPointsLabel()
    {
        if (skillPointsLabel != null)
        {
            int level = CharPrefs.Current().GetInt("Current Level", 1);
            int spent = CharPrefs.Current().GetInt("Skill Points Spent", 0);
            skillPointsLabel.text = Mathf.Max(0, level - 1 - spent).ToString();
        }
    }

    public void ResetSkillsPurchase()
    {
        CharPrefs.Current().SetInt("Skill Points Spent", 0);
        CharPrefs.Current().Save();
        RefreshSkillPointsLabel();
    }
}
