// Stand-in for the NGUI 2.x members the menu's classes use: a font's dynamic (system) font, and whether an object
// is active in the scene.
using UnityEngine;

public partial class UIFont : MonoBehaviour
{
    public Font dynamicFont;
}

public static partial class NGUITools
{
    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }
}
