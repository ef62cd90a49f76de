using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

/// <summary>
/// On the tool an item brings into the right hand (its attachment, under "Tools"): what the Use
/// button does with the held item. A block item is placed before the block aimed at, food is eaten,
/// a weapon hits the nearest actor in reach in front, an explosive goes off on the block aimed at,
/// a summoner or a vehicle sets its pet or vehicle down before the player. A bed placed is added to
/// the world's beds and the spawn-point name dialog opens to name it.
/// The item's effects (InvEffect) do the rest; each use takes one item, a hit wears one unit.
/// </summary>
public class ItemUse : MonoBehaviour
{
	public enum Action { Place, Eat, Hit, Explode, SetDown }

	public Action action;
	public float reach = 4f;
	/// <summary>What SetDown puts before the player: a Resources path (PetPrefabs/Dragon).</summary>
	public string resource;

	void UseButton()
	{
		// The use opened a chest or a station (BlockUse on the Tools object comes first).
		if (Inventory.Instance != null && Inventory.Instance.isWindowOpen())
			return;
		ItemSlot held = Held();
		if (held == null)
			return;
		InvBaseItem item = held.item.baseItem;
		GameObject player = GameObject.FindWithTag("Player");
		Vector3i hit, before;

		switch (action)
		{
		case Action.Place:
			BlockType type = BlockTypes.GetByName(item.name.Replace(" ", ""));
			if (type == null || !BlockUse.Aim(transform, reach, out hit, out before))
				return;
			MasterDatabase.instance.terrain.world[before] = new Block(type);
			Take(held, held.item.durability);
			if (type == BlockTypes.Bed)
			{
				Bed bed = new Bed();
				bed.name = item.name;
				bed.position = before;
				MasterDatabase.instance.terrain.world.AddBed(bed);
				TeleportTool.naming = bed;
				GameObject.FindWithTag("Settings").SendMessage("ShowBedNamePanel");
			}
			break;

		case Action.Eat:
			item.ApplyEffects(player, player);
			Take(held, held.item.durability);
			break;

		case Action.Hit:
			HealthBase target = Target(player);
			if (target == null)
				return;
			item.ApplyEffects(player, target.gameObject);
			Take(held, 1);
			break;

		case Action.Explode:
			if (!BlockUse.Aim(transform, reach, out hit, out before))
				return;
			Take(held, held.item.durability);
			item.ApplyEffects(player, player, new Vector3(hit.X + 0.5f, hit.Y + 0.5f, hit.Z + 0.5f));
			break;

		case Action.SetDown:
			Vector3 ahead = player.transform.forward;
			ahead.y = 0f;
			GameObject down = (GameObject)Instantiate(Resources.Load(resource), player.transform.position + ahead.normalized * 2f, player.transform.rotation);
			// A pet stands among the mob manager's children, as spawned mobs do: its name reloads there.
			if (down.GetComponent<PetHealth>() != null)
				down.transform.parent = MasterDatabase.instance.mobManager.transform;
			Take(held, held.item.durability);
			break;
		}
	}

	/// <summary>The bag or quick-bar slot the right hand holds, or null.</summary>
	public static ItemSlot Held()
	{
		GameObject inventory = GameObject.FindWithTag("Inventory");
		InvEquipment equipment = inventory.GetComponent<InvEquipment>();
		foreach (ItemStorage storage in inventory.GetComponent<InventoryCollector>().storage)
			foreach (ItemSlot slot in storage)
				if (equipment.IsHolding(slot) && slot.item.slot == InvBaseItem.Slot.Weapon)
					return slot;
		return null;
	}

	public static void Take(ItemSlot slot, int units)
	{
		slot.item.count -= units;
		if (slot.item.count <= 0)
			slot.item = null;
	}

	/// <summary>The nearest living actor within reach in front of the view and not behind a solid block, not the player.</summary>
	HealthBase Target(GameObject player)
	{
		HealthBase best = null;
		float bestDistance = reach;
		foreach (Object o in FindObjectsOfType(typeof(HealthBase)))
		{
			HealthBase actor = (HealthBase)o;
			if (actor.gameObject == player || actor.IsDead())
				continue;
			Vector3 to = actor.transform.position - transform.position;
			float distance = to.magnitude;
			if (distance <= bestDistance && Vector3.Dot(transform.forward, to.normalized) > 0.5f && InSight(to + Vector3.up * 0.5f))
			{
				best = actor;
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>No solid block on the line from the view to the point (an actor's body, above its feet).</summary>
	bool InSight(Vector3 to)
	{
		Vector3i hit, before;
		return !BlockUse.Aim(transform.position, to, out hit, out before);
	}
}
