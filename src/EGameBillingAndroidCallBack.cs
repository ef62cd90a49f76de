/*
 * Parses "itemId|code|channel" strings from the billing plugin and forwards them to
 * SDKService.PayResult as 1, 0 or -1.
 */
using UnityEngine;
using System;

public class EGameBillingAndroidCallBack : MonoBehaviour {
	public SDKService APaymentHelperDemo;
	
	private void EGameBillingResult(string result)
    {
		Debug.Log("EGameBillingResult=" + result);
        // The codes compared below have the same values as the EGameBillingResult constants; any
        // other code reports nothing.
        string[] results = result.Split('|');
		int channel = Convert.ToInt32(results[2]);
		if("-1" == results[1])
		{
			APaymentHelperDemo.PayResult(-1, results[0], channel);
		}
		else if("0" == results[1])
		{
			APaymentHelperDemo.PayResult(0, results[0], channel);
		}
		else if("1" == results[1])
		{
			APaymentHelperDemo.PayResult(1, results[0], channel);
		}
    }
	
	private void ExitGame(string result)
	{
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
    private void SIMType(string type)
    {
		
	}
}
