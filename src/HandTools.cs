using UnityEngine;

/// <summary>
/// Marks a held item's model as riding with the first-person camera, under its "HandTools" child.
/// AutoLoadResource turns it off while the item hangs from a hand pivot in third-person view.
/// </summary>
public class HandTools : MonoBehaviour
{
}
