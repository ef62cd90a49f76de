/*
 * Lists the locally stored accounts as buttons and, when one is clicked, asks the server whether
 * that account has a password before opening either the login panel or the main menu. Awake fills
 * the labels from AccountSystem.account_List and hides unused rows. LoginBtnClick stores the
 * clicked name in the static currentUserID, which HasAccountPw puts into the query string.
 * NetResquest starts the GetJson coroutine only when a network is available, and GetJson hands the
 * parsed JSON object to the callback.
 */
using UnityEngine;
using BlockStory.MiniJSON;
using System.Collections;
using System.Collections.Generic;



public class AccountMamager : MonoBehaviour
{


    public List<UILabel> AccountName;
    public GameObject loginPanel;
    public GameObject panel_worldManager;
    public GameObject mainMenu;
   
    AccountSystem accountSystem;
    public static string currentUserID;
    public delegate void NetCallBack(Dictionary<string, object> table);
    bool hasAccountPw;

	void Awake () {
        accountSystem = GetComponent<AccountSystem>();
        //检查本地账户
        for (int i = 0; i < AccountSystem.account_List.Count; i++)
        {
            // AccountName must hold at least as many labels as account_List has entries, or this
            // index throws.
            AccountName[i].text = AccountSystem.account_List[i];
        }
        foreach (UILabel label in AccountName)
        {
            if (string.IsNullOrEmpty(label.text))
            {
                // Hides the label's grandparent, taken as the whole button row, so empty slots
                // show no button.
                label.transform.parent.parent.gameObject.SetActive(false);
            }
        }
    }
    //账户点击（有aid会走密码页面，没有则进世界）
    public void LoginBtnClick(GameObject accountButton)
    {
        currentUserID = accountButton.GetComponentInChildren<UILabel>().text;
        // The panel is chosen in GetUsersPwResult, once the server has answered.
        HasAccountPw(GetUsersPwResult);
    }

    //检查是否有密码 check_pass_exist
    void HasAccountPw(NetCallBack hasAccountPwDone)
    {
        string url = URLs.checkHasPwd + "?";
        url += "userId=" + currentUserID;
        url += "&uid=" + LDUtil.UID;//uid
        NetResquest(url, hasAccountPwDone, GameCommon.TIMEOUT, false);
    }
    public void GetUsersPwResult(Dictionary<string, object> table)
    {
        // "-1" means the check failed and the account panel stays open; "1" means a password
        // exists, and any other value goes straight to the main menu.
        if (table["result"].ToString() == "-1")
        {
            Notify.Notification("获取密码失败，请稍候再试", Color.red, 2);
            return;
        }
        hasAccountPw = table["result"].ToString() == "1";
        if (hasAccountPw)
        {
            this.gameObject.SetActive(false);
            loginPanel.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
            mainMenu.SetActive(true);
        }
    }

    public void NetResquest(string url, NetCallBack ncb, float waitSeconds, bool showNotifys, WWWForm form = null)
    {
        if (LDUtil.HasNet())
        {
            StartCoroutine(GetJson(url, ncb, waitSeconds, showNotifys, form));
        }
        else
        {
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2);
        }
    }

    IEnumerator GetJson(string url, NetCallBack ncb, float waitSeconds, bool showNotifys, WWWForm form = null)
    {
        // With no callback there is nothing to deliver to, so no request is sent.
        if (ncb == null)
        {
            yield break;
        }
        WWW www = null;
        if (form == null)
        {
            www = new WWW(url);
        }
        else
        {
            www = new WWW(url, form);
        }
        float waitTime = Time.realtimeSinceStartup;
        // Polls once per frame until the download finishes or waitSeconds of real time pass;
        // realtimeSinceStartup keeps the timeout independent of Time.timeScale.
        while (www.progress < 1f)
        {
            if ((Time.realtimeSinceStartup - waitTime) >= waitSeconds)
            {
                break;
            }
            yield return 1;
        }

        // Progress below 1 here means the loop left through the timeout break.
        if (www.progress >= 1f)
        {
            if (www.error == null)
            {
                // A reply that is not a JSON object, such as an array or bad text, yields null and
                // is reported as a network error.
                Dictionary<string, object> table = Json.Deserialize(www.text) as Dictionary<string, object>;
                Debug.Log(www.text + "," + url);
                if (table == null)
                    Notify.Notification(T.UI("Network connection exception, please try again later"), Color.red, 2);
                else
                    ncb(table);
            }
            else //超时或其他异常
            {
                Notify.Notification(T.UI("Network connection exception, please try again later"), Color.red, 2);
                Debug.Log(www.error + "," + url);
                // Cancels every pending Invoke on this component.
                CancelInvoke();
            }
        }
        else //timeout
        {
            Notify.Notification(T.UI("The request timed out. Please try again later"), Color.red, 2f);
            Debug.Log(www.progress + "," + url);
            CancelInvoke();
        }
        System.GC.Collect();
    }
}
