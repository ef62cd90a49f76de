using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain;

/// <summary>
/// Moves the player to a bed of the world, on the object tagged "TeleportTool"; the spawn-point
/// name dialog's OK names the bed just placed.
/// </summary>
public class TeleportTool : MonoBehaviour
{
    /// <summary>The bed placed last, which the name dialog names.</summary>
    public static Bed naming;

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

    /// <summary>
    /// As the pet's name: a name the filter refuses shows its message and the bed keeps its name.
    /// </summary>
    public void NameBed()
    {
        UILabel input = Inventory.Instance.petNameWindowLabel2;
        string result = string.Empty;
        if (!FilterHelper.Checking(input.text, ref result))
        {
            Notify.Notification(result, Color.red, 2f);
        }
        else if (naming != null)
        {
            naming.name = input.text;
            MasterDatabase.instance.terrain.world.AddBed(naming);
        }
        input.text = string.Empty;
        Inventory.Instance.GameMode();
    }
}
