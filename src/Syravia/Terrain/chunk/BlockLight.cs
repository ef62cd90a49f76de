namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// Light on a block: coloured block light R, G, B and sky light S, each 0 (dark) to 15 (full).
	/// </summary>
	public struct BlockLight
	{
		public byte R;
		public byte G;
		public byte B;
		public byte S;

		public static readonly BlockLight DARK = new BlockLight(0, 0, 0, 0);

		public BlockLight(int r, int g, int b, int s)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
			S = (byte)s;
		}

		/// <summary>Dims every channel by n, stopping at dark.</summary>
		public static BlockLight operator -(BlockLight light, int n)
		{
			return new BlockLight(Dim(light.R, n), Dim(light.G, n), Dim(light.B, n), Dim(light.S, n));
		}

		/// <summary>The brighter of the two, channel by channel.</summary>
		public BlockLight max(BlockLight other)
		{
			return new BlockLight(R > other.R ? R : other.R, G > other.G ? G : other.G, B > other.B ? B : other.B, S > other.S ? S : other.S);
		}

		static int Dim(int c, int n)
		{
			return c > n ? c - n : 0;
		}
	}
}
