/*
 * Turns clicks on an inventory slot into equip and unequip calls on an InvEquipment, and keeps an
 * indicator object showing whether the slot's item is held. Start hooks the slot's click event and
 * launches LoadEquipment, which listens for item changes and, when an item is held, subscribes
 * OnItemEquipped to that hand's equipment event. OnItemEquipped tracks the held item in
 * lastEquipped and moves its subscription between hands. _OnItemChanged unequips that item once it
 * leaves the slot.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIItemSlot))]
public class UIEquip : MonoBehaviour
{
	private UIItemSlot slot;
	/// <summary>
	/// Set when a held weapon or left-hand item is seen, and cleared when OnItemEquipped drops its
	/// hand subscription.
	/// </summary>
	private InvGameItem lastEquipped = null;
	
	public InvEquipment equipment;
	public GameObject indicator;
	
	/// <summary>
	/// Any slot that is not a UIStorageSlot reports false here, so it never counts as empty.
	/// </summary>
	public bool Empty()
	{
		if (slot is UIStorageSlot)
		{
			UIStorageSlot storageSlot = slot as UIStorageSlot;
			return storageSlot.slot.item == null;
		}
		
		return false;
	}
	
	public bool IsEquipped()
	{		
		if (slot is UIStorageSlot)
		{
			UIStorageSlot storageSlot = slot as UIStorageSlot;
			return equipment.IsEquipped(storageSlot.slot);
		}
		return false;
	}
	
	/// <summary>
	/// Works as a toggle: an equipped item is unequipped from its base slot and counts as success,
	/// an unequipped item returns Equip's result, and an empty or non-storage slot yields false.
	/// </summary>
	private bool EquipItem()
	{
		if (slot is UIStorageSlot)
		{
			UIStorageSlot storageSlot = slot as UIStorageSlot;
			ItemSlot itemSlot = storageSlot.slot;	
			
			if (equipment.IsEquipped(itemSlot))
			{
				equipment.Unequip(itemSlot.item.baseItem.slot);
				return true;
			}
			else if (itemSlot.item != null)
			{
				return equipment.Equip(itemSlot);
			}
		}
		return false;
	}
	
	void OnClicked(UIItemSlot slot)
	{
		// When nothing was toggled and the clicked slot holds no item, the weapon hand is cleared.
		if (EquipItem())
			OnItemEquipped();
		else if (slot.observedItem == null)
			equipment.Unequip(InvBaseItem.Slot.Weapon);
	}
	
	// Called whenever item in the slot changes or is moved.
	void OnItemChanged (ItemSlot sender)
	{
		// Unity cannot start a coroutine on an inactive object, so changes arriving while it is
		// hidden are skipped.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(_OnItemChanged(sender));
		}
	}
	
	IEnumerator _OnItemChanged (ItemSlot other)
	{
		// Waiting until the end of the frame lets the equipment state catch up with the move
		// before it is checked.
		yield return new WaitForEndOfFrame();
		bool isEquipped = equipment.IsEquipped(other);
			
		// An indicator still showing while the slot no longer counts as equipped means the held
		// item has left; a two-handed item is removed from both the weapon and left-hand slots.
		if (indicator.activeSelf && !isEquipped)
		{			
			if (lastEquipped != null)
			{
				if (!lastEquipped.twoHanded)
				{
					equipment.Unequip(lastEquipped.slot);
				}
				else
				{		
					equipment.Unequip(InvBaseItem.Slot.Weapon);
					equipment.Unequip(InvBaseItem.Slot.LeftHand);
				}
			}
			else if (UIItemSlot.draggedItem != null)
			{
				// Unequip the dragged item (if it's equipped)
				equipment.Unequip(UIItemSlot.draggedItem.baseItem.slot);
			}
		}
	}
	
	void OnItemEquipped()
	{
		UIStorageSlot slot = this.slot as UIStorageSlot;
		bool holding = equipment.IsHolding(slot.slot);
		indicator.SetActive(holding);

		InvGameItem item = slot.slot.item;
		
		if (lastEquipped != null && item == null)
		{
			Debug.Log ("UIEQUIP: Unequipping " + lastEquipped.name);
			
			InvBaseItem.Slot itemSlot = lastEquipped.baseItem.slot;
				
			if (itemSlot == InvBaseItem.Slot.Weapon)
				equipment.EquippedRightHand -= OnItemEquipped;
			else if (itemSlot == InvBaseItem.Slot.LeftHand)
				equipment.EquippedLeftHand -= OnItemEquipped;
				
			lastEquipped = null;
		}
		else if (item != null)
		{	
			InvBaseItem.Slot itemSlot = item.baseItem.slot;
			
			if (itemSlot == InvBaseItem.Slot.Weapon)
			{
				if (holding)
				{
					equipment.EquippedRightHand -= OnItemEquipped;
					// Removing the handler before adding it keeps a single subscription even when
					// this runs repeatedly.
					equipment.EquippedRightHand += OnItemEquipped;
					lastEquipped = item;
				}
				else if (lastEquipped != null)
				{
					equipment.EquippedRightHand -= OnItemEquipped;	
					lastEquipped = null;
				}
			}
			else if (itemSlot == InvBaseItem.Slot.LeftHand)
			{
				if (holding)
				{
					equipment.EquippedLeftHand -= OnItemEquipped;
					equipment.EquippedLeftHand += OnItemEquipped;
					lastEquipped = item;
				}
				else if (lastEquipped != null)
				{	
					equipment.EquippedLeftHand -= OnItemEquipped;
					lastEquipped = null;						
				}
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		slot = GetComponent<UIItemSlot>();
		if (equipment == null)
			equipment = GameObject.FindWithTag("Inventory").GetComponent<InvEquipment>();
		slot.OnClicked += OnClicked;	
		// Hosting the coroutine on MasterDatabase.instance means deactivating this object does not
		// stop it.
		MasterDatabase.instance.StartCoroutine(LoadEquipment());
	}
	
	IEnumerator LoadEquipment ()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// Slots without an indicator skip item tracking and hand subscriptions altogether.
		if (indicator == null)
			yield break;
		
		UIStorageSlot slot = this.slot as UIStorageSlot;
		
		slot.slot.OnItemChange += OnItemChanged;
		bool equipped = equipment.IsHolding(slot.slot);
		
		indicator.SetActive(equipped);
		
		if (equipped)
		{
			InvGameItem item = slot.slot.item;
			InvBaseItem.Slot itemSlot = item.baseItem.slot;
			lastEquipped = item;
			
			Debug.Log ("UIEQUIP: Equipping " + item.name);
			
			if (itemSlot == InvBaseItem.Slot.Weapon)
				equipment.EquippedRightHand += OnItemEquipped;	
			else if (itemSlot == InvBaseItem.Slot.LeftHand)
				equipment.EquippedLeftHand += OnItemEquipped;	
		}
	}
}
