using UnityEngine;

/// <summary>
/// The Jump button: while it is held, the player jumps (OnJump on the Inventory).
/// </summary>
public class JumpActions : MonoBehaviour
{
    /// <summary>The object with the Inventory (tagged "Settings").</summary>
    public GameObject target;

    void OnPress(bool pressed)
    {
        target.SendMessage("OnJump", pressed);
    }
}
