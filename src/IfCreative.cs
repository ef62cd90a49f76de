/*
 * Removes its GameObject outside creative mode, checking both at Start and on every enable.
 */
using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

public class IfCreative : MonoBehaviour
{
    void Start()
    {
        if (TerrainLoader.Mode != WorldMode.creative)
        {
            Destroy(this.gameObject);
        }
    }

    void OnEnable()
    {
        if (TerrainLoader.Mode != WorldMode.creative)
        {
            Destroy(this.gameObject);
        }
    }
}
