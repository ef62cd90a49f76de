/*
 * Declares what game code can ask of a loaded world. This covers blocks read and written by
 * position; events for chunks loaded and dropped, blocks placed and beds changed; visible radii
 * that follow the player; saving and stopping; beds; chest contents; and arbitrary data kept per
 * voxel or per string key, all backed by a replaceable persistence.
 */
using System;
using System.Collections.Generic;
using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>A loaded world: its blocks, chunks, beds, chests and stored data.</summary>
	public interface IWorld
	{
		/// <summary>
		/// Blocks are addressed either by three world coordinates or by a single Vector3i.
		/// </summary>
		Block this[int wx, int wy, int wz] { get; set; }
		Block this[Vector3i voxel] { get; set; }

		event ChunkDroppedEventHandler ChunkDroppedEvent;
		event ChunkLoadedEventHandler ChunkLoadedEvent;
		event BlockPlacedDelegate BlockPlacedEvent;
		event OnBedChangedDelegate BedChanged;

		Vector3i MinVisibleRadius { get; }
		Vector3i MaxVisibleRadius { get; }
		void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius);
		void InitPlayer(Vector3i point);
		void FollowPlayer(Vector3i point);

		void Save();
		void Stop();
		int Pending();
		int ChunkCount { get; }
		WorldMode Mode { get; set; }

		void AddBed(Bed bed);
		void removeBed(Vector3i bed);
		List<Bed> GetBeds();

		SurfaceProperties GetEnvironment(Vector3i voxel, out int yadj);

		List<LootItem> GetChestContent(Vector3i chestCoord);
		void SetChestContent(Vector3i chestCoord, List<LootItem> items);
		void DeleteChest(Vector3i chestCoord);

		/// <summary>
		/// The data store has two key spaces, voxel positions and strings, and each has get, set
		/// and delete.
		/// </summary>
		object GetData(Vector3i chestCoord);
		void SetData(Vector3i chestCoord, object obj);
		void DeleteData(Vector3i chestCoord);
		object GetData(string key);
		void SetData(string key, object obj);
		void DeleteData(string key);

		IWorldPersistence persistence { get; set; }
		void Modify(Dictionary<Vector3i, Block> blocks);
		void Modify(Dictionary<Vector3i, Block> blocks, Action OnComplete);
	}
}
