using UnityEngine;

/// <summary>
/// An item lying in the world, as a loot prefab of the item list holds it: the item it stands for
/// and how many units. Droppers set the count ("SetCount") and whether it may be picked up again
/// ("SetPickup").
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
}
