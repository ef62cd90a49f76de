/*
 * Initialises Unibiller on Awake and logs the state that onBillerReady reports when it fires.
 */
using UnityEngine;

public class InitUnibiller : MonoBehaviour {
	public void Awake() { 
		// Set up a listener for the onBillerReady event.
		Unibiller.onBillerReady += onInitialised;
		Unibiller.Initialise(null);
	}
	private void onInitialised(UnibillState result) {
		Debug.Log("Unibill initialized result "+result);
	}
}
