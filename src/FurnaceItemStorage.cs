using System;
using System.Collections.Generic;
using System.Globalization;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;

/// <summary>
/// The slots of a station block (furnace, cauldron, craft table, colouring block), kept in the
/// world at the block's location. The slots are the block's chest content, one loot entry a slot;
/// the finished output and the batch start are the block's data.
/// </summary>
public class FurnaceItemStorage : ItemStorage
{
	/// <summary>
	/// The block's content, entry i for slot i. Slot changes are written to it and saved at once;
	/// Save writes it as it is.
	/// </summary>
	public List<LootItem> lootList = new List<LootItem>();

	protected Vector3i location;
	bool loaded;
	bool loading;

	InvGameItem mOutput;
	DateTime mStart = DateTime.Now;
	protected DateTime mTick = DateTime.Now;

	public InvGameItem output
	{
		get { return mOutput; }
		set
		{
			mOutput = value;
			SaveState();
		}
	}

	public DateTime start
	{
		get { return mStart; }
		set
		{
			mStart = value;
			SaveState();
		}
	}

	/// <summary>
	/// Without a loaded world the storage keeps its items in memory, as they are.
	/// </summary>
	static IWorld World()
	{
		if (MasterDatabase.instance == null || MasterDatabase.instance.terrain == null)
			return null;
		return MasterDatabase.instance.terrain.world;
	}

	/// <summary>
	/// Fills the slots with what the block at location holds. Also a SendMessage target of
	/// Inventory for the craft table and the colouring block.
	/// </summary>
	public void LoadData(Vector3i location)
	{
		this.location = location;
		IWorld world = World();
		if (world == null)
			return;

		lootList = new List<LootItem>();
		List<LootItem> content = world.GetChestContent(location);
		if (content != null)
			lootList.AddRange(content);
		while (lootList.Count < size)
			lootList.Add(ToLoot(null));

		loading = true;
		foreach (ItemSlot slot in slots)
		{
			LootItem loot = lootList[slot.index];
			slot.item = loot.count > 0 ? InvDatabase.CreateItem(loot.name, loot.data, loot.count) : null;
		}
		loading = false;

		mOutput = null;
		mStart = DateTime.Now;
		mTick = DateTime.Now;
		ReadState(world.GetData(location) as string);
		loaded = true;
	}

	public void Save()
	{
		IWorld world = World();
		if (loaded && world != null)
			world.SetChestContent(location, lootList);
	}

	protected override void OnSlotsCreated()
	{
		foreach (ItemSlot slot in slots)
			slot.OnItemChange += OnSlotChange;
	}

	void OnSlotChange(ItemSlot slot)
	{
		if (!loaded || loading)
			return;
		lootList[slot.index] = ToLoot(slot.item);
		Save();
	}

	static LootItem ToLoot(InvGameItem item)
	{
		LootItem loot = new LootItem();
		bool empty = item == null || item.count <= 0;
		loot.name = empty ? string.Empty : item.name;
		loot.data = empty ? (byte)0 : item.data;
		loot.count = empty ? 0 : item.count;
		return loot;
	}

	/// <summary>
	/// The data is one line: start ticks, tick ticks, then the output's name, data and count.
	/// </summary>
	protected void SaveState()
	{
		IWorld world = World();
		if (!loaded || world == null)
			return;
		string state = mStart.Ticks.ToString(CultureInfo.InvariantCulture) + "|" + mTick.Ticks.ToString(CultureInfo.InvariantCulture);
		if (mOutput != null)
			state += "|" + mOutput.name + "|" + mOutput.data + "|" + mOutput.count;
		world.SetData(location, state);
	}

	void ReadState(string state)
	{
		if (string.IsNullOrEmpty(state))
			return;
		string[] parts = state.Split('|');
		mStart = new DateTime(long.Parse(parts[0], CultureInfo.InvariantCulture));
		mTick = new DateTime(long.Parse(parts[1], CultureInfo.InvariantCulture));
		if (parts.Length >= 5)
			mOutput = InvDatabase.CreateItem(parts[2], byte.Parse(parts[3]), int.Parse(parts[4]));
	}
}
