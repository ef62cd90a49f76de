/*
 * Keeps a UIRadios selection in PlayerPrefs under Key. One second after start it loads the saved
 * value, or DefaultValue, and reports it to eventReceiver. Every later change coming back through
 * OnListChange is saved and reported the same way.
 */
using UnityEngine;
using System.Collections;

public class RadiosPreference : MonoBehaviour {

	public UIRadios list;
	public GameObject eventReceiver;
	public string functionName;
	public string Key;
	public string DefaultValue;

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(1);
		
		string v=PlayerPrefs.GetString(Key, DefaultValue);
		list.eventReceiver=gameObject;
		// Sends the radios' change messages to OnListChange on this object.
		list.functionName="OnListChange";
		
		if(eventReceiver!=null) eventReceiver.SendMessage(functionName,v,SendMessageOptions.DontRequireReceiver);
		Set(v);
	}

		public void OnListChange(string v){
		PlayerPrefs.SetString(Key,v);
		
		if(eventReceiver!=null) eventReceiver.SendMessage(functionName,v,SendMessageOptions.DontRequireReceiver);		
	}
	
	public void Set(string v){
		list.selection=v;
	}
	
	public string Get(){
		return list.selection;
	}
}
