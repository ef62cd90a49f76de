using UnityEngine;

/// <summary>
/// The light that draws the player's eye to a button; it is on while enabled.
/// </summary>
public class Attention : MonoBehaviour {
}
