/*
 * Attached to a purchase button: on click it records the chosen order's realOrderID as the current
 * order and starts either SMS or SDK network payment, according to the channel type and IsNetPay.
 * The result arrives later through LDIAP.PayBack.
 */
using UnityEngine;

public class PayBtnController : MonoBehaviour
{

    public GameCommon.payType orderId;
    public bool IsNetPay = true;

    void Awake()
    {
        // Subscribing in Awake means each click calls pay once per component instance.
        UIEventListener.Get(this.gameObject).onClick += pay;
    }

    //点击支付按钮
    public void pay(GameObject go)
    {
        GameCommon.MyCommonData commondata = GameCommon.getDataByOrder((int)orderId);
        LDGameState.CurrentOrder = commondata.realOrderID;

        //VIP购买确认界面
        if (orderId == GameCommon.payType.VIP)
        {
            // The VIP confirmation is shown before the ownership check below, so it appears even
            // for a player who is already VIP.
            LDUtil.needShowWindow = false;
            this.gameObject.GetComponent<AddVIP>().AddVIPAsk();
        }

        if (orderId == GameCommon.payType.VIP && LDGameState.VIP)
        {   //激活成功的VIP不能再次购买
            return;
        }

        // These channel types always use SMS payment, whatever IsNetPay says; if CanSMSpay is
        // false the click does nothing.
        if (GameCommon.curQDType == EQDTYPE.ET_egame || GameCommon.curQDType == EQDTYPE.ET_unicom ||
            GameCommon.curQDType == EQDTYPE.ET_migu || GameCommon.curQDType == EQDTYPE.ET_MM ||
            GameCommon.curQDType == EQDTYPE.ET_anzhi || GameCommon.curQDType == EQDTYPE.ET_leshi ||
            GameCommon.curQDType == EQDTYPE.ET_jinli)
        {//这几个应用商店只允许短信付费
            if (DiamondManager.CanSMSpay())
            {
                SDKService.Instance.messagePay();
            }
        }
        else
        {
            if (IsNetPay)
            {
                if (DiamondManager.CanSDKpay())
                {
                    // Net payment passes realOrderID, the same value stored in CurrentOrder above.
                    SDKService.Instance.NetPay(commondata.realOrderID);
                }
            }
            else
            {
                if (DiamondManager.CanSMSpay())
                {
                    SDKService.Instance.messagePay();
                }
            }
        }
    }
}
