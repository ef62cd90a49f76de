using UnityEngine;

/// <summary>
/// Marks the root of a list row, the object that holds the row's own components (its
/// UIAutoButtonKey), so the lists find them on the row they instantiated.
/// </summary>
public class ReferenceObject : MonoBehaviour
{
}
