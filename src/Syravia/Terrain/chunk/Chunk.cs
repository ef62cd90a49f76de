using System.Collections.Generic;
using Syravia.MathLib;
using Syravia.Terrain.util;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// A generated cube of 32x32x32 blocks whose lowest corner is Origin, with its run-length
	/// codes, its spawner blocks and the player's changes it was built from.
	/// </summary>
	public class Chunk
	{
		/// <summary>A chunk is 1 &lt;&lt; LogSize blocks along each axis.</summary>
		public static int LogSize = 5;

		public readonly Vector3i Origin;
		/// <summary>Indexed [x,y,z] from Origin.</summary>
		public readonly Block[,,] blocks;
		/// <summary>Ids along x, one row for each (y,z).</summary>
		public readonly RLE3D runLengthX;
		/// <summary>Ids along z, one row for each (x,y).</summary>
		public readonly RLE3D runLengthZ;
		/// <summary>Light along x, one row for each (y,z).</summary>
		public readonly LightRLE3D lightRunLengthX;
		/// <summary>Positions, from Origin, of the blocks that spawn mobs.</summary>
		public readonly HashSet<Vector3i> spawners;
		public readonly ChunkPersistence persistence;
		/// <summary>No block in it is drawn.</summary>
		public bool empty;

		public Chunk(int x, int y, int z, Block[,,] blocks, RLE3D runLengthX, RLE3D runLengthZ, LightRLE3D lightRunLengthX, HashSet<Vector3i> spawners, ChunkPersistence persistence)
		{
			Origin = new Vector3i(x, y, z);
			this.blocks = blocks;
			this.runLengthX = runLengthX;
			this.runLengthZ = runLengthZ;
			this.lightRunLengthX = lightRunLengthX;
			this.spawners = spawners;
			this.persistence = persistence;
		}
	}
}
