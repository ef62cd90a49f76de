/*
 * Storage slot bound to a single equipment position, SlotType, of an InvEquipment; it only holds
 * items whose base slot matches that position.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIStorageSlot
{	
	public InvBaseItem.Slot SlotType;
	public InvEquipment equip;

	//===================================================================================================
	// Hook up the Item Storage through this function
	public override void Start ()
	{
		base.Start();
		Bind(equip[SlotType]);
	}
	
	//===================================================================================================
	public override bool CanTake (InvGameItem item)
	{
		// A null item is always allowed so that the slot can be emptied; after the type check, the
		// base stacking rules still apply.
		if (item == null)
			return true;
			
		if (item.baseItem.slot != SlotType)
			return false;
			
		return base.CanTake(item);
	}
	
	//===================================================================================================
	public override bool CanAccept (InvGameItem item)
	{
		if (item == null)
			return true;
		
		return item.baseItem.slot == SlotType;
	}
}
