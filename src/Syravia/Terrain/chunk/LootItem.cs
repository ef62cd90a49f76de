namespace Syravia.Terrain.chunk
{
	/// <summary>An entry of a chest's content; no file reads its fields yet.</summary>
	public class LootItem
	{
	}
}
