/*
 * Delivers purchases after the payment SDK reports back. PayBack receives the SDK result; on
 * success it starts the startGetTradeItems coroutine, which repeatedly asks AccountSystem for the
 * trade's items and routes each reply to getTradeItemsCallback. That callback stops the polling,
 * closes the purchase UI, adds to the SMS or SDK spending totals, and grants diamonds, VIP or a
 * gift pack by payType. It then logs LDGameState.CurrentTradeId and reports statistics. Trades
 * left over from an earlier session come in through getTradeItemsFromUnfinishedConsume and go
 * through the same callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LDIAP : MonoBehaviour
{
    /// <summary>
    /// Set on every Awake, so the most recently woken LDIAP is the one other classes reach through
    /// Instance.
    /// </summary>
    private static LDIAP _instance;
    public static LDIAP Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Holds the running polling coroutine so that the first server reply can stop the remaining
    /// polls.
    /// </summary>
    private Coroutine tradeItemsCoroutine = null;

    /// <summary>
    /// Set to true by a VIP delivery; nothing in this class clears it.
    /// </summary>
    public bool IfVIPIsChange;

    void Awake()
    {
        _instance = this;
    }

    public void CreatOrder(int orderID)
    {
        //消费,这个需要游戏服务端来做
        GameCommon.MyCommonData findValue = GameCommon.getDataByOrder(orderID);
        // Enum.Parse accepts either a payType member name or numeric text here, and throws
        // ArgumentException when realOrderID's text matches neither.
        Inventory.Instance.ChangeGiftType((GameCommon.payType)System.Enum.Parse(typeof(GameCommon.payType), findValue.realOrderID.ToString()), false, false);
    }

    public void getTradeItemsCallback(Dictionary<string, object> table)
    {
        // Stopping the poll first keeps later scheduled requests from running once a reply has
        // arrived, whatever that reply says.
        if (this.tradeItemsCoroutine != null)
        {
            StopCoroutine(this.tradeItemsCoroutine);
            this.tradeItemsCoroutine = null;
        }

        bool needRessigster = true;

        // A missing "result" key throws KeyNotFoundException before any UI or reward change
        // happens.
        int result = Convert.ToInt32(table["result"].ToString());
        if (result == 1)//付款成功callback  客户端是一次性购买，不存储，
        {
            int orderId = Convert.ToInt32(table["orderId"].ToString());

            // The purchase UI is closed according to scene: the diamond shop on the "Menu" scene,
            // otherwise the in-game charge option window.
            if (Application.loadedLevelName == "Menu")
            {
                MenuBuyDiamond.Instance.buyFinish();
            }
            else
            {
                Inventory.Instance.HideChargeOptionWindow();
            }
            Notify.Notification(T.UI("Pay successful"), Color.green, 2f);

            // For the listed channel types the paid amount is added to the SMS total; for every
            // other channel it goes to the SDK total. Both use the amount returned by
            // getMoneyByType for this order.
            if (GameCommon.curQDType == EQDTYPE.ET_egame || GameCommon.curQDType == EQDTYPE.ET_unicom ||
                GameCommon.curQDType == EQDTYPE.ET_migu || GameCommon.curQDType == EQDTYPE.ET_MM ||
                GameCommon.curQDType == EQDTYPE.ET_anzhi || GameCommon.curQDType == EQDTYPE.ET_leshi ||
                GameCommon.curQDType == EQDTYPE.ET_jinli)
            {
                DiamondManager.SetSMSpay(GameCommon.getMoneyByType((GameCommon.payType)orderId));
            }
            else
            {
                if (needRessigster)
                {
                    DiamondManager.SetSDKpay(GameCommon.getMoneyByType((GameCommon.payType)orderId));
                }
                else
                {
                    DiamondManager.SetSMSpay(GameCommon.getMoneyByType((GameCommon.payType)orderId));
                }
            }


            // The flags are packed as decimal digits: the ones digit marks the Diamond_100
            // doubling, the tens digit Diamond_700, the hundreds digit Diamond_2550. An even digit
            // means the double bonus has not yet been given.
            int firstPurchase = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase, 0);

            switch ((GameCommon.payType)orderId)
            {
                // Each diamond case both awards the diamonds and records them in DiamondDataPrefs
                // with the current time, so the two stay in step.
                case GameCommon.payType.Diamond_100: //钻石：100  金额：6元
                    DiamondManager.Award(100);
                    DiamondDataPrefs.GetInstance().payDiamond(100, System.DateTime.Now.ToString());
                    if (needRessigster)
                    {
                        // Example: with firstPurchase 0 the first Diamond_100 gives 100+100 and
                        // saves 1. The next one sees 1 % 2 == 1 and gives 100+20.
                        if ((firstPurchase % 2) == 0)
                        {
                            DiamondManager.Award(100);
                            DiamondDataPrefs.GetInstance().payDiamond(100, System.DateTime.Now.ToString());
                            playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_FirstPurchase, firstPurchase + 1);
                        }
                        else
                        {
                            DiamondManager.Award(20);
                            DiamondDataPrefs.GetInstance().payDiamond(20, System.DateTime.Now.ToString());
                        }
                    }
                    LDReYun.GameSetPayment(GameCommon.payType.Diamond_100);

                    break;
                case GameCommon.payType.Diamond_300: //钻石：300 金额：12元
                    DiamondManager.Award(300);
                    DiamondDataPrefs.GetInstance().payDiamond(300, System.DateTime.Now.ToString());
                    LDReYun.GameSetPayment(GameCommon.payType.Diamond_300);

                    break;
                case GameCommon.payType.Diamond_450: //钻石：450 金额：18元
                    DiamondManager.Award(450);
                    DiamondDataPrefs.GetInstance().payDiamond(450, System.DateTime.Now.ToString());
                    LDReYun.GameSetPayment(GameCommon.payType.Diamond_450);

                    break;
                case GameCommon.payType.Diamond_700: //钻石：700 金额：30元
                    DiamondManager.Award(700);
                    DiamondDataPrefs.GetInstance().payDiamond(700, System.DateTime.Now.ToString());
                    if (needRessigster)
                    {
                        // Example: with firstPurchase 1, (1/10)%2 == 0, so 700 more diamonds are
                        // given and 11 is saved. Any later Diamond_700 gets a 210 bonus.
                        if (((firstPurchase / 10) % 2) == 0)
                        {
                            DiamondDataPrefs.GetInstance().payDiamond(700, System.DateTime.Now.ToString());
                            DiamondManager.Award(700);
                            playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_FirstPurchase, firstPurchase + 10);
                        }
                        else
                        {
                            DiamondDataPrefs.GetInstance().payDiamond(210, System.DateTime.Now.ToString());
                            DiamondManager.Award(210);
                        }
                    }
                    LDReYun.GameSetPayment(GameCommon.payType.Diamond_700);

                    break;
                case GameCommon.payType.Diamond_1650: //钻石：1650 金额：68元
                    DiamondManager.Award(1650);
                    DiamondDataPrefs.GetInstance().payDiamond(1650, System.DateTime.Now.ToString());
                    LDReYun.GameSetPayment(GameCommon.payType.Diamond_1650);

                    break;
                case GameCommon.payType.Diamond_2550: //钻石：2550 金额：98元
                    DiamondManager.Award(2550);
                    DiamondDataPrefs.GetInstance().payDiamond(2550, System.DateTime.Now.ToString());
                    if (needRessigster)
                    {
                        // Example: with firstPurchase 11, (11/100)%2 == 0, so a full 2550 extra is
                        // given and 111 is saved. After that the bonus is 1275.
                        if (((firstPurchase / 100) % 2) == 0)
                        {
                            DiamondDataPrefs.GetInstance().payDiamond(2550, System.DateTime.Now.ToString());
                            DiamondManager.Award(2550);
                            playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_FirstPurchase, firstPurchase + 100);
                        }
                        else
                        {
                            DiamondManager.Award(1275);
                            DiamondDataPrefs.GetInstance().payDiamond(1275, System.DateTime.Now.ToString());
                        }
                    }
                    LDReYun.GameSetPayment(GameCommon.payType.Diamond_2550);

                    break;
                // Needs an AddVIP component on this same GameObject. Besides VIP it grants 100
                // diamonds, and it makes no GameSetPayment call.
                case GameCommon.payType.VIP: //VIP尊享特权  金额：6元
                    this.gameObject.GetComponent<AddVIP>().VIPSetPay();
                    DiamondManager.Award(100);
                    DiamondDataPrefs.GetInstance().payDiamond(100, System.DateTime.Now.ToString());
                    IfVIPIsChange = true;
                    break;
                // Gift packs hand the raw orderId to LoadGiftItem.Click, which decides the
                // contents.
                case GameCommon.payType.ZhanShenBaoZang://战神宝藏  金额：12元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.ZhanShenBaoZang);
                    break;
                case GameCommon.payType.YuanGuYiWu://远古遗物   金额：18元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.YuanGuYiWu);
                    break;
                case GameCommon.payType.XinShouLiBao://新手礼包   金额：18元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.XinShouLiBao);
                    break;
                case GameCommon.payType.ShunYiLiBao://瞬移礼包   金额：6元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.ShunYiLiBao);
                    break;
                case GameCommon.payType.GongJiangLiBao: //攻击礼包   金额：6元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.GongJiangLiBao);
                    break;
                case GameCommon.payType.LangRenShuaGuaiXiang://狼人涮怪箱    金额：30元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.LangRenShuaGuaiXiang);
                    break;
                case GameCommon.payType.HeiLangRenShuaGuaiXiang://黑狼人涮怪箱   金额：68元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.HeiLangRenShuaGuaiXiang);
                    break;
                case GameCommon.payType.PoHuaiZhiWang://破坏之王   金额：98元
                    LoadGiftItem.Instance.Click(orderId);
                    LDReYun.GameSetPayment(GameCommon.payType.PoHuaiZhiWang);
                    break;
                // An orderId outside these cases grants nothing, yet the trade is still logged and
                // reported below.
                default:
                    break;

            }
            // Logs whatever trade id is current, which is why the unfinished-trade path sets it
            // before calling in.
            AccountSystem.GetInstance().addTradeItemsLog(LDGameState.CurrentTradeId);


            UmengStatistics.PayByType((GameCommon.payType)orderId);
        }
        else
        {
            // Only -1 counts as a missing order; any other result other than 1 is shown as not
            // finished. Both close the menu shop but leave the in-game charge window open.
            if (result == -1)
            {
                if (Application.loadedLevelName == "Menu")
                {
                    MenuBuyDiamond.Instance.buyFinish();
                }
                Notify.Notification(T.UI("Order Not Exist"), Color.red, 2f);
            }
            else
            {
                if (Application.loadedLevelName == "Menu")
                {
                    MenuBuyDiamond.Instance.buyFinish();
                }
                Notify.Notification(T.UI("Order Not Finished"), Color.red, 2f);
            }
        }

    }

    //下面这个方法由jar Callback
    //result 结果  -1取消  0失败 1成功  
    //orderId此次交易单号
    //channeld支付方式
    //isNetPay是不是网络支付
    public void PayBack(int result, int orderId, int channel, bool isNetPay)
    {
        Debug.Log("UnityPayLog - result" + result + "   cur order" + LDGameState.CurrentOrder);
        // Results other than -1, 0 and 1 do nothing.
        switch (result)
        {
            case -1:
                if (Application.loadedLevelName == "Menu")
                {
                    MenuBuyDiamond.Instance.buyFinish();
                }
                Notify.Notification(T.UI("Pay Cancel"), Color.red, 2f);
                break;
            case 0:
                if (Application.loadedLevelName == "Menu")
                {
                    MenuBuyDiamond.Instance.buyFinish();
                }
                Notify.Notification(T.UI("Pay failed"), Color.red, 2f);
                break;

            case 1:
                // Polls three times for the trade stored in LDGameState.CurrentTradeId, not for
                // the orderId argument.
                tradeItemsCoroutine = StartCoroutine(startGetTradeItems(LDGameState.CurrentTradeId, channel, 3.0f));
                break;
        }
    }

    //处理上次游戏退出后未处理完毕的交易
    public void getTradeItemsFromUnfinishedConsume(string tradeId, int channel)
    {
        // The delivery logs the trade it delivers, not the one last paid in this session.
        AccountSystem.GetInstance().GetTradeItems(tradeId, channel, delegate(Dictionary<string, object> table)
        {
            // This assignment must run before the callback, because the callback's final log reads
            // CurrentTradeId.
            LDGameState.CurrentTradeId = tradeId;
            getTradeItemsCallback(table);
        });
    }


    /// <summary>
    /// The int counter is compared with the float limit, so 3.0f sends requests at 0, TIMEOUT+1 and
    /// 2×(TIMEOUT+1) seconds, unless a reply stops the coroutine first.
    /// </summary>
    public IEnumerator startGetTradeItems(string tradeId, int channel, float repeatedTime)
    {
        int time = 0;
        while (time < repeatedTime)
        {
            AccountSystem.GetInstance().GetTradeItems(tradeId, channel, getTradeItemsCallback);
            time++;
            yield return new WaitForSeconds((float)GameCommon.TIMEOUT + 1);
        }
    }
}
