using UnityEngine;

/// <summary>
/// A label with how many of an item the player holds (diamonds: the balance); a trade refreshes it
/// after it has paid.
/// </summary>
public class DisplayCount : MonoBehaviour
{
	public string itemName = "Diamond";
	public byte data;
	public UILabel label;
	public InventoryCollector inventory;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		label = label ?? GetComponent<UILabel>();
		if (itemName == "Diamond")
		{
			label.text = DiamondManager.value.ToString();
			return;
		}
		if (inventory == null)
			inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
		label.text = inventory.Count(itemName, data).ToString();
	}
}
