/*
 * A singleton busy overlay. show sets a duration, puts the current scene's UI into a busy state
 * and starts a coroutine that calls stop after that many seconds. stop restores the scene's UI and
 * hides the overlay.
 */
using UnityEngine;
using System.Collections;

public class WaitingWindow : MonoBehaviour {
	private static WaitingWindow _instance;
	public GameObject Panel;
	public UILabel labNotify;

	public static WaitingWindow Instance
	{
		get
		{
			return _instance;
		}
	}

	float durationTime;
	
	// Use this for initialization
	void Awake () {
		_instance = this;
		// Hidden at start. Instance still works while the overlay is hidden, because _instance is
		// assigned first; isShow reports false until show runs.
		_instance.gameObject.SetActive (false);
		labNotify.text = "正在创建订单中...";
	}

	public static bool isShow(){
		return _instance != null && _instance.gameObject.activeInHierarchy;
	}

	public void show(float _time,string showText=""){
        if (Application.loadedLevelName == "PlayingMobile" || Application.loadedLevelName == "PlayingMobileMines")
        {
            Inventory.Instance.KillGUI();
        }
        else if (Application.loadedLevelName == "Menu")
        {
            MenuBuyDiamond.Instance.buying();
        }

		if (showText != string.Empty) {
			labNotify.text = showText;
		}else{
			labNotify.text = "正在连接服务器…"; 
		}
        

		// Stopping earlier coroutines makes a second show restart the countdown, so the old timer
		// cannot hide the window early.
		StopAllCoroutines ();
		durationTime = _time;
		_instance.gameObject.SetActive (true);
		StartCoroutine ("waiting");
	}

	public void stop(){
        // Both play scenes get back the GUI that show killed.
        if (Application.loadedLevelName == "PlayingMobile" || Application.loadedLevelName == "PlayingMobileMines")
        {
            Inventory.Instance.GameMode();
        }
        else if (Application.loadedLevelName == "Menu")
        {
            MenuBuyDiamond.Instance.buyFinish();
        }
		StopCoroutine ("waiting");
		_instance.gameObject.SetActive (false);
	}


	IEnumerator waiting(){
		yield return new WaitForSeconds(durationTime);
		stop ();
	}
}
