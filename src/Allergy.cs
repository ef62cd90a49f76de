/*
 * Builds a shared table from block id to the inventory effects listed in the inspector, so
 * ApplyEffects can apply them by block id.
 */
using System.Collections.Generic;
using UnityEngine;
using Syravia.Terrain.chunk;

public class Allergy : MonoBehaviour
{
	[System.Serializable]
	public class Effect
	{
		public Type type;
		public InvEffect[] effects;
	}

	public enum Type
	{
		Acid,
		Cactus,
		Lava,
	}

	public Effect[] allergies;

	/// <summary>
	/// Static, so every Allergy instance adds to one table; a later entry for the same block id
	/// overwrites the earlier one.
	/// </summary>
	static Dictionary<byte, InvEffect[]> allergyTable;

	void Start ()
	{
		if (allergies.Length > 0)
		{
			allergyTable = allergyTable ?? new Dictionary<byte, InvEffect[]>();
			foreach (var a in allergies)
			{
				allergyTable[BlockTypes.GetByName(a.type.ToString()).id] = a.effects;
			}
		}
		allergies = null;
	}

	public static void ApplyEffects(byte id, GameObject user, GameObject target)
	{
		InvEffect[] effects;
		if (allergyTable != null && allergyTable.TryGetValue(id, out effects))
		{
			foreach (var e in effects)
			{
				e.Apply(user, target, null);
			}
		}
	}
}
