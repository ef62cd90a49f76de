/*
 * Redeems a gift code typed into DuiHuanLabel. ButtonClick checks the network and calls GetInfo,
 * which validates the code and builds a signed request URL from the role ID, server ID, channel
 * ID, code and a Unix timestamp. LDUtil sends that request with DicAward as the callback. DicAward
 * turns the response Code into a notification and parses the award strings. getItemName then adds
 * each award to the inventory, or to the diamond balance for diamonds, before SetIcon shows them.
 * The role ID is a static shared by every instance and is persisted under the PlayerPrefs key
 * "LdRole".
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;

public class LDExchange : ExchangeBase
{
	enum CallBackValue{
		Success = 1,
		Inexistence = 3,
		Used = 4,
		Past = 5,
		Abandoned = 6,
		Recived = 7
	}

	/// <summary>
	/// GiftCode, time, Sign and url are set by GetInfo on each click; Sign depends on GiftCode and
	/// time, so those two must be set first.
	/// </summary>
	private string GiftCode;
	private	string time;
	private	string Sign;
	private string data;
	/// <summary>
	/// Each entry is one award string split on '|'; getItemName reads index 1 as the item key and
	/// index 2 as the count, then clears the list.
	/// </summary>
	private List<string[]> awardEntries;
	private byte dat;
	public InventoryCollector inventoryCollector;
	/// <summary>
	/// Set by a failed input check or a missing network; ButtonClick sends nothing while it is
	/// true.
	/// </summary>
	private bool isBreak;
	private int count;
	private InvGameItem gameItem;
	public List<InvGameItem> ListgameItem;
	private int id;
	string gamekey = "YOUR_GAME_KEY";
	string gameid = "YOUR_GAME_ID";
	int channelId = GameCommon.ANDROID_CHANNEL_ID;
	int ServerID = 10080;
    private string url;

    public UILabel DuiHuanLabel;
    public UILabel DianJiTip;

	/// <summary>
	/// Static, so every instance shares one role ID; "0" or empty means no ID has been made yet.
	/// </summary>
	private static string roleID = "0";

	void Start(){
		// A stored ID is reused. Otherwise getRoleID may create one, and the value is read back
		// because getRoleID does nothing without a network, which leaves "0".
		roleID = PlayerPrefs.GetString("LdRole","0");
		if (roleID.Equals("0") || roleID.Equals(string.Empty)) {
			getRoleID();
			roleID = PlayerPrefs.GetString("LdRole","0");
		}
	}

    void OnEnable()
    {
        if (DuiHuanLabel)
        {
            DuiHuanLabel.text = string.Empty;
        }
    }

	public string GetTime()
	{
		// Whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds to the nearest value
		// rather than truncating, so 12.6 s gives "13". The sign and the URL must use the same
		// result.
		TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		
		string strTime = string.Empty;
		strTime = Convert.ToInt64(ts.TotalSeconds).ToString();
		return strTime;
	}
	
	public string getSign()	{
		Debug.LogError(LDUtil.GetCurrentTime().ToString());
		// time must already hold the GetTime value used for the URL; GetInfo calls GetTime just
		// before this.
		string ss = MD5_32(roleID,ServerID,GameCommon.ANDROID_CHANNEL_ID,GiftCode,time);
		return ss;
	}
	
	public void getRoleID()	{
		if (LDUtil.HasNet()) {
			// An ID is created only when none is stored, so an existing role ID is never replaced.
			if (PlayerPrefs.GetString("LdRole").Equals("0") || PlayerPrefs.GetString("LdRole").Equals(string.Empty)) {
				TimeSpan ts =  DateTime.UtcNow - new DateTime(1970, 1, 1, 0,0,0, 0);
				string strTime = string.Empty;
				//毫秒数
				strTime = Convert.ToInt64(ts.TotalMilliseconds).ToString();
				// The role ID is the millisecond count since the Unix epoch at the moment of
				// creation, e.g. 1500 ms gives "1500".
				roleID = strTime.ToString();
				PlayerPrefs.SetString("LdRole",roleID);
			}
		}
	}

	public void GetInfo(){
		GiftCode = DuiHuanLabel.text.Trim();
		Debug.LogError(DuiHuanLabel.text);
		isBreak = false;
		// Checks run in order: a non-alphanumeric character, then fewer than 8 characters, then an
		// empty code. Each shows its own notice and sets isBreak. A code such as "ab12cd34ef"
		// passes all three.
		Regex reg = new Regex("^[A-Za-z0-9]+$");
		if (!reg.IsMatch(GiftCode) && GiftCode.Length!=0) {
			Notify.Notification("输入有非法字符!",Color.red,2);
			isBreak = true;
		}else
		if (GiftCode.Length < 8 && GiftCode.Length!=0) {
			Notify.Notification("兑换码长度不符!",Color.red,2);
			isBreak = true;
		}else
		if (GiftCode.Length == 0) {
			Notify.Notification("请输入兑换码!",Color.red,2);
			isBreak = true;
		}
		// The timestamp, sign and URL are built even after a failed check; only isBreak stops the
		// request in ButtonClick.
		time = GetTime();
		if (roleID.Equals("0") || roleID == string.Empty) {
			getRoleID();
		}
		Sign = getSign();
		url = SetURL(roleID, ServerID, GameCommon.ANDROID_CHANNEL_ID, GiftCode, Sign, time);
	}

    #region

	public void ButtonClick()
	{
        if (!LDUtil.HasNet()) {
            Notify.Notification("请链接网络！", Color.red, 2);
            isBreak = true;
            return;
        }

		// Reloaded from PlayerPrefs so that an ID created elsewhere is used for signing.
		roleID = PlayerPrefs.GetString("LdRole");
		GetInfo();
		Debug.Log("url=" + url);
		// At least three free inventory slots are needed before sending. This check is skipped
		// when validation already failed, so only one notice shows.
		if (inventoryCollector.EmptyCount()<3 && !isBreak)
		{
			Notify.Notification("背包空间不足",Color.red,2);
			return ;
		}
		if (!isBreak) {
			try {
				// DicAward receives the parsed response. The catch covers only exceptions thrown
				// while starting the request.
				LDUtil.instance.NetResquest(url,DicAward, 10f, true, null, true);
				Debug.Log("url=" + url);
				isBreak = false;
			}
			catch (Exception e) {
				Debug.LogException(e);
				Notify.Notification(T.UI("Network connection exception, please try again later"), Color.red, 2);
			}
		}
	}
    #endregion

	// 回调并打印结果
	public void DicAward(Dictionary<string, object> dic)
	{
		int resStatus = Convert.ToInt16(dic["Code"]);
        string message = string.Empty;
        Color color = Color.red;
        // A Code with no case, such as 2, leaves message empty, so an empty red notification is
        // shown.
        switch (resStatus)
        {
            case (int)CallBackValue.Success:
                message = "领取成功!";
                color = Color.green;
                break;
            case (int)CallBackValue.Inexistence:
                message = "此兑换码不存在!";
                break;
            case (int)CallBackValue.Used:
                message = "此兑换码已经使用过!";
                break;
            case (int)CallBackValue.Past:
                message = "此兑换码已经过期!";
                break;
            case (int)CallBackValue.Abandoned:
                message = "此兑换码已经作废!";
                break;
            case (int)CallBackValue.Recived:
                message = "您已经领取同批次的兑换码!";
                break;
        }
        Notify.Notification(message, color, 2);

		try {
			// Awards are processed for any response with an "Awards" list, whatever its Code. A
			// missing "Awards" or "Award" key throws KeyNotFoundException, which is caught below
			// and skips the saves.
			List<object> awards = dic["Awards"] as List<object>;
			awardEntries = new List<string[]>();
			foreach(object entry in awards) {
				Dictionary<string, object> awardTable = entry as Dictionary<string, object>;
				string award = awardTable["Award"].ToString();
				
				Debug.Log(award);
				string[] strArry = award.Split('|');
				awardEntries.Add(strArry);
			}
			//将需要的数据传给名字方法来获取并加入背包
			getItemName();
			//保存背包信息
			GameObject.FindWithTag("Player").BroadcastMessage("SaveCharacterData");
			//保存钻石数据
			CharPrefs.Current().Save();
            return;
		}
		catch (KeyNotFoundException keyex) {
			//获取值的时候可能返回异常，将错误捕捉
			Debug.Log("Exception=" + keyex.Message);
			Debug.Log("解析异常");
		}
		finally {
			
		}
	}
	//获取名字然后加入背包
	public void getItemName() {
		// ListgameItem is reused, so the previous redemption's items are cleared first.
		ListgameItem.Clear();
		for (int i =0 ;i<awardEntries.Count;i++) {
			InvDatabase.GameItem item = new InvDatabase.GameItem();
			//从字典表中按照motoname缩写找到对应的中文名字
			item.name = new DictionaryManager().localEnName[awardEntries[i][1]];
			item.count = System.Convert.ToInt16(awardEntries[i][2]);
			item.data = 0;
			gameItem = InvDatabase.CreateItem(item);
			// The award count is scaled by the item's durability, e.g. a count of 3 with
			// durability 10 gives 30.
			gameItem.count *= gameItem.durability;
			Debug.Log(gameItem);
			// Diamonds skip the inventory: they are always listed, credited through DiamondManager
			// and recorded with the local time.
			if(item.name != "Diamond"){
				// When Collect returns false the item did not fit, and it is left out of what
				// SetIcon shows.
				if (inventoryCollector.Collect(gameItem)){
					ListgameItem.Add(gameItem);
				}
				else
				{
					Notify.Notification("背包空间不足!",Color.red,2);
				}
			}
			else
			{
				ListgameItem.Add(gameItem);
				DiamondManager.Award(item.count);
				DiamondDataPrefs.GetInstance().awardDiamond(item.count,DateTime.Now.ToString());
			}
		}

		SetIcon();
		// Cleared after use so that a later response starts from an empty list.
		awardEntries.Clear();
	}
	
	public void SetIcon()
	{
		Inventory.Instance.ShowExchangeItemView(ListgameItem);
	}
	void Update () {
		// The DianJiTip hint shows only while the input is empty, and SetActive is called only
		// when that state changes.
		if (DuiHuanLabel && DianJiTip)
		{
			if (DuiHuanLabel.text.ToString().Equals(string.Empty) && !DianJiTip.gameObject.activeInHierarchy)
			{
				DianJiTip.gameObject.SetActive(true);
			}
			else if (!DuiHuanLabel.text.ToString().Equals(string.Empty) && DianJiTip.gameObject.activeInHierarchy)
			{
				DianJiTip.gameObject.SetActive(false);
			}
		}
	}
}
