/*
 * Handles payment and exit messages in JSON from the native side, and finishes SDK start-up
 * according to the package type.
 */
using UnityEngine;
using System;
using System.Collections;

public class QDAndroidCallBack : MonoBehaviour {
	/// <summary>
	/// json: typ,itemID,channel,tip
	///typ:支付结果类型 type:1 支付成功;type:2 支付失败;type:3 支付取消
	///itemID: 商品ID
	///channel: 支付渠道
	///tip: 获取失败原因
	/// </summary>
	/// <param name="context">Context.</param>
	public void callBackAndroid(string context)
	{		
		Debug.Log("callBackAndroid=" + context);
		// The waiting window closes before parsing, so it also closes when the JSON is invalid.
		WaitingWindow.Instance.stop();
		Hashtable ht = MiniJSON.jsonDecode(context) as Hashtable;
		// If the JSON does not decode to a Hashtable, nothing is reported.
		if(ht != null)
		{
			// A missing key reads as null, which Convert turns into 0, so a message without "type"
			// matches no branch.
			int typ= Convert.ToInt32(ht["type"]);
			string tip = Convert.ToString(ht["tip"]);
			string itemId = Convert.ToString(ht["itemID"]);
			int channel = Convert.ToInt32(ht["channel"]);
			if(typ == 1)
			{
				// The current order is set from the item's pay ID before success is reported.
				LDGameState.CurrentOrder = GameCommon.getPayID(itemId);		
				SDKService.Instance.NetPayResult(1, itemId, channel);
			}
			else if(typ == 2)
			{
				
			}
			else if(typ == 3)
			{
				SDKService.Instance.NetPayResult(-1, itemId, channel);
            }
            else if (typ == 5)//短信未发送成功
            {
                SDKService.Instance.NetPayResult(0, itemId, channel);
            }
            else if (typ == 88)//退出游戏
            {
                Application.Quit();
            }
        }
	}
	
	public void QDInitFinish(string result){
        // For any other package type, this method does nothing.
        if (GameCommon.quDaoID == PackageType.ThreeNet_And_QD)
            SDKService.Instance.initMySDK();
        else if (GameCommon.quDaoID == PackageType.QD)
            SDKService.Instance.SDKInitCallBack(string.Empty);
    }
}
