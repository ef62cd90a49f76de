/*
 * Keeps the diamond currency. The balance is read from UserDataPrefs, and Award and Spend change
 * it there and in the Unibiller diamond balance, raising OnChange with the new value. Daily totals
 * of diamonds spent and of SMS and SDK payments are stored in PlayerPrefs with a date string and
 * reset when the day changes.
 */
using System;
using UnityEngine.SocialPlatforms;
using SimpleJSON;

using UnityEngine;
using BehaviourMachine;

public class DiamondManager : MonoBehaviour {

	public delegate void CurrencyChangeDelegate(int value);
	public static event CurrencyChangeDelegate OnChange;
	private static int diamondCost = 0;
	/// <summary>
	/// On first run a zero balance gets a zero award, which still raises OnChange; the flag stops
	/// it from running again.
	/// </summary>
	public void Start(){
		_instence = this;
		if (PlayerPrefs.GetInt("Init Diamond", 0) == 0) {
			if(value == 0){
				Award(0);
			}
			PlayerPrefs.SetInt("Init Diamond", 1);
			PlayerPrefs.Save();
		} 
    }
	/// <summary>
	/// A loginLock of 20000 or more shows a tip and stops. A balance of 99997 or more is debited to
	/// zero. Then the daily counters are loaded.
	/// </summary>
	public void InitCheckOnClick()
	{
		if (AccountSystem.GetInstance().loginLock >= 20000 ) {
			MenuActions.instance.ShowMsgTip("账号已被锁定。如有疑问可加官方QQ群：\n123456789咨询",true);
			return;
		}
		int myD = value;
		if (myD >= 99997) {
			UserDataPrefs.GetInstance().spendDiamond(myD);
			Unibiller.DebitBalance("diamond",myD);
			if (MenuActions.instance != null) {
				MenuActions.instance.ShowMsgTip("请支持正版，钻石已清零。如有疑问可加官方QQ群：\n123456789咨询",false);
			}
		}
		diamondCost = GetTodayDiamondCost();
		GetTodayPayCost();
	}

    public static void Award(int diamonds)
    {
		UserDataPrefs.GetInstance().rechargeDiamond(diamonds);
        Unibiller.CreditBalance("diamond", diamonds);

        if (OnChange != null)
        {
            OnChange(value);
        }

        Debug.Log("Crediting diamonds " + diamonds);
    }
	
	public static DiamondManager _instence;

    public static int value
    {
        get
        {
            return UserDataPrefs.GetInstance().getDiamond();
        }
    }
    /// <summary>
    /// The daily total and date are stored before the debit, and OnChange fires only when the debit
    /// succeeds.
    /// </summary>
    public static void Spend(int diamonds)
    {
		diamondCost += diamonds;
		PlayerPrefs.SetString("DiamondCostDate", DateTime.Now.ToShortDateString());
		PlayerPrefs.SetInt("IntheDayDiamondCost", diamondCost);
		UserDataPrefs.GetInstance().spendDiamond(diamonds);
		if (Unibiller.DebitBalance("diamond", diamonds))
        {
            if (OnChange != null)
            {
                OnChange(value);
            }
        }
        else
        {
			Debug.LogError(String.Format("Tried to spend {0}, but I only have {1}", diamonds, value));
        }
    }
	/// <summary>
	/// Same date returns the stored total; an earlier date resets it to 0; a later saved date
	/// returns 3000 and changes nothing; a missing or unparseable date restarts at 0.
	/// </summary>
	private int GetTodayDiamondCost()
	{
		string lastSave = string.Empty;
		lastSave = PlayerPrefs.GetString("DiamondCostDate");
		if (lastSave.Equals(string.Empty)) {
			PlayerPrefs.SetString("DiamondCostDate", DateTime.Now.ToShortDateString());
			return 0;
		}
		DateTime pDate = new DateTime();
		if (DateTime.TryParse(lastSave, out pDate) == true) {
			var span = DateTime.Now.Date - pDate.Date;
			if (span.Days == 0) {
				int cost = 0;
				PlayerPrefs.SetString("DiamondCostDate", DateTime.Now.ToShortDateString());
				return PlayerPrefs.GetInt("IntheDayDiamondCost", cost);
			} else if (span.Days > 0) {
				PlayerPrefs.SetString("DiamondCostDate", DateTime.Now.ToShortDateString());
				PlayerPrefs.SetInt("IntheDayDiamondCost", 0);
				return 0;
			} else {
				return 3000;
			}
		} else {
			PlayerPrefs.SetString("DiamondCostDate", DateTime.Now.ToShortDateString());
			return 0;
		}
	}
	public static bool CanCostDiamond()
	{
		return true;
	}
	private static int SMSPayCost = 0;
	private static int sdkPayCost = 0;
	/// <summary>
	/// Same rule as the diamond total; a later saved date sets 100 and 200.
	/// </summary>
	private void GetTodayPayCost()
	{
		string lastSave = string.Empty;
		lastSave = PlayerPrefs.GetString("PayRMBDate");
		if (lastSave.Equals(string.Empty)) {
			PlayerPrefs.SetString("PayRMBDate", DateTime.Now.ToShortDateString());
			SMSPayCost = 0;
			sdkPayCost = 0;
		} else {
			DateTime pDate = new DateTime();
			if (DateTime.TryParse(lastSave, out pDate) == true) {
				var span = DateTime.Now.Date - pDate.Date;
				if (span.Days == 0) {
					PlayerPrefs.SetString("PayRMBDate", DateTime.Now.ToShortDateString());
					SMSPayCost = PlayerPrefs.GetInt("SMSCost", 0);
					sdkPayCost = PlayerPrefs.GetInt("SDKCost", 0);
				} else if (span.Days > 0) {
					PlayerPrefs.SetString("PayRMBDate", DateTime.Now.ToShortDateString());
					PlayerPrefs.SetInt("SMSCost", 0);
					PlayerPrefs.SetInt("SDKCost", 0);
					SMSPayCost = 0;
					sdkPayCost = 0;
				} else {
					SMSPayCost = 100;
					sdkPayCost = 200;
				}
			} else {
				PlayerPrefs.SetString("PayRMBDate", DateTime.Now.ToShortDateString());
				SMSPayCost = 0;
				sdkPayCost = 0;
			}
		}
	}
	public static bool CanSMSpay()
	{
		return true;
	}
	public static bool CanSDKpay()
	{
		return true;
	}
	/// <summary>
	/// Adds to today's total and restamps the date.
	/// </summary>
	public static void SetSMSpay(int RMB)
	{
		SMSPayCost += RMB;
		PlayerPrefs.SetInt("SMSCost", SMSPayCost);
		PlayerPrefs.SetString("PayRMBDate", DateTime.Now.ToShortDateString());
	}
	public static void SetSDKpay(int RMB)
	{
		sdkPayCost += RMB;
		PlayerPrefs.SetInt("SDKCost", sdkPayCost);
		PlayerPrefs.SetString("PayRMBDate", DateTime.Now.ToShortDateString());
	}
}
