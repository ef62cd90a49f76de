using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain.chunk;

/// <summary>
/// Follows the block a character's head is in and tells when it enters another one (water, for
/// the bubbles), on the character that the terrain controller moves.
/// </summary>
public class TerrainNavigator : MonoBehaviour
{
    public delegate void EnterBlockDelegate(Block block);
    public event EnterBlockDelegate EnterBlock;

    /// <summary>The head's height above the object's centre.</summary>
    public float headHeight = 0.7f;

    bool started;
    Vector3i headVoxel;

    void Update()
    {
        if (MasterDatabase.instance == null || MasterDatabase.instance.terrain == null)
            return;
        Vector3i voxel = Vector3i.Floor(transform.position + Vector3.up * headHeight);
        if (started && voxel == headVoxel)
            return;
        started = true;
        headVoxel = voxel;
        if (EnterBlock != null)
            EnterBlock(MasterDatabase.instance.terrain.world[voxel]);
    }
}
