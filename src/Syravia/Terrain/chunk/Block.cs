namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// One block: its kind, the light on it and, for spawner kinds, the mob it spawns. The default
	/// value is an Unknown block (id 0), which generators read as "not decided yet".
	/// </summary>
	public struct Block
	{
		public byte id;
		public MOBTypes spawn;

		public Block(BlockType type)
		{
			id = type.id;
			spawn = default(MOBTypes);
			light = type.light;
		}

		public Block(BlockType type, MOBTypes spawn) : this(type)
		{
			this.spawn = spawn;
		}

		public BlockType type
		{
			get { return BlockTypes.GetById(id); }
		}

		public int Opacity
		{
			get { return type.opacity; }
		}

		public BlockLight light { get; set; }

		public bool IsSolid
		{
			get { return type.solid; }
		}
	}
}
