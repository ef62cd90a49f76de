/*
 * Builds the profile menu on enable: one ProfileDisplay per saved character plus a final
 * new-profile entry, linked for key navigation, with the first entry focused. Clicking a profile
 * loads it, saves it as DefaultCharacter and loads the play scene. Delete asks first, then
 * deletes, rebuilds the list and clears the default if it named that profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Displays a list of character profiles. Uses [type]ProfileDisplay[-] for each individual display.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Profile Storage")]
public class UIProfileStorage : MonoBehaviour {
	public ProfileDisplay template;
	public ProfileDisplay newProfileTemplate;
	public UILabel newProfileNameInput;
	public UILabel errorLabel;
	public GameObject newProfile;
	public MenuActions menuActions;	
    public UIAutoButtonKey defaultKey;

	public List<GameObject> slots = new List<GameObject>();
    private static Action ty;

	public void ClearList(){		
		Helper.DestroyChildren(gameObject,false);
		slots.Clear();
	}

	void OnEnable(){
		Refresh();
		SetFocus();
	}

    public void SetFocus()
    {
        Debug.Log("Setting focus to first profile");
        // Focus moves only while this object is active.
        if (!NGUITools.GetActive(gameObject)){
            return;
        }
        // Set the focus to the first button
        if (slots.Count > 0)
        {
            var firstButton = slots[0].GetComponentInChildren<UIAutoButtonKey>();
            UIAutoButtonKey.currentDefault = firstButton;
            firstButton.Select();
        }
    }
	
	public void Refresh(){
		ClearList();

		var profileList = CharPrefs.GetCharacters().ToArray();
        Debug.Log("The characters are " + profileList.Count());
		
		// Without a template, neither character slots nor the new-profile slot are created.
		if(template != null){
			Transform trans = transform;
			
			for(int i = 0; i < profileList.Count(); i++){
				// Create a new icon for each profile
				ProfileDisplay display = Instantiate(template) as ProfileDisplay;
				
				display.OnClick += OnClickProfile;
                display.OnDelete += OnClickDelete;
				display.SetLabel(profileList[i]);
				GameObject slot = display.gameObject;
				
				slots.Add(slot);
				
				Transform t = slot.transform;
				t.parent = trans;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}

            
			// The new-profile entry is added after all character slots; its click goes to
			// OnNewProfile.
			ProfileDisplay newDisplay = Instantiate(newProfileTemplate) as ProfileDisplay;
			newDisplay.OnClick += OnNewProfile;
			
			GameObject newSlot = newDisplay.gameObject;
			
			slots.Add(newSlot);
			
			Transform newt = newSlot.transform;
			newt.parent = trans;
			newt.localPosition = Vector3.zero;
			newt.localRotation = Quaternion.identity;
			newt.localScale = Vector3.one;
		} 

        for (int i = 0; i < slots.Count; i++){
            // The button comes from the slot's own GameObject, reached through its ReferenceObject
            // component.
            var selectableSlot = slots[i].GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
            if (i > 0) {
                selectableSlot.upTarget = slots[i - 1].GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
            }
            // Each slot links down to the next, the last profile to the new slot; the last slot's
            // down link is set below.
            if (i < slots.Count - 1) {
                selectableSlot.downTarget = slots[i + 1].GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
            }
            // Left from any slot goes to defaultKey.
            selectableSlot.leftTarget = defaultKey;
        }

        var firstButton = slots.First().GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
       
        // The first slot's up link points to itself, so Up at the top stays put.
        firstButton.upTarget = firstButton;

        var lastButton = slots.Last().GetComponent<ReferenceObject>().GetComponent<UIAutoButtonKey>();
        // The last slot and defaultKey link to each other. With characters A and B, Down goes A,
        // B, New, defaultKey, and Up from defaultKey returns to New.
        lastButton.downTarget = defaultKey;
        defaultKey.upTarget = lastButton;
        
		SendMessage("Reposition");
	}

	void OnClickProfile(string profile) {
		Debug.Log("Clicked on profile " + profile);
        CharPrefs.Load(profile);
        // If the prefs failed to load, the profile is not saved as default and no scene loads.
        if(CharPrefs.Current().isPrefsError){
            return;
        }
		PlayerPrefs.SetString("DefaultCharacter", profile);
		Debug.Log("Saved default profile with name: " + PlayerPrefs.GetString("DefaultCharacter"));
		menuActions.LoadPlayScene();
	}

	void OnClickDelete(string profile) {
		Debug.Log("Clicked delete on profile " + profile);
        var message = string.Format(T.UI("Are you sure you wish to delete character [FF0000]{0}[-]?"), profile);
		menuActions.Confirm(message, 
			() => {
				CharPrefs.DeleteCharacter(profile);
				Refresh();
				var currentDefault = PlayerPrefs.GetString("DefaultCharacter");
				// Clears the default only if it named the deleted profile.
				if (currentDefault == profile) {
					Debug.Log("Deleted default profile with name: " + PlayerPrefs.GetString("DefaultCharacter"));
					PlayerPrefs.DeleteKey("DefaultCharacter");
				}
			},
			() => { });
	}

	void OnNewProfile(string str) {
		Debug.Log("Clicked new profile");
		errorLabel.text = String.Empty;

		// Clears the error text, then sends OnClick to components on this object.
		SendMessage("OnClick");
	}

	/// <summary>
	/// Unlike UICreateProfile, this does not save DefaultCharacter.
	/// </summary>
	void OnCreateProfile() {
		
        try {
			CharPrefs.Create(newProfileNameInput.text);
			
			menuActions.LoadPlayScene();
        } catch (Exception e) {
			Debug.LogError(e);
			errorLabel.text = e.Message;
        }
	}
}
