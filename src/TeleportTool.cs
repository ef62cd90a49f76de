using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain;

/// <summary>
/// Moves the player to a bed of the world, on the object tagged "TeleportTool".
/// </summary>
public class TeleportTool : MonoBehaviour
{
    public void TeleportToBed(Bed bed)
    {
        GameObject player = GameObject.FindWithTag("Player");
        if (player == null || bed == null)
            return;
        // The ground round the bed is loaded first, so the player lands on it.
        Vector3i above = new Vector3i(bed.position.X, bed.position.Y + 1, bed.position.Z);
        MasterDatabase.instance.terrain.world.InitPlayer(above);
        player.transform.position = new Vector3(above.X + 0.5f, above.Y + 1f, above.Z + 0.5f);
    }
}
