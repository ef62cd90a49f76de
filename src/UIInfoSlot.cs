/*
 * Drop target that never keeps an item. observedItem is always null and Replace hands the item
 * straight back, so a drop only fills the description panel and then returns the dragged item to
 * its origin slot.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIInfoSlot : UIItemSlot
{
	public RecipeItemDescription info;
	
	public override InvGameItem observedItem
	{
		get
		{
			return null;
		}
	}
	
	public override InvGameItem Replace (InvGameItem item)
	{
		return item; // Do NOT replace.
	}
	
	public override void OnClick()
	{
		if (mDraggedItem == null)
		{
			// With nothing being carried, a tap shows usage help instead of a description.
			info.Initialize(T.UI("Help"), T.UI("Drag any item here to see it's description.\n\nTap and hold a stack to move all the items.\n\nTap and hold a stack with 1 finger, and tap an empty slot with another finger to split the stack."));
		}
		else
		{
			info.Initialize(mDraggedItem, mDraggedItem.color, null, true);
			
			if (UIItemSlot.dragOrigin != null)
			{
				UIItemSlot.dragOrigin.OnCancelDrag();
				ClearDrag();
				NGUITools.PlaySound(placeSound);
			}
		}
	}

	public override void DropAll (UIItemSlot source)
	{
		if (mDraggedItem == null)
			return;				
		
		InvGameItem item = InvDatabase.CreateItem(mDraggedItem);
		// The description is shown for a fresh copy whose count is set to its durability value;
		// the dragged item itself is not changed.
		item.count = item.durability;
		info.Initialize(item, item.color, null, true);
		
		if (source != null)
		{
			source.OnCancelDrag();
			ClearDrag();
			NGUITools.PlaySound(placeSound);
		}	
	}
}
