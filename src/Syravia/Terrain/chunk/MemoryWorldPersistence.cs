/*
 * Keeps chunks and the world data dictionary in memory for the life of the object, meeting
 * IWorldPersistence without any storage behind it.
 */
using System.Collections.Generic;
using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>A world kept only in memory: it is gone when the game ends.</summary>
	public class MemoryWorldPersistence : IWorldPersistence
	{
		public readonly string seed;

		readonly Dictionary<Vector3i, ChunkPersistence> chunks = new Dictionary<Vector3i, ChunkPersistence>(new Vector3iEqualityComparer());
		Dictionary<string, object> data = new Dictionary<string, object>();

		public MemoryWorldPersistence(string seed)
		{
			this.seed = seed;
		}

		public WorldMode Mode { get; set; }

		public string Seed
		{
			get { return seed; }
		}

		public ChunkPersistence LoadChunk(Vector3i origin)
		{
			ChunkPersistence chunk;
			// A missing chunk is created empty and stored, so every later load of that origin
			// returns the same object.
			if (!chunks.TryGetValue(origin, out chunk))
			{
				chunk = new ChunkPersistence();
				chunks[origin] = chunk;
			}
			return chunk;
		}

		public void SaveChunk(Vector3i origin, ChunkPersistence chunk)
		{
			chunks[origin] = chunk;
		}

		public Dictionary<string, object> LoadData()
		{
			// Loading and saving both copy the dictionary, so edits to the caller's dictionary
			// never change the stored one. The values themselves are still shared.
			return new Dictionary<string, object>(data);
		}

		public void SaveData(Dictionary<string, object> data)
		{
			this.data = new Dictionary<string, object>(data);
		}
	}
}
