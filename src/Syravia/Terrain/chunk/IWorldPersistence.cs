namespace Syravia.Terrain.chunk
{
	/// <summary>Where a world is kept, and the mode it is played in.</summary>
	public interface IWorldPersistence
	{
		WorldMode Mode { get; set; }
	}
}
