/*
 * Keeps one shared account state and talks to the account server through
 * LoginView._inst.NetResquest. Login posts the password; LoginResult then either marks the user
 * logged in and asks for the world and character lists, or restores the saved credentials and
 * shows an error panel. Setting IsLogin is the hub: true saves the static userId and password to
 * PlayerPrefs and fires LoginSuccessDelegate, false fires LoginFailDelegate, so views subscribe
 * there to refresh. The two list handlers each fill five fixed slots, and PlayerPrefs also holds
 * the last upload and download times.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AccountModel
{
    /// <summary>
    /// Invoked every time IsLogin is set to true. That happens after login and again after each
    /// list reply, so subscribers may run several times per login.
    /// </summary>
    public Action LoginSuccessDelegate;

    public Action LoginFailDelegate;

    /// <summary>
    /// Per-call callbacks saved by the latest Login call; a second Login before the reply replaces
    /// them.
    /// </summary>
    private Action loginSuccessFunc;

    private Action loginFailFunc;

    private bool isLogin;

    /// <summary>
    /// Five slots, each filled at the server's index minus one. Null means the slot is empty, and
    /// views show it as empty.
    /// </summary>
    public List<string> serverWorldList = new List<string>() { null, null, null, null, null };

    public string uploadWorldName = string.Empty;

    public List<string> serverCharacterList = new List<string>() { null, null, null, null, null };

    public string uploadCharacterName = string.Empty;

    // 私有构造函数   
    private AccountModel() { }   

   

    private static AccountModel _inst = null;

    /// <summary>
    /// Read from PlayerPrefs when the class is first used. SetAccountSecret and ChangeSecret
    /// overwrite these in memory; they are written back only when IsLogin becomes true, or reloaded
    /// after a failed login.
    /// </summary>
    public static string userId = PlayerPrefs.GetString("userId", string.Empty);

    public static string password = PlayerPrefs.GetString("Secret", string.Empty);

    public static string lastUpdateTime = string.Empty;

    /// <summary>
    /// Lazily creates the single instance; the private constructor makes this the only way to get
    /// one.
    /// </summary>
    public static AccountModel GetInstance()
    {
        if (_inst == null)
            _inst = new AccountModel();
        return _inst;
    }

	//获取传入的账号的id与密码

	public void GetAccountID(LoginView.NetCallBack GetAccounIDDone)
	{
		// Plain request with no form; the reply goes straight to the caller's callback.
		string url = URLs.GetAccountsList + "?";
		url += "udid=" + LDUtil.UserID;
		url += "&protocal=234";
        url += "&ver=13.0.4";
		LoginView._inst.NetResquest (url, GetAccounIDDone, GameCommon.TIMEOUT, false);
	}

	//设置账户密码

	public void SetAccountSecret(string accountID,string accountKey,LoginView.NetCallBack SetAccountSecretDone)
	{
        // These statics change at once but reach PlayerPrefs only after a later successful login;
        // a failed login reloads the saved values.
        userId = accountID;
        password = accountKey;
		string url = URLs.SetAccountSecret+ "?";
        url += "userId=" + LDUtil.UserID;
        url += "&uid=" + LDUtil.UID;
		WWWForm form = new WWWForm();
		// The password is sent as Base64 of its UTF-8 bytes, so "abc" goes out as "YWJj".
		form.AddField("pwd", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(accountKey)));
		LoginView._inst.NetResquest (url, SetAccountSecretDone, GameCommon.TIMEOUT, false, form);
	}

	//修改账户密码

	public void ChangeSecret(string accountID,string oldKey,string newKey,LoginView.NetCallBack ChangeSecretDone)
	{
        // The new key is kept in memory before the server answers and stays there until a login
        // either saves it or reloads PlayerPrefs.
        userId = accountID;
        password = newKey;
		string url = URLs.ChangeAccountSecret + "?";
		url += "accountId=" + accountID;
		// The old password proves the change, as AccountSystem.setPwd sends it to the same address.
		WWWForm form = new WWWForm();
		form.AddField("pwd", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(oldKey)));
		form.AddField("newPwd", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(newKey)));
		LoginView._inst.NetResquest (url, ChangeSecretDone, GameCommon.TIMEOUT, false, form);
	}

    public bool IsLogin
    {
        get
        {
            return this.isLogin;
        }
        // True persists the current static credentials and raises LoginSuccessDelegate; false
        // raises LoginFailDelegate. Setting the same value again still fires the delegate.
        set
        {
            this.isLogin = value;
            if (value)
            {
                PlayerPrefs.SetString("userId", userId);
                PlayerPrefs.SetString("Secret", password);
                if (LoginSuccessDelegate != null)
                {
                    LoginSuccessDelegate();
                }
            }
            else
            {
                if (LoginFailDelegate != null)
                {
                    LoginFailDelegate();
                }
            }
        }
    }

    /// <summary>
    /// Overload that logs in with the credentials held by LDUtil.
    /// </summary>
    public void Login(System.Action SuccessFunc, System.Action FailFunc)
    {
        Login(LDUtil.UserID, LDUtil.UID, LDUtil.Pwd, SuccessFunc,FailFunc);
    }

   //登录账户

    public void Login(string userId, string uid,string pwd, System.Action SuccessFunc, System.Action FailFunc)
    {
        // The userId parameter hides the static field, so this call never changes the stored
        // userId; only the callbacks are kept for LoginResult.
        loginSuccessFunc = SuccessFunc;
        loginFailFunc = FailFunc;
		string url = URLs.AccountLogin + "?";
        url += "userId=" + userId;
		url += "&protocal=234";
        url += "&ver=13.0.4";
        WWWForm form = new WWWForm();
        form.AddField("pwd", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pwd)));
        LoginView._inst.NetResquest(url, LoginResult, GameCommon.TIMEOUT, false, form);
    }

    private void LoginResult(Dictionary<string, object> table)
    {
        // The result code is parsed as an integer, so a missing key or non-numeric text throws
        // here instead of reaching the failure branch. Code 1 means success.
        int result = Convert.ToInt32(table["result"].ToString());
        if (result == 1)
        {
            // Success order: IsLogin saves the credentials and notifies subscribers, then the
            // caller's callback runs, then both list requests go out. Their replies set IsLogin
            // again.
            IsLogin = true;
            if (loginSuccessFunc != null) loginSuccessFunc();
            GetServerWorldList();
            GetServerCharacterList();
        }
        else
        {
            // On failure the progress panel closes and the shared error panel opens with a title
            // about a failed account switch.
            LoginView._inst.loginingPanel.SetActive(false);
            LoginView._inst.notificationPanel.SetActive(true);
            LoginView._inst.getWorldListFailPanel.SetActive(true);
            // Roll back to the credentials from the last successful login, undoing in-memory
            // changes made by SetAccountSecret or ChangeSecret.
            userId = PlayerPrefs.GetString("userId", string.Empty);
            password = PlayerPrefs.GetString("Secret", string.Empty);
            LoginView._inst.getWorldListFailTitle.text = "切换账号失败";
            if (result == 1)
            {
                IsLogin = false;
                LoginView._inst.getWorldListFailUilabel.text = "账号不存在。";
            }
            else if (result == 2)
            {
                // Codes 2, 3 and 4 each pick their own message; any other code, such as 0, gets
                // the timeout text. Each branch sets IsLogin false, which fires LoginFailDelegate
                // before loginFailFunc runs below.
                IsLogin = false;
                LoginView._inst.getWorldListFailUilabel.text = "两次输入不一致。";
            }
            else if (result == 3)
            {
                IsLogin = false;
                LoginView._inst.getWorldListFailUilabel.text = "密码不正确。";
            }
            else if (result == 4)
            {
                IsLogin = false;
                LoginView._inst.getWorldListFailUilabel.text = "数据库错误。";
            }
            else
            {
                IsLogin = false;
                LoginView._inst.getWorldListFailUilabel.text = "网络连接超时。";
            }
            if (loginFailFunc != null) loginFailFunc();
            
        }
    }

 	//从后台获取世界列表

	public void GetServerWorldList(){
		// Both list requests identify the user by LDUtil.UserID and LDUtil.UID, not by the static
		// userId.
		string url = URLs.GetWorldList + "?";
		url += "userId=" + LDUtil.UserID;
		url += "&uid=" + LDUtil.UID;
		url += "&protocal=234";
        url += "&ver=13.0.4";
        LoginView._inst.NetResquest(url, GetServerWorldListResult, GameCommon.TIMEOUT, false);
	}

    private void GetServerWorldListResult(Dictionary<string, object> table)
    {
        // Here the code is compared as a string, so only the exact text "1" counts as success.
        string result = table["result"].ToString();
        if (result == "1")
        {
            List<object> serverLib = table["serverWorld"] as List<object>;
            if (serverLib!=null && serverLib.Count>0)
            {
                for (int i = 0; i < serverLib.Count; i++)
                {
                    Dictionary<string, object> profileInfo = serverLib[i] as Dictionary<string, object>;
                    // Server indexes start at 1, so index 3 fills slot 2. Only the listed slots
                    // change, and a slot filled earlier keeps its old name. An index outside 1 to
                    // 5 throws.
                    serverWorldList[Convert.ToInt32(profileInfo["index"].ToString())-1] = profileInfo["worldName"].ToString();
                }
            }
            // Setting IsLogin again re-fires LoginSuccessDelegate, so open views redraw with the
            // new names.
            IsLogin = true;
        }
        else
        {
            // Failure only shows the error panel; IsLogin and the list keep their current values.
            LoginView._inst.notificationPanel.SetActive(true);
            LoginView._inst.getWorldListFailPanel.SetActive(true);
            LoginView._inst.getWorldListFailTitle.text = "获取世界列表失败";
            LoginView._inst.getWorldListFailUilabel.text = "服务器连接超时，请联系QQ客服群：\n100000000";
            
        }
    }

    //从后台获取角色列表

    public void GetServerCharacterList()
    {
        string url = URLs.GetCharacterList + "?";
        url += "userId=" + LDUtil.UserID;
        url += "&uid=" + LDUtil.UID;
        url += "&protocal=234";
        url += "&ver=13.0.4";
        LoginView._inst.NetResquest(url, GetServerCharacterListResult, GameCommon.TIMEOUT, false);
    }

    private void GetServerCharacterListResult(Dictionary<string, object> table)
    {
        string result = table["result"].ToString();
        if (result == "1")
        {
            List<object> serverLib = table["serverCharacter"] as List<object>;
            if (serverLib != null && serverLib.Count > 0)
            {
                for (int i = 0; i < serverLib.Count; i++)
                {
                    Dictionary<string, object> profileInfo = serverLib[i] as Dictionary<string, object>;
                    // Same slot rule as the world list: index 1 fills slot 0.
                    serverCharacterList[Convert.ToInt32(profileInfo["index"].ToString()) - 1] = profileInfo["characterName"].ToString();
                }
            }
            IsLogin = true;
        }
        else
        {
            LoginView._inst.notificationPanel.SetActive(true);
            LoginView._inst.getWorldListFailPanel.SetActive(true);
            LoginView._inst.getWorldListFailTitle.text = "获取角色列表失败";
            LoginView._inst.getWorldListFailUilabel.text = "服务器连接超时，请联系QQ客服群：\n100000000";

        }
    }






    // 更新上次数据上传时间
    public void SetUploadTime()
    {
        // Uses a fixed pattern, unlike SetDownloadTime, which uses the current culture's default
        // format.
        PlayerPrefs.SetString("LastUploadTime", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
    }
    public void SetUploadTime(string time)
    {
        PlayerPrefs.SetString("LastUploadTime", time);
    }
    public string GetUploadTime()
    {
        return PlayerPrefs.GetString("LastUploadTime", string.Empty);
    }
    /// <summary>
    /// Always returns true, so upload checks that call it always pass.
    /// </summary>
    public bool IsCanUpLoad()
    {
        return true;
    }


    // 更新上次数据下载时间
    public void SetDownloadTime()
    {
        PlayerPrefs.SetString("LastDownloadTime", System.DateTime.Now.ToString());
    }

    public bool IsCanDownLoad()
    {
        return true;
    }

    //从后台取得数据上传记录

    public void getUploadRecord(LoginView.NetCallBack ncb)
    {
        // The caller supplies the callback; getUploadRecordResult below is a handler that stores
        // the server time.
        string url = URLs.getUploadRecord + "?";
        url += "userId=" + LDUtil.UserID;
        url += "&uid=" + LDUtil.UID;
        url += "&protocal=234";
        url += "&ver=13.0.4";
        LoginView._inst.NetResquest(url, ncb, GameCommon.TIMEOUT, false);
    }


    private void getUploadRecordResult(Dictionary<string, object> table)
    {
        string result = table["result"].ToString();
        if (result == "1")
        {
            // On result "1", the server's time string replaces the local upload time unchanged.
            SetUploadTime(table["time"].ToString());
        }
    }

}
