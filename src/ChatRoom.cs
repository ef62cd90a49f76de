/*
 * Runs an in-game chat panel over the gotye messaging API held by GameMain. A switch button slides
 * the panel in and out, and the keyboard or send button posts messages under a five-second
 * cooldown. Incoming messages are colored into the text list and can also spawn as floating
 * danmaku, and a nickname panel registers a name before the first post. Awake wires every button
 * and sets the static instance; Start schedules a level-based hint every 300 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Text;
using gotye;

public class ChatRoom : BaseWindow {

	bool isChatShow = false;
	public GameObject switchBtn; //聊天室按钮开关
	public TweenRotation switchBtnTr; //聊天室按钮开关动画
	public Collider switchBtnCollider; 
	public GameObject chatRoom;
	public TweenPosition chatRoomTp;//聊天室
	public UITextList textList;
	public GameObject inputParent; //遮罩用来选中输入框
	public UIInput uiInputLabel;
	public GameObject submitBtn; //发送按钮
	public GameObject fayanBtn; //发言按钮
	public GameObject danmuBtn; //弹幕按钮
	/// <summary>
	/// Counts seconds since the last send. A value of 0 means posting is allowed; waitingSend
	/// raises it to maxWaitTime and then resets it.
	/// </summary>
	int tempTime = 0; // 倒计时
	public MyKeyBoard keyBoard;
	public QINJIAInit qinjia;
	public GameObject changeNamePanel;
	public GameObject nickNameOKBtn;
	public GameObject nickNameCancelBtn;
	public GameObject randomNameBtn;
	public UILabel nickNameInput;
	public bool isOpenDm; //是否打开弹幕
	public GameObject dmObject;
	public UISprite dmSprite;
	public Transform dmParent;
	UIPanel dmParentPanel;

	//聊天室位置适配值
	bool Adaption = false;


	StringBuilder stringBuilder = new StringBuilder();
	int maxWaitTime = 5;
	MesManage mesManage = new MesManage();
	DictionaryManager _dictionaryManager = new DictionaryManager();
	private static ChatRoom _instance;
    public static ChatRoom Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Static, so the last hint tier persists across instances. The starting -1 makes the first
    /// hint request begin with an empty pool.
    /// </summary>
    private static int m_lastState = -1;
	private List<string> m_listGMmessage = new List<string>();

    void Awake () {
		UIEventListener.Get(switchBtn).onClick = switchBtnClick;
		UIEventListener.Get(textList.gameObject).onDrag = contentDrag;
		UIEventListener.Get(submitBtn).onClick = submitBtnClick;
		UIEventListener.Get(fayanBtn).onClick = fayanBtnClick;
		UIEventListener.Get(danmuBtn).onClick = danmuBtnClick;
		UIEventListener.Get(nickNameOKBtn).onClick  = nickNameOKBtnClick;
		UIEventListener.Get(nickNameCancelBtn).onClick = nickNameCancelBtnClick;
		UIEventListener.Get(randomNameBtn).onClick = randomNickNameBtnClick;
		keyBoard._onFinished = finishKeyBoard;
		_instance = this;
		qinjia.Init();
	}
	void Start(){
		chatRoomTp.onFinished = finishTween;
		dmParentPanel = dmParent.GetComponent<UIPanel>();
		InvokeRepeating("SendTip", 0.0f, 300f);
	}
	/// <summary>
	/// Returns true only when the API reports online (1) and a nickname is stored. Without a
	/// nickname it hides other UI and opens the name panel. When offline it either reports no
	/// network or starts a login, returning false in both cases.
	/// </summary>
	public bool fayan(){
		if(GameMain.api.IsOnLine() == 1){
			if(string.IsNullOrEmpty(PlayerPrefs.GetString("nNickName"))){
				Inventory.Instance.KillGUI();
				showChangeName();
			}else{
				return true;
			}
		}else if (!LDUtil.HasNet()) {
			Notify.Notification(T.UI("ChatRoom need network"), Color.red, 2f);
		} else {
			Notify.Notification(T.UI("Connecting server"), Color.red, 2f);
			GameMain.api.Login(LDUtil.UserID, string.Empty);
		}
		return false;
	}
	void SendMes(){
		mesManage.Send(uiInputLabel.text);
		inputParent.SetActive(false);
		StartCoroutine(waitingSend());
	}

	//创建弹幕
	void createDM(string text,Vector3 position,string color){
		GameObject  go = Instantiate(dmObject) as GameObject;
		DM dm = go.GetComponent<DM>();
		dm.Init(text,color);
		go.transform.parent = dmParent;
		go.transform.localPosition = position;
		go.transform.localScale = dmObject.transform.localScale;
	}
	public void showChangeName(){
		nickNameInput.text =  _dictionaryManager.getRandomName();
		changeNamePanel.SetActive(true);
	}

	internal void GetMessage(string name, gotye.GotyeMessage message) {
		// The builder is a shared field, so it is emptied before each message.
		stringBuilder.Remove(0,stringBuilder.Length);
		// Text is expected as "name:text", as MesManage builds it. For "Ann:hi", userName is "Ann"
		// and value keeps the colon as ":hi"; the danmaku drops the colon with Substring(1).
		string userName = NGUITools.StripSymbols(message.Text.Substring(0,message.Text.IndexOf(':')));
		string value = NGUITools.StripSymbols(message.Text.Substring(message.Text.IndexOf(':')));
		stringBuilder.Append("[ADD8E6]");
		stringBuilder.Append(userName);
		stringBuilder.Append("[-]");
		stringBuilder.Append("[D1D1D1]");
		stringBuilder.Append(value);
		stringBuilder.Append("[-]");
		textList.Add(stringBuilder.ToString());
		if(isOpenDm){
			createDM(value.Substring(1),new Vector3(440,UnityEngine.Random.Range(200,-200),0),_dictionaryManager.getRandomColor());
		}
	}
	void switchBtnClick(GameObject go){
		// Tween endpoints are captured once, from the panel's position at the first click, with
		// the target 275 units to the right.
		if(!Adaption){
			Adaption = !Adaption;
			chatRoomTp.from = chatRoom.transform.localPosition;
			chatRoomTp.to = chatRoom.transform.localPosition + new Vector3(275,0,0);
		}
		if(isChatShow){
			switchBtnTr.Play(false);
			chatRoomTp.Play(false);
			switchBtnCollider.enabled = false;
		}else{
			switchBtnTr.Play(true);
			chatRoomTp.Play(true);
			// The collider stays off until finishTween re-enables it, so the button cannot be
			// clicked again mid-slide.
			switchBtnCollider.enabled = false;
			if (!LDUtil.HasNet()) {
				Notify.Notification(T.UI("ChatRoom need network"), Color.red, 2f);
			} else if(GameMain.api.IsOnLine() != 1){
				GameMain.api.Login(LDUtil.UserID, string.Empty);
			}
		}
		isChatShow = !isChatShow;
	}
	void submitBtnClick(GameObject go){
		if(!string.IsNullOrEmpty(uiInputLabel.text)){
			SendMes();
			uiInputLabel.text = string.Empty;
			uiInputLabel.selected = false;
		}
	}
	void fayanBtnClick(GameObject go){
		if(tempTime == 0){
			if(fayan()){
				keyBoard.SetFocus();
			}
		}else{
			// Shows the remaining wait: with tempTime 2 and maxWaitTime 5, it asks the user to
			// wait 4 more seconds.
			textList.Add(string.Format(T.UI("[FF4500]Please wait for {0} seconds[-]"), maxWaitTime - tempTime + 1));
		}
	}
	void danmuBtnClick(GameObject go){
		isOpenDm = !isOpenDm;
		dmParentPanel.enabled = isOpenDm;
		// The hash comparison of the two strings picks danmu1 when danmaku is on and danmu2 when
		// it is off.
		dmSprite.spriteName = isOpenDm.ToString().GetHashCode() == true.ToString().GetHashCode()?"danmu1":"danmu2";
	}
	void contentDrag(GameObject go, Vector2 delta){
		Debug.Log(delta.y);
		textList.OnScroll(-delta.y* Time.deltaTime * 0.6f);
	}
	void nickNameOKBtnClick(GameObject go){
		if(string.IsNullOrEmpty(nickNameInput.text)){
			Notify.Notification(T.UI("Please enter a nickname"), Color.red, 1f);
			return;
		}
		string para = nickNameInput.text;
		int paraCount = 0;
		// Chinese characters in the matched range count as 2 and all others as 1. Five such
		// characters total 10 and pass; five plus one letter total 11 and are rejected.
		for(int i = 0 ; i < para.Length; i++){
			if(Regex.IsMatch(para[i].ToString(),"[\u4e00-\u9fbb]+$")){
				paraCount += 2;
			}else{
				paraCount ++;
			}
		}
		if(paraCount > 10){
			Notify.Notification(T.UI("Please less than 10 characters"), Color.red, 2f);
			return;
		}
		
		GotyeUser user = GameMain.api.GetLoginUser();
		user.NickName = nickNameInput.text;
		GotyeStatusCode code = GameMain.api.ReqModifyUserInfo(user,"");
	}
	void nickNameCancelBtnClick(GameObject go){
		Inventory.Instance.GameMode();
	}
	void randomNickNameBtnClick(GameObject go){
		nickNameInput.text =  _dictionaryManager.getRandomName();
	}
	public void finishTween(UITweener tw) {
		switchBtnCollider.enabled = true;
	}
	/// <summary>
	/// Code 1 forwards the name to LDUtil, with gameChangeNickName as the callback. Any other code
	/// replaces the input with a random name.
	/// </summary>
	public void qinjiaChangeNickName(int code){
		switch(code){
		case 1:
			LDUtil.instance.changeNickName(nickNameInput.text,gameChangeNickName);
			break;
		default:
			nickNameInput.text = _dictionaryManager.getRandomName();
			Notify.Notification(T.UI("Nickname is not legitimate"), Color.red, 1f);
			break;
		}
	}

	void finishKeyBoard(string result){
		if(!string.IsNullOrEmpty(result)){
			mesManage.Send(result);
			StartCoroutine(waitingSend());
		}
	}
	public void gameChangeNickName(int code){
		switch(code){
		case 1:
			GotyeUser user = GameMain.api.GetLoginUser();
			// Storing the nickname here is what lets fayan return true on later posts.
			PlayerPrefs.SetString("nNickName",user.NickName);
			PlayerPrefs.Save();
			Notify.Notification(T.UI("Welcome to join,") + user.NickName,Color.green,3f);
			break;
		default:
			nickNameInput.text = _dictionaryManager.getRandomName();
			break;
		}
		
	}
	/// <summary>
	/// Raises tempTime once per second up to maxWaitTime, then sets it to 0, so a limit of 5 gives
	/// about five seconds of cooldown.
	/// </summary>
	IEnumerator waitingSend(){
		while(tempTime < maxWaitTime){
			tempTime ++;
			yield return new WaitForSeconds(1);
		}
		tempTime = 0;
	}
	void SendTip(){
		int curLvl = CharPrefs.Current().GetInt("Current Level");
		string value = String.Empty;
		Vector3 v3 = new Vector3(440,180,0);
		value = GetGMmessage(curLvl);
		textList.Add(T.UI("[FF4500]Hint: ")+"[FF4500]" +value);
	}

	/// <summary>
	/// Picks a hint without repeats. A tier change empties the pool, and each pick removes its
	/// entry. An empty pool is refilled by copying the tier's list, using the traditional Chinese
	/// list when that language is set. At level 35 with an empty pool, it copies s2 and draws one
	/// entry.
	/// </summary>
	string GetGMmessage(int _curLvl)
	{
		string _tmpMessage = string.Empty;

		int tmpState = 0;
		// Levels up to 30, negatives included, give tier 0; levels 31 to 40 give tier 1; levels
		// above 40 give tier 2.
		if (_curLvl < 0)
		{
			tmpState = 0;
		}
		else if (_curLvl <= 30)
		{
			tmpState = 0;
		}
		else if (_curLvl <= 40)
		{
			tmpState = 1;
		}
		else if (_curLvl > 40)
		{
			tmpState = 2;
		}

		if (m_lastState != tmpState)
		{
			m_listGMmessage.Clear();
		}

		if (m_listGMmessage.Count > 0)
		{
			int _rdIndex = UnityEngine.Random.Range(0, m_listGMmessage.Count);
			_tmpMessage = m_listGMmessage[_rdIndex];
			m_listGMmessage.RemoveAt(_rdIndex);
		}
		else
		{
			switch (tmpState)
			{
			case 0:
				if (T.currentLanguage == LanguageCode.ZH_TW)
				{
					m_listGMmessage = new List<string>(_dictionaryManager.st1);
				}
				else
				{
					m_listGMmessage = new List<string>(_dictionaryManager.s1);
					if (GameCommon.curQDType == EQDTYPE.ET_vivo)
					{
						// Only the copy changes: on the vivo channel, entry 1 repeats entry 0.
						m_listGMmessage[1] = m_listGMmessage[0];
					}
				}
				break;
			case 1:
				if (T.currentLanguage == LanguageCode.ZH_TW)
				{
					m_listGMmessage = new List<string>(_dictionaryManager.st2);
				}
				else
				{
					m_listGMmessage = new List<string>(_dictionaryManager.s2);
				}
				break;
			case 2:
				if (T.currentLanguage == LanguageCode.ZH_TW)
				{
					m_listGMmessage = new List<string>(_dictionaryManager.st3);
				}
				else
				{
					m_listGMmessage = new List<string>(_dictionaryManager.s3);
				}
				break;
			}
			int _rdIndex = UnityEngine.Random.Range(0, m_listGMmessage.Count);
			_tmpMessage = m_listGMmessage[_rdIndex];
			m_listGMmessage.RemoveAt(_rdIndex);
		}

		m_lastState = tmpState;

		return _tmpMessage;
	}

	public override void showWindow(){
		
	}
	
	public override void closeWindow(GameObject go){
	}
}
