using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

/// <summary>
/// The digging tool: the Use button breaks the first solid block (or plant) within reach along the
/// view, puts the item that places that block in the bag, wears the held tool one unit, and each
/// broken block may drop diamonds through dropChance (the "DiamondMineDrop" loot).
/// </summary>
public class Digger : MonoBehaviour
{
    public static ItemDropLoot dropChance;

    public float reach = 4f;
    /// <summary>The view the dig follows (the camera); this object's when unset.</summary>
    public Transform view;

    void UseButton()
    {
        // The use opened a chest or a station (BlockUse on the Tools object comes first).
        if (Inventory.Instance != null && Inventory.Instance.isWindowOpen())
            return;
        Transform from = view != null ? view : transform;
        Vector3 start = from.position;
        Vector3 ray = from.forward * reach;
        float reach2 = reach * reach;

        foreach (RayTracer.Hit hit in RayTracer.trace(start, ray))
        {
            Vector3 centre = new Vector3(hit.x + 0.5f, hit.y + 0.5f, hit.z + 0.5f);
            if ((centre - start).sqrMagnitude > reach2)
                return;

            Block block = MasterDatabase.instance.terrain.world[hit.x, hit.y, hit.z];
            if (!block.IsSolid && !block.type.diggable)
                continue;
            if (!block.type.diggable)
                return;

            MasterDatabase.instance.terrain.world[hit.x, hit.y, hit.z] = new Block(BlockTypes.None);
            Collect(block.type, centre);
            ItemSlot held = ItemUse.Held();
            if (held != null)
                ItemUse.Take(held, 1);
            if (dropChance != null)
                dropChance.AttemptDrop(centre, Quaternion.identity);
            return;
        }
    }

    /// <summary>The item that places this kind of block (ItemUse's mapping) goes into the bag, or lies at the block when the bag is full.</summary>
    static void Collect(BlockType type, Vector3 at)
    {
        InvBaseItem item = null;
        for (int id = 1; item == null; id++)
        {
            InvBaseItem candidate = InvDatabase.FindByID(id);
            if (candidate == null)
                return;
            if (BlockTypes.GetByName(candidate.name.Replace(" ", "")) == type)
                item = candidate;
        }
        InventoryCollector collector = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
        if (!collector.Collect(item.name, 0, item.durability))
            collector.DropLoot(at, InvDatabase.CreateItem(item, 0, item.durability), true);
    }
}
