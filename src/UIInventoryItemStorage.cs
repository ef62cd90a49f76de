/*
 * Item grid backed by an InventoryStorage; it recomputes an unlock bound, clamped to maxItemCount,
 * on Start and again on every OnInventoryChange event.
 */
using UnityEngine;

public class UIInventoryItemStorage : UIItemStorage
{
	private InventoryStorage InvStorage
	{
		get { return (InventoryStorage)this.storage; }
	}
	
	private void EnableUnlocking ()
	{
		int enableTill = InvStorage.unlocked + this.maxColumns;
		
		if (enableTill > maxItemCount)
			enableTill = maxItemCount;		
	}
	
	public void Start ()
	{		
		EnableUnlocking();
		InvStorage.OnInventoryChange += StorageUnlocked;
	}
	
	private void StorageUnlocked ()
	{
		EnableUnlocking();
	}
}
