/*
 * A crafting storage slot that ignores drag notifications and refreshes its shown item on Start.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UICraftingSlot : UIStorageSlot
{
	public GameObject[] craftOutputSlots;
	
	protected override void ItemDragged(InvGameItem item)
	{
	}
	
	public override void Start ()
	{
		base.Start ();
		UpdateItem();
	}
}
