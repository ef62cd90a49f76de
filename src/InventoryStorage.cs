using System;
using UnityEngine;

/// <summary>
/// A storage kept with the character, such as the player's bag or a pet's bag. Every change is
/// written to CharPrefs at once under "&lt;storageName&gt;_name_&lt;i&gt;", "_data_" and "_count_", so the
/// next CharPrefs save keeps it. Slots from index unlocked on are locked until bought.
/// </summary>
public class InventoryStorage : ItemStorage
{
	public string storageName;

	/// <summary>
	/// Slots unlocked before anything is bought; below 0 means all of them.
	/// </summary>
	[SerializeField] int mUnlocked = -1;

	/// <summary>
	/// Raised when the number of unlocked slots changes.
	/// </summary>
	public event Action OnInventoryChange;

	bool loading;

	/// <summary>
	/// Whether unlocked is kept with the character; the quick bar works it out from the screen.
	/// </summary>
	protected virtual bool SavesUnlocked
	{
		get { return true; }
	}

	public int unlocked
	{
		get
		{
			// Making the slots loads the saved state first.
			CreateSlots();
			return mUnlocked;
		}
		set
		{
			CreateSlots();
			int count = Mathf.Clamp(value, 0, size);
			if (count == mUnlocked)
				return;
			mUnlocked = count;
			ApplyLocks();
			if (SavesUnlocked && !string.IsNullOrEmpty(storageName))
				CharPrefs.Current().SetInt(storageName + "_unlocked", mUnlocked);
			if (OnInventoryChange != null)
				OnInventoryChange();
		}
	}

	/// <summary>
	/// Unlocks count more slots. Throws when nothing is left to unlock, so a purchase is not charged
	/// for nothing.
	/// </summary>
	public void Unlock(int count)
	{
		if (unlocked >= size)
			throw new InvalidOperationException("INVENTORY STORAGE: " + storageName + " has no locked slots");
		unlocked = unlocked + count;
	}

	protected override void OnSlotsCreated()
	{
		if (mUnlocked < 0 || mUnlocked > size)
			mUnlocked = size;

		loading = true;
		if (!string.IsNullOrEmpty(storageName))
		{
			CharPrefs prefs = CharPrefs.Current();
			if (SavesUnlocked)
				mUnlocked = Mathf.Clamp(prefs.GetInt(storageName + "_unlocked", mUnlocked), 0, size);
			foreach (ItemSlot slot in slots)
			{
				string name = prefs.GetString(Key(slot, "_name_"));
				if (!string.IsNullOrEmpty(name))
					slot.item = InvDatabase.CreateItem(name, (byte)prefs.GetInt(Key(slot, "_data_"), 0), prefs.GetInt(Key(slot, "_count_"), 0));
			}
		}
		ApplyLocks();
		foreach (ItemSlot slot in slots)
			slot.OnItemChange += SaveSlot;
		loading = false;
	}

	void ApplyLocks()
	{
		foreach (ItemSlot slot in slots)
			slot.Locked = slot.index >= mUnlocked;
	}

	string Key(ItemSlot slot, string part)
	{
		return storageName + part + slot.index;
	}

	void SaveSlot(ItemSlot slot)
	{
		if (loading || string.IsNullOrEmpty(storageName))
			return;
		InvGameItem item = slot.item;
		bool empty = item == null || item.count <= 0;
		CharPrefs prefs = CharPrefs.Current();
		prefs.SetString(Key(slot, "_name_"), empty ? string.Empty : item.name);
		prefs.SetInt(Key(slot, "_data_"), empty ? 0 : item.data);
		prefs.SetInt(Key(slot, "_count_"), empty ? 0 : item.count);
	}
}
