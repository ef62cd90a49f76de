namespace Syravia.Terrain.chunk
{
	/// <summary>Raised when a chunk is unloaded.</summary>
	public delegate void ChunkDroppedEventHandler(Chunk chunk);
}
