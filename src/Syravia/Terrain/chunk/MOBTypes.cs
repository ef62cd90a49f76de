namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// Mob kinds. Each name is the name of the mob's prefab and each value its index in
	/// MOBManagement's mob list.
	/// </summary>
	public enum MOBTypes : byte
	{
		Butterfly,
		SpiderWeb,
		CriticalLight,
		FantasyWizard
	}
}
