using System.Collections.Generic;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// Every kind of block, each with its id (its index here), looked up by name for data files.
	/// </summary>
	public static class BlockTypes
	{
		// Declared before the kinds, which add themselves while the class initialises.
		static readonly List<BlockType> byId = new List<BlockType>();
		static readonly Dictionary<string, BlockType> byName = new Dictionary<string, BlockType>();

		const int Solid = 1, Visible = 2, Spawner = 4, Interactive = 8, Cut = 16;
		const int Ground = Solid | Visible, Plant = Visible | Cut;

		// Air kinds. Unknown must stay first: id 0 is the default Block.
		public static readonly BlockType Unknown = Add("Unknown", 0, 0);
		public static readonly BlockType None = Add("None", 0, 0);
		public static readonly BlockType Sunlit = Add("Sunlit", 0, 0, new BlockLight(0, 0, 0, 15));

		// Liquids.
		public static readonly BlockType Water = Add("Water", Visible, 2);
		public static readonly BlockType Lava = Add("Lava", Visible | Interactive, 15, new BlockLight(15, 9, 3, 0));
		public static readonly BlockType Acid = Add("Acid", Visible | Interactive, 2, new BlockLight(4, 12, 2, 0));

		// Ground. A kind a dug block gives as an item bears that item's name without its spaces (ItemUse places by it).
		public static readonly BlockType Rock = Add("Stone", Ground, 15);
		public static readonly BlockType UndiggableRock = Add("UndiggableRock", Ground, 15);
		public static readonly BlockType DevilRock = Add("DevilRock", Ground, 15);
		public static readonly BlockType Granite = Add("Granite", Ground, 15);
		public static readonly BlockType MarbleBlock = Add("MarbleBlock", Ground, 15);
		public static readonly BlockType Sand = Add("Sand", Ground, 15);
		public static readonly BlockType SandStone = Add("SandStone", Ground, 15);
		public static readonly BlockType Sod = Add("Sod", Ground, 15);
		public static readonly BlockType Dirt = Add("Dirt", Ground, 15);
		public static readonly BlockType Snow = Add("Snow", Ground, 15);
		public static readonly BlockType Ice = Add("Ice", Ground, 2);
		public static readonly BlockType Glass = Add("Glass", Ground, 0);
		public static readonly BlockType Cactus = Add("Cactus", Ground | Interactive, 15);

		// Ores and gems.
		public static readonly BlockType CoalOre = Add("CoalOre", Ground, 15);
		public static readonly BlockType Iron = Add("IronOre", Ground, 15);
		public static readonly BlockType Gold = Add("Gold", Ground, 15);
		public static readonly BlockType Unobtainium = Add("Unobtainium", Ground, 15);
		public static readonly BlockType SulphureOre = Add("SulphureOre", Ground, 15);
		public static readonly BlockType RedCrystals = Add("RedCrystals", Ground, 15);
		public static readonly BlockType GreenFluorite = Add("GreenFluorite", Ground, 15);
		public static readonly BlockType BlueCrystals = Add("BlueCrystals", Ground, 15);

		// Plants and webs: drawn, but walked through and letting light by; a tool cuts them.
		public static readonly BlockType SpiderWeb = Add("SpiderWeb", Plant | Spawner, 0);
		public static readonly BlockType Grass3D = Add("Grass3D", Plant, 0);
		public static readonly BlockType YellowFlower = Add("YellowFlower", Plant | Spawner, 0);
		public static readonly BlockType BlueFlower = Add("BlueFlower", Plant, 0);
		public static readonly BlockType RedFlower = Add("RedFlower", Plant, 0);
		public static readonly BlockType RoseFlower = Add("RoseFlower", Plant, 0);
		public static readonly BlockType RoseBush = Add("RoseBush", Plant, 0);
		public static readonly BlockType LiliaFlower = Add("LiliaFlower", Plant, 0);
		public static readonly BlockType JungleGrass = Add("JungleGrass", Plant, 0);
		public static readonly BlockType JungleTreePlant = Add("JungleTreePlant", Plant, 0);
		public static readonly BlockType JungleBushPlant = Add("JungleBushPlant", Plant, 0);
		public static readonly BlockType JungleBushGreen = Add("JungleBushGreen", Plant, 0);
		public static readonly BlockType JungleFlower = Add("JungleFlower", Plant, 0);
		public static readonly BlockType OakTreePlant = Add("OakTreePlant", Plant, 0);
		public static readonly BlockType AppleTreePlant = Add("AppleTreePlant", Plant, 0);
		public static readonly BlockType BirchPlant = Add("BirchPlant", Plant, 0);
		public static readonly BlockType PoplarPlant = Add("PoplarPlant", Plant, 0);
		public static readonly BlockType Pine = Add("Pine", Plant, 0);
		public static readonly BlockType DesertBush = Add("DesertBush", Plant, 0);
		public static readonly BlockType ForgottenBushes = Add("ForgottenBushes", Plant, 0);
		public static readonly BlockType AcaciaPlant = Add("AcaciaPlant", Plant, 0);
		public static readonly BlockType BaobabPlant = Add("BaobabPlant", Plant, 0);
		public static readonly BlockType CactusPlant = Add("CactusPlant", Plant, 0);
		public static readonly BlockType PalmPlant = Add("PalmPlant", Plant, 0);

		// Blocks the player places and uses: named after their items without the spaces.
		public static readonly BlockType Chest = Add("Chest", Ground, 15);
		public static readonly BlockType CraftTable = Add("CraftTable", Ground, 15);
		public static readonly BlockType Furnace = Add("Furnace", Ground, 15);
		public static readonly BlockType Cauldron = Add("Cauldron", Ground, 15);
		public static readonly BlockType Anvil = Add("Anvil", Ground, 15);
		public static readonly BlockType ColoringBlock = Add("ColoringBlock", Ground, 15);
		public static readonly BlockType Bed = Add("Bed", Ground, 0);
		// The tutorial village's farm: logs and a wheat field.
		public static readonly BlockType Bark = Add("Bark", Ground, 15);
		public static readonly BlockType Wheat = Add("Wheat", Plant, 0);
		// Runs after the kinds above are made: what breaks, and how each ground kind sounds.
		static BlockTypes()
		{
			foreach (BlockType t in byId)
			{
				t.diggable = (t.solid || t.diggable) && t != UndiggableRock;
				t.digSound = t.solid ? BlockType.DigSound.Stone : BlockType.DigSound.Grass;
			}
			Sod.digSound = BlockType.DigSound.Grass;
			Dirt.digSound = BlockType.DigSound.Soil;
			Sand.digSound = SandStone.digSound = BlockType.DigSound.Sand;
			Snow.digSound = BlockType.DigSound.Snow;
			Ice.digSound = BlockType.DigSound.Ice;
			Glass.digSound = BlockType.DigSound.Glass;
			Iron.digSound = Gold.digSound = BlockType.DigSound.Metal;
			Bark.digSound = BlockType.DigSound.Wood;
		}

		static BlockType Add(string name, int flags, int opacity)
		{
			return Add(name, flags, opacity, BlockLight.DARK);
		}

		static BlockType Add(string name, int flags, int opacity, BlockLight light)
		{
			BlockType t = new BlockType((byte)byId.Count, name, (flags & Solid) != 0, (flags & Visible) != 0,
				(flags & Spawner) != 0, (flags & Interactive) != 0, (byte)opacity, light);
			t.diggable = (flags & Cut) != 0;
			byId.Add(t);
			byName.Add(name, t);
			return t;
		}

		/// <summary>The kind with this name, or null if there is none.</summary>
		public static BlockType GetByName(string name)
		{
			BlockType t;
			return byName.TryGetValue(name, out t) ? t : null;
		}

		/// <summary>The kind with this id; ids no kind has read as Unknown.</summary>
		public static BlockType GetById(byte id)
		{
			return id < byId.Count ? byId[id] : Unknown;
		}
	}
}
