using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.block;
using Syravia.Terrain.chunk;

/// <summary>
/// On the "Tools" object: the Use button on a pet, a chest or a workstation block within reach opens
/// its panel (the pet's: its storage) through the Inventory on the "Settings" object; on a vehicle
/// within reach it mounts the vehicle. A chest's items are loaded into the chest
/// storage first; the stations load their own slots from the BlockHit.
/// </summary>
public class BlockUse : MonoBehaviour
{
	public float reach = 4f;
	/// <summary>The view the use follows (the camera); this object's when unset.</summary>
	public Transform view;
	/// <summary>The object of the chest panel's storage; it takes "LoadData" and "CloseChest".</summary>
	public GameObject chest;

	void UseButton()
	{
		GameObject settings = GameObject.FindWithTag("Settings");
		// A pet in reach ahead opens its storage; the name dialog then names that pet.
		PetHealth pet = (PetHealth)Nearest(view != null ? view : transform, typeof(PetHealth));
		if (pet != null)
		{
			PetNames.current = pet.petType;
			settings.SendMessage("ShowPetInventoryDialog", pet.GetComponentInChildren<InventoryStorage>());
			return;
		}
		PlayerMounted vehicle = (PlayerMounted)Nearest(view != null ? view : transform, typeof(PlayerMounted));
		if (vehicle != null)
		{
			vehicle.Mount();
			return;
		}

		Vector3i hit, before;
		if (!Aim(view != null ? view : transform, reach, out hit, out before))
			return;

		BlockType type = MasterDatabase.instance.terrain.world[hit].type;
		if (type == BlockTypes.Chest)
		{
			chest.SendMessage("LoadData", hit);
			settings.SendMessage("ShowChest", chest);
			return;
		}

		string show = null;
		if (type == BlockTypes.CraftTable) show = "ShowCraft";
		else if (type == BlockTypes.Furnace) show = "ShowFurnace";
		else if (type == BlockTypes.Cauldron) show = "ShowCauldron";
		else if (type == BlockTypes.Anvil) show = "ShowAnvil";
		else if (type == BlockTypes.ColoringBlock) show = "ShowColoringBlock";
		if (show == null)
			return;
		BlockHit block = new BlockHit();
		block.location = hit;
		settings.SendMessage(show, block);
	}

	/// <summary>The nearest object of the type within reach in front of the view that a use reaches, or null.</summary>
	Component Nearest(Transform from, System.Type type)
	{
		Component best = null;
		float bestDistance = reach;
		foreach (Object o in FindObjectsOfType(type))
		{
			Component found = (Component)o;
			Vector3 to = found.transform.position - from.position;
			if (!Usable(found) || to.magnitude > bestDistance || Vector3.Dot(from.forward, to.normalized) <= 0.5f)
				continue;
			best = found;
			bestDistance = to.magnitude;
		}
		return best;
	}

	/// <summary>A living pet with a storage, or a vehicle not ridden.</summary>
	static bool Usable(Component found)
	{
		PetHealth pet = found as PetHealth;
		if (pet != null)
			return !pet.IsDead() && pet.GetComponentInChildren<InventoryStorage>() != null;
		return !((PlayerMounted)found).mounted;
	}

	/// <summary>
	/// The first solid block within reach along the view, and the cell the view passed just before
	/// it (where a placed block goes). False when nothing solid is in reach.
	/// </summary>
	public static bool Aim(Transform from, float reach, out Vector3i hit, out Vector3i before)
	{
		return Aim(from.position, from.forward * reach, out hit, out before);
	}

	/// <summary>The first solid block along the ray, within its length, and the cell before it.</summary>
	public static bool Aim(Vector3 start, Vector3 ray, out Vector3i hit, out Vector3i before)
	{
		float reach2 = ray.sqrMagnitude;
		hit = before = Vector3i.Floor(start);
		foreach (RayTracer.Hit h in RayTracer.trace(start, ray))
		{
			Vector3 centre = new Vector3(h.x + 0.5f, h.y + 0.5f, h.z + 0.5f);
			if ((centre - start).sqrMagnitude > reach2)
				return false;
			Vector3i cell = new Vector3i(h.x, h.y, h.z);
			if (MasterDatabase.instance.terrain.world[cell].IsSolid)
			{
				hit = cell;
				return true;
			}
			before = cell;
		}
		return false;
	}
}
