/*
 * Drives the account screen and its server round trips. On enable it reads the stored id and
 * password from LDUtil. If AccountSystem already reports a login, it picks the set-password or
 * change-password button. Otherwise it shows a logging-in panel and either registers a new id or
 * logs in with the stored one. Each reply arrives as a dictionary in a callback that compares
 * table["result"] with "1", writes the pending userId and password to LDUtil, toggles panels and
 * requests the upload record, whose reply updates AccountModel and the cloud panel. NetResquest
 * and GetJson form a separate request helper with a timeout that hands parsed JSON or raw bytes to
 * a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BlockStory.MiniJSON;
using System.IO;

public class LoginView : MonoBehaviour
{
	public UILabel currentAccountID;

	public GameObject changeAccountIDPanel;
	public UIInput changeAccountId;
	public UIInput changeAccountScret;

	public GameObject setSecretPanel;
	public UILabel setSecretPanelAccountID;
	public UIInput secretInput;
	public UIInput secretVerifyInput;

	public GameObject changeSecretPanel;
	public UIInput changeSecretOldInput;
	public UIInput changeSecretNewInput;
	public UIInput changeSecretVerifyInput;

	public GameObject notificationPanel;
	public GameObject loginingPanel;
	public UILabel loginUilabel;

	public GameObject changeAccountBtn;
	public GameObject setSecretBtn;
	public GameObject changeSecretBtn;

    /// <summary>
    /// Static, and overwritten in every OnEnable, so it refers to the most recently enabled
    /// instance.
    /// </summary>
    public static LoginView _inst;
	/// <summary>
	/// Objects that HidePanel deactivates when a request has no network, fails, times out or
	/// returns something that is not a JSON object.
	/// </summary>
	public List<GameObject> notifyGameobjectList = new List<GameObject>();


	public GameObject setSecretSuccessPanel;
	public UILabel setSecretSuccessUilabel;

	public GameObject getWorldListFailPanel;
	public UILabel getWorldListFailTitle;
	public UILabel getWorldListFailUilabel;

	/// <summary>
	/// Pending credentials: OnEnable seeds both from LDUtil, ChangeAccountID fills them from the
	/// form, and the password dialogs set password. They reach LDUtil only after the server answers
	/// "1", so they must be set before the request is sent.
	/// </summary>
	private string userId;
	private string password;

	public GameObject cloudPanel;
    /// <summary>
    /// Root for backupProfile's worlds, characters and backup folders; it is only assigned here, so
    /// backupProfile relies on OnEnable having run.
    /// </summary>
    private string pathBasicStr;

    void OnEnable()
	{
        pathBasicStr = Application.persistentDataPath;
		_inst = this;
		currentAccountID.text = LDUtil.UserID;

		userId = LDUtil.UserID;
		password = LDUtil.Pwd;

		// Without a network nothing on the screen is changed, and the buttons and panels keep
		// their earlier state.
		if(LDUtil.HasNet())
		{
			if(AccountSystem.IsLogin)
			{
				if(!string.IsNullOrEmpty(LDUtil.Pwd))
				{//显示更改密码
					setSecretBtn.SetActive(false);
					changeSecretBtn.SetActive(true);
					AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
					loginingPanel.SetActive(false);
					notificationPanel.SetActive(false);

				}else
				{//显示设置密码
					setSecretBtn.SetActive(true);
					changeSecretBtn.SetActive(false);
					AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
					loginingPanel.SetActive(false);
					notificationPanel.SetActive(false);
				}
			}else
			{
				notificationPanel.SetActive(true);
				loginingPanel.SetActive(true);
				loginUilabel.text = "正在登录，请稍候…";
				// An empty stored id means there is no account yet, so one is registered;
				// RegResult then opens the set-password panel.
				if(string.IsNullOrEmpty(LDUtil.UserID))
				{
					AccountSystem.GetInstance().Reg(RegResult);//没有账号申请账号
				}else
				{
					AccountSystem.GetInstance().Login(LoginResult);//已经有账号登录账号
				}
			}
		}
	}

	/// <summary>
	/// The reply must carry a "result" key and, on success, a "userId" key; indexing a missing key
	/// throws. Any result other than "1" hides the logging-in panels and only shows a notification.
	/// </summary>
	public void RegResult(Dictionary<string,object> table)
	{
		if(table["result"].ToString()!="1")
		{
			loginingPanel.SetActive(false);
			notificationPanel.SetActive(false);
			Notify.Notification("获取账号失败，请稍候再试",Color.red,2f);
			return;
		}
		
		LDUtil.UserID = table["userId"].ToString();
		AccountSystem.IsLogin = true;
		AccountSystem.isLoginning = false;
		
		currentAccountID.text = LDUtil.UserID;
		loginingPanel.SetActive(false);
		setSecretPanel.SetActive(true);
		setSecretPanelAccountID.text = LDUtil.UserID;
		secretInput.label.text = string.Empty;
		secretVerifyInput.label.text = string.Empty;

		AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
	}
		
	/// <summary>
	/// Reply to ChangeAccountID. At this point userId holds the typed account while LDUtil.UserID
	/// still holds the previous one. The comparison therefore has to run before LDUtil.UserID is
	/// overwritten: with stored "A" and typed "B", A's worlds and characters are moved to backup/A
	/// before UserDataPrefs.Reload runs.
	/// </summary>
	public void changeAccountResult(Dictionary<string,object> table)
	{
		if(table["result"].ToString()!="1")
		{
			loginingPanel.SetActive(false);
			notificationPanel.SetActive(false);
			Notify.Notification("登录账号失败，请稍候再试",Color.red,2f);
			return;
		}

        if (!userId.Equals(LDUtil.UserID))
        {//备份
            backupProfile(LDUtil.UserID);
        }

		UserDataPrefs.Reload();

		LDUtil.UserID = userId;
		LDUtil.Pwd = password;
		
		AccountSystem.IsLogin = true;
		AccountSystem.isLoginning = false;
		if(!string.IsNullOrEmpty(password))
		{	//有登录信息
			setSecretBtn.SetActive(false);
			changeSecretBtn.SetActive(true);
			
		}
		currentAccountID.text = LDUtil.UserID ;
		notificationPanel.SetActive(false);
		loginingPanel.SetActive(false);
		
		if(string.IsNullOrEmpty(LDUtil.Pwd))
		{
			AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
		}else
		{
			AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
		}

		// Unity SendMessage calls a method named updateSyncPanel on components of cloudPanel.
		cloudPanel.SendMessage("updateSyncPanel");
	}

    /// <summary>
    /// 备份角色
    /// </summary>
    /// <param name="oldUserId">Old user id.</param>
    public void backupProfile(string oldUserId)
    {
        // The per-id backup folder is deleted and recreated, so an earlier backup of the same id
        // is replaced. Starting it empty also means the Directory.Move calls below find no
        // existing worlds or characters folder at their destination.
        DirectoryInfo di = new DirectoryInfo(Path.Combine(Path.Combine(pathBasicStr, "backup"), oldUserId));
        if (!di.Exists)
        {
            di.Create();
        }
        else
        {
            di.Delete(true);
            di.Create();
        }
        DirectoryInfo worldDi = new DirectoryInfo(Path.Combine(pathBasicStr, "worlds"));
        if (worldDi.Exists)
        {
            // A move, not a copy: afterwards persistentDataPath has no worlds folder until one is
            // created again.
            Directory.Move(Path.Combine(pathBasicStr, "worlds"), Path.Combine(pathBasicStr, "backup/" + oldUserId + "/worlds"));
        }
       
        DirectoryInfo charsDi = new DirectoryInfo(Path.Combine(pathBasicStr, "characters"));
        if (charsDi.Exists)
        {
            Directory.Move(Path.Combine(pathBasicStr, "characters"), Path.Combine(pathBasicStr, "backup/" + oldUserId + "/characters"));
        }
    }

	/// <summary>
	/// Reply to OnEnable's login with the stored credentials. It follows changeAccountResult but
	/// skips the backup step, because userId and password were taken from LDUtil and the id does
	/// not change.
	/// </summary>
	public void LoginResult(Dictionary<string,object> table)
	{
		if(table["result"].ToString()!="1")
		{
			loginingPanel.SetActive(false);
			notificationPanel.SetActive(false);
			Notify.Notification("登录账号失败，请稍候再试",Color.red,2f);
			return;
		}
		LDUtil.UserID = userId;
		LDUtil.Pwd = password;
		
		AccountSystem.IsLogin = true;
		AccountSystem.isLoginning = false;
		// Only a non-empty password switches to the change-password button; with an empty one both
		// buttons keep their previous state.
		if(!string.IsNullOrEmpty(password))
		{	//有登录信息
			setSecretBtn.SetActive(false);
			changeSecretBtn.SetActive(true);
			
		}
		currentAccountID.text = LDUtil.UserID ;
		
		notificationPanel.SetActive(false);
		loginingPanel.SetActive(false);
		
		if(string.IsNullOrEmpty(LDUtil.Pwd))
		{
			AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
		}else
		{
			AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
		}

		cloudPanel.SendMessage("updateSyncPanel");
	}

	/// <summary>
	/// Opens the switch-account form with the id filled in and the password cleared.
	/// notificationPanel is activated together with every dialog and is hidden again by CancelLogin
	/// and the result handlers.
	/// </summary>
	private void OpenChangeAccountPanelWithAccount(string account)
	{
		notificationPanel.SetActive(true);
		changeAccountIDPanel.SetActive(true);
		changeAccountId.label.text = account;
		changeAccountScret.label.text = string.Empty;
		
	}
	private void OpenChangeAccountPanel()
	{
		notificationPanel.SetActive(true);
		changeAccountIDPanel.SetActive(true);
		changeAccountId.label.text = string.Empty;
		changeAccountScret.label.text = string.Empty;
		
	}
	
	private void OpenSetSecretPanel()
	{
		notificationPanel.SetActive(true);
		setSecretPanel.SetActive(true);
		setSecretPanelAccountID.text = LDUtil.UserID;
		secretInput.label.text = string.Empty;
		secretVerifyInput.label.text = string.Empty;
	}
	
	private void OpenChangeSecretPanel()
	{
		notificationPanel.SetActive(true);
		changeSecretPanel.SetActive(true);
	}
	
	private void CancelLogin()
	{
		changeAccountIDPanel.SetActive(false);
		setSecretPanel.SetActive(false);
		changeSecretPanel.SetActive(false);
		loginingPanel.SetActive(false);
		notificationPanel.SetActive(false);
	}
	
	/// <summary>
	/// Commits the pending userId and password to LDUtil, closes every dialog and shows the
	/// change-password button; the password callbacks call it when the result is 1.
	/// </summary>
	private void LoginSuccess()
	{
		
		LDUtil.UserID = userId ;
		LDUtil.Pwd = password;
		
		changeAccountIDPanel.SetActive(false);
		setSecretPanel.SetActive(false);
		changeSecretPanel.SetActive(false);
		loginingPanel.SetActive(false);
		notificationPanel.SetActive(false);
		
		setSecretBtn.SetActive(false);
		changeSecretBtn.SetActive(true);
		
		currentAccountID.text = LDUtil.UserID ;
	}
	
	private void LoginFail()
	{
		changeAccountIDPanel.SetActive(false);
		setSecretPanel.SetActive(false);
		changeSecretPanel.SetActive(false);
		loginingPanel.SetActive(false);
		notificationPanel.SetActive(false);
		// Removing a handler that is not subscribed leaves a C# delegate unchanged, so these lines
		// are harmless when nothing was added.
		AccountModel.GetInstance().LoginSuccessDelegate -= LoginSuccess;
		AccountModel.GetInstance().LoginSuccessDelegate -= LoginFail;
		AccountModel.GetInstance().LoginSuccessDelegate -= SetSecretFail;
	}
	
	/// <summary>
	/// Same as LoginFail except that changeSecretPanel keeps its state.
	/// </summary>
	private void SetSecretFail()
	{
		changeAccountIDPanel.SetActive(false);
		setSecretPanel.SetActive(false);

		loginingPanel.SetActive(false);
		notificationPanel.SetActive(false);
		AccountModel.GetInstance().LoginSuccessDelegate -= LoginSuccess;
		AccountModel.GetInstance().LoginSuccessDelegate -= LoginFail;
		AccountModel.GetInstance().LoginSuccessDelegate -= SetSecretFail;
	}

	/// <summary>
	/// Checks run in order: the password is not empty, both fields match, the regex allows only
	/// letters, digits and underscore, and the length is 6 to 12. The first failing check shows a
	/// notification and stops. "abc_12" passes all four, while "abc12" matches the regex but fails
	/// the length check.
	/// </summary>
	private void SetSecretFunc()
	{
		if(secretInput.label.text == string.Empty)
		{
			Notify.Notification("请输入密码！",Color.red,2f);
			return;
		}

		if(secretInput.label.text != secretVerifyInput.label.text)
		{
			Notify.Notification("两次输入密码不一致",Color.red,2f);
			return;
		}

		string s = secretInput.label.text;
		if(!Regex.IsMatch(s, "^[0-9a-zA-Z_]+$"))
		{
			Notify.Notification("密码只能是：数字，字母",Color.red,2f);
			return;
		}
		
		if(s.Length<6||s.Length>12)
		{
			Notify.Notification("密码长度6-12位",Color.red,2f);
			return;
		}


		setSecretPanel.SetActive(false);
		loginingPanel.SetActive(true);
		loginUilabel.text = "正在登录，请稍候…";
		// Stored before the request so that LoginSuccess can commit it once SetAccountSecretOver
		// sees result 1.
		password = s;

		// An empty old password is sent, because this path sets a password on an account that has
		// none.
		AccountSystem.GetInstance().setPwd(string.Empty,s,SetAccountSecretOver);
	}

	private void SetAccountSecretOver(Dictionary<string,object> table)
	{

		// Convert.ToInt32 throws on a non-numeric result. Codes other than 1, -1 and 10001 close
		// the panels without a message.
		int resultCode = System.Convert.ToInt32(table["result"].ToString());

		if(resultCode==1)
		{//设置成功
			LoginSuccess();
			AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
			notificationPanel.SetActive(true);
			setSecretSuccessPanel.SetActive(true);
			setSecretSuccessUilabel.text = "设置成功，请牢记密码";
		}else
		{//设置失败
			changeAccountIDPanel.SetActive(false);
			setSecretPanel.SetActive(false);
			
			loginingPanel.SetActive(false);
			notificationPanel.SetActive(false);

			if(resultCode==-1)
			{
				Notify.Notification("账号或密码错误",Color.red,2f);
			}else
			if(resultCode==10001)
			{
				Notify.Notification("账号不存在",Color.red,2f);
			}
		}
	}


	/// <summary>
	/// Runs the same checks as SetSecretFunc except the empty check; an empty new password still
	/// fails, because the regex needs at least one character. The old password is sent to the
	/// server as typed, without any local check.
	/// </summary>
	private void ChangeSecretFunc()
	{
		if(changeSecretNewInput.label.text != changeSecretVerifyInput.label.text)
		{
			Notify.Notification("两次输入密码不一致",Color.red,2f);
			return;
		}

		string s = changeSecretNewInput.label.text;
		if(!Regex.IsMatch(s, "^[0-9a-zA-Z_]+$"))
		{
			Notify.Notification("密码只能是：数字，字母",Color.red,2f);
			return;
		}
		
		if(s.Length<6||s.Length>12)
		{
			Notify.Notification("密码长度6-12位",Color.red,2f);
			return;
		}

		changeSecretPanel.SetActive(false);
		loginingPanel.SetActive(true);
		loginUilabel.text = "正在修改密码，请稍候…";
		password = s;
		AccountSystem.GetInstance().setPwd(changeSecretOldInput.label.text,s,ChangeSecretOver);
	}

	private void ChangeSecretOver(Dictionary<string,object> table)
	{
		int resultCode = System.Convert.ToInt32(table["result"].ToString());
		if(resultCode==1)
		{//修改成功
			LoginSuccess();
			AccountModel.GetInstance().getUploadRecord(getUploadRecordResult);
			notificationPanel.SetActive(true);
			setSecretSuccessPanel.SetActive(true);
			// Shows the "AccountSecret" pref, where LDUtil keeps the password LoginSuccess just stored.
			setSecretSuccessUilabel.text = "设置成功，请牢记密码：\n" + PlayerPrefs.GetString("AccountSecret",string.Empty);
		}else
		{//修改失败
			changeAccountIDPanel.SetActive(false);
			setSecretPanel.SetActive(false);
			loginingPanel.SetActive(false);
			changeSecretPanel.SetActive(false);
			notificationPanel.SetActive(false);
			if(resultCode==-1)
			{
				Notify.Notification("账号或密码错误",Color.red,2f);
				
			}else
			if(resultCode==10001)
			{
				Notify.Notification("账号不存在",Color.red,2f);
			}
		}
		
	}
	
	/// <summary>
	/// userId and password are overwritten before validation, so they hold the typed values even
	/// when a check fails and no request is sent.
	/// </summary>
	private void ChangeAccountID()
	{
		userId = changeAccountId.label.text;
		password = changeAccountScret.label.text;

		if(userId == string.Empty)
		{
			Notify.Notification("账号为空",Color.red,2f);
			return;
		}

		if(password == string.Empty)
		{
			Notify.Notification("密码为空",Color.red,2f);
			return;
		}

		changeAccountIDPanel.SetActive(false);
		loginingPanel.SetActive(true);
		loginUilabel.text = "正在登录，请稍候…";

		AccountSystem.GetInstance().Login(userId,password,changeAccountResult);
	}

	public void TestGetAccount(LDUtil.NetCallBack GetAccounIDDone)
	{
		StartCoroutine(TestGetAccountAnswer(GetAccounIDDone));
		
	}
	
	/// <summary>
	/// After a 2-second coroutine wait it calls the callback with a fixed dictionary that has an
	/// "id" key and no "result" key.
	/// </summary>
	private IEnumerator TestGetAccountAnswer(LDUtil.NetCallBack GetAccounIDDone)
	{
		yield return new WaitForSeconds(2f);
		Dictionary<string,object> dic = new Dictionary<string,object>();
		dic.Add("id","4657896255");
		GetAccounIDDone(dic);
	}
	
	public void TestSetAccountSecret(LDUtil.NetCallBack SetAccounSecretDone)
	{
		StartCoroutine(TestSetAccountSecretAnswer(SetAccounSecretDone));
	}
	
	/// <summary>
	/// Writes names into serverWorldList at keys 1 and 2, then answers with result "1" after 2
	/// seconds.
	/// </summary>
	private IEnumerator TestSetAccountSecretAnswer(LDUtil.NetCallBack SetAccounSecretDone)
	{
		yield return new WaitForSeconds(2f);
		Dictionary<string,object> dic = new Dictionary<string,object>();
		dic.Add("result","1");
		AccountModel.GetInstance().serverWorldList[1] = "我的世界好大好大啊啊啊啊啊呵呵呵";
		AccountModel.GetInstance().serverWorldList[2] = "MyWorld";
		SetAccounSecretDone(dic);
	}

	public void TestLogin(LDUtil.NetCallBack LoginDone)
	{
		
		StartCoroutine(TestLoginAnswer(LoginDone));
	}
	
	/// <summary>
	/// Gives the same delayed reply and the same serverWorldList writes as
	/// TestSetAccountSecretAnswer.
	/// </summary>
	private IEnumerator TestLoginAnswer(LDUtil.NetCallBack LoginDone)
	{
		yield return new WaitForSeconds(2f);
		Dictionary<string,object> dic = new Dictionary<string,object>();
		dic.Add("result","1");
		
		AccountModel.GetInstance().serverWorldList[1] = "我的世界好大好大啊啊啊啊啊呵呵呵";
		AccountModel.GetInstance().serverWorldList[2] = "MyWorld";
		LoginDone(dic);
	}

	/// <summary>
	/// Callback shape for NetResquest and GetJson: the parsed JSON object, or for downloads a table
	/// whose "data" entry holds the raw response bytes.
	/// </summary>
	public delegate void NetCallBack(Dictionary<string,object> table);
	
	/// <summary>
	/// Without a network it hides the notify objects and shows a message, and ncb is never called.
	/// Otherwise GetJson runs as a coroutine on this component, so deactivating this GameObject
	/// stops it.
	/// </summary>
	public void NetResquest(string url,NetCallBack ncb,float waitSeconds,bool showNotifys,WWWForm form = null,bool clearUI = false,byte[] postData=null,bool isDownload=false){
		
		if(LDUtil.HasNet()){
			StartCoroutine(GetJson(url,ncb,waitSeconds,showNotifys,form,clearUI,postData,isDownload));
		}else{
			HidePanel();
			Notify.Notification(T.UI("Please connect to the network"),Color.red,2f);
		}
	}
	
	private IEnumerator GetJson(string url,NetCallBack ncb,float waitSeconds,bool showNotifys ,WWWForm form = null,bool clearUI = false,byte[] postData=null,bool isDownload=false){
		// A null callback ends the coroutine before any request is built.
		if(ncb == null)
		{
			yield break;
		}
		
		
		WWW www;
		// A form gives a form POST; otherwise postData gives a POST with a text/plain body; with
		// neither, a GET is sent.
		if(form == null)
		{
			if(postData!=null)
			{
				Dictionary<string,string> headers=new Dictionary<string,string>();
				headers["Content-Type"]="text/plain";
				www=new WWW(url,postData,headers);

			}else
			{
				www = new WWW(url);
			}
		}else
		{
			www = new WWW(url, form);
		}
		
		// The timeout uses realtimeSinceStartup, so it keeps counting when Time.timeScale is 0.
		// With waitSeconds 10 the loop polls once per frame for up to 10 real seconds.
		float waitTime = Time.realtimeSinceStartup;
		
		while(www.progress < 1 && Time.realtimeSinceStartup - waitTime < waitSeconds)
		{
			yield return 1;
		}
		
		// GameMode runs whenever clearUI is set, whatever the outcome, before the result is
		// checked.
		if(clearUI) {
			Inventory.Instance.GameMode();
		}
		// If progress is still below 1 after the loop, the wait ran out and the request is treated
		// as timed out.
		if(www.progress>=1)
		{
			if(www.error == null) {
				// A download skips JSON parsing and passes the bytes on under "data".
				if(isDownload){
					Dictionary<string, object> table=new Dictionary<string, object>();
					table["data"]=www.bytes;
					ncb(table);
				}else{
					// A reply that is not a JSON object gives null here, and fails as a network error does.
					Dictionary<string,object> table = BlockStory.MiniJSON.Json.Deserialize(www.text) as Dictionary<string,object>;
					Debug.Log(www.text+ ","+url);
					if(table == null)
					{
						Notify.Notification(T.UI("Network connection exception, please try again later"),Color.red,2f);
						HidePanel();
					}else
					{
						ncb(table);
					}
				}
			}
			else
			{
				Notify.Notification(T.UI("Network connection exception, please try again later"),Color.red,2f);
				
				Debug.Log(www.error + "," +url);
				HidePanel();
				CancelInvoke();
			}
		}else
		{
			Notify.Notification(T.UI("The request timed out. Please try again later"),Color.red,2f);
			Debug.Log(www.progress + "," +url);
			HidePanel();
			CancelInvoke();
		}
		System.GC.Collect();
	}
	
	private void HidePanel()
	{
		// Each listed object must be non-null, or SetActive throws partway through the list.
		foreach(GameObject go in notifyGameobjectList)
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// On result "1" it stores the reply's "time" value through SetUploadTime and tells cloudPanel
	/// to refresh. Any other result is ignored without a message.
	/// </summary>
	private void getUploadRecordResult(Dictionary<string,object> table)
	{
		if(table["result"].ToString()=="1")
		{
			AccountModel.GetInstance().SetUploadTime(table["time"].ToString());
			cloudPanel.SendMessage("updateSyncPanel",cloudPanel);
		}
	}
}
