namespace Syravia.Terrain.chunk
{
	/// <summary>A world kept only in memory: it is gone when the game ends.</summary>
	public class MemoryWorldPersistence : IWorldPersistence
	{
		public readonly string seed;

		public MemoryWorldPersistence(string seed)
		{
			this.seed = seed;
		}

		public WorldMode Mode { get; set; }
	}
}
