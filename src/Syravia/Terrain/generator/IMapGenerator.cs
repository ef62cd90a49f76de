namespace Syravia.Terrain.generator
{
	/// <summary>Decides the surface of each (x,z) column.</summary>
	public interface IMapGenerator
	{
		SurfaceProperties GetArea(int x, int z);
	}
}
