/*
 * Keeps one selected slot among slots: Start subscribes to every slot's click, and each click
 * clears the previous slot's selected flag and sets the clicked one.
 */
using UnityEngine;

public class UISlotSelector : MonoBehaviour
{
	public UIItemSlot[] slots;	
	public Inventory inventory;

	public int selectedIndex = -1; 

	void OnClickedStorage(UIItemSlot slot)
	{
		if(selectedIndex >= 0) slots[selectedIndex].selected = false;	

		for(int i = 0; i < slots.Length; i++)
		{
			if(slots[i] == slot) selectedIndex = i; 
		}

		slots[selectedIndex].selected = true; 
	}

	void ManageStorage()
	{
		foreach(UIItemSlot slot in slots)
		{
			slot.OnClicked +=OnClickedStorage;
		}
	}

	void Start()
	{
		ManageStorage();
	}
}
