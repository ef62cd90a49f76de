using System.Collections.Generic;
using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// A building or other structure: just the blocks it sets, by position from its own origin. Its
	/// y 0 stands on the ground. It can be set turned by quarter turns about y, mirrored in x and
	/// upside down.
	/// </summary>
	public class CompressedStructure
	{
		/// <summary>Lowest and highest positions it sets, before any turn.</summary>
		public Vector3i min;
		public Vector3i max;

		readonly Vector3i[] positions;
		readonly Block[] blocks;

		public CompressedStructure(List<Vector3i> positions, List<Block> blocks)
		{
			this.positions = positions.ToArray();
			this.blocks = blocks.ToArray();
			if (this.positions.Length > 0)
			{
				min = this.positions[0];
				max = this.positions[0];
			}
			foreach (Vector3i p in this.positions)
			{
				min = Vector3i.MinAxis(min, p);
				max = Vector3i.MaxAxis(max, p);
			}
		}

		/// <summary>Where p ends up: mirrored in x, turned (rot &amp; 3) quarter turns about y, inverted in y.</summary>
		public Vector3i Transform(sbyte rot, bool mirror, bool invert, Vector3i p)
		{
			int x = mirror ? -p.X : p.X;
			int y = invert ? -p.Y : p.Y;
			int z = p.Z;
			switch (rot & 3)
			{
				case 1:
					return new Vector3i(z, y, -x);
				case 2:
					return new Vector3i(-x, y, -z);
				case 3:
					return new Vector3i(-z, y, x);
			}
			return new Vector3i(x, y, z);
		}

		/// <summary>Writes the structure into target, its origin at shift; the parts outside target are cut off.</summary>
		public void Place(Block[,,] target, sbyte rot, bool mirror, bool invert, Vector3i shift)
		{
			for (int n = 0; n < positions.Length; n++)
			{
				Vector3i p = Transform(rot, mirror, invert, positions[n]);
				int x = p.X + shift.X;
				int y = p.Y + shift.Y;
				int z = p.Z + shift.Z;
				if (x >= 0 && y >= 0 && z >= 0 && x < target.GetLength(0) && y < target.GetLength(1) && z < target.GetLength(2))
				{
					target[x, y, z] = blocks[n];
				}
			}
		}
	}
}
