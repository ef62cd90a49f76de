using UnityEngine;

/// <summary>
/// Thunder of the weather. GameSettings only holds a reference to it.
/// </summary>
public class Thunder : MonoBehaviour
{
}
