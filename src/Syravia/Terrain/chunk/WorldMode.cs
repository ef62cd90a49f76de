namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// The kind of world being played. Files spell some modes differently (creative, CREATIVE,
	/// hardcore); each spelling is the same value, so every check agrees.
	/// </summary>
	public enum WorldMode
	{
		Survival,
		Creative,
		Hardcore,
		MysteriousMines,
		SINGLE,
		NOEXITS,
		PvE,
		Tutorial,
		Grove,
		Glomotox,
		Naturo,
		Ferrum,
		Human,
		Wild,
		Perlin,
		Sandbox,
		MiniGame,

		creative = Creative,
		CREATIVE = Creative,
		hardcore = Hardcore
	}
}
