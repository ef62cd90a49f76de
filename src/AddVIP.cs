/*
 * Posts the current order ID with the version and protocol numbers to the VIP pay URL, and
 * VIPSetPayBack handles the reply: a result of "1" shows the success window and reports a VIP
 * payment to two statistics helpers, and any other value shows the failure window.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddVIP : MonoBehaviour {

	public void AddVIPAsk (){
		LDUtil.instance.AddVIPAsk();
	}
	public void VIPSetPay(){
		WWWForm data = new WWWForm();
		data.AddField("orderId" ,LDGameState.Orderid );
		data.AddField("versionCode" ,GameCommon.versionCode );
		data.AddField("protocalVersion" ,GameCommon.protocalVersion ); 
		LDUtil.instance.NetResquest(URLs.VIPSetPayURL, VIPSetPayBack, 10f, false, data, true);
	}
	public void VIPSetPayBack(Dictionary<string, object> ncb){
		if (ncb["result"].ToString() == "1") {
			Inventory.Instance.ShowPurchaseVipSuccessWindow ();
			LDReYun.GameSetPayment(GameCommon.payType.VIP);
			UmengStatistics.PayByType(GameCommon.payType.VIP);
		} else {
            Inventory.Instance.ShowPurchaseVipDeabeatedWindow();
        }
	}
}
