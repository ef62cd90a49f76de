using UnityEngine;

/// <summary>
/// Image effect that blurs the camera view behind an open window. Nothing is drawn here, so only its
/// on/off state (Inventory.ToggleWindowBlur) is kept.
/// </summary>
public class BlurEffect : MonoBehaviour
{
}
