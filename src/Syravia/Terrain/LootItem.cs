namespace Syravia.Terrain
{
	/// <summary>One stack kept in a chest or a station block: the item's name, data and count.</summary>
	public class LootItem
	{
		public string name;
		public byte data;
		public int count;
	}
}
