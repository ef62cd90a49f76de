/// <summary>
/// The slots of the chest that the chest panel shows: the chest block's content at its location,
/// loaded on use ("LoadData") and written when the panel closes ("CloseChest", from Inventory).
/// </summary>
public class ChestStorage : FurnaceItemStorage
{
	public void CloseChest()
	{
		Save();
	}
}
