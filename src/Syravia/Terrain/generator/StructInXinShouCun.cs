using System.Collections.Generic;
using Syravia.Terrain.chunk;

namespace Syravia.Terrain.generator
{
	/// <summary>
	/// The tutorial village's structures, a list for each layer (0 houses, 1 apple trees,
	/// 2 village); the random byte picks one of the layer's list.
	/// </summary>
	public class StructInXinShouCun : IStructureIndex
	{
		readonly Dictionary<int, List<CompressedStructure>> structs;

		public StructInXinShouCun(Dictionary<int, List<CompressedStructure>> structs)
		{
			this.structs = structs;
		}

		public CompressedStructure Pick(ref Biome biome, int layer, byte random)
		{
			List<CompressedStructure> list;
			if (!structs.TryGetValue(layer, out list) || list.Count == 0)
			{
				return null;
			}
			return list[random % list.Count];
		}
	}
}
