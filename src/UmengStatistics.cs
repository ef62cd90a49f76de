/// <summary>
/// The Umeng statistics events of the game (payments, purchases with diamonds, quests, levels,
/// world modes, daily sign-in), each reported with its values through Analytics.
/// </summary>
public class UmengStatistics
{
    public static void PayByType(GameCommon.payType type)
    {
        Analytics.LogEvent("pay", "item:" + type, "money:" + GameCommon.getMoneyByType(type));
    }

    public static void BuyOfTotal(string item, int count, int cost)
    {
        Analytics.LogEvent("buy", "item:" + item, "count:" + count, "diamonds:" + cost);
    }

    public static void StartQuest(string quest)
    {
        Analytics.LogEvent("quest_start", "quest:" + quest);
    }

    public static void FinishQuest(string quest)
    {
        Analytics.LogEvent("quest_finish", "quest:" + quest);
    }

    public static void UpUserLevel(int level)
    {
        Analytics.LogEvent("user_level", "level:" + level);
    }

    public static void LoginWorldMode(string mode)
    {
        Analytics.LogEvent("login", "mode:" + mode);
    }

    public static void SignInEvent()
    {
        Analytics.LogEvent("sign_in");
    }
}
