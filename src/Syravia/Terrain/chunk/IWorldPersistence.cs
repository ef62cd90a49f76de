using System.Collections.Generic;
using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>Where a world is kept, and the mode it is played in.</summary>
	public interface IWorldPersistence
	{
		WorldMode Mode { get; set; }

		/// <summary>The seed the world's chunks are generated from.</summary>
		string Seed { get; }

		/// <summary>The blocks the player changed in the chunk at origin; none changed when it was never saved.</summary>
		ChunkPersistence LoadChunk(Vector3i origin);
		void SaveChunk(Vector3i origin, ChunkPersistence chunk);

		/// <summary>The world's other values (beds, chests, block data), as plain JSON values.</summary>
		Dictionary<string, object> LoadData();
		void SaveData(Dictionary<string, object> data);
	}
}
