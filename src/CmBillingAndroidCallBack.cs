/*
 * Receives payment results from the native billing plugin as pipe-separated strings and reports
 * them to the SDKService through PayResult. A polling path shares isPayOver and checkTimes:
 * ContinuePay, scheduled by name, sends an order check whose response goes to CheckOrderCallBack.
 * The first call to either method that settles the order sets isPayOver and cancels further
 * ContinuePay runs. OnBillingResult resets both fields on success so that a new order can be
 * checked.
 */
using UnityEngine;
using System;


public class CmBillingAndroidCallBack : MonoBehaviour
{
	public SDKService APaymentHelperDemo;
    private string resultCache = string.Empty;
    private bool isPayOver;
    private int checkTimes;
    private WWWForm checkOrder;
    private float checkTime = 5f;
    private readonly int needCheckTimes = 2;
    public void OnBillingResult(string result)
    {
		Debug.Log("CMBillingResult=" + result);
        // Expects at least "itemId|code|channel"; with fewer fields the indexing throws, and a
        // non-numeric channel makes Convert.ToInt32 throw.
        string[] results = result.Split('|');
		int channel = Convert.ToInt32(results[2]);
		if("3" == results[1])
		{
			APaymentHelperDemo.PayResult(-1, results[0], channel);
		}
		else if("2" == results[1])
		{
			APaymentHelperDemo.PayResult(0, results[0], channel);
		}
		else if("1" == results[1])
		{
            isPayOver = false;
            checkTimes = 0;
			APaymentHelperDemo.PayResult(1, results[0], channel);
		}
    }

    private void CheckOrderCallBack(System.Collections.Generic.Dictionary<string, object> dt)
    {
        if (isPayOver)
        {
            return;
        }
        // When needCheckTimes is 2, a "-1" status is ignored only while checkTimes is 0, leaving a
        // later poll to decide; from the first ContinuePay onward, checkTimes is at least 1, so
        // "-1" settles the order as failed.
        if ((dt["status"].ToString()== "-1") && (checkTimes < needCheckTimes - 1))
        {
            return;
        }
        isPayOver = true;
        CancelInvoke("ContinuePay");
        WaitingWindow.Instance.stop();
        // Only "1800" and "1" count as paid; every other status, "-1" included, opens the
        // charge-failed window.
        if (dt["status"].ToString()== "1800" ||dt["status"].ToString() == "1")
        {
            APaymentHelperDemo.PayResult(1, resultCache, 0);
        }
        else
        {
            Inventory.Instance.KillGUI();
            Inventory.Instance.chargeFailedWindow.SetActive(true);
        }
    }
	
	private void ContinuePay()
    {
        checkTimes++;
        // The first run raises checkTimes to 1 and polls; the second raises it to 2 and, if no
        // response has settled the order, reports success without another check.
        if (isPayOver || (checkTimes < needCheckTimes))
        {
            LDUtil.instance.NetResquest(URLs.MiguCallBackUrl, CheckOrderCallBack, 10f, false, checkOrder);
        }
        else
        {
            isPayOver = true;
            WaitingWindow.Instance.stop();
            CancelInvoke("ContinuePay");
            APaymentHelperDemo.PayResult(1, resultCache, 0);
        }

    }
	
    private void SIMType(string type)
    {
		
	}
	
	private void ExitGame(string result)
	{
		// Killing the process ends the app at once, skipping Unity's normal quit sequence.
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
}
