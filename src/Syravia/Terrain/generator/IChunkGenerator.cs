using Syravia.Terrain.chunk;

namespace Syravia.Terrain.generator
{
	/// <summary>Makes a world from its seed, chunk by chunk or block by block.</summary>
	public interface IChunkGenerator
	{
		Block get(int x, int y, int z);
		/// <summary>The chunk whose lowest corner is (x1,y1,z1); persisted blocks win over generated ones.</summary>
		Chunk generate(int x1, int y1, int z1, ChunkPersistence persisted);
		float GetTerrainHeight(int x, int z);
		SurfaceProperties GetEnvironment(int x, int y, int z, out int adjy);
	}
}
