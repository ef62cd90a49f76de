using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sample example script showing how the new profile template can be instantiated and its values changed before adding it to the storage.
/// </summary>	

[AddComponentMenu("NGUI/Examples/UI Account Storage")]
public class UIAccountStorage : MonoBehaviour
{
	/// <summary>
	/// Builds one button per stored account and a final "new account" button, then links up/down
	/// navigation between them.
	/// </summary>
	public AccountDisplay template;
	public AccountDisplay newAccountTemplate;
	public UILabel newProfileNameInput;
	public UILabel errorLabel;
	public GameObject newAccount;
	public MenuActions menuActions;
	public UIAutoButtonKey defaultKey;

	public UIInput AccountID;
	public UIInput AccountPwd;
	public GameObject LoginAccountPanel;
	public GameObject LoginingPanel;
	public UILabel loginUilabel;

	public List<GameObject> slots = new List<GameObject>();
	private string userId = string.Empty;
	private string password = string.Empty;

	public void ClearList () { Helper.DestroyChildren(gameObject, false); slots.Clear(); }
	void OnEnable () { Refresh(); SetFocus(); }

	public void SetFocus()
	{
		Debug.Log("Setting focus to first profile");
		
		if (!NGUITools.GetActive(gameObject )) return;
		
		// Start the navigation with the first profile, as because there is no other
		// profile that the button could navigate to.
		if (slots.Count > 0)
		{
			UIAutoButtonKey button = slots[0].GetComponentInChildren<UIAutoButtonKey>();
			
			UIAutoButtonKey.currentDefault = button;
			
			// Start the focus with this new button so that navigation works.
			button.Select();
		}
	}

	public void Refresh ()
	{
		ClearList();

		List<string> accountList = AccountSystem.account_List;

		// With no cached list, the ids are fetched and getUserIdsResult calls Refresh again once
		// they arrive.
		if (accountList == null) {
			
			AccountSystem.GetInstance().GetUsersID (getUserIdsResult);
		} else {
		
			Debug.Log("The accounts are " + accountList.Count());

			if (template != null) {
			
				Transform t = transform;
				
				for (int i = 0; i < accountList.Count(); ++i) {
			
					AccountDisplay item = Instantiate(template) as AccountDisplay;
					item.OnClick += OnClickAccount;
				
					item.SetLabel(accountList[i]);
				
					GameObject go = item.gameObject;
					slots.Add(go);
				
					Transform tr = go.transform;
					tr.parent = t;
					tr.localPosition = Vector3.zero;
					tr.localRotation = Quaternion.identity;
					tr.localScale = Vector3.one;
					
				}
			
				// add the new player button on at the end after.
			
				AccountDisplay newItem = Instantiate(newAccountTemplate) as AccountDisplay;
				newItem.OnClick += OnNewAccount;
				
				GameObject newGo = newItem.gameObject;
				slots.Add(newGo);
				
				Transform newTr = newGo.transform;
				newTr.parent = t;
				newTr.localPosition = Vector3.zero;
				newTr.localRotation = Quaternion.identity;
				newTr.localScale = Vector3.one;
				
			}

			// Now that the buttons are present, we need to set up the navigation.
			// so that they navigate up and down. We also need the new account button 
			// to be able to navigate to the two previous account buttons.
			
			for (int i = 0; i < slots.Count; ++i)
			{
				// With only the new-account button present, slots.Count - 2 is negative, so no
				// down target is set. The last account never points down to the new-account
				// button.
				UIAutoButtonKey thisButton = slots[i].GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
				
				// if not next button, point 'up' to previous item
				if (i > 0) thisButton.upTarget = slots[i-1].GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
				// if not last (minus 2 because new account) button, point 'down' to next item
				if (i < slots.Count - 2) thisButton.downTarget = slots[i+1].GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
				// all buttons point left to the back arrow
				thisButton.leftTarget = defaultKey;
				
			}
			
			// Finally make sure that the first button points up to itself, so you can't
			// move up from this position.
			
			UIAutoButtonKey firstButton = 
				slots.First().GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
			// Self-reference here stops navigation moving above the first entry; slots.First()
			// throws if slots is empty.
			firstButton.upTarget = firstButton;
			
			SendMessage("Reposition");
		}
	}

