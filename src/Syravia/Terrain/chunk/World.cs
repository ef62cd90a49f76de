using System;
using System.Collections.Generic;
using Syravia.MathLib;
using Syravia.Terrain.generator;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// The world the player walks in, in chunks of 32x32x32 blocks. A chunk is made by the generator
	/// from the world's seed when it is first needed, over the blocks the player changed in it, which
	/// the persistence keeps. Chunks near the player stay loaded; far ones are saved and dropped as the
	/// player moves. Beds, chest contents and stored data are kept by the persistence too.
	/// </summary>
	public class World : IWorld
	{
		const string BedsKey = "beds";
		// Chunks FollowPlayer loads a call, so walking into new ground does not stall a frame.
		const int ChunksPerFollow = 2;

		readonly IChunkGenerator generator;
		readonly Dictionary<Vector3i, Chunk> chunks = new Dictionary<Vector3i, Chunk>(new Vector3iEqualityComparer());
		readonly Queue<Vector3i> toLoad = new Queue<Vector3i>();
		IWorldPersistence mPersistence;
		Dictionary<string, object> data;
		Vector3i minVisibleRadius = new Vector3i(1, 1, 1);
		Vector3i maxVisibleRadius = new Vector3i(2, 2, 2);

		public event ChunkDroppedEventHandler ChunkDroppedEvent;
		public event ChunkLoadedEventHandler ChunkLoadedEvent;
		public event BlockPlacedDelegate BlockPlacedEvent;
		public event OnBedChangedDelegate BedChanged;

		public World(IChunkGenerator generator, IWorldPersistence persistence)
		{
			this.generator = generator;
			this.persistence = persistence;
		}

		/// <summary>Where the world is kept; a new one saves and drops what came from the old.</summary>
		public IWorldPersistence persistence
		{
			get { return mPersistence; }
			set
			{
				if (mPersistence != null)
				{
					Stop();
				}
				mPersistence = value;
				data = value.LoadData();
			}
		}

		public WorldMode Mode
		{
			get { return mPersistence.Mode; }
			set { mPersistence.Mode = value; }
		}

		public Block this[Vector3i voxel]
		{
			get { return this[voxel.X, voxel.Y, voxel.Z]; }
			set { this[voxel.X, voxel.Y, voxel.Z] = value; }
		}

		/// <summary>A block of a chunk not loaded yet loads that chunk.</summary>
		public Block this[int wx, int wy, int wz]
		{
			get
			{
				Chunk chunk = GetChunk(new Vector3i(wx, wy, wz).ShiftRight(Chunk.LogSize));
				return chunk.blocks[wx - chunk.Origin.X, wy - chunk.Origin.Y, wz - chunk.Origin.Z];
			}
			set
			{
				Vector3i voxel = new Vector3i(wx, wy, wz);
				Chunk chunk = GetChunk(voxel.ShiftRight(Chunk.LogSize));
				int x = wx - chunk.Origin.X, y = wy - chunk.Origin.Y, z = wz - chunk.Origin.Z;
				chunk.blocks[x, y, z] = value;
				chunk.persistence[x, y, z] = value;
				if (BlockPlacedEvent != null)
				{
					BlockPlacedEvent(voxel, value);
				}
			}
		}

		Chunk GetChunk(Vector3i index)
		{
			Chunk chunk;
			if (!chunks.TryGetValue(index, out chunk))
			{
				Vector3i origin = new Vector3i(index.X << Chunk.LogSize, index.Y << Chunk.LogSize, index.Z << Chunk.LogSize);
				chunk = generator.generate(origin.X, origin.Y, origin.Z, mPersistence.LoadChunk(origin));
				chunks[index] = chunk;
				if (ChunkLoadedEvent != null)
				{
					ChunkLoadedEvent(chunk);
				}
			}
			return chunk;
		}

		void Drop(Vector3i index)
		{
			Chunk chunk = chunks[index];
			mPersistence.SaveChunk(chunk.Origin, chunk.persistence);
			chunks.Remove(index);
			if (ChunkDroppedEvent != null)
			{
				ChunkDroppedEvent(chunk);
			}
		}

		/// <summary>Radii in chunks around the player: within the min one chunks are loaded, beyond the max one dropped.</summary>
		public Vector3i MinVisibleRadius
		{
			get { return minVisibleRadius; }
		}

		public Vector3i MaxVisibleRadius
		{
			get { return maxVisibleRadius; }
		}

		public void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius)
		{
			minVisibleRadius = MinVisibleRadius;
			maxVisibleRadius = Vector3i.MaxAxis(MinVisibleRadius, MaxVisibleRadius);
		}

		/// <summary>Loads every chunk around the player's start at once, so the ground is there from the first frame.</summary>
		public void InitPlayer(Vector3i point)
		{
			FollowPlayer(point);
			while (toLoad.Count > 0)
			{
				GetChunk(toLoad.Dequeue());
			}
		}

		public void FollowPlayer(Vector3i point)
		{
			Vector3i centre = point.ShiftRight(Chunk.LogSize);
			foreach (Vector3i index in new List<Vector3i>(chunks.Keys))
			{
				if (!Within(index, centre, maxVisibleRadius))
				{
					Drop(index);
				}
			}
			toLoad.Clear();
			for (int x = -minVisibleRadius.X; x <= minVisibleRadius.X; x++)
			{
				for (int y = -minVisibleRadius.Y; y <= minVisibleRadius.Y; y++)
				{
					for (int z = -minVisibleRadius.Z; z <= minVisibleRadius.Z; z++)
					{
						Vector3i index = new Vector3i(centre.X + x, centre.Y + y, centre.Z + z);
						if (!chunks.ContainsKey(index))
						{
							toLoad.Enqueue(index);
						}
					}
				}
			}
			for (int i = 0; i < ChunksPerFollow && toLoad.Count > 0; i++)
			{
				GetChunk(toLoad.Dequeue());
			}
		}

		static bool Within(Vector3i index, Vector3i centre, Vector3i radius)
		{
			return Math.Abs(index.X - centre.X) <= radius.X && Math.Abs(index.Y - centre.Y) <= radius.Y && Math.Abs(index.Z - centre.Z) <= radius.Z;
		}

		/// <summary>Chunks near the player still to load.</summary>
		public int Pending()
		{
			return toLoad.Count;
		}

		public int ChunkCount
		{
			get { return chunks.Count; }
		}

		public void Save()
		{
			foreach (Chunk chunk in chunks.Values)
			{
				mPersistence.SaveChunk(chunk.Origin, chunk.persistence);
			}
			mPersistence.SaveData(data);
		}

		/// <summary>Saves the world and lets go of its chunks.</summary>
		public void Stop()
		{
			Save();
			toLoad.Clear();
			foreach (Chunk chunk in new List<Chunk>(chunks.Values))
			{
				chunks.Remove(chunk.Origin.ShiftRight(Chunk.LogSize));
				if (ChunkDroppedEvent != null)
				{
					ChunkDroppedEvent(chunk);
				}
			}
		}

		public void Modify(Dictionary<Vector3i, Block> blocks)
		{
			Modify(blocks, null);
		}

		public void Modify(Dictionary<Vector3i, Block> blocks, Action OnComplete)
		{
			foreach (KeyValuePair<Vector3i, Block> pair in blocks)
			{
				this[pair.Key] = pair.Value;
			}
			if (OnComplete != null)
			{
				OnComplete();
			}
		}

		public SurfaceProperties GetEnvironment(Vector3i voxel, out int yadj)
		{
			return generator.GetEnvironment(voxel.X, voxel.Y, voxel.Z, out yadj);
		}

		// Beds, chests and data are kept as plain JSON values, as the persistence stores them.

		List<object> Beds()
		{
			object beds;
			data.TryGetValue(BedsKey, out beds);
			return beds as List<object> ?? new List<object>();
		}

		public List<Bed> GetBeds()
		{
			List<Bed> beds = new List<Bed>();
			foreach (object o in Beds())
			{
				Dictionary<string, object> entry = (Dictionary<string, object>)o;
				Bed bed = new Bed();
				bed.name = (string)entry["name"];
				bed.position = new Vector3i(Convert.ToInt32(entry["x"]), Convert.ToInt32(entry["y"]), Convert.ToInt32(entry["z"]));
				beds.Add(bed);
			}
			return beds;
		}

		/// <summary>A bed put where one stands replaces it.</summary>
		public void AddBed(Bed bed)
		{
			List<object> beds = WithoutBed(bed.position);
			Dictionary<string, object> entry = new Dictionary<string, object>();
			entry["name"] = bed.name;
			entry["x"] = bed.position.X;
			entry["y"] = bed.position.Y;
			entry["z"] = bed.position.Z;
			beds.Add(entry);
			data[BedsKey] = beds;
			if (BedChanged != null)
			{
				BedChanged();
			}
		}

		public void removeBed(Vector3i bed)
		{
			data[BedsKey] = WithoutBed(bed);
			if (BedChanged != null)
			{
				BedChanged();
			}
		}

		List<object> WithoutBed(Vector3i position)
		{
			List<object> beds = new List<object>();
			foreach (object o in Beds())
			{
				Dictionary<string, object> entry = (Dictionary<string, object>)o;
				if (new Vector3i(Convert.ToInt32(entry["x"]), Convert.ToInt32(entry["y"]), Convert.ToInt32(entry["z"])) != position)
				{
					beds.Add(entry);
				}
			}
			return beds;
		}

		static string ChestKey(Vector3i chest)
		{
			return "chest " + chest.X + "," + chest.Y + "," + chest.Z;
		}

		static string DataKey(Vector3i block)
		{
			return "block " + block.X + "," + block.Y + "," + block.Z;
		}

		static string DataKey(string key)
		{
			return "data " + key;
		}

		/// <summary>Null for a chest that holds nothing yet.</summary>
		public List<LootItem> GetChestContent(Vector3i chestCoord)
		{
			object stored;
			if (!data.TryGetValue(ChestKey(chestCoord), out stored))
			{
				return null;
			}
			List<LootItem> items = new List<LootItem>();
			foreach (object o in (List<object>)stored)
			{
				Dictionary<string, object> entry = (Dictionary<string, object>)o;
				LootItem item = new LootItem();
				item.name = (string)entry["name"];
				item.data = Convert.ToByte(entry["data"]);
				item.count = Convert.ToInt32(entry["count"]);
				items.Add(item);
			}
			return items;
		}

		public void SetChestContent(Vector3i chestCoord, List<LootItem> items)
		{
			List<object> stored = new List<object>();
			foreach (LootItem item in items)
			{
				Dictionary<string, object> entry = new Dictionary<string, object>();
				entry["name"] = item.name;
				entry["data"] = (int)item.data;
				entry["count"] = item.count;
				stored.Add(entry);
			}
			data[ChestKey(chestCoord)] = stored;
		}

		public void DeleteChest(Vector3i chestCoord)
		{
			data.Remove(ChestKey(chestCoord));
		}

		/// <summary>Stored values come back as JSON gives them: text, numbers, lists and tables.</summary>
		public object GetData(Vector3i chestCoord)
		{
			return Stored(DataKey(chestCoord));
		}

		public void SetData(Vector3i chestCoord, object obj)
		{
			data[DataKey(chestCoord)] = obj;
		}

		public void DeleteData(Vector3i chestCoord)
		{
			data.Remove(DataKey(chestCoord));
		}

		public object GetData(string key)
		{
			return Stored(DataKey(key));
		}

		public void SetData(string key, object obj)
		{
			data[DataKey(key)] = obj;
		}

		public void DeleteData(string key)
		{
			data.Remove(DataKey(key));
		}

		object Stored(string storedKey)
		{
			object value;
			data.TryGetValue(storedKey, out value);
			return value;
		}
	}
}
