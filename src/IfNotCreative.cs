/*
 * Removes its GameObject in creative mode, checking on Awake and on every enable.
 */
using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

public class IfNotCreative : MonoBehaviour {

    void Awake()
    {
        Kill(gameObject);
    }
    void OnEnable()
    {
        Kill(gameObject);
    }

    /// <summary>
    /// Returns true when Destroy was requested, and Unity carries out that destruction after the
    /// current frame update.
    /// </summary>
    public static bool Kill(Object obj)
    {
        if (TerrainLoader.Mode == WorldMode.creative)
        {
            Destroy(obj);
            return true;
        }
        return false;
    }
}
