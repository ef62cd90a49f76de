/*
 * Runs the game's account and cloud-save requests over HTTP from one Unity component. At startup
 * it finds or registers an account ID for this device, logs in with the stored password, and
 * offers request helpers for passwords, award logs, trade orders and diamond logs. Every request
 * goes through NetResquest or SyncNetResquest, which start a coroutine that polls a WWW until it
 * finishes or a time limit passes, then passes the parsed JSON dictionary to a callback. Profile
 * upload zips the worlds and characters folders on a worker thread, and a coroutine waits on
 * shared flags before posting the bytes. ShowManager reads the static account list to pick the
 * start screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using BlockStory.MiniJSON;

public class AccountSystem : MonoBehaviour {

  public delegate void NetCallBack (Dictionary<string, object> table);
  /// <summary>
  /// Assigned in OnEnable, so it holds whichever AccountSystem was enabled most recently;
  /// GetInstance depends on this.
  /// </summary>
  private static AccountSystem instance = null;
  /// <summary>
  /// Account IDs from the last successful list request. GetUsersIDResult clears and refills it, and
  /// ShowManager reads it to choose a screen.
  /// </summary>
  public static List<string> account_List = new List<string>();
  /// <summary>
  /// Set true by the Login overloads that take a callback; nothing in this class sets it back to
  /// false.
  /// </summary>
  public static bool isLoginning = false;
  private static bool isLogin = false; //判断是否当前登陆的账号
  private string userId;
  private string pwd;
  private bool checkSignatureResult;
  /// <summary>
  /// Written only by LoginResult, when a failed login returns a code above 20000; smaller failure
  /// codes leave the previous value.
  /// </summary>
  public int loginLock; //账号被封禁时间
  private string userID;
  public static bool needReloadUserData = false;
  private bool hasAccountPw;
  public delegate void StatusExchangeCallback (UploadStatusEnum status);

  private StatusExchangeCallback scb;

    public static AccountSystem GetInstance()
    {
			if (instance == null)
      { 
        // Instantiating the prefab enables its AccountSystem, whose OnEnable assigns instance
        // before the return below; if the prefab has no enabled AccountSystem, null is returned.
        Instantiate (Resources.Load ("Prefabs/UserSystem"));
      }
      return instance;
    }

  public static bool IsLogin {
    get {
      return isLogin;
    }
    set {
      isLogin = value;
    }
  }

  void OnEnable () {
    // Cached because CompressAllThread runs off the main thread and reads the base path from this
    // field.
    pathBasicStr = Application.persistentDataPath;
    instance = this;
  }
  
  void Start () {
    // Runs GetCurrentInfo a tenth of a second after Start rather than in the same frame.
    Invoke ("GetCurrentInfo", 0.1f);
  }

  /// <summary>
  /// With no network nothing happens. A stored UserID goes straight to Login, whose handler then
  /// refreshes the account list. Without one the list is fetched first, and a failed list result
  /// leads to registration.
  /// </summary>
  public void GetCurrentInfo () {
    if (LDUtil.HasNet ()) { 
      userID = LDUtil.UserID;
      if (string.IsNullOrEmpty (userID)) {
        GetUsersID (GetUsersIDResult);
      } else {
        Login ();
      }
    }
  }

  public void GetUsersID (NetCallBack GetUsersIDDone) {
    string url = URLs.GetAccountsList + "?";
    url += "uid=" + LDUtil.UID;
    NetResquest (url, GetUsersIDDone, GameCommon.TIMEOUT, false);
  }

  public void GetUsersIDResult (Dictionary<string, object> table) {
    // Example: result "1" with list ["a","b"] sets account_List to [a, b]. If no UserID is stored,
    // "a" becomes the current UserID and the device is marked logged in without a Login request.
    if (table ["result"].ToString () == "1") {
      List<object> userIDList = table ["list"] as List<object>;
      account_List.Clear ();
      for (int i=0; i<userIDList.Count; i++) {
        account_List.Add (userIDList [i].ToString ());
      }
      if (string.IsNullOrEmpty (LDUtil.UserID) && account_List.Count > 0) {
        IsLogin = true;
        PlayerPrefs.SetString ("LDLoginTime", DateTime.Now.ToString ());
        LDUtil.UserID = account_List [0];
      }
    } else { //如果本机没有账号列表独自去注册一个  
      // Any result other than "1" registers a new account for this device uid through RegResult.
      Reg ();    
    }
  }

  /// <summary>
  /// Offline, only a notice is shown and the callback is never called, so callers must not wait on
  /// it.
  /// </summary>
  public void NetResquest (string url, NetCallBack ncb, float waitSeconds,
    bool showNotifys, WWWForm form = null) {
    if (LDUtil.HasNet ()) {
      StartCoroutine (GetJson (url, ncb, waitSeconds, showNotifys, form));
    } else {
      Notify.Notification (T.UI ("Please connect to the network"), Color.red, 2.0f);
    } 
  }

  /// <summary>
  /// The callback receives only replies that parse to a JSON object. Errors, timeouts and other
  /// replies show a notice and never reach it.
  /// </summary>
  private IEnumerator GetJson (string url, NetCallBack ncb, float waitSeconds,
    bool showNotifys, WWWForm form = null) {
    WWW www;

    if (form == null) {
      www = new WWW (url);
    } else {
      www = new WWW (url, form);
    }

    //timeOut count controller
    float waitTime = Time.realtimeSinceStartup;

    // Polls once per frame on the real-time clock, so the limit holds even when Time.timeScale is
    // 0. Example: with waitSeconds 10 and no reply after 10 s, progress stays below 1 and the
    // timeout branch runs.
    while (www.progress < 1.0f && Time.realtimeSinceStartup - waitTime < waitSeconds) {
      yield return 1;
    }

    // success
    if (www.progress >= 1.0f) {
      // success
      if (www.error == null) {
        Dictionary<string, object> table = Json.Deserialize (www.text) as Dictionary<string, object>;
        // Logs the reply with only the URL part before '?', which keeps query values such as uid
        // out of the log.
        Debug.Log (www.text + "," + url.Split ('?') [0]);
        if (table == null)
          Notify.Notification (T.UI ("Network connection exception, please try again later"), Color.red, 2.0f);
        else if (ncb != null)
          ncb (table);
      }
      // network error
      else { 
        Notify.Notification (T.UI ("Network connection exception, please try again later"), Color.red, 2.0f);
        Debug.Log (www.error + "," + url.Split ('?') [0]);
        // CancelInvoke stops every pending Invoke on this component, including a delayed
        // GetCurrentInfo.
        CancelInvoke ();   
      }
    } 
    // timeout, most likely network error
    else { 
      Notify.Notification (T.UI ("The request timed out. Please try again later"), Color.red, 2.0f);
      Debug.Log (www.progress + "," + url.Split ('?') [0]);
      CancelInvoke ();
    }
    System.GC.Collect ();
  }

  public void Login () {
    string url = URLs.AccountLogin + "?";
    url += "uid=" + LDUtil.UID;   
    url += "&userId=" + LDUtil.UserID;   
    string pwd = LDUtil.Pwd;
    WWWForm form = new WWWForm ();
    // The password is sent in the POST body as Base64 of its UTF-8 bytes; uid and userId go in the
    // query string.
    form.AddField ("pwd", System.Convert.ToBase64String (
      System.Text.Encoding.UTF8.GetBytes (pwd)));
    NetResquest (url, LoginResult, GameCommon.TIMEOUT, false, form);
  }

  public void LoginResult (Dictionary<string, object> table) {
    if (table ["result"].ToString () == "1") { //登陆成功
      isLogin = true;
      PlayerPrefs.SetString ("LDLoginTime", DateTime.Now.ToString ());
    } else {
      // Any result other than "1" is parsed as an integer, so a non-numeric result throws here.
      // Example: "30000" sets loginLock to 30000, while "2" only clears isLogin.
      int lockTime = Convert.ToInt32 (table ["result"].ToString ()); 
      if (lockTime > 20000) {
        loginLock = lockTime;
      }
      isLogin = false; //登陆失败;  
    }
    // The account list is refreshed after every login attempt, successful or not; a failed list
    // request then leads to Reg.
    GetUsersID (GetUsersIDResult);
  }

  public void Reg () {
    string url = URLs.RegisterAccount;
    url += "?uid=" + LDUtil.UID;        
    NetResquest (url, RegResult, GameCommon.TIMEOUT, false); 	  
  }

  /// <summary>
  /// Same request as Reg(), but the caller's callback receives the result, so neither UserID nor
  /// isLogin is set here.
  /// </summary>
  public void Reg (NetCallBack netCallBack) {
	  string url = URLs.RegisterAccount;
	  url += "?uid=" + LDUtil.UID;        
	  NetResquest (url, netCallBack, GameCommon.TIMEOUT, false);
  }

  public void RegResult (Dictionary<string, object> table) {
    if (table ["result"].ToString () == "1") { //登陆成功 
      // The server-assigned userId becomes the current UserID, which later logins and award logs
      // use.
      userId = table ["userId"].ToString ();
      LDUtil.UserID = userId;
      isLogin = true;
      PlayerPrefs.SetString ("LDLoginTime", DateTime.Now.ToString ());
    } else {
      isLogin = false; //登陆失败; 
    }
  }

  /// <summary>
  /// Uses explicit credentials and leaves LDUtil.UserID and isLogin unchanged; the callback decides
  /// what to store.
  /// </summary>
  public void Login (string userId, string pwd, NetCallBack netCallBack) {
    isLoginning = true;
    string url = URLs.AccountLogin + "?";
    url += "uid=" + LDUtil.UID;   
    url += "&userId=" + userId;   
    WWWForm form = new WWWForm ();
    form.AddField ("pwd", System.Convert.ToBase64String (
        System.Text.Encoding.UTF8.GetBytes (pwd)));
    NetResquest (url, netCallBack, GameCommon.TIMEOUT, false, form);
  }

  public void Login (NetCallBack netCallBack) {
    isLoginning = true;
    string url = URLs.AccountLogin + "?";
    url += "uid=" + LDUtil.UID;   
    url += "&userId=" + LDUtil.UserID;   
    string pwd = LDUtil.Pwd;
    WWWForm form = new WWWForm ();
    form.AddField ("pwd", System.Convert.ToBase64String (
        System.Text.Encoding.UTF8.GetBytes (pwd)));
    NetResquest (url, netCallBack, GameCommon.TIMEOUT, false, form);
  }

  public void checkSignature (NetCallBack netCallBack)
  {
    //验证码签名  
    string url = URLs.checkSignature + "?";
    url += "uid=" + LDUtil.UID;   
    url += "&userId=" + LDUtil.UserID;   
    url += "&sign=" + LDUtil.getSign ();
    NetResquest (url, netCallBack, GameCommon.TIMEOUT, false);
  }

  /// <summary>
  /// Old and new passwords are each sent as Base64 of their UTF-8 bytes in the form body.
  /// </summary>
  public void setPwd (string pwd, string newPwd, NetCallBack netCallBack) {
    string url = URLs.SetAccountSecret + "?";
    url += "uid=" + LDUtil.UID;  
    url += "&userId=" + LDUtil.UserID;  
    WWWForm form = new WWWForm ();
		form.AddField ("pwd", System.Convert.ToBase64String (
      System.Text.Encoding.UTF8.GetBytes (pwd)));
		form.AddField ("newPwd", System.Convert.ToBase64String (
      System.Text.Encoding.UTF8.GetBytes (newPwd)));
    NetResquest (url, netCallBack, GameCommon.TIMEOUT, false, form);
  }

  public void HasAccountPw (string userId, NetCallBack hasAccountPwDone) {
    string url = URLs.checkHasPwd + "?";
    url += "userId=" + userId;  
    url += "&uid=" + LDUtil.UID;  
	  NetResquest (url, hasAccountPwDone, GameCommon.TIMEOUT, false);
  }

  public void addAwardLog (int awardType,NetCallBack ncb) {
    string url = URLs.addAwardLog + "?";
    url += "userId=" + LDUtil.UserID +  "";
    url += "&uid=" + LDUtil.UID;
    url += "&awardType=" + awardType;   
    NetResquest (url, ncb, GameCommon.TIMEOUT, false);
  }

  public void addSpecialAwardLog (string awardId,NetCallBack ncb) {
    string url = URLs.addSpecialAwardLog + "?";
    url += "userId=" + LDUtil.UserID + "";
    url += "&uid=" + LDUtil.UID;
    url += "&awardId=" + awardId;   
    NetResquest(url, ncb, GameCommon.TIMEOUT, false);
  }

  public void uploadProfile(StatusExchangeCallback _scb)
  {

    // scb is a shared field that UploadAll, CompressAllThread and UploadAllResult all report to,
    // so a second call replaces the receiver for any upload still running.
    scb = _scb; 

    // The interval check belongs to AccountModel; when it refuses, only a notice is shown and scb
    // receives no status.
    if (!AccountModel.GetInstance().IsCanUpLoad())
    {
      Notify.Notification("距离上次上传30分钟才能再次上传", Color.red, 2.0f);
      return;
    }

    string pathStr = Application.persistentDataPath;
    string pathWolrds = Path.Combine(pathStr, "worlds");
    string pathCharacters = Path.Combine(pathStr, "characters");
    
    if (!Directory.Exists(pathWolrds) || !Directory.Exists(pathCharacters))
    {
      Notify.Notification("存档不存在", Color.red, 2.0f);
      return;
    }
    // Only subfolders of worlds count. An empty worlds folder reports Error_CompressError, while a
    // missing folder above returns with just a notice.
    string[] worldNames = Directory.GetDirectories(pathWolrds);
    if (worldNames.Length <= 0)
    {
      Notify.Notification("存档不存在", Color.red, 2.0f);
      scb(UploadStatusEnum.Error_CompressError);
      return;
    }
    StartCoroutine(UploadAll());
  }

  /// <summary>
  /// These fields are shared by the worker thread and the UploadAll coroutine: the thread writes
  /// them and the coroutine polls the flags each frame.
  /// </summary>
  private bool isCompressComplete = false;
  private Thread uploadThread;
  private string bytesmd5 = "";
  private byte[] zipByte;
  private bool isCompressError = false;
  private string pathBasicStr = string.Empty;
  IEnumerator UploadAll()
  {
    isCompressError = false;
    isCompressComplete = false;
    scb(UploadStatusEnum.Start);

    // Compression runs on its own thread so zipping the save folders does not stall frames; the
    // loop below waits for its flags.
    uploadThread = new Thread(CompressAllThread);
    uploadThread.Start();
    while (!isCompressComplete)
    {
      // On a compression error the coroutine just stops, because CompressAllThread has already
      // reported Error_CompressError.
      if (isCompressError) yield break;
      yield return null;
    }
   
    scb(UploadStatusEnum.Uploading);
    
    string url = URLs.uploadToCloud + "?";
    url += "userId=" + LDUtil.UserID;
    url += "&uid=" + LDUtil.UID;
    url += "&md5=" + bytesmd5;
    //add curVer
    url +="&protocal=234";
    url +="&ver=13.0.4";


    // date is the tick count of DateTime.Now, and sign is the SHA1 of UserID + UID + those ticks,
    // the same values sent in this query.
    var ticks = System.DateTime.Now.Ticks;
    url += "&date=" + ticks;
    url += "&sign=" + LDUtil.EncryptToSHA1(LDUtil.UserID + LDUtil.UID + ticks);
    // isUploading is static and cleared only in UploadAllResult. While it is set, a finished
    // compression sends nothing and scb hears nothing further.
    if (!isUploading)
    {
      isUploading = true;
      // The zip bytes are posted as the raw request body.
      SyncNetResquest(url, UploadAllResult, GameCommon.TIMEOUT,false, null, false, zipByte); 
    }
  }

  /// <summary>
  /// Unlike NetResquest, this reports failure by calling ncb(null) when offline, on a network error
  /// or on a timeout, so a non-null callback always runs once.
  /// </summary>
  public void SyncNetResquest(string url,NetCallBack ncb,float waitSeconds,
		bool showNotifys, WWWForm form = null,
		bool clearUI = false,
		byte[] postData = null,
    bool isDownload = false)
  {
    if (LDUtil.HasNet ()) { 
			StartCoroutine (SyncGetJson (url, ncb, waitSeconds, showNotifys, form,clearUI,postData,isDownload));
    } else {
      Notify.Notification (T.UI ("Please connect to the network"), Color.red, 2.0f);
      ncb (null);
    } 
  }



	private IEnumerator SyncGetJson (string url, NetCallBack ncb, float waitSeconds,
		bool showNotifys, WWWForm form = null, 
		bool clearUI = false,
		byte[] postData = null,
    bool isDownload = false
    ) {
    // With no callback the request is never sent.
    if (ncb == null)
      yield break;

   
    WWW www;
    if (form == null)
		{
			// A form gives a form POST, postData alone gives a raw POST with a text/plain header,
			// and neither gives a GET.
			if (postData!=null) 
			{
				Dictionary<string, string> headers = new Dictionary<string, string>();
				headers["Content-Type"] = "text/plain";
				www = new WWW (url, postData,headers);
			}
			else
			{
				 www = new WWW (url);
			}
    } 
		else 
		{
      www = new WWW (url, form);
    }
      

    float waitTime = Time.realtimeSinceStartup;
    while (www.progress < 1.0f && Time.realtimeSinceStartup - waitTime < waitSeconds) {
      yield return 1;
    }
    // Runs once the wait ends, whether the request succeeded, failed or timed out.
    if (clearUI)
      Inventory.Instance.GameMode();

    // success
    if (www.progress >= 1.0f) {
      // success
      if (www.error == null) {
        // For downloads the raw bytes go to the callback under "data", without JSON parsing.
        if (isDownload)
        {
          Dictionary<string, object> table = new Dictionary<string, object>();
          table["data"] = www.bytes;
          ncb(table);
        }
        else
        {
          // Unlike GetJson, a reply that does not deserialize to a dictionary reaches the callback
          // as null, so callers must handle a null table.
          Dictionary<string, object> table = Json.Deserialize(www.text) as Dictionary<string, object>;
          // Logs the full URL, query included.
          Debug.Log(www.text + "," + url);
          ncb(table);
        }
      }
      // network error
      else { 
        Notify.Notification (T.UI ("Network connection exception, please try again later"), Color.red, 2.0f);
        Debug.Log (www.error + "," + url);
        CancelInvoke ();   
        ncb (null);
      }
    } 
    // timeout, most likely network error
    else { 
      Notify.Notification (T.UI ("The request timed out. Please try again later"), Color.red, 2.0f);
      Debug.Log (www.progress + "," + url);
      CancelInvoke ();
      ncb (null);
    }
    System.GC.Collect ();
  }





    /// <summary>
    /// Runs on uploadThread, so scb receives Compressing, and any Error_CompressError, off the main
    /// thread. Zips both folders into upload.zip under the cached base path, then reads the file
    /// back and hashes it.
    /// </summary>
    private void CompressAllThread()
    {
        scb(UploadStatusEnum.Compressing);
        List<string> fileOrDirPath = new List<string>();
		fileOrDirPath.Add(Path.Combine(pathBasicStr, "worlds"));
		fileOrDirPath.Add(Path.Combine(pathBasicStr, "characters"));
        try
        {
            Zipper.ZipFolders(Path.Combine(pathBasicStr, "upload.zip"), fileOrDirPath);
            FileInfo zipfile = new FileInfo(Path.Combine(pathBasicStr, "upload.zip"));
            zipByte = File.ReadAllBytes(Path.Combine(pathBasicStr, "upload.zip"));
			bytesmd5 = CharPrefs.GetMD5HashFromByte (zipByte);
            // Set last, after zipByte and bytesmd5, because UploadAll reads both as soon as it
            // sees this flag.
            isCompressComplete = true;
        }
        catch (Exception ex)
        {
            isCompressError = true;
            scb(UploadStatusEnum.Error_CompressError);
        }
    }

  static bool isUploading = false;
  /// <summary>
  /// Clears isUploading first so a later upload can start, maps result "1" to Success and
  /// everything else to Error_NetError, then removes the local zip files.
  /// </summary>
  private void UploadAllResult(Dictionary<string, object> table)
  {
    isUploading = false;
    // A null table is a failed or timed-out request.
    if (table != null && table ["result"].ToString () == "1") {
			scb(UploadStatusEnum.Success);
		} else {
			scb(UploadStatusEnum.Error_NetError);

    }

    DeleteZip();
  }

  /// <summary>
  /// Deletes upload.zip and download.zip under the base path when they exist, so each upload starts
  /// without old archives.
  /// </summary>
  void DeleteZip()
  {
    FileInfo upload = new FileInfo(Path.Combine(pathBasicStr, "upload.zip"));
    if (upload.Exists)
    {
      upload.Delete();
    }
	FileInfo download = new FileInfo(Path.Combine(pathBasicStr, "download.zip"));
	if (download.Exists)
	{
		download.Delete();
	}
  }

  public void GetSpecialAward(NetCallBack ncb)
  {
    string url = URLs.getSpecialAward + "?";
    url += "userId=" + LDUtil.UserID;
    url += "&uid=" + LDUtil.UID;
    NetResquest(url, ncb, GameCommon.TIMEOUT, false);
  }

	public void GetTradeId(int orderId, int payType, NetCallBack ncb)
	{
		var form = new WWWForm();
		form.AddField("userId", LDUtil.UserID);
		form.AddField("uid", LDUtil.UID);
		form.AddField("orderId", orderId);
		form.AddField("payType", payType);
		// The channel is GameCommon.curQDType converted to an int.
		form.AddField("channel", Convert.ToInt32(GameCommon.curQDType));
		NetResquest(URLs.getTradeId, ncb, GameCommon.TIMEOUT, false, form);
	}

	public void GetTradeItems(string tradeId, int channel, NetCallBack ncb)
	{
		var form = new WWWForm();
		form.AddField("userId", LDUtil.UserID);
        form.AddField("uid", LDUtil.UID); 
        form.AddField("tradeId", tradeId);
        form.AddField("channel", channel);
        NetResquest(URLs.getTradeItems, ncb, GameCommon.TIMEOUT, false, form);
	}

	public void addTradeItemsLog( string tradeId)
	{
		string url = URLs.addTradeItemsLog + "?";
		url += "userId=" + LDUtil.UserID;
		url += "&uid=" + LDUtil.UID;
		url += "&tradeId=" + tradeId;
		// The null callback means GetJson drops the reply; only failures show up, as a notice.
		NetResquest(url, null, GameCommon.TIMEOUT, false);
	}

	public void addDiamondChangeLog(string detail,int amount, NetCallBack ncb)
	{
		var form = new WWWForm();
		form.AddField("userId", LDUtil.UserID);
		form.AddField("amount", amount);
		form.AddField("detail", detail);
		// Sends only userId, with no uid, unlike the other trade requests.
		NetResquest(URLs.addDiamondChangeLog, ncb, GameCommon.TIMEOUT, false, form);
	}


    public void getUnfinishedOrders(NetCallBack ncb)
    {
        var form = new WWWForm();
        form.AddField("userId", LDUtil.UserID);
        NetResquest(URLs.getUnfinishedOrders, ncb, GameCommon.TIMEOUT, false, form);
    }

}




/// <summary>
/// Picks the start screen once: the main menu when offline or when no account IDs are known,
/// otherwise the account panel. account_List is filled only by a completed list request, so if that
/// request has not finished by Start, the main menu is shown.
/// </summary>
public class ShowManager : MonoBehaviour {
  public GameObject mainMenu;
  public GameObject panel_AccountSystem;
  void Start () {
    Show();
	}
  void Show () {
    if (!LDUtil.HasNet() || AccountSystem.account_List.Count <=0) {
      mainMenu.SetActive (true);
    } else {
      panel_AccountSystem.SetActive (true);
    }     
  }
}

internal class UnusedMarker {
}

public enum AN_CameraCaptureType
{
  // 摘要: The thumbnail.
  Thumbnail = 0,
  // 摘要: The full size photo.
  FullSizePhoto = 1
}


/// <summary>
/// Every member has an explicit value, so casting an integer code to this enum matches by number.
/// </summary>
public enum AN_LicenseRequestResult
{
  RESULT_LICENSED = 0,
  RESULT_RETRY = 1,
  RESULT_NOT_LICENSED = 2,
  ERROR_CHECK_IN_PROGRESS = 3,
  ERROR_INVALID_PACKAGE_NAME = 4,
  ERROR_INVALID_PUBLIC_KEY = 5,
  ERROR_MISSING_PERMISSION = 6,
  ERROR_NON_MATCHING_UID = 7,
  ERROR_NOT_MARKET_MANAGED = 8,
  ERROR_UNKNOWN = 9
}
