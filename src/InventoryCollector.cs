using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's whole inventory (storage 0 the quick bar, storage 1 the bag): puts items in, takes
/// them out and counts them, over every unlocked slot. A new stack first joins an equal stack, then
/// takes the first empty slot; like the slots, two worn stacks are never merged.
/// </summary>
public class InventoryCollector : MonoBehaviour
{
	public List<ItemStorage> storage = new List<ItemStorage>();

	static bool Same(InvGameItem item, InvBaseItem baseItem, byte data)
	{
		return item != null && item.count > 0 && item.baseItem == baseItem && item.data == data;
	}

	/// <summary>
	/// The slot the stack would go to: an equal stack it can merge with, or else an empty slot.
	/// </summary>
	ItemSlot FindSlot(InvBaseItem baseItem, byte data, int count)
	{
		int durability = baseItem.durability < 1 ? 1 : baseItem.durability;
		ItemSlot empty = null;
		foreach (ItemStorage itemStorage in storage)
		{
			foreach (ItemSlot slot in itemStorage)
			{
				if (slot.Locked)
					continue;
				InvGameItem item = slot.item;
				if (Same(item, baseItem, data))
				{
					if (item.count % durability == 0 || count % durability == 0)
						return slot;
				}
				else if (empty == null && (item == null || item.count <= 0))
				{
					empty = slot;
				}
			}
		}
		return empty;
	}

	public bool CanCollect(string name, byte data, int count)
	{
		InvBaseItem baseItem = InvDatabase.FindByName(name);
		return baseItem != null && count > 0 && FindSlot(baseItem, data, count) != null;
	}

	public bool CanCollect(InvGameItem item)
	{
		return item != null && CanCollect(item.name, item.data, item.count);
	}

	/// <summary>
	/// Adds the whole count or nothing; false when it does not fit.
	/// </summary>
	public bool Collect(string name, byte data, int count)
	{
		InvBaseItem baseItem = InvDatabase.FindByName(name);
		if (baseItem == null || count <= 0)
			return false;
		ItemSlot slot = FindSlot(baseItem, data, count);
		if (slot == null)
			return false;
		if (Same(slot.item, baseItem, data))
			slot.item.count += count;
		else
			slot.item = InvDatabase.CreateItem(baseItem, data, count);
		return true;
	}

	public bool Collect(InvGameItem item)
	{
		return item != null && Collect(item.name, item.data, item.count);
	}

	/// <summary>
	/// Units held of the item over every slot.
	/// </summary>
	public int Count(string name, byte data)
	{
		InvBaseItem baseItem = InvDatabase.FindByName(name);
		int total = 0;
		foreach (ItemStorage itemStorage in storage)
			foreach (ItemSlot slot in itemStorage)
				if (Same(slot.item, baseItem, data))
					total += slot.item.count;
		return total;
	}

	public bool CanRemove(string name, byte data, int count)
	{
		return Count(name, data) >= count;
	}

	public bool CanRemove(InvGameItem item)
	{
		return item != null && CanRemove(item.name, item.data, item.count);
	}

	/// <summary>
	/// Takes the count out, from the bag before the quick bar, or takes nothing and returns false
	/// when there is not enough.
	/// </summary>
	public bool Remove(string name, byte data, int count)
	{
		if (!CanRemove(name, data, count))
			return false;
		InvBaseItem baseItem = InvDatabase.FindByName(name);
		for (int s = storage.Count - 1; s >= 0 && count > 0; s--)
		{
			List<ItemSlot> slots = new List<ItemSlot>(storage[s]);
			for (int i = slots.Count - 1; i >= 0 && count > 0; i--)
			{
				InvGameItem item = slots[i].item;
				if (!Same(item, baseItem, data))
					continue;
				int taken = Mathf.Min(item.count, count);
				item.count -= taken;
				count -= taken;
				if (item.count <= 0)
					slots[i].item = null;
			}
		}
		return true;
	}

	/// <summary>
	/// Empty unlocked slots.
	/// </summary>
	public int EmptyCount()
	{
		int empty = 0;
		foreach (ItemStorage itemStorage in storage)
			foreach (ItemSlot slot in itemStorage)
				if (!slot.Locked && (slot.item == null || slot.item.count <= 0))
					empty++;
		return empty;
	}

	/// <summary>
	/// Throws the stack into the world as its loot object; pickup tells the loot whether it can be
	/// collected again.
	/// </summary>
	public void DropLoot(Vector3 position, InvGameItem item, bool pickup)
	{
		if (item == null || item.count <= 0)
			return;
		if (item.baseItem.loot == null)
		{
			Debug.LogWarning("INVENTORY: " + item.name + " has no loot object to drop");
			return;
		}
		// Offset as LootDrop does, so several drops do not overlap exactly.
		GameObject loot = (GameObject)Instantiate(item.baseItem.loot, position + Random.insideUnitSphere * 0.3f, Quaternion.identity);
		loot.SendMessage("SetCount", item.count, SendMessageOptions.DontRequireReceiver);
		loot.SendMessage("SetPickup", pickup, SendMessageOptions.DontRequireReceiver);
	}
}
