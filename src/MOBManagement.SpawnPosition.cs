using Syravia.MathLib;
using chunk = Syravia.Terrain.chunk;

/// <summary>
/// Where a mob may appear around a spawner: the finders pick random columns within spawnerDist
/// of it and look down each one for a block that suits the mob's spawn strategy. The position
/// found is the block the mob stands (or swims) in, whose light the spawn check reads.
/// </summary>
public partial class MOBManagement
{
    /// <summary>Random columns tried before a finder gives up.</summary>
    private const int SpawnAttempts = 8;

    /// <summary>Two free blocks, not water, over solid ground.</summary>
    private bool findTerrestrialPosition(Vector3i spawner, int spawnerDist, out Vector3i pos)
    {
        return findPosition(spawner, spawnerDist, SpawnStrategy.Terrestrial, out pos);
    }

    /// <summary>A water block under water.</summary>
    private bool findAquaticPosition(Vector3i spawner, int spawnerDist, out Vector3i pos)
    {
        return findPosition(spawner, spawnerDist, SpawnStrategy.Aquatic, out pos);
    }

    /// <summary>The top water block, with open air above it.</summary>
    private bool findWaterSurfacePosition(Vector3i spawner, int spawnerDist, out Vector3i pos)
    {
        return findPosition(spawner, spawnerDist, SpawnStrategy.WaterSurface, out pos);
    }

    /// <summary>
    /// Gives the spawner's own position in pos when nothing fits.
    /// </summary>
    private bool findPosition(Vector3i spawner, int spawnerDist, SpawnStrategy strategy, out Vector3i pos)
    {
        for (int attempt = 0; attempt < SpawnAttempts; attempt++)
        {
            int x = spawner.X + UnityEngine.Random.Range(-spawnerDist, spawnerDist + 1);
            int z = spawner.Z + UnityEngine.Random.Range(-spawnerDist, spawnerDist + 1);
            // From the top of the box down, so a mob lands on the highest place that fits.
            for (int y = spawner.Y + spawnerDist; y >= spawner.Y - spawnerDist; y--)
            {
                if (fits(strategy, x, y, z))
                {
                    pos = new Vector3i(x, y, z);
                    return true;
                }
            }
        }
        pos = spawner;
        return false;
    }

    private bool fits(SpawnStrategy strategy, int x, int y, int z)
    {
        chunk.Block at = terrainLoader.world[x, y, z];
        chunk.Block above = terrainLoader.world[x, y + 1, z];
        switch (strategy)
        {
            case SpawnStrategy.Aquatic:
                return isWater(at) && isWater(above);
            case SpawnStrategy.WaterSurface:
                return isWater(at) && !isWater(above) && !above.IsSolid;
            default:
                chunk.Block below = terrainLoader.world[x, y - 1, z];
                return below.IsSolid && !at.IsSolid && !above.IsSolid && !isWater(at) && !isWater(above);
        }
    }

    private static bool isWater(chunk.Block block)
    {
        return block.type == chunk.BlockTypes.Water;
    }
}
