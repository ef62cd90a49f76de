using UnityEngine;

/// <summary>
/// Child class of the UIEquipmentSlot used in the character panel. Unequips the item when the corresponding equipment slot is clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIPlayerPanelSlot : UIEquipmentSlot
{
	public InventoryCollector inventory;

	override public void OnLeftClick ()
	{
		InvGameItem myitem = observedItem;
		// The item goes back only when the whole stack fits; otherwise the slot keeps it
		// unchanged.
		if(myitem != null && inventory.CanCollect(myitem.name, myitem.data, myitem.count))
		{
			inventory.Collect(myitem.name, myitem.data, myitem.count);

			Replace(null);
			UpdateCursor();
		}
	}
}
