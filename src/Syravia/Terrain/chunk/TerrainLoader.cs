using UnityEngine;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// The component that holds the loaded world. The world to load, and its mode, is the one
	/// GlobalPersistence names; it is static so it carries over from the menu into the game.
	/// The game's component is the global TerrainLoader, which is this same class.
	/// </summary>
	public class TerrainLoader : MonoBehaviour
	{
		static IWorldPersistence globalPersistence;

		public static IWorldPersistence GlobalPersistence
		{
			get { return globalPersistence; }
			set { globalPersistence = value; }
		}

		/// <summary>The mode of the world to play; plain Survival while no world is chosen.</summary>
		public static WorldMode Mode
		{
			get { return globalPersistence != null ? globalPersistence.Mode : WorldMode.Survival; }
		}

		public IWorld world;

		public IWorld getWorld()
		{
			return world;
		}
	}
}
