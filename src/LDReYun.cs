/*
 * Wraps the ReYun base-class reporting calls for login, registration, payment, economy, quest and
 * error events. It fills in the user id from LDUtil and the player's level from the current
 * character prefs. Every wrapper sends only while the static ISDebug flag is true. The flag starts
 * false, so nothing is reported until other code sets it. The flag is read on each call, so
 * changing it at runtime takes effect from the next event.
 */
using UnityEngine;

public class LDReYun : ReYun
{
    public static bool ISDebug=false;

    /// <summary>
    /// 玩家登陆事件
    /// </summary>
    /// <param name="gender">性别（男性：m，女性：f，其他：o）</param>
    /// <param name="age">年龄（如：25）</param>
    /// <param name="serveId">服务器编号</param>
    public static void GameLogin(string gender = null,string age = null,string serveId = null)
    {
        if (ISDebug)
        {
            // Level comes from the "Current Level" key of the current character prefs. The same
            // lookup is repeated for payment, economy and quest reports.
            int level = CharPrefs.Current().GetInt("Current Level");
            // Gender maps "m" to reyun_m and "f" to reyun_f. Any other value, including the null
            // default, becomes reyun_o.
            Game_Login(LDUtil.UserID, gender == "m" ? Gender.reyun_m : (gender == "f" ? Gender.reyun_f : Gender.reyun_o), age, serveId, level);
        }
    }

    
    /// <summary>
    /// 玩家注册事件
    /// </summary>
    /// <param name="serverId"></param>
    public static void GameRegister(string serverId = null, string gender = null, string age = null, string accountType = null)
    {
        if (ISDebug)
        {
            // Unlike GameLogin, gender is passed through as the raw string and no level is
            // attached.
            Game_Register(LDUtil.UserID, gender, age, serverId, accountType);
        }
    }

    /// <summary>
    /// 玩家充值成功事件
    /// </summary>
    /// <param name="transactionId"></param>
    /// <param name="currencyAmount"></param>
    /// <param name="virtualCoinAmount"></param>
    /// <param name="iapName"></param>
    /// <param name="iapAmount"></param>
    /// <param name="paymentType"></param>
    /// <param name="currencyType"></param>
    public static void GameSetPayment(string transactionId, float currencyAmount, float virtualCoinAmount, string iapName, long iapAmount = 1,string paymentType =  "unKnown", string currencyType = "CNY")
    {
        if (ISDebug)
        {
            int level = CharPrefs.Current().GetInt("Current Level");
            // The parameters are reordered here: paymentType and currencyType go before the
            // amounts. A call with only the four required values reports an iapAmount of 1,
            // payment type "unKnown" and currency "CNY".
            Game_SetPayment(transactionId, paymentType, currencyType, currencyAmount, virtualCoinAmount, iapName, iapAmount, level);
        }
    }

    public static void GameSetPayment(GameCommon.payType _payType)
    {
        // The enum's integer value is the key passed to getDataByOrder to pick the product record.
        GameCommon.MyCommonData Info = GameCommon.getDataByOrder((int) _payType);
        // These arguments are evaluated before the ISDebug check inside the other overload runs.
        // So a price string that float.Parse cannot read throws even while reporting is off. The
        // transaction id is a fresh value from UIInputSeed.GetUniqueKey(15), the diamond count is
        // cast to float, and the record's name becomes the item name.
        GameSetPayment(UIInputSeed.GetUniqueKey(15),float.Parse(Info.price),(float)Info.diamondCount,Info.name);
    }

    /// <summary>
    /// 玩家产出报告
    /// </summary>
    /// <param name="itemName">道具名称(道具本身产出：通过玩家完成某种操作直接得到的道具，例如玩家使用游戏中购买的道具箱，然后直接得到新道具)</param>
    /// <param name="itemAmount">道具数量(道具本身产出：通过玩家完成某种操作直接得到的道具的数量，例如玩家使用游戏中购买的道具箱，最终获得 5 个攻击加成道具箱，则该参量应我5)</param>
    /// <param name="itemTotalPrice"> 道具总价值(道具本身产出：通过玩家完成某种操作直接得到的道具的数量乘以单位价格，例如玩家使用游戏中购买的道具箱，最终获得 5 个攻击加成道具箱，攻击加成道具箱单价 10，则该参量应为 50)</param>
    public static void GameSetEconomy(string itemName, long itemAmount, float itemTotalPrice)
    {
        if (ISDebug)
        {
            int level = CharPrefs.Current().GetInt("Current Level");
            Game_SetEconomy(itemName, itemAmount, itemTotalPrice, level);
        }
    }

    /// <summary>
    /// 玩家任务事件
    /// </summary>
    /// <param name="id">任务的唯一的标识。</param>
    /// <param name="status">（字符串枚举）：任务完成状态（有四种类型）：
    /// Started（开始）
    /// Suspended（暂停）
    /// Finished（完成）
    /// Failed（失败）</param>
    /// <param name="questType">（字符串枚举）：任务类型（有三种类型）：
    /// Adventure（冒险）
    /// Growth（成长）
    /// Daily （日常）</param>
    public static void GameQuest(string id, string status, string questType)
    {
        if (ISDebug)
        {
            int level = CharPrefs.Current().GetInt("Current Level");
            // status and questType are passed on unchecked, so strings outside the documented sets
            // are still sent.
            Game_Quest(id, status, questType, level);
        }
    }
    



    /// <summary>
    /// 异常日志
    /// </summary>
    /// <param name="key">参数名（Key 值）</param>
    /// <param name="value">参数值（Value 值）</param>
    public static void SendExceptionMsg(string key, string value)
    {
        if (ISDebug)
        {
            // Every message goes out under the fixed event name "UnityError", with the caller's
            // key and value as its one parameter.
            Game_SetEvent("UnityError", key, value);
        }
    }
    

}
