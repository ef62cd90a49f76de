namespace Syravia.Terrain.chunk
{
	/// <summary>Raised when a chunk has been generated or loaded.</summary>
	public delegate void ChunkLoadedEventHandler(Chunk chunk);
}
