using Syravia.MathLib;

namespace Syravia.Terrain.block
{
	/// <summary>A block the player touched to use it (a workbench, a furnace...), by its position.</summary>
	public class BlockHit
	{
		public Vector3i location;
	}
}
