namespace Syravia.Terrain.chunk
{
	/// <summary>Raised when a bed is added or removed.</summary>
	public delegate void OnBedChangedDelegate();
}
