using System;
using UnityEngine;

/// <summary>
/// What the player wears and holds. Worn items lie in the equipment storage, slot i for
/// InvBaseItem.Slot i. A hand holds a bag or quick-bar slot's item where it lies: Weapon items go
/// to the right hand, LeftHand items to the left, and a two-handed item frees the left hand. The
/// item's attachment is shown at the matching InvAttachmentPoint.
/// </summary>
public class InvEquipment : MonoBehaviour
{
	public InventoryStorage storage;

	public event Action EquippedRightHand;
	public event Action EquippedLeftHand;

	ItemSlot rightHand;
	InvGameItem rightItem;
	ItemSlot leftHand;
	InvGameItem leftItem;

	InvAttachmentPoint[] mAttachments;

	/// <summary>
	/// Worn items can also be dragged in and out of their slots, so their models follow the slots.
	/// </summary>
	void Start()
	{
		foreach (ItemSlot slot in storage)
			if (slot.index != (int)InvBaseItem.Slot.Weapon && slot.index != (int)InvBaseItem.Slot.LeftHand)
				slot.OnItemChange += OnWornChange;
	}

	void OnWornChange(ItemSlot slot)
	{
		Attach((InvBaseItem.Slot)slot.index, slot.item);
	}

	public ItemSlot this[InvBaseItem.Slot slot]
	{
		get { return storage[(int)slot]; }
	}

	/// <summary>
	/// A hand holds the slot, and the item it took is still there.
	/// </summary>
	public bool IsHolding(ItemSlot slot)
	{
		if (slot == null || slot.item == null)
			return false;
		return (slot == rightHand && slot.item == rightItem) || (slot == leftHand && slot.item == leftItem);
	}

	/// <summary>
	/// Held in a hand, or one of the worn slots with an item in it.
	/// </summary>
	public bool IsEquipped(ItemSlot slot)
	{
		if (IsHolding(slot))
			return true;
		return slot != null && slot.item != null && storage != null && slot.index < storage.size && storage[slot.index] == slot;
	}

	/// <summary>
	/// Holds or wears the slot's item. A worn item swaps places with what was worn. False when the
	/// item cannot be equipped.
	/// </summary>
	public bool Equip(ItemSlot slot)
	{
		InvGameItem item = slot != null ? slot.item : null;
		if (item == null || item.baseItem == null)
			return false;

		switch (item.slot)
		{
		case InvBaseItem.Slot.Weapon:
			rightHand = slot;
			rightItem = item;
			Attach(InvBaseItem.Slot.Weapon, item);
			if (item.twoHanded)
				Release(InvBaseItem.Slot.LeftHand);
			if (EquippedRightHand != null)
				EquippedRightHand();
			return true;

		case InvBaseItem.Slot.LeftHand:
			if (rightItem != null && rightItem.twoHanded)
				Release(InvBaseItem.Slot.Weapon);
			leftHand = slot;
			leftItem = item;
			Attach(InvBaseItem.Slot.LeftHand, item);
			if (EquippedLeftHand != null)
				EquippedLeftHand();
			return true;

		case InvBaseItem.Slot.None:
		case InvBaseItem.Slot.Item:
		case InvBaseItem.Slot._LastDoNotUse:
			return false;

		default:
			ItemSlot worn = this[item.slot];
			if (worn == slot)
				return false;
			InvGameItem old = worn.item;
			worn.item = item;
			slot.item = old;
			return true;
		}
	}

	/// <summary>
	/// Empties a hand; worn items are taken off by moving them out of their slot.
	/// </summary>
	public void Unequip(InvBaseItem.Slot slot)
	{
		Release(slot);
	}

	void Release(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.Weapon && rightHand != null)
		{
			rightHand = null;
			rightItem = null;
			Attach(slot, null);
			if (EquippedRightHand != null)
				EquippedRightHand();
		}
		else if (slot == InvBaseItem.Slot.LeftHand && leftHand != null)
		{
			leftHand = null;
			leftItem = null;
			Attach(slot, null);
			if (EquippedLeftHand != null)
				EquippedLeftHand();
		}
	}

	void Attach(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (mAttachments == null)
			mAttachments = transform.root.GetComponentsInChildren<InvAttachmentPoint>();
		GameObject prefab = item != null ? item.baseItem.attachment : null;
		foreach (InvAttachmentPoint point in mAttachments)
			if (point.slot == slot)
				point.Attach(prefab);
	}
}
