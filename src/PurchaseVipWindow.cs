/*
 * Shows a VIP purchase confirmation with an expiry date thirty days from the current time, and
 * asks the server for VIP data when it is closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseVipWindow : MonoBehaviour
{
	public GameObject closeBtn;
	public UILabel TimeLabel;

    public void Awake()
	{
		UIEventListener.Get(closeBtn).onClick = closeWindow;
	}	
	
	public void show()
	{
		// The date is the text before the first space of the date's culture-formatted string, so
		// its format follows the device's culture.
		string[] dateParts = LDUtil.GetCurrentTime().AddDays(30).ToString().Split(' ');
		TimeLabel.text = string.Format(T.UI("Your VIP is valid until [FF0000]{0}[-]"), dateParts[0]);
		gameObject.SetActive(true);
    }
	
	public void close()
	{
        gameObject.SetActive(false);
	}
	
	void closeWindow(GameObject go)
	{
		close();
		//---dynamically attempt to obbtain VIP info from server right after costed a VIP
		LDUtil.instance.requestVIP(Callback, true);
	}

    private void Callback(int state, List<LDDailyAwards.awardItem> nornalAwards, List<LDDailyAwards.awardItem> vipAwards)
    {
    }
}
