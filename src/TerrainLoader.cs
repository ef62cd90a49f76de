/// <summary>
/// Files without a Syravia using name the loader TerrainLoader, others
/// Syravia.Terrain.chunk.TerrainLoader: this is that one loader under its global name, so both
/// names reach the same component and the same GlobalPersistence.
/// </summary>
public class TerrainLoader : Syravia.Terrain.chunk.TerrainLoader
{
}
