/*
 * Places tf_1, tf_2 and tf_3 at one height just below the map button that belongs to the current
 * world mode. Refresh runs once from Start and again each time Inventory raises cacalculatePos,
 * always after a 0.1 s wait.
 */
using UnityEngine;
using System.Collections;
using Syravia.Terrain;
using chunk = Syravia.Terrain.chunk;
public class MapPanelPos : MonoBehaviour {

    public UIPanel panel;
    public Transform btn_1;
    public Transform btn_2;
    public Transform btn_3;
    public Transform btn_4;

    public Transform tf_1;
    public Transform tf_2;
    public Transform tf_3;
    void Start()
    {
        Inventory inventory = GameObject.FindGameObjectWithTag("Settings").GetComponent<Inventory>();
        // The handler is added on every Start, so each raise of cacalculatePos starts a new
        // Refresh.
        inventory.cacalculatePos += () =>
        {
            StartCoroutine(Refresh());
        };
        StartCoroutine(Refresh());
    }

    IEnumerator Refresh()
    {
        yield return new WaitForSeconds(0.1f);
        // Stays 0 when no mode branch matches or the needed button is null, which puts all three
        // transforms at y 0.
        float newYPos = 0;
        if (TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Naturo || TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Ferrum)
        {
            // btn_2 is the anchor only while it is active; otherwise btn_1 is used, and btn_1 is
            // not null-checked.
            if (btn_2 != null && btn_2.gameObject.activeSelf)
            {
                // worldToLocal turns the button's world position into the panel's local space.
                Vector4 pos = panel.worldToLocal * new Vector4(btn_2.position.x, btn_2.position.y, btn_2.position.z, 1);
                // Half the button's scale.y plus a 100-unit gap below it, e.g. a local y of 200
                // and a scale y of 80 give 200 - 40 - 40 - 60 = 60.
                newYPos = pos.y - btn_2.localScale.y / 2 - 40 - 60;
            }
            else
            {
                Vector4 pos = panel.worldToLocal * new Vector4(btn_1.position.x, btn_1.position.y, btn_1.position.z, 1);
                newYPos = pos.y - btn_1.localScale.y / 2 - 40 - 60;
            }
        }
        else if(TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Glomotox)
        {
            if (btn_3 != null)
            {
                Vector4 pos = panel.worldToLocal * new Vector4(btn_3.position.x, btn_3.position.y, btn_3.position.z, 1);
                newYPos = pos.y - btn_3.localScale.y / 2 - 40 - 60;
            }
        }
        else if (TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Human)
        {
            if (btn_4 != null)
            {
                Vector4 pos = panel.worldToLocal * new Vector4(btn_4.position.x, btn_4.position.y, btn_4.position.z, 1);
                newYPos = pos.y - btn_4.localScale.y / 2 - 40 - 60;
            }
        }

        // Only y changes; x is kept and z is set to 0.
        tf_1.localPosition = new Vector3(tf_1.localPosition.x, newYPos, 0);
        tf_2.localPosition = new Vector3(tf_2.localPosition.x, newYPos, 0);
        tf_3.localPosition = new Vector3(tf_3.localPosition.x, newYPos, 0);
    }
}
