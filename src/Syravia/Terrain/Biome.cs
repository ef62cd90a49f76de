namespace Syravia.Terrain
{
	/// <summary>
	/// Biomes come in two name families: the ground generator and the structure placer test the
	/// first (Desert, Plain...), the mines map generator emits the second (DESERT, PLAIN...). A word
	/// found in both families is one value, so DESERT columns get Desert soil and plants.
	/// </summary>
	public enum Biome
	{
		Ocean,
		Seahole,
		Crater,
		Volcano,
		Cave,
		Atol,
		Hills,
		River,
		IndustrialZone,
		Swamp,
		Beach,
		Coast,
		Desert,
		Forgotten,
		SandDunes,
		ColdSwamp,
		Countryside,
		FlattenedCountrySide,
		Deciduous,
		Plain,
		Jungle,
		LandHills,
		Wood,
		Taiga,
		AlpineHills,
		Mountains,

		STEPPE,
		WOODFOREST,
		FLAT,
		MOUNTAINTOP,
		MOUNTAINFOREST,
		DUNE,
		DUNEFOREST,
		CANYON,
		WATERPLANT,
		DEEPWATER,
		BERG,
		UNDERCAVE,
		CAVEGLOW,
		PEBBLES,
		SALTER,
		FROZEN,

		OCEAN = Ocean,
		CAVE = Cave,
		RIVER = River,
		DESERT = Desert,
		PLAIN = Plain
	}
}
