using UnityEngine;

/// <summary>
/// An item lying in the world, as a dying mob (Health, LootDrop) or the inventory drops it: the
/// dropper tells it its count and whether it may be picked up at once (a thrown item only after
/// a while), and the player within reach collects it into the inventory (diamonds into the balance).
/// </summary>
public class LootPickup : MonoBehaviour
{
	public string itemName;
	public byte data;
	public int count = 1;
	public bool pickup;
	public float reach = 2f;
	/// <summary>An item thrown (not to be picked up at once) lies this long before it can be.</summary>
	public float pickupDelay = 2f;
	float lying;

	void SetCount(int count)
	{
		this.count = count;
	}

	void SetPickup(bool pickup)
	{
		this.pickup = pickup;
	}

	void Update()
	{
		if (Inventory.isPaused || PlayerHealth.instance == null)
			return;
		if (!pickup && (lying += Time.deltaTime) < pickupDelay)
			return;
		if ((PlayerHealth.instance.transform.position - transform.position).sqrMagnitude > reach * reach)
			return;
		// Diamonds go to the balance; a full inventory leaves the loot lying.
		if (itemName == "Diamond")
			DiamondManager.Award(count);
		else if (!GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>().Collect(itemName, data, count))
			return;
		Destroy(gameObject);
	}
}
