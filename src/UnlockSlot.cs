/*
 * Holds the storage slot, sku and price widgets for unlocking a slot; its handlers have empty
 * bodies.
 */
using UnityEngine;

using UnityEngine.UI;


public class UnlockSlot : MonoBehaviour {

	public UIStorageSlot uiSlot;

	public string sku;

	public UILabel priceLabel;

	public UISprite priceIcon;

	void OnEnable () 
	{  
	}
	
	void OnDisable () 
	{
	}

	public void OnClicked (UIItemSlot uislot) 
	{

	}

}
