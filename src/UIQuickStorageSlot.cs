using UnityEngine;

/// <summary>
/// This class binds the item stored in the provided inventory storage to be observed and displayed by this slot.
/// </summary>

public class UIQuickStorageSlot : UIStorageSlot
{
	public int SlotIndex = 0; 
	public ItemStorage storage; 

	public virtual void OnEnable () { if (icon) UpdateItem(); }

	public override void Start ()
	{
		base.Start();
		// Binds in Start, after base setup, to the storage entry at SlotIndex.
		Bind(storage[SlotIndex]);
	}
}
