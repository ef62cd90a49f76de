using UnityEngine;

/// <summary>
/// An offer of one item for another (the price), which an A/B test may change. Buying removes the
/// asked item from the inventory and adds the offered one. VerifyPurchase's confirm button sends
/// CheckPurchase.
/// </summary>
public class ItemExperiment : MonoBehaviour
{
	public InventoryCollector inventory;

	protected InvGameItem _offerItem;
	protected InvGameItem _askItem;

	public InvGameItem OfferItem
	{
		get { return _offerItem; }
	}

	public InvGameItem AskItem
	{
		get { return _askItem; }
	}

	protected virtual void Start()
	{
		inventory = inventory ?? GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
	}

	/// <summary>
	/// Brings the price up to date before it is shown; a fixed price needs nothing.
	/// </summary>
	public virtual void RefreshAsk()
	{
	}

	public virtual bool CanPurchase()
	{
		if (_offerItem == null || _askItem == null || _askItem.count < 0)
			return false;
		return inventory.CanRemove(_askItem) && inventory.CanCollect(_offerItem);
	}

	public virtual void Purchase()
	{
		if (inventory.Remove(_askItem.name, _askItem.data, _askItem.count))
			inventory.Collect(_offerItem);
	}

	public virtual void CheckPurchase()
	{
		if (CanPurchase())
			Purchase();
	}
}
