using System;
using UnityEngine;

/// <summary>
/// One entry of the creative store (StoreBook fills it): an item sold countByClick at a time for a
/// diamond price. A tap asks Inventory's creative notify panel to confirm, which calls back here.
/// </summary>
public class DisplayCreativeItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel countLabel;
	public UILabel priceLabel;
	public InventoryCollector inventory;

	InvGameItem item;
	int countByClick = 1;
	int diamonds = 1;

	void Start()
	{
		inventory = inventory ?? GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
	}

	public void ShowItem(InvGameItem item)
	{
		this.item = item;
		if (icon != null)
		{
			icon.enabled = item != null;
			if (item != null)
			{
				icon.atlas = item.iconAtlas;
				icon.spriteName = item.iconName;
				icon.color = item.color;
			}
		}
	}

	public void SetCountByClick(int count)
	{
		countByClick = count;
		if (countLabel != null)
			countLabel.text = count > 1 ? count.ToString() : string.Empty;
	}

	public void SetDiamondPrice(int price)
	{
		diamonds = price;
		if (priceLabel != null)
			priceLabel.text = price.ToString();
	}

	void OnClick()
	{
		if (item != null)
			Inventory.Instance.ShowCreativeNotifyPanel(gameObject);
	}

	/// <summary>
	/// Whole items, in durability units.
	/// </summary>
	int Units()
	{
		return countByClick * item.durability;
	}

	bool HasRoom()
	{
		if (inventory.CanCollect(item.name, item.data, Units()))
			return true;
		Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2.0f);
		return false;
	}

	/// <summary>
	/// Buys the entry for its diamonds when it fits in the inventory; short of diamonds, offers
	/// more.
	/// </summary>
	public void EnoughRoom()
	{
		Inventory.Instance.CloseCreativeNotifyPanel();
		if (item == null || !HasRoom() || !DiamondManager.CanCostDiamond())
			return;
		if (DiamondManager.value < diamonds)
		{
			Inventory.Instance.ShowMoreDiamond(diamonds);
			return;
		}
		if (inventory.Collect(item.name, item.data, Units()))
		{
			DiamondManager.Spend(diamonds);
			DiamondDataPrefs.GetInstance().useDiamond(diamonds, DateTime.Now.ToString());
			Notify.Notification(T.UI("Purchase successful!"), Color.green, 2.0f);
		}
	}

	/// <summary>
	/// Gives the entry without charge, for the daily award that covers it, when it fits.
	/// </summary>
	public void AddAA()
	{
		Inventory.Instance.CloseCreativeNotifyPanel();
		if (item != null && HasRoom())
			inventory.Collect(item.name, item.data, Units());
	}
}
