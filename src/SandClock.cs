using UnityEngine;

/// <summary>
/// The sand clock button: pressing it puts its effect (a slow-down of time) on the player.
/// </summary>
public class SandClock : MonoBehaviour
{
    public InvEffect effect;

    void OnClick()
    {
        if (effect == null || PlayerHealth.instance == null)
            return;
        GameObject player = PlayerHealth.instance.gameObject;
        effect.Apply(player, player, null);
    }
}
