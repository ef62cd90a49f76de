using System;

/// <summary>
/// One place in an ItemStorage. It reports a new item, a change of its item's count and a change of
/// its lock through OnItemChange, so whatever shows it can redraw.
/// </summary>
public class ItemSlot
{
	/// <summary>
	/// Position of the slot within its storage.
	/// </summary>
	public int index;

	public event Action<ItemSlot> OnItemChange;

	InvGameItem mItem;
	bool mLocked;

	public ItemSlot(int index)
	{
		this.index = index;
	}

	public InvGameItem item
	{
		get { return mItem; }
		set
		{
			if (mItem == value)
				return;
			if (mItem != null)
				mItem.OnCountChange -= OnCountChange;
			mItem = value;
			if (mItem != null)
				mItem.OnCountChange += OnCountChange;
			Changed();
		}
	}

	/// <summary>
	/// A locked slot belongs to a storage row that has not been bought yet.
	/// </summary>
	public bool Locked
	{
		get { return mLocked; }
		set
		{
			if (mLocked == value)
				return;
			mLocked = value;
			Changed();
		}
	}

	void OnCountChange(InvGameItem changed)
	{
		Changed();
	}

	void Changed()
	{
		if (OnItemChange != null)
			OnItemChange(this);
	}
}
