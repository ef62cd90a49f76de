using System;
using System.Linq;

using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Sample example script showing how the new profile template can be instantiated and its values changed before adding it to the storage.
/// </summary>	

[AddComponentMenu("NGUI/Examples/UI Accounts Storage")]
public class UIAccountsStorage : MonoBehaviour
{
	/// <summary>
	/// Same layout as UIAccountStorage but without the new-account button or navigation links;
	/// clicks are forwarded to the login view.
	/// </summary>
	public AccountDisplay template;
	public GameObject loginView;
	
	public List<GameObject> slots = new List<GameObject>();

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

		// Unlike UIAccountStorage there is no null check here, so account_List must already be
		// loaded.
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
		}

		SendMessage("Reposition");
	}
	
	void OnClickAccount (string account)
	{
		Debug.Log ("Clicked on account " + account);
		loginView.SendMessage("OpenChangeAccountPanelWithAccount",account);
	}
}
