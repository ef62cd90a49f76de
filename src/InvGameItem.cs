using System;
using UnityEngine;
using Syravia.Terrain.renderer;

/// <summary>
/// An item stack in the game: a base item from InvDatabase, its data byte and a count. Counts are
/// in durability units, so with durability 10 a count of 27 is 3 items, the top one at 7/10.
/// </summary>
[Serializable]
public class InvGameItem
{
	[SerializeField] int mBaseItemID;
	[SerializeField] int mCount = 1;

	/// <summary>
	/// Colour for RYB items, otherwise item-specific data such as a spawner's mob.
	/// </summary>
	public byte data;

	/// <summary>
	/// Raised whenever count changes, so the slot holding the stack can redraw.
	/// </summary>
	[field: NonSerialized]
	public event Action<InvGameItem> OnCountChange;

	[NonSerialized] InvBaseItem mBaseItem;

	public InvGameItem(int baseItemID)
	{
		mBaseItemID = baseItemID;
	}

	// Serialized copies (an item set in the inspector, a cloned prefab) are made through this one.
	InvGameItem()
	{
	}

	public int baseItemID { get { return mBaseItemID; } }

	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null)
				mBaseItem = InvDatabase.FindByID(mBaseItemID);
			return mBaseItem;
		}
	}

	public int count
	{
		get { return mCount; }
		set
		{
			if (mCount == value)
				return;
			mCount = value;
			if (OnCountChange != null)
				OnCountChange(this);
		}
	}

	public string name { get { return baseItem != null ? baseItem.name : null; } }

	public string itemName { get { return baseItem != null ? T.ItemNames(baseItem.name) : null; } }

	public string itemDesc { get { return baseItem != null ? T.Items(baseItem.name) : null; } }

	public string iconName { get { return baseItem != null ? baseItem.iconName : null; } }

	public UIAtlas iconAtlas { get { return baseItem != null ? baseItem.iconAtlas : null; } }

	public int price { get { return baseItem != null ? baseItem.price : 0; } }

	public bool twoHanded { get { return baseItem != null && baseItem.twoHanded; } }

	public InvBaseItem.Slot slot { get { return baseItem != null ? baseItem.slot : InvBaseItem.Slot.None; } }

	public Color color
	{
		get
		{
			if (baseItem == null)
				return Color.white;
			return baseItem.isRYB ? RYBUtil.ToColor(data) : baseItem.color;
		}
	}

	/// <summary>
	/// Units in one whole item; never below 1, so the stack sums below cannot divide by zero.
	/// </summary>
	public int durability { get { return (baseItem == null || baseItem.durability < 1) ? 1 : baseItem.durability; } }

	/// <summary>
	/// Number of items, counting a worn top item as one: durability 10 and count 27 give 3.
	/// </summary>
	public int stackCount { get { return mCount <= 0 ? 0 : (mCount + durability - 1) / durability; } }

	/// <summary>
	/// Units left in the top item: durability 10 and count 27 give 7, count 30 gives 10.
	/// </summary>
	public int topStack { get { return mCount <= 0 ? 0 : (mCount - 1) % durability + 1; } }

	/// <summary>
	/// Half of the items as whole items, rounded down; a single item counts as the whole stack.
	/// </summary>
	public int halfStack { get { return stackCount <= 1 ? mCount : (stackCount / 2) * durability; } }

	/// <summary>
	/// True when every item in the stack is whole, so there is nothing to repair.
	/// </summary>
	public bool filledStack { get { return mCount % durability == 0; } }

	/// <summary>
	/// Durability missing from the top item: durability 10 and count 27 give 3.
	/// </summary>
	public int damage { get { return filledStack ? 0 : durability - topStack; } }
}
