using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>Raised when a block is set in the world.</summary>
	public delegate void BlockPlacedDelegate(Vector3i voxel, Block block);
}
