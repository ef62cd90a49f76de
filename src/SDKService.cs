using System;
using System.Collections.Generic;
using ChannelPay;
using UnityEngine;

/// <summary>
/// The game's bridge to the channel payment SDK. It hands each order (online or carrier SMS) to the
/// SDK under a new trade number and passes every payment result, from the SDK or from the
/// carrier and channel callbacks, on to LDIAP, which has the server confirm and deliver it. Also
/// the SDK's video ads, game list, store rating and exit.
/// </summary>
public class SDKService : MonoBehaviour
{
    static SDKService _instance;

    /// <summary>
    /// Made on first use and kept across scene loads; it is also the target of the pay buttons.
    /// </summary>
    public static SDKService Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SDKService");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SDKService>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// A QD build waits for the QD SDK, which reports through QDAndroidCallBack.
    /// </summary>
    void Start()
    {
        if (GameCommon.quDaoID == PackageType.ThreeNet)
        {
            initMySDK();
        }
    }

    public void initMySDK()
    {
        ChannelPaySdk.Init(SDKInitCallBack);
    }

    public void SDKInitCallBack(string result)
    {
        Debug.Log("Channel SDK ready " + result);
    }

    public void NetPay(int orderId)
    {
        Pay(orderId, false);
    }

    /// <summary>
    /// Button message: pays LDGameState.CurrentOrder online.
    /// </summary>
    public void netPay()
    {
        NetPay(LDGameState.CurrentOrder);
    }

    public void messagePay()
    {
        Pay(LDGameState.CurrentOrder, true);
    }

    void Pay(int orderId, bool smsPay)
    {
        if (!ChannelPaySdk.IsInitialised)
        {
            initMySDK();
        }
        GameCommon.MyCommonData data = GameCommon.getDataByOrder(orderId);
        LDGameState.CurrentOrder = orderId;
        if (WaitingWindow.Instance != null)
        {
            WaitingWindow.Instance.show(GameCommon.TIMEOUT, "正在创建订单中...");
        }
        // The server gives the trade number (pay type 1 online, 0 text message), by which it matches
        // the channel's payment notice to the player and the order.
        AccountSystem.GetInstance().GetTradeId(orderId, smsPay ? 0 : 1, delegate(Dictionary<string, object> table)
        {
            LDGameState.CurrentTradeId = table["tradeId"].ToString();
            if (smsPay)
            {
                ChannelPaySdk.Pay(LDGameState.CurrentTradeId, data.qdOrderID, data.name, data.price, (int)GameCommon.curQDType, true, SmsPayAnswered);
            }
            else
            {
                ChannelPaySdk.Pay(LDGameState.CurrentTradeId, data.qdOrderID, data.name, data.price, (int)GameCommon.curQDType, false, NetPayAnswered);
            }
        });
    }

    void SmsPayAnswered(int result, string tradeId, int channel)
    {
        StopWaiting();
        PayResult(result, tradeId, channel);
    }

    void NetPayAnswered(int result, string tradeId, int channel)
    {
        StopWaiting();
        NetPayResult(result, tradeId, channel);
    }

    static void StopWaiting()
    {
        if (WaitingWindow.isShow())
        {
            WaitingWindow.Instance.stop();
        }
    }

    /// <summary>
    /// A carrier (SMS) payment result: -1 cancelled, 0 failed, 1 paid; orderId is the trade number
    /// the payment was made under.
    /// </summary>
    public void PayResult(int result, string orderId, int channel)
    {
        if (!string.IsNullOrEmpty(orderId))
        {
            LDGameState.CurrentTradeId = orderId;
        }
        if (LDIAP.Instance != null)
        {
            LDIAP.Instance.PayBack(result, LDGameState.CurrentOrder, channel, false);
        }
    }

    /// <summary>
    /// An online payment result for LDGameState.CurrentOrder: -1 cancelled, 0 failed, 1 paid.
    /// </summary>
    public void NetPayResult(int result, string payId, int channel)
    {
        Debug.Log("Net pay result " + result + " for " + payId);
        if (LDIAP.Instance != null)
        {
            LDIAP.Instance.PayBack(result, LDGameState.CurrentOrder, channel, true);
        }
    }

    /// <summary>
    /// Plays a video ad; onReward runs only when it was watched to the end.
    /// </summary>
    public void ShowAD(Action onReward, Action onFail, Action onClose)
    {
        ChannelPaySdk.ShowVideoAd(delegate(bool watched)
        {
            if (watched)
            {
                if (onReward != null)
                {
                    onReward();
                }
            }
            else
            {
                Notify.Notification(T.UI("No video available, please try again later"), Color.red, 2f);
                if (onFail != null)
                {
                    onFail();
                }
            }
            if (onClose != null)
            {
                onClose();
            }
        });
    }

    public void MoreGames()
    {
        if (!ChannelPaySdk.ShowMoreGames())
        {
            Notify.Notification(T.UI("No more games available"), Color.red, 2f);
        }
    }

    /// <summary>
    /// Opens the game's App Store page for a rating.
    /// </summary>
    public void IOSEvalution()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/id" + Config.appid);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