	void OnClickAccount (string account)
	{
		Debug.Log ("Clicked on account " + account);
		checkAccountHasPwd (account);
	}
	
	void checkAccountHasPwd (string account)
	{
		// The id is remembered here so the async callback knows which account was checked; the
		// password is always empty on this path.
		userId = account;
		password = string.Empty;
		AccountSystem.GetInstance ().HasAccountPw (account, checkAccountPwdCallback);
	}
	
	void checkAccountPwdCallback (Dictionary<string, object> table)
	{
		// Here "0" (no password) signs in at once and "1" (a password) asks for it first.
		if (table ["result"].ToString () == "0") {
			LDUtil.UserID = userId;
			LDUtil.Pwd = password;
			AccountSystem.IsLogin = true;
			AccountSystem.isLoginning = false;
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		} else if (table ["result"].ToString () == "1") {
			// An account with a password asks for it; OnLoginAccount signs in with it.
			AccountID.text = userId;
			AccountPwd.text = string.Empty;
			LoginAccountPanel.SetActive (true);
		} else if (table ["result"].ToString () == "10002") {
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			Notify.Notification ("账号或密码错误", Color.red, 2);
		} else {
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			Notify.Notification ("登录失败，请稍后再试", Color.red, 2);
		}
	}

	void OnLoginAccount ()
	{
		userId = AccountID.text;
		password = AccountPwd.text;
		AccountSystem.GetInstance ().Login (userId, password, LoginResult);
	}

	void OnNewAccount (string str)
	{
		AccountSystem.GetInstance ().Reg (RegResult);
	}

	void OnCreateAccount ()
	{
		AccountSystem.GetInstance ().Reg (RegResult);
	}

	public void RegResult (Dictionary<string, object> table)
	{
		if (table ["result"].ToString () == "1") {
			LDUtil.UserID = table ["userId"].ToString ();
			// A newly registered account has no password, which later makes OpenSyncPanel ask for
			// one.
			LDUtil.Pwd = string.Empty;
			AccountSystem.IsLogin = true;
			AccountSystem.isLoginning = false;
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		} else if (table ["result"].ToString () == "10002") {
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			Notify.Notification ("账号或密码错误", Color.red, 2);
		} else {
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			Notify.Notification ("登录失败，请稍后再试", Color.red, 2);
		}
	}

	public void getUserIdsResult (Dictionary<string, object> table)
	{
		if (table ["result"].ToString () == "1") {
			List<object> userIDList = table ["list"] as List<object>;
			AccountSystem.account_List.Clear ();
			for (int i = 0; i < userIDList.Count; i++) {
				AccountSystem.account_List.Add (userIDList [i].ToString ());
			}
			// The first returned id becomes the current user; an empty list keeps the current one.
			if (AccountSystem.account_List.Count > 0)
				LDUtil.UserID = AccountSystem.account_List [0];
			Refresh ();
			SetFocus ();
			
		}
	}

	public void LoginResult (Dictionary<string, object> table)
	{
		if (table ["result"].ToString () == "1") {
			LDUtil.UserID = userId;
			LDUtil.Pwd = password;

			AccountSystem.IsLogin = true;
			AccountSystem.isLoginning = false;

			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (true);
			loginUilabel.text = "正在下载地图,请稍后...";
			SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		} else if (table ["result"].ToString () == "10002") {
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			Notify.Notification ("账号或密码错误", Color.red, 2);
		} else {
			LoginAccountPanel.SetActive (false);
			LoginingPanel.SetActive (false);
			Notify.Notification ("登录失败，请稍后再试", Color.red, 2);
		}
	}
}
