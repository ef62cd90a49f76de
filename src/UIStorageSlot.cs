/*
 * Shows and edits the item held in one ItemSlot. Bind moves the OnItemChange subscription from the
 * previous slot to the new one and refreshes, so any later change to the slot redraws this cell
 * through UpdateItem. Items with a count of zero or less are treated as empty, and a locked slot
 * refuses takes and drops and hides its icon, count and collider. Pressing shows the item name for
 * about a second, and each refresh may also point tutorial hand hints at craft table cells.
 */
using UnityEngine;
using System;

/// <summary>
/// This class binds the item stored in the provided inventory storage to be observed and displayed by this slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	// Observed item inside the UI Cell
	
	public ItemSlot slot;

	public UISprite LockedSprite = null; 
	public UISprite UnlockedSprite = null; 
	
	public UILabel itemName;

	public static event Action<InvGameItem> OnAnyItemChange;

	/// <summary>
	/// Null when nothing is bound or the stored item has a count of zero or less; otherwise the
	/// stored item.
	/// </summary>
	public override InvGameItem observedItem { get { return (slot != null && slot.item != null && slot.item.count <= 0) ? null : (slot == null ? null : slot.item); } }
	
	public override InvGameItem Replace (InvGameItem item)
	{
		// Returns the item that was in the slot; with nothing bound, the incoming item is handed
		// back.
		if (item != null && item.count <= 0) item = null;

		if(slot != null)
		{
			InvGameItem retVal = slot.item;
			slot.item = item;
			return retVal;
		}
		else
		return item;
	}

	protected virtual void OnItemChanged (ItemSlot slot) {
		UpdateItem();
	}

	public void Bind (ItemSlot slot) {
		// Unsubscribing first keeps the old slot from redrawing this cell, and rebinding the same
		// slot leaves a single handler.
		if(this.slot != null){
			this.slot.OnItemChange -= OnItemChanged;
		} 

		this.slot = slot;

		if(slot != null){
			slot.OnItemChange += OnItemChanged;
		}

		UpdateItem();
	}

	public override bool CanTake (InvGameItem item)
	{
		// Both checks read slot.Locked, so a slot must be bound before they are called.
		if(slot.Locked) return false;

		return base.CanTake(item);
	}

	public override bool CanAccept (InvGameItem item)
	{
		if(slot.Locked) return false;
		return base.CanAccept(item);
	}

	/// <summary>
	/// Refresh the visuals.
	/// </summary>
	
	public override void UpdateItem ()
	{
		// Nothing is refreshed until both an icon and a slot exist.
		if (icon == null || slot == null) return;

		if(LockedSprite != null) LockedSprite.gameObject.SetActive(slot.Locked);
		if(UnlockedSprite != null) UnlockedSprite.gameObject.SetActive(!slot.Locked);

		if(icon != null && slot != null)
		{
			if(icon != null) icon.enabled = !slot.Locked;

			if (slot.item != null) icon.color = slot.item.color;
		}
		
		if(countLabel != null) countLabel.gameObject.SetActive(!slot.Locked);

		// Turning off the collider stops a locked cell from taking clicks, and only unlocked cells
		// reach the base refresh.
		collider.enabled = !slot.Locked;
		UIAutoButtonKey UIAButtonKey = GetComponent<UIAutoButtonKey>();
		if(UIAButtonKey != null) UIAButtonKey.enabled = !slot.Locked;

		if(!slot.Locked){ base.UpdateItem(); } else
		{
			durabilityBar.SetActive(false); 
		}

		showQuestHand ();
	}

	public void DisableUnlockedSprite()
	{
		UnlockedSprite.gameObject.SetActive(false);
	}

	#region Item Name Display

	public override void OnPress (bool pressed)
	{
		base.OnPress(pressed);

		if(itemName == null) return;


		if(slot.item != null) itemName.text = slot.item.itemName;
		else itemName.text = null;

		// The name shows only while pressed with nothing being dragged, and Invoke hides it after
		// one second even if the press continues.
		itemName.gameObject.SetActive(pressed && mDraggedItem == null);

		if(pressed)
			Invoke("HideItemName",1f);

	}

	void HideItemName()
	{
		itemName.gameObject.SetActive(false);
	}

	public override void OnDrag(Vector2 delta)
	{
		base.OnDrag(delta);
		if(itemName != null) itemName.gameObject.SetActive(false);
	}

	#endregion

	void showQuestHand()
	{
		// Hints only run during the quest titled Tutorial and match the item name, the slot index
		// and the parent object's name.
		if (slot != null && slot.item != null) {
			Quest quest = Quest.curQuest;
			if (quest == null) {
				return;
			}
			if (!quest.title.Equals ("Tutorial")) {
				return;
			}
			switch (quest.StepID) {
			case "set_plank":
				if (transform.parent.name.Equals ("CraftTable2x2")) {
					if (slot.item.name.Equals ("Plank") && slot.index.Equals(0)) {
						Inventory.Instance.startLoopShowHand (false);
						Inventory.Instance.Hand_QuickSlots.SetActive (false);
						Inventory.Instance.Hand_QuickSlots2.SetActive (true);
					}else if(slot.item.name.Equals("Plank") && slot.index.Equals(2)) {
						Inventory.Instance.startLoopShowHand (false);
						Inventory.Instance.Hand_QuickSlots.SetActive (true);
						Inventory.Instance.Hand_QuickSlots2.SetActive (false);
					} else {
						quest.dragFromTo ("Plank", 1);
						quest.dragFromTo2 ("Plank", 2);
						Inventory.Instance.startLoopShowHand (true);
					}
				}
				break;
			case "ask_torch":
				if (slot.index.Equals(0) && slot.item.name.Equals ("Coal Ore") && transform.parent.name.Equals ("CraftTable2x2")) {
					Inventory.Instance.startLoopShowHand (false);
					Inventory.Instance.Hand_QuickSlots.SetActive (false);
					Inventory.Instance.Hand_QuickSlots2.SetActive (true);
				} else if (slot.index.Equals(2) && slot.item.name.Equals ("Stick") && transform.parent.name.Equals ("CraftTable2x2")) {
					Inventory.Instance.startLoopShowHand (false);
					Inventory.Instance.Hand_QuickSlots.SetActive (true);
					Inventory.Instance.Hand_QuickSlots2.SetActive (false);
				} else {
					quest.dragFromTo ("Coal Ore", 1);
					quest.dragFromTo2 ("Stick", 2);
					Inventory.Instance.startLoopShowHand (true);
				}	
				break;
			case "ask_sword2":
				if (transform.parent.name.Equals ("CraftTable3x3")) {
					if (slot.item.name.Equals ("Stone") && slot.index.Equals(0)) {
						// In this step the static getObj flags mark placements still pending:
						// placing one clears its flag, and hints are redrawn for the others that
						// remain.
						Quest.getObj = false;
						if (Quest.getObj3) {
							quest.dragFromTo3 ("Stone", 3);
						}
						if (Quest.getObj2) {
							quest.dragFromTo2 ("Stick", 3);
						}
					} else if (slot.item.name.Equals ("Stone") && slot.index.Equals(3)) {
						if (Quest.getObj) {
							quest.dragFromTo ("Stone", 3);
						}
						Quest.getObj3 = false;
						if (Quest.getObj2) {
							quest.dragFromTo2 ("Stick", 3);
						}
					} else if (slot.item.name.Equals ("Stick") && slot.index.Equals(6)) {
						if (Quest.getObj) {
							quest.dragFromTo ("Stone", 3);
						}
						if (Quest.getObj3) {
							quest.dragFromTo3 ("Stone", 3);
						}
						Quest.getObj2 = false;
					} 
				}
				break;
			}
		}
	}
}
