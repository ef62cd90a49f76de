/*
 * Holds the game's version constants, its channel settings and the static table of purchasable
 * items, and answers lookups on that table. setPayInfoMap copies each table row into a map keyed
 * by the row's own order ID, which getPayInfo and getPayID then read, so it must run once before
 * them. The other lookups scan commonData directly in array order (by diamond count, by price, by
 * order ID or by pay type), and each falls back to a fixed row or value when nothing matches.
 * getViewByDiamond combines the diamond lookup with the current channel settings to pick a row and
 * a mode number for the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCommon
{    
	public const string versionName = "13.0.4";
	public const string versionCode = "234";
	public const string protocalVersion = "2";

    public const int MessagePayMaxPrice = 30; //调用短信支付的最大金额

    public static PackageType quDaoID = PackageType.QD;  //版本类型
    public static EQDTYPE curQDType = EQDTYPE.ET_4399;

    public static string s_DCIM_Path = string.Empty;
    public static string s_QD_Index = string.Empty;
    public static string s_PhoneMsg = "unknow";

    /// <summary>
    /// Read once when the class is initialized, so a later change to curQDType does not update this
    /// value.
    /// </summary>
    public static int ANDROID_CHANNEL_ID = (int)curQDType;

    public static readonly List<string> vipItems = new List<string>() { "Dragon Heart",
                                                                            "Dragonscale",
                                                                            "Unobtainium",
                                                                            "Unobtainium Bar",
                                                                            "Replicon",
                                                                            "Electrite",
                                                                            "Alien Dog Soul",
                                                                            "My Precious",
                                                                            "Angelic Swords" };

    #region 数据
    /// <summary>
    /// Each realOrderID equals the numeric value of the matching payType member, which is how
    /// getDataByOrder and getMoneyByType find rows; Diamond_300 (1) has no row. The diamond rows
    /// come first, in ascending diamondCount and price, an order that getDataByDiamond and
    /// getDataByRMB rely on.
    /// </summary>
    public static MyCommonData[] commonData = new MyCommonData[] {new MyCommonData("14291", 0, "6",  "100钻石", 100, "014",   "011", "TOOL11", true),
                                                                  new MyCommonData("14293", 2, "20", "450钻石", 450, "013",   "014", "TOOL14", true),
                                                                  new MyCommonData("14294", 3, "30", "700钻石", 700, "020",   "015", "TOOL15", true),
                                                                  new MyCommonData("14295", 4, "68", "1650钻石", 1650, string.Empty,  string.Empty, "TOOL", true),
                                                                  new MyCommonData("14296", 5, "98", "2550钻石", 2550,  string.Empty,  string.Empty, "TOOL", true),
                                                                  new MyCommonData("14297", 6, "20", "VIP月卡", 0,  "001",   "009", "TOOL1", true),
                                                                  new MyCommonData("14298", 7, "12", "战神宝藏", 0,  "009",   "008", "TOOL9", true),
                                                                  new MyCommonData("14299", 8, "8",  "远古遗物", 0,  "008",   "007", "TOOL8", true),
                                                                  new MyCommonData("14300", 9, "1",  "新手礼包", 0,  "007",   "006", "TOOL7", false),
                                                                  new MyCommonData("14301", 10, "3",  "瞬移礼包", 0,  "021",   "016", "TOOL16", true),
                                                                  new MyCommonData("14302", 11, "3",  "工匠礼包", 0,  "022",   "017", "TOOL17", true),
                                                                  new MyCommonData("14303", 12, "8",  "狼人刷怪箱", 0,  "023",   "018", "TOOL18", true),
                                                                  new MyCommonData("14304", 13, "12", "黑狼人刷怪箱", 0,  "024",   "019", "TOOL19", true),
                                                                  new MyCommonData("14305", 14, "0.1", "破坏之王", 0,  "025",   "020", "TOOL20", true),
                                     };  

    #region 结构
    public struct MyCommonData
    {
        public string qdOrderID; //渠道的ID
        public int realOrderID; //自己的ID

        public string price;
        public string name;
        public int diamondCount;
        public bool canRepeat;

        public string cmFeeId;
        public string unicomFeeId;
        public string egameFeeId;

        public MyCommonData(string _qdOrderID, int _realID, string _price, string _name, int _diamondCount, string _cmFeeId, string _unicomFeeId, string _egameFeeId, bool _canRepeat = true)
        {
            qdOrderID = _qdOrderID;
            realOrderID = _realID;
            price = _price;
            name = _name;
            diamondCount = _diamondCount;
            canRepeat = _canRepeat;

            cmFeeId = _cmFeeId;
            unicomFeeId = _unicomFeeId;
            egameFeeId = _egameFeeId;
        }
    };
    #endregion

    #endregion

    #region 游戏支付参数

    /// <summary>
    /// None is -1, so the members count up from 0 (Diamond_100) to 14 (PoHuaiZhiWang); these values
    /// double as realOrderID keys.
    /// </summary>
    public enum payType
    {
        None = -1,
        Diamond_100,
        Diamond_300,
        Diamond_450,
        Diamond_700,
        Diamond_1650,
        Diamond_2550,
        VIP,
        ZhanShenBaoZang,
        YuanGuYiWu,
        XinShouLiBao,
        ShunYiLiBao,
        GongJiangLiBao,
        LangRenShuaGuaiXiang,
        HeiLangRenShuaGuaiXiang,
        PoHuaiZhiWang

    };

    public static int TIMEOUT = 15; //网络请求超过15S则算作 网络请求超时

    #region 根据请求ID获取 请求数据
    /// <summary>
    /// Filled only by setPayInfoMap; until then getPayInfo returns null and getPayID returns 0 for
    /// every input.
    /// </summary>
    private static Dictionary<int, GamePayCommon> M_PAY_INFO = new Dictionary<int, GamePayCommon>(); //SDK请求支付ID与游戏对应的表

    /// <summary>
    /// 设置请求参数表
    /// </summary>
    public static void setPayInfoMap()
    {
        for (int i = 0; i != commonData.Length; i++)
        {
            GamePayCommon tempInfo = new GamePayCommon();
            tempInfo.name = commonData[i].name;
            tempInfo.price = commonData[i].price;
            tempInfo.ID = commonData[i].qdOrderID;
            // Dictionary.Add throws on an existing key, so a second call to setPayInfoMap fails on
            // the first row.
            M_PAY_INFO.Add(commonData[i].realOrderID, tempInfo);
        }
    }

    /// <summary>
    /// 获取请求参数表
    /// </summary>
    /// <param name="_gameID"></param>
    /// <returns></returns>
    public static GamePayCommon getPayInfo(int _gameID)
    {
        if (M_PAY_INFO.ContainsKey(_gameID))
        {
            return M_PAY_INFO[_gameID];
        }
        return null;
    }  

    /// <summary>
    /// 根据SDK的返回结果查询得出游戏支付ID
    /// </summary>
    /// <param name="_channelID"></param>
    /// <returns></returns>
    public static int getPayID(string _channelID)
    {
        foreach (KeyValuePair<int, GamePayCommon> item in M_PAY_INFO)
        {
            if (item.Value.ID == _channelID)
            { 
                return item.Key;
            }
        }
        // 0 is also the realOrderID of the 100-diamond row, so a miss returns the same value as a
        // match on that row's channel ID.
        return 0;
    }
    #endregion

    #region 查询商品项

    /// <summary>
    /// Returns the first row in array order with at least needDiamond diamonds; for example, 300
    /// gives the 450-diamond row, and any need of 100 or less gives the first row.
    /// </summary>
    public static MyCommonData getDataByDiamond(int needDiamond)
    {
        MyCommonData result = commonData[0];
        bool isMax = true; //是否是最大值
        for (int i = 0; i < commonData.Length; i++)
        {
            if (commonData[i].diamondCount >= needDiamond)
            {
                result = commonData[i];
                isMax = false;
                break;
            }
        }

        // No row has enough diamonds (for example a need of 3000), so the largest pack, order ID 5
        // with 2550 diamonds, is returned.
        if (isMax)
        {
            result = getDataByOrder((int)payType.Diamond_2550);
        }

        return result;
    }

    /// <summary>
    /// 根据对应的价格获得支付序列
    /// </summary>
    /// <param name="RMB"></param>
    /// <returns></returns>
    public static MyCommonData getDataByRMB(int RMB)
    {
        MyCommonData result = commonData[0];
        for (int i = 0; i < commonData.Length; i++)
        {
            if (System.Convert.ToInt16(commonData[i].price) > RMB)
            {
                break;
            }
            result = commonData[i];
        }

        return result;
    }


    /// <summary>
    /// Matches on realOrderID, not array position; an unmatched orderId returns the first row
    /// instead of failing.
    /// </summary>
    public static MyCommonData getDataByOrder(int orderId)
    {
        MyCommonData result = commonData[0];
        for (int i = 0; i < commonData.Length; i++)
        {
            if (commonData[i].realOrderID == orderId)
            {
                result = commonData[i];
                break;
            }
        }

        return result;
    }
    /// <summary>
    /// 根据钻石数量获得支付序列结果
    /// </summary>
    /// <param name="needDiamond"></param>
    /// <returns></returns>
    public static MyCommonData getViewByDiamond(int needDiamond, out int result)
    {
        MyCommonData Data = getDataByOrder((int)payType.Diamond_2550);

        // As in getDataByDiamond, a need above 2550 gets the largest pack.
        for (int i = 0; i < commonData.Length; i++)
        {
            if (commonData[i].diamondCount >= needDiamond)
            {
                Data = commonData[i];
                break;
            }

        }

        result = 0;
        // Branch order matters: these channel types get 2 and keep the row even above the price
        // cap, and the QD package check that follows also skips the cap.
        if (curQDType == EQDTYPE.ET_migu || curQDType == EQDTYPE.ET_unicom || curQDType == EQDTYPE.ET_MM || curQDType == EQDTYPE.ET_egame || curQDType == EQDTYPE.ET_leshi || curQDType == EQDTYPE.ET_anzhi)
        {
            result = 2;
        }
        else if(LDGameState.QuDaoID == PackageType.QD)
        {
            result = 1;
        }
        else if (System.Convert.ToInt16(Data.price) > MessagePayMaxPrice)
        {
            // A row priced above MessagePayMaxPrice (30) is swapped for the dearest row within it;
            // for example, a need of 2000 picks the 2550 pack at 98, which becomes the 700 pack at
            // 30.
            Data = getDataByRMB(MessagePayMaxPrice);
            result = 1;
        }        
        else
        {
            result = 0;
        }

        return Data;
    }

    public static int getMoneyByType(payType pay)
    {
        for (int i = 0; i < commonData.Length; i++)
        {
            if (commonData[i].realOrderID ==(int) pay)
            {
                // PoHuaiZhiWang's price string is "0.1", which is not a whole number, so it
                // returns a fixed 1 instead of going through int.Parse.
                if (pay == payType.PoHuaiZhiWang)
                {
                    return 1;
                }
                return int.Parse(commonData[i].price);
            }
        }

        // A pay type with no row, such as None or Diamond_300, gives 0.
        return 0;
    }

    #endregion

    #endregion
}
