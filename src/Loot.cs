using UnityEngine;

/// <summary>
/// An item lying in the world, as a loot prefab of the item list holds it: the item it stands for
/// and how many units. Droppers set the count ("SetCount") and whether it may be picked up again
/// ("SetPickup"). A pickup within reach of the player goes to the inventory (diamonds to the
/// balance) and leaves the world.
/// </summary>
public class Loot : MonoBehaviour
{
	public string itemName;
	public byte data;
	public int count = 1;
	public bool pickup = true;

	void SetCount(int count)
	{
		this.count = count;
	}

	void SetPickup(bool pickup)
	{
		this.pickup = pickup;
	}

	public float reach = 1.5f;

	void Update()
	{
		if (!pickup)
			return;
		GameObject player = GameObject.FindWithTag("Player");
		if (player == null || (player.transform.position - transform.position).sqrMagnitude > reach * reach)
			return;
		if (itemName == "Diamond")
			DiamondManager.Award(count);
		else if (!player.GetComponentInChildren<InventoryCollector>().Collect(itemName, data, count))
			return;
		Destroy(gameObject);
	}
}
