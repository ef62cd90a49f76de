namespace Syravia.Terrain
{
	/// <summary>
	/// What the map generator decides for one (x,z) column: the ground surface, the water level,
	/// how deep the ground goes and the local features that shape the blocks.
	/// </summary>
	public struct SurfaceProperties
	{
		/// <summary>y of the surface layer; the ground is below it.</summary>
		public short height;
		/// <summary>Below this y there is no ground.</summary>
		public int depth;
		/// <summary>Water fills from the ground up to below this y.</summary>
		public short waterHeight;
		/// <summary>0 none, 1..100 a sinkhole, stronger with higher values.</summary>
		public byte sinkHole;
		/// <summary>0 none, else 1..100 for volcanic or floating-island ground.</summary>
		public byte volcanoOrCloud;
		public Biome biome;
		public sbyte temperature;
	}
}
