/*
 * Keeps a world on disk in one folder: a two-line world file holding the seed and the mode, one
 * binary file per chunk listing the blocks the player changed, and a JSON file of the world's
 * other values. The constructor reads back the stored mode and then rewrites the world file, and
 * setting Mode rewrites it again. A chunk with no changed blocks has no file, and loading it gives
 * an empty ChunkPersistence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BlockStory.MiniJSON;
using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// A world kept in a folder. The folder's world file holds the seed and the mode, so a world
	/// opened again keeps the mode it was given. The blocks the player changed are kept a file a
	/// chunk under "chunks", the world's other values in "data.json".
	/// </summary>
	public class FSWorldPersistence : IWorldPersistence
	{
		const string WorldFile = "world.txt";
		const string ChunkFolder = "chunks";
		const string DataFile = "data.json";

		public readonly DirectoryInfo directory;
		public readonly string seed;
		WorldMode mode;

		public FSWorldPersistence(DirectoryInfo directory, string seed)
		{
			this.directory = directory;
			this.seed = seed;
			directory.Create();
			string file = Path.Combine(directory.FullName, WorldFile);
			if (File.Exists(file))
			{
				string[] lines = File.ReadAllLines(file);
				if (lines.Length > 1)
				{
					// A missing or unparsable mode line leaves mode at its default, the first
					// WorldMode value, Survival.
					Enum.TryParse(lines[1], out mode);
				}
			}
			// Writes even when nothing changed, so a new folder gets its world file and any stored
			// seed is replaced by the one given.
			Write();
		}

		public WorldMode Mode
		{
			get { return mode; }
			set
			{
				mode = value;
				Write();
			}
		}

		public string Seed
		{
			get { return seed; }
		}

		void Write()
		{
			File.WriteAllLines(Path.Combine(directory.FullName, WorldFile), new string[] { seed, mode.ToString() });
		}

		string ChunkPath(Vector3i origin)
		{
			// The file is named from the origin; for example, origin (32, 0, -64) gives
			// "32_0_-64.chunk".
			return Path.Combine(Path.Combine(directory.FullName, ChunkFolder), origin.X + "_" + origin.Y + "_" + origin.Z + ".chunk");
		}

		/// <summary>The file lists the changed blocks: their count, then each one's place in the chunk, id and mob.</summary>
		public ChunkPersistence LoadChunk(Vector3i origin)
		{
			ChunkPersistence chunk = new ChunkPersistence();
			string path = ChunkPath(origin);
			if (!File.Exists(path))
			{
				return chunk;
			}
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					// Each entry is five bytes: x, y, z, block id and mob kind. A position fits in
					// a byte because Size is 32.
					int x = reader.ReadByte();
					int y = reader.ReadByte();
					int z = reader.ReadByte();
					BlockType type = BlockTypes.GetById(reader.ReadByte());
					chunk[x, y, z] = new Block(type, (MOBTypes)reader.ReadByte());
				}
			}
			return chunk;
		}

		public void SaveChunk(Vector3i origin, ChunkPersistence chunk)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			int count = 0;
			// Reserves the four bytes of the count; they are filled in after the loop by seeking
			// back to the start.
			writer.Write(count);
			for (int x = 0; x < ChunkPersistence.Size; x++)
			{
				for (int y = 0; y < ChunkPersistence.Size; y++)
				{
					for (int z = 0; z < ChunkPersistence.Size; z++)
					{
						Block b = chunk[x, y, z];
						// Unknown marks a block the player never changed, so it is not written.
						if (b.id == BlockTypes.Unknown.id)
						{
							continue;
						}
						writer.Write((byte)x);
						writer.Write((byte)y);
						writer.Write((byte)z);
						writer.Write(b.id);
						writer.Write((byte)b.spawn);
						count++;
					}
				}
			}
			string path = ChunkPath(origin);
			// With nothing changed the file is deleted, so the chunk loads again as freshly
			// generated.
			if (count == 0)
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}
				return;
			}
			writer.Seek(0, SeekOrigin.Begin);
			writer.Write(count);
			writer.Flush();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, stream.ToArray());
		}

		public Dictionary<string, object> LoadData()
		{
			string path = Path.Combine(directory.FullName, DataFile);
			Dictionary<string, object> data = File.Exists(path) ? Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object> : null;
			// A missing file, or JSON that is not an object, gives an empty table.
			return data ?? new Dictionary<string, object>();
		}

		public void SaveData(Dictionary<string, object> data)
		{
			File.WriteAllText(Path.Combine(directory.FullName, DataFile), Json.Serialize(data));
		}
	}
}
