using System;

/// <summary>
/// A stat an item gives to whoever holds or wears it, such as armor or sword damage.
/// </summary>
[Serializable]
public class InvStat
{
	public enum Identifier
	{
		MagicDamage,
		SwordDamage,
		BowDamage,
		GunDamage,
		HealthRegen,
		Mana,
		ManaRegen,
		Breath,
		BreathRegen,
		Armor,
	}

	public Identifier id;
	public int amount;
}
