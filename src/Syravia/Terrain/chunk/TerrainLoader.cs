using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain.generator;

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
		/// <summary>The structures the generator builds into the world.</summary>
		public XinShouCun structures;

		IChunkGenerator generator;
		Transform player;

		public IWorld getWorld()
		{
			return world;
		}

		/// <summary>
		/// A scene loaded from the menu finds no world set: it plays the one named under
		/// "DefaultWorld", or, while none was made, the chosen character's own world, which then becomes
		/// the default world (the way back from the mines), through the JsonWorldManager beside it.
		/// The chunks come from the mines generator with the world's seed.
		/// </summary>
		void Awake()
		{
			if (globalPersistence == null)
			{
				string worldName = PlayerPrefs.GetString(LDGameState.KEY_DEFAULT_WORLD);
				if (string.IsNullOrEmpty(worldName))
				{
					worldName = PlayerPrefs.GetString("DefaultCharacter", "Default");
					PlayerPrefs.SetString(LDGameState.KEY_DEFAULT_WORLD, worldName);
				}
				globalPersistence = GetComponent<JsonWorldManager>().Load(worldName);
			}
			generator = new MinesGenerator(globalPersistence.Seed, structures.GetStructs());
			world = new World(generator, globalPersistence);
		}

		/// <summary>
		/// The player starts on the surface above the world's origin, with the ground around loaded;
		/// then the world follows the player.
		/// </summary>
		void Update()
		{
			if (player == null)
			{
				GameObject go = GameObject.FindWithTag("Player");
				if (go == null)
				{
					return;
				}
				player = go.transform;
				int y = Mathf.CeilToInt(generator.GetTerrainHeight(0, 0));
				world.InitPlayer(new Vector3i(0, y, 0));
				while (world[0, y, 0].IsSolid || world[0, y + 1, 0].IsSolid)
				{
					y++;
				}
				player.position = new Vector3(0.5f, y + 1f, 0.5f);
			}
			world.FollowPlayer(Vector3i.Floor(player.position));
		}

		void OnApplicationQuit()
		{
			world.Save();
		}

		/// <summary>
		/// Leaving the scene saves the world; GlobalPersistence is let go unless the game already set
		/// the next scene's world.
		/// </summary>
		void OnDestroy()
		{
			if (world == null)
			{
				return;
			}
			world.Stop();
			if (globalPersistence == world.persistence)
			{
				globalPersistence = null;
			}
		}
	}
}
