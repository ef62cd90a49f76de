/*
 * Drives the daily gift button, whose light shows whether a normal or VIP award is due. It opens a
 * GiftInventory window with the award lists returned by LDUtil.requestVIP. A click always requests
 * that data and sets waitingConnect so the reply opens the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftButton : MonoBehaviour {
	public Attention buttonLight;
	public GameObject window;
	public GameObject parent;
	private QuestManager questManager;

	string giftKey = "GiftDate";
	string vipgiftKey = "vipGiftDate";
	bool waitingConnect;
	private void Awake(){
		UIEventListener.Get(gameObject).onClick = openWindow;
	}
	private void Start(){
		questManager = QuestManager.instance;
		if(LDUtil.HasNet()){
			Invoke("ASKData",1f);
		}else{
			buttonLight.enabled = true;
		}
	}
	/// <summary>
	/// Runs one second after Start when there is network, and requests data only if VIP info has
	/// not yet been fetched.
	/// </summary>
	private void ASKData(){
		if(!LDGameState.GetVIPinfo){
			LDUtil.instance.requestVIP(Callback, SpecialGiftInventory.SpecialAwardStatus == -1 ? true :false);
		}
	}
	private void Callback(int awardState,List<LDDailyAwards.awardItem> nornalAwards ,List<LDDailyAwards.awardItem> vipAwards){
		// check runs first, so the light is refreshed on every reply. The window opens by itself
		// only when an award is due, the new-player quest flag is set and the special award status
		// is -1; otherwise it opens only after a click.
		if(check() && questManager.newPlayerQuest && SpecialGiftInventory.SpecialAwardStatus == -1){
			showWindow();
			GiftInventory.Instance.InitData(nornalAwards, vipAwards,awardState);
		}else{
			if(waitingConnect){
				showWindow();
				waitingConnect = false;
				GiftInventory.Instance.InitData(nornalAwards, vipAwards,awardState);
			}
		}
	}
	private void showWindow(){
		// The prefab is instantiated under parent only when no GiftInventory exists, copying the
		// prefab's local position and scale.
		if(GiftInventory.Instance == null){
			GameObject go = Instantiate(window) as GameObject;
			reset(go);
		}
		GiftInventory.Instance.showWindow();
		GiftInventory.Instance.closeWindowFunc = closeGiftWindow;
	}
	private void openWindow(GameObject go){
			if(LDUtil.HasNet()){
				Notify.Notification(T.UI("Requesting data"), Color.green, 2f);
				LDUtil.instance.requestVIP(Callback,true);
				waitingConnect = true;
			}else{
				Notify.Notification(T.UI("Please check your network"), Color.red, 2f);
				
			}



	}
	private void reset(GameObject go){
		go.transform.parent = parent.transform;
		go.transform.localPosition = window.transform.localPosition;
		go.transform.localScale = window.transform.localScale;
	}
	private bool check(){
		// The light turns on when the normal gift key reports a new day, or, for VIP players, when
		// the VIP gift key does. The return value mirrors the light.
		if(LDUtil.instance.NewDay(giftKey)){
			buttonLight.enabled =true;
			return true;
		}
		else{
			buttonLight.enabled =false;
			if(LDGameState.VIP){
				if(LDUtil.instance.NewDay(vipgiftKey)){
					buttonLight.enabled =true;
				}
				else{
					buttonLight.enabled = false;
				}
			}
		}
		return buttonLight.enabled;
	}
	private void closeGiftWindow(){
		check();
		LDUtil.instance.AskNetTime();
	}
}
