using System;
using System.Collections.Generic;

namespace Syravia.Terrain.chunk
{
	/// <summary>A set of structures, filled in the scene.</summary>
	[Serializable]
	public class StructureSpec
	{
		public StructurePlacement[] placements = new StructurePlacement[0];

		public IEnumerable<StructurePlacement> Placement
		{
			get { return placements; }
		}
	}
}
