using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fixed number of item slots, such as a bag, the quick bar or a crafting grid. The slots are made
/// on first use, so a view may bind to them before this component has woken.
/// </summary>
public class ItemStorage : MonoBehaviour, IEnumerable<ItemSlot>
{
	public int size = 16;

	List<ItemSlot> mSlots;

	protected List<ItemSlot> slots
	{
		get
		{
			CreateSlots();
			return mSlots;
		}
	}

	protected void CreateSlots()
	{
		if (mSlots != null)
			return;
		mSlots = new List<ItemSlot>(size);
		for (int i = 0; i < size; i++)
			mSlots.Add(new ItemSlot(i));
		OnSlotsCreated();
	}

	/// <summary>
	/// Lets a storage fill its new slots from where it keeps them.
	/// </summary>
	protected virtual void OnSlotsCreated()
	{
	}

	public ItemSlot this[int index]
	{
		get { return slots[index]; }
	}

	public IEnumerator<ItemSlot> GetEnumerator()
	{
		return slots.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return slots.GetEnumerator();
	}
}
