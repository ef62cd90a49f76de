using Syravia.Terrain.chunk;

namespace Syravia.Terrain.generator
{
	/// <summary>Chooses the structure to build in a cell of the world.</summary>
	public interface IStructureIndex
	{
		/// <summary>
		/// The structure for a cell of this biome on this layer, chosen by the random byte, or null
		/// for none. The index may change biome to say how the structure is to be set (in a cave,
		/// on water...).
		/// </summary>
		CompressedStructure Pick(ref Biome biome, int layer, byte random);
	}
}
