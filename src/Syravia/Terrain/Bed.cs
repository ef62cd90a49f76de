using Syravia.MathLib;

namespace Syravia.Terrain
{
	/// <summary>A bed placed in the world: the player can name it and teleport to it.</summary>
	public class Bed
	{
		public string name;
		public Vector3i position;
	}
}
