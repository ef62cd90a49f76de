using System.Collections.Generic;
using Syravia.MathLib;
using chunk = Syravia.Terrain.chunk;

/// <summary>
/// The spawner blocks of the loaded chunks (webs, flowers) try to spawn the mob each carries on
/// every check; TrySpawn decides by distance, light and counts whether it appears.
/// </summary>
public partial class MOBManagement
{
    private readonly HashSet<Vector3i> spawners = new HashSet<Vector3i>(new Vector3iEqualityComparer());

    private void WatchSpawners()
    {
        terrainLoader.world.ChunkLoadedEvent += AddSpawners;
        terrainLoader.world.ChunkDroppedEvent += RemoveSpawners;
    }

    private void TrySpawners()
    {
        foreach (Vector3i pos in new List<Vector3i>(spawners))
        {
            chunk.Block block = terrainLoader.world[pos];
            // A spawner the player broke spawns nothing more.
            if (block.type.spawner)
            {
                TrySpawn(pos, block.spawn);
            }
        }
    }

    private void AddSpawners(chunk.Chunk loaded)
    {
        foreach (Vector3i p in loaded.spawners)
        {
            spawners.Add(new Vector3i(loaded.Origin.X + p.X, loaded.Origin.Y + p.Y, loaded.Origin.Z + p.Z));
        }
    }

    private void RemoveSpawners(chunk.Chunk dropped)
    {
        foreach (Vector3i p in dropped.spawners)
        {
            spawners.Remove(new Vector3i(dropped.Origin.X + p.X, dropped.Origin.Y + p.Y, dropped.Origin.Z + p.Z));
        }
    }
}
