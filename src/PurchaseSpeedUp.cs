/*
 * Lets the player spend diamonds to finish a countdown early. While enabled, Update prices the
 * remaining time and disables the component when the timer ends; OnEnable and OnDisable swap the
 * button and state objects. Purchase spends the last computed cost, records it, raises OnPurchase
 * and disables the component.
 */
using UnityEngine;
using System;
using BlockStory.MiniJSON;

public class PurchaseSpeedUp : MonoBehaviour 
{ 
	public UIDisplayTime displayTime;
	public UILabel labelCost;	
	
	public float costPerMinute;	
	protected int currentCost;
	
	// User Purchased SpeedUp action
	public event Action OnPurchase;
	
	public GameObject purchaseButton;
	public GameObject enabledSpeedUp;
	public GameObject disabledSpeedUp;
	
	public Inventory settings;
	public ABTestingVariant variant;
		
	void OnEnable() {
		Debug.Log("PURCHASE SPEED: Enabled", this.gameObject);
		if (purchaseButton!=null) purchaseButton.SetActive(true);
		if (enabledSpeedUp!=null) enabledSpeedUp.SetActive(true);
		if (disabledSpeedUp!=null) disabledSpeedUp.SetActive(false);
		displayTime.enabled = true;
		labelCost.enabled = true;
	}
	
	protected virtual void Update() {
		
		float time = (float)(displayTime.finalTime - DateTime.Now).TotalMinutes;
		if (time < 0) {
			Debug.Log("PURCHASE SPEED: Ending timer");
			this.enabled = false;
		}
		else {
			// Rounds up, so 2 per minute with 3.2 minutes left costs ceil(6.4) = 7.
			currentCost = (int) Math.Ceiling(costPerMinute * time);
			labelCost.text = currentCost.ToString();
		}
	}
	
	void OnDisable() {
		Debug.Log("PURCHASE SPEED: Disabled", this.gameObject);
		if (purchaseButton!=null) purchaseButton.SetActive(false);
		if (enabledSpeedUp!=null) enabledSpeedUp.SetActive(false);
		if (disabledSpeedUp!=null) disabledSpeedUp.SetActive(true);
		displayTime.enabled = false;
		labelCost.enabled = false;
	}
	
	void FixedUpdate()
	{
		// Pressing N triggers the same purchase as the button.
		if(Input.GetKeyDown(KeyCode.N))
			UseButton();
	}



	public void UseButton()
	{
		Purchase();

	}
	
	public void Purchase()
	{
		// Nothing is spent when DiamondManager.CanCostDiamond refuses or when no positive cost has
		// been computed yet; a balance below the cost shows the more-diamonds prompt instead.
		if (!DiamondManager.CanCostDiamond()) return;
		
		if (currentCost>0) {
			if (DiamondManager.value >= currentCost) {
				DiamondManager.Spend(currentCost);
				// useDiamond logs the spend and saves at once.
				DiamondDataPrefs.GetInstance().useDiamond(currentCost, DateTime.Now.ToString());
				if (variant!=null) variant.TrackGoal ("Purchased", currentCost);
				if (OnPurchase!=null) OnPurchase();
				this.enabled = false;
				if (!NGUITools.mute) {
				    GameObject.FindWithTag("PurchaseSounds").audio.Play();
				}
			} else {
				// display notificaiton banner
				settings.ShowMoreDiamond(currentCost);
			}
		}
	}
}
