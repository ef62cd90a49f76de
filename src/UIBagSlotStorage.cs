/*
 * Maps the Quick Slot 5, 6 and 7 buttons to left clicks on the first three child slots. They only
 * act while the Inventory on the object tagged Settings reports no open window.
 */
using UnityEngine;

public class UIBagSlotStorage : UIItemStorage 
{	
	Inventory settings;
	
	void ClickItem(int index)
	{
		Debug.Log ("Pressing quick slot " + index);
	  	GameObject quickSlot = transform.GetChild(index).gameObject;
		if (quickSlot != null)
			quickSlot.SendMessage ("OnLeftClick");
	}
		
	void Update()
	{
		// Looked up each frame until found, then cached.
		if (settings == null)
		{
			GameObject tagged = GameObject.FindWithTag("Settings");
			if (tagged != null)
				settings = tagged.GetComponent<Inventory>();
		}
		
		if (settings != null)
		{
			if ((!settings.isWindowOpen()))
			{			
				if (Input.GetButtonUp("Quick Slot 5"))
				{
					ClickItem(0);
				}
				
				if (Input.GetButtonUp("Quick Slot 6"))
				{
					ClickItem(1);
				}
				if (Input.GetButtonUp("Quick Slot 7"))
				{
					ClickItem(2);
				}
			}
		}
	}
}
