/*
 * Empty MonoBehaviour with only a parameterless constructor.
 */
using UnityEngine;

public class LDMenuButtonsOption:MonoBehaviour
{
    public LDMenuButtonsOption()
    {
    }
}
