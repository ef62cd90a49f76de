// Stand-in for the ReYun game analytics SDK: the event calls the game makes through its LDReYun wrapper. There is
// no ReYun service here; each event is kept, in the order it came, in the list of what would be reported.
using System.Collections.Generic;

public partial class ReYun
{
    public enum Gender
    {
        reyun_m,
        reyun_f,
        reyun_o
    }

    /// <summary>The events reported so far, each as its name and its fields.</summary>
    public static readonly List<string> reported = new List<string>();

    static void Report(string name, params object[] fields)
    {
        List<string> parts = new List<string>();
        foreach (object f in fields) parts.Add(f == null ? "" : f.ToString());
        reported.Add(name + "(" + string.Join(", ", parts.ToArray()) + ")");
    }

    public static void Game_Login(string accountId, Gender gender, string age, string serverId, int level)
    {
        Report("login", accountId, gender, age, serverId, level);
    }

    public static void Game_Register(string accountId, string gender, string age, string serverId, string accountType)
    {
        Report("register", accountId, gender, age, serverId, accountType);
    }

    public static void Game_SetPayment(string transactionId, string paymentType, string currencyType, float currencyAmount, float virtualCoinAmount, string iapName, long iapAmount, int level)
    {
        Report("payment", transactionId, paymentType, currencyType, currencyAmount, virtualCoinAmount, iapName, iapAmount, level);
    }

    public static void Game_SetEconomy(string itemName, long itemAmount, float itemTotalPrice, int level)
    {
        Report("economy", itemName, itemAmount, itemTotalPrice, level);
    }

    public static void Game_Quest(string questId, string status, string questType, int level)
    {
        Report("quest", questId, status, questType, level);
    }

    public static void Game_SetEvent(string eventName, string key, string value)
    {
        Report("event", eventName, key, value);
    }
}
