using Syravia.Terrain.chunk;

namespace Syravia.Terrain.generator
{
	/// <summary>Decides each block from its column's surface.</summary>
	public interface IGroundGenerator
	{
		Block GenerateBlock(int x, int y, int z, ref SurfaceProperties area);
	}
}
