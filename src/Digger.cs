using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

/// <summary>
/// The digging tool: the Use button breaks the first solid block within reach along the view,
/// and each broken block may drop diamonds through dropChance (the "DiamondMineDrop" loot).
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
            if (!block.IsSolid)
                continue;
            if (block.type == BlockTypes.UndiggableRock)
                return;

            MasterDatabase.instance.terrain.world[hit.x, hit.y, hit.z] = new Block(BlockTypes.None);
            if (dropChance != null)
                dropChance.AttemptDrop(centre, Quaternion.identity);
            return;
        }
    }
}
