using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using BlockStory.MiniJSON;
using UnityEngine;

/// <summary>
/// The player's identity (device id, account id and password, kept in PlayerPrefs), the network
/// check, request signing, server time, and the game-server requests that are not tied to a
/// window: VIP and daily awards, nickname, exception log and the gift-code switch.
/// </summary>
public class LDUtil : MonoBehaviour
{
    public delegate void NetCallBack(Dictionary<string, object> table);
    public delegate void VIPCallBack(int awardState, List<LDDailyAwards.awardItem> normalAwards, List<LDDailyAwards.awardItem> vipAwards);
    public delegate void NickNameCallBack(int code);

    const string KeyUserID = "AccountID";
    const string KeyPwd = "AccountSecret";

    static LDUtil _instance;

    /// <summary>
    /// False for one AddVIPAsk: the VIP state is refreshed without showing a window.
    /// </summary>
    public static bool needShowWindow = true;

    /// <summary>
    /// Whether the server has gift codes open for this channel.
    /// </summary>
    public bool showCDKey;

    static DateTime serverTime;
    static float serverTimeAt;

    /// <summary>
    /// Made on first use and kept across scene loads.
    /// </summary>
    public static LDUtil instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("LDUtil");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<LDUtil>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        if (HasNet())
        {
            AskNetTime();
            CheckCDKey();
        }
    }

    public static string UserID
    {
        get { return PlayerPrefs.GetString(KeyUserID, string.Empty); }
        set
        {
            PlayerPrefs.SetString(KeyUserID, value);
            PlayerPrefs.Save();
        }
    }

    public static string Pwd
    {
        get { return PlayerPrefs.GetString(KeyPwd, string.Empty); }
        set
        {
            PlayerPrefs.SetString(KeyPwd, value);
            PlayerPrefs.Save();
        }
    }

    public static string UID
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public static bool HasNet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Lower-case hex SHA-1 of the UTF-8 text.
    /// </summary>
    public static string EncryptToSHA1(string text)
    {
        using (SHA1 sha = SHA1.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// The signature the server checks for this account on this device.
    /// </summary>
    public static string getSign()
    {
        return EncryptToSHA1(UserID + UID);
    }

    /// <summary>
    /// The server time once it is known, running on with the real time since it came; the device
    /// clock before that.
    /// </summary>
    public static DateTime GetCurrentTime()
    {
        if (LDGameState.hasGetServerTime)
        {
            return serverTime.AddSeconds(Time.realtimeSinceStartup - serverTimeAt);
        }
        return DateTime.Now;
    }

    /// <summary>
    /// True when the date saved under the key (by the gift window, when an award is taken) is
    /// before today, or when there is none.
    /// </summary>
    public bool NewDay(string key)
    {
        DateTime last;
        string saved = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(saved) || !DateTime.TryParse(saved, out last))
        {
            return true;
        }
        return GetCurrentTime().Date > last.Date;
    }

    public void AskNetTime()
    {
        NetResquest(URLs.getTimeURL, AskNetTimeResult, GameCommon.TIMEOUT, false);
    }

    void AskNetTimeResult(Dictionary<string, object> table)
    {
        DateTime time;
        object value;
        if (table.TryGetValue("time", out value) && value != null
            && DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
        {
            serverTime = time;
            serverTimeAt = Time.realtimeSinceStartup;
            LDGameState.hasGetServerTime = true;
        }
    }

    void CheckCDKey()
    {
        string url = URLs.checkCDKey + "?";
        url += "userId=" + UserID;
        url += "&uid=" + UID;
        url += "&channel=" + (int)GameCommon.curQDType;
        NetResquest(url, CheckCDKeyResult, GameCommon.TIMEOUT, false);
    }

    void CheckCDKeyResult(Dictionary<string, object> table)
    {
        showCDKey = table.ContainsKey("result") && table["result"].ToString() == "1";
    }

    /// <summary>
    /// Fetches the VIP state and the daily and VIP award lists. The callback runs only when
    /// needCallBack is set; the state is updated either way.
    /// </summary>
    public void requestVIP(VIPCallBack callback, bool needCallBack)
    {
        string url = URLs.getDailyAwardsInfo + "?";
        url += "userId=" + UserID;
        url += "&uid=" + UID;
        NetResquest(url, delegate(Dictionary<string, object> table)
        {
            if (table["result"].ToString() != "1")
            {
                return;
            }
            LDGameState.VIP = Convert.ToInt32(table["vip"]) == 1;
            LDGameState.GetVIPinfo = true;
            LDDailyAwards.currentNormalDay = Convert.ToInt32(table["normalDay"]);
            LDDailyAwards.currentVIPDay = Convert.ToInt32(table["vipDay"]);
            LDDailyAwards.Valid = true;
            List<LDDailyAwards.awardItem> normalAwards = ReadAwards(table["normalAwards"]);
            List<LDDailyAwards.awardItem> vipAwards = ReadAwards(table["vipAwards"]);
            if (needCallBack && callback != null)
            {
                callback(Convert.ToInt32(table["awardState"]), normalAwards, vipAwards);
            }
        }, GameCommon.TIMEOUT, false);
    }

    static List<LDDailyAwards.awardItem> ReadAwards(object list)
    {
        List<LDDailyAwards.awardItem> awards = new List<LDDailyAwards.awardItem>();
        List<object> items = list as List<object>;
        if (items != null)
        {
            foreach (object o in items)
            {
                Dictionary<string, object> item = (Dictionary<string, object>)o;
                awards.Add(new LDDailyAwards.awardItem(item["itemName"].ToString(), Convert.ToInt32(item["count"]),
                    Convert.ToBoolean(item["isTodayAward"]), Convert.ToInt32(item["day"])));
            }
        }
        return awards;
    }

    /// <summary>
    /// Refreshes the VIP state; then, unless needShowWindow was cleared for this call, a VIP player
    /// is told the VIP is already active and any other player is offered it.
    /// </summary>
    public void AddVIPAsk()
    {
        bool showWindow = needShowWindow;
        needShowWindow = true;
        requestVIP(delegate(int awardState, List<LDDailyAwards.awardItem> normalAwards, List<LDDailyAwards.awardItem> vipAwards)
        {
            if (!showWindow || Inventory.Instance == null)
            {
                return;
            }
            if (LDGameState.VIP)
            {
                Inventory.Instance.ShowNotRePurchaseVipWindow();
            }
            else
            {
                Inventory.Instance.ChangeGiftType(GameCommon.payType.VIP, false, false);
            }
        }, true);
    }

    /// <summary>
    /// Registers the chat nickname on the game server; the callback gets the server's result code
    /// (1 accepted).
    /// </summary>
    public void changeNickName(string nickName, NickNameCallBack callback)
    {
        string url = URLs.checkNameURL + "?";
        url += "userId=" + UserID;
        url += "&uid=" + UID;
        url += "&nickName=" + Uri.EscapeDataString(nickName);
        NetResquest(url, delegate(Dictionary<string, object> table)
        {
            if (callback != null)
            {
                callback(Convert.ToInt32(table["result"]));
            }
        }, GameCommon.TIMEOUT, false);
    }

    public void insertExceptionLog(string log, string stack)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", UserID);
        form.AddField("uid", UID);
        form.AddField("log", log);
        form.AddField("stack", stack);
        NetResquest(URLs.insertExceptionLog, null, GameCommon.TIMEOUT, false, form);
    }

    /// <summary>
    /// Sends a GET, or a POST with the form, and hands the JSON object of the reply to ncb (which
    /// may be null). A failure, a timeout after waitSeconds or a reply that is not a JSON object
    /// never reaches ncb; showNotifys shows a notice for it. clearUI returns the game to play mode
    /// when the request ends, however it ends.
    /// </summary>
    public void NetResquest(string url, NetCallBack ncb, float waitSeconds, bool showNotifys, WWWForm form = null, bool clearUI = false)
    {
        if (HasNet())
        {
            StartCoroutine(GetJson(url, ncb, waitSeconds, showNotifys, form, clearUI));
        }
        else if (showNotifys)
        {
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2f);
        }
    }

    IEnumerator GetJson(string url, NetCallBack ncb, float waitSeconds, bool showNotifys, WWWForm form, bool clearUI)
    {
        WWW www = form == null ? new WWW(url) : new WWW(url, form);
        float start = Time.realtimeSinceStartup;
        while (www.progress < 1f && Time.realtimeSinceStartup - start < waitSeconds)
        {
            yield return null;
        }
        if (clearUI && Inventory.Instance != null)
        {
            Inventory.Instance.GameMode();
        }
        string failure = null;
        string detail = null;
        Dictionary<string, object> table = null;
        if (www.progress < 1f)
        {
            failure = "The request timed out. Please try again later";
            detail = "progress " + www.progress;
        }
        else if (www.error != null)
        {
            failure = "Network connection exception, please try again later";
            detail = www.error;
        }
        else
        {
            table = Json.Deserialize(www.text) as Dictionary<string, object>;
            if (table == null)
            {
                failure = "Network connection exception, please try again later";
                detail = www.text;
            }
        }
        if (failure != null)
        {
            Debug.Log(detail + ", " + url.Split('?')[0]);
            if (showNotifys)
            {
                Notify.Notification(T.UI(failure), Color.red, 2f);
            }
        }
        else if (ncb != null)
        {
            ncb(table);
        }
    }
}
