/*
 * Drives a minimap camera that renders into a 128x128 point-filtered RenderTexture shown on a
 * UITexture. Each frame it follows the player's x and z and picks a height, far clip and zoom from
 * the terrain at the player. It also turns the p_forward marker to match the player's heading.
 */
using UnityEngine;
using Forge3D;
using Syravia.MathLib;
using Syravia.Terrain;
using chunk = Syravia.Terrain.chunk;

public class MapCamFellowPlayer : MonoBehaviour {
    Transform player;
    Camera cam;
    public Transform p_forward;
    public UITexture tex;
    public RenderTexture rt;
    TerrainLoader terrain;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        terrain = GameObject.FindGameObjectWithTag("Terrain").GetComponent<TerrainLoader>();
        cam = GetComponent<Camera>();
        // The aspect is fixed at 16:9 even though the target texture is square.
        cam.aspect = 16f / 9;
        rt = new RenderTexture(128, 128, 2);
        cam.targetTexture = rt;
        rt.generateMips = false;
        rt.filterMode = FilterMode.Point;
        rt.wrapMode = TextureWrapMode.Clamp;
        rt.DiscardContents();
        tex.mainTexture = rt;
    }

    // The render texture is made in Start, so it goes with the map camera.
    void OnDestroy()
    {
        Destroy(rt);
    }
    void Update()
    {
        Vector3 pp = player.position;
        int adjy;

        Vector3i voxel = Vector3i.Floor(pp);

        // adjy is the layer's vertical offset, so voxel.Y - adjy is the height in the same terms
        // as the surface height and depth.
        SurfaceProperties props = terrain.world.GetEnvironment(voxel, out adjy);
        chunk.Block b = terrain.world[voxel];
        Biome biome = props.biome;
        //洞穴环境
        if (voxel.Y - adjy < props.height - 10 && voxel.Y - adjy > props.depth)
        {
            biome = Biome.Cave;
        }
        if (biome == Biome.Cave)
        {
            cam.farClipPlane = 64;
            // Cave view: the camera sits 10 above the player with a short far plane and a tighter
            // zoom.
            pp.y += 10;
            cam.orthographicSize = 15;
        }
        else
        {
            cam.orthographicSize = 30;
            if(TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Glomotox)
            {
                if (pp.y > 192)
                {
                    if (pp.y < 0)
                    {
                        pp.y = Mathf.CeilToInt(pp.y) / 32 * 32;
                    }
                    else
                    {
                        // Snaps up to the next multiple of 32, e.g. y 200.3 gives CeilToInt 201,
                        // 201/32 = 6, so (6+1)*32 = 224.
                        pp.y = (Mathf.CeilToInt(pp.y) / 32 + 1) * 32;
                    }
                    cam.farClipPlane = 64;
                }
                else
                {
                    // The camera sits at 192 and the far plane shrinks by 32 for each 32-unit
                    // band. For example, y 100 gives 3 and a far plane of 160, y 70 gives 192, and
                    // y 10 gives 256.
                    cam.farClipPlane = 192 - (Mathf.CeilToInt(pp.y) / 32 - 2) * 32;
                    pp.y = 192;
                }
            }
            else
            {
                // Outside this mode, snapping happens both above 192 and at or below -192.
                if (pp.y >= 192 || pp.y <= -192)
                {
                    if (pp.y < 0)
                    {
                        // Integer division truncates toward zero, so y -200.5 gives CeilToInt
                        // -200, then -200/32 = -6, so the camera goes to -192.
                        pp.y = Mathf.CeilToInt(pp.y) / 32 * 32;
                    }
                    else
                    {
                        pp.y = (Mathf.CeilToInt(pp.y) / 32 + 1) * 32;
                    }
                    cam.farClipPlane = 64;
                }
                else
                {
                    cam.farClipPlane = 192 - (Mathf.CeilToInt(pp.y) / 32 - 2) * 32;
                    pp.y = 192;
                }
            }
        }
        transform.position = new Vector3(pp.x, pp.y , pp.z);

        if (p_forward)
        {
            Vector3 eu = player.eulerAngles;
            // Rotating about Z by 360 minus the yaw turns the marker in the opposite sense to the
            // yaw value, to match the player's heading on the map.
            p_forward.eulerAngles = new Vector3(0, 0, 360 - eu.y);
        }
    }
}
