namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// The blocks the player changed in one chunk; every other block reads as Unknown, which tells
	/// the generator to make it.
	/// </summary>
	public class ChunkPersistence
	{
		public const int Size = 32;

		readonly Block[,,] blocks = new Block[Size, Size, Size];

		/// <summary>The block at [x,y,z] from the chunk's origin.</summary>
		public Block this[int x, int y, int z]
		{
			get { return blocks[x, y, z]; }
			set { blocks[x, y, z] = value; }
		}

		/// <summary>Walks the chunk in the order generators fill it: x, then z, then y innermost.</summary>
		public Iterator iterator()
		{
			return new Iterator(this);
		}

		public class Iterator
		{
			readonly ChunkPersistence persistence;
			int index;

			public Iterator(ChunkPersistence persistence)
			{
				this.persistence = persistence;
			}

			public Block next()
			{
				int y = index % Size;
				int z = (index / Size) % Size;
				int x = index / (Size * Size);
				index++;
				return persistence.blocks[x, y, z];
			}
		}
	}
}
