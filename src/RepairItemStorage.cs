using System;

/// <summary>
/// The anvil's slots (0 the hammers, 1 the item being repaired), kept in its block like a
/// furnace's, with the time of the next repair tick.
/// </summary>
public class RepairItemStorage : FurnaceItemStorage
{
	public DateTime tick
	{
		get { return mTick; }
		set
		{
			mTick = value;
			SaveState();
		}
	}
}
