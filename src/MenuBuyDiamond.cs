/*
 * Drives the diamond purchase dialog. Init looks up the priced item for a diamond amount, writes
 * the tip, picks which pay buttons show and opens the dialog's first child. netPay or messagePay
 * records the order ID and hands off to SDKService. WaitingWindow calls buying and buyFinish in
 * the Menu scene, so the UI camera is off while payment waits and is restored on Close.
 */
using UnityEngine;

public class MenuBuyDiamond : MonoBehaviour {

    public UILabel tip;

	public GameObject netPayBtn;

	public GameObject messagePayBtn;


    public GameObject YiJie2QDBtn;
    public UIButtonMessage OnePayBtn;
    public UILabel OnePayLab;

	public UICamera uicamera;

    private  GameCommon.MyCommonData data;

	public TweenPosition payPanel;

    /// <summary>
    /// Set in Awake, so Instance is null until an instance has woken, and the last one to wake
    /// wins.
    /// </summary>
    private static MenuBuyDiamond _instance;
    public static MenuBuyDiamond Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        _instance = this;
    }
    public void Init(int diamond)
    {
        int type = 0;
        // data is kept for netPay and messagePay, so Init must run before either of them.
        data = GameCommon.getViewByDiamond(diamond, out type);

        tip.text = string.Format("花费{0}元购买{1}", data.price, data.name);

		YiJie2QDBtn.gameObject.SetActive (false);
        //1网游，2短代，3单机
        if(type == 1)
        {
            netPayBtn.gameObject.SetActive(false);

            messagePayBtn.gameObject.SetActive(false);

            OnePayBtn.gameObject.SetActive(true);
            
            // The single button sends this method name when pressed, so one button serves either
            // pay path depending on type.
            OnePayBtn.functionName = "netPay";

        }
        else if (type == 2)
        {
            messagePayBtn.gameObject.SetActive(false);

            netPayBtn.gameObject.SetActive(false);

            OnePayBtn.gameObject.SetActive(true);
            OnePayBtn.functionName = "messagePay";

        }
        else 
        {
            // Any type other than 1 or 2 hides the single button and shows both separate pay
            // buttons.
            OnePayBtn.gameObject.SetActive(false);
            messagePayBtn.gameObject.SetActive(true);
            netPayBtn.gameObject.SetActive(true);
        }

		bool isEgameOrMM = false;

        if (GameCommon.curQDType == EQDTYPE.ET_egame || GameCommon.curQDType == EQDTYPE.ET_MM)
        {
            isEgameOrMM = true;
        }
        if (isEgameOrMM)
        {
            OnePayLab.text = "购买";
        }

        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void buyFinish()
    {
        Close();
    }

    public void buying()
    {
        uicamera.enabled = false;
    }

    //点击购买网页或短信购买
    public void netPay()
    {
        LDGameState.CurrentOrder = data.realOrderID;
        SDKService.Instance.NetPay(data.realOrderID);
    }

    public void messagePay()
    {
        LDGameState.CurrentOrder = data.realOrderID;
        SDKService.Instance.messagePay();
    }

    public void Close()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        payPanel.gameObject.SetActive(true);
        payPanel.Play(true);
        uicamera.enabled = true;
    }
}
