namespace Syravia.Terrain.chunk
{
	/// <summary>What a kind of block is; every block of that kind shares one BlockType (see BlockTypes).</summary>
	public class BlockType
	{
		public readonly byte id;
		public readonly string name;
		/// <summary>Characters collide with it.</summary>
		public readonly bool solid;
		/// <summary>It is drawn; air kinds are not.</summary>
		public readonly bool visible;
		/// <summary>The block spawns the mob it carries (Block.spawn).</summary>
		public readonly bool spawner;
		/// <summary>Touching it does something to a character (burns, pricks).</summary>
		public readonly bool interactive;
		/// <summary>How much light it takes away passing through, 0..15.</summary>
		public readonly byte opacity;
		/// <summary>Light the block gives off by itself.</summary>
		public readonly BlockLight light;
		/// <summary>Tools can break it.</summary>
		public bool diggable;
		/// <summary>What digging it, and stepping on it, sounds like (set in BlockTypes).</summary>
		public DigSound digSound;

		public enum DigSound
		{
			Grass,
			Soil,
			Stone,
			Sand,
			Wood,
			Snow,
			Glass,
			Ice,
			Metal
		}

		public BlockType(byte id, string name, bool solid, bool visible, bool spawner, bool interactive, byte opacity, BlockLight light)
		{
			this.id = id;
			this.name = name;
			this.solid = solid;
			this.visible = visible;
			this.spawner = spawner;
			this.interactive = interactive;
			this.opacity = opacity;
			this.light = light;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
