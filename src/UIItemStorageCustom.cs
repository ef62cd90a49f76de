/*
 * Binds a fixed list of UI storage slots to consecutive entries of an ItemStorage, starting at
 * slotIndex, and forwards their clicks through OnClick.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIItemStorageCustom : MonoBehaviour, IEnumerable<UIStorageSlot>
{
	public ItemStorage storage;

	public int slotIndex = 0; 
	[SerializeField] protected List<UIStorageSlot> slots;

	public event Action<UIItemSlot> OnClick;

	IEnumerator IEnumerable.GetEnumerator () { return slots.GetEnumerator(); }

	/// <summary>
	/// Given the specified inventory item, find a slot linked to it.
	/// </summary>

	public UIStorageSlot find (InvGameItem item)
	{
		// Searches the child components rather than the slots list, and matches by item reference.
		UIStorageSlot[] uiSlots = GetComponentsInChildren<UIStorageSlot>();
		
		foreach (UIStorageSlot slot in uiSlots)
		{
			if (slot.observedItem == item)
				return slot;
		}
		return null;
	}

	protected void OnClickedSlot (UIItemSlot slot) { if (OnClick != null) OnClick(slot); }

	/// <summary>
	/// Auto-bind to storage, if possible.
	/// </summary>

	public void Awake ()
	{
		UIStorageSlot slot;
		for (int i = 0; i < slots.Count; i++) {
			slot = slots[i];
			slot.OnClicked += OnClickedSlot;
			// Slot i shows storage entry i plus slotIndex, e.g. with slotIndex 9 the first slot
			// shows entry 9.
			slot.Bind(storage[i+slotIndex]);
		}
	}

	#region Custom Change

	public UIStorageSlot this[int key] 
	{
		get {
			return slots[key]; 
		}
	}

	public int Count {
		get {
			return slots.Count;
		}
	}

	public IEnumerator<UIStorageSlot> GetEnumerator () {
		return slots.GetEnumerator();
	}

	#endregion
}
