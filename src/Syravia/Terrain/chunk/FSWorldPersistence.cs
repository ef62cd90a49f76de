using System;
using System.IO;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// A world kept in a folder. The folder's world file holds the seed and the mode, so a world
	/// opened again keeps the mode it was given.
	/// </summary>
	public class FSWorldPersistence : IWorldPersistence
	{
		const string WorldFile = "world.txt";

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
					Enum.TryParse(lines[1], out mode);
				}
			}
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

		void Write()
		{
			File.WriteAllLines(Path.Combine(directory.FullName, WorldFile), new string[] { seed, mode.ToString() });
		}
	}
}
