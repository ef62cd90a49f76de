/*
 * In hardcore worlds only, gives a new character a one-time starting item and saves the inventory,
 * while HardcoreReset wipes the loaded world and the character's prefs. In any other mode Start
 * disables the component.
 */
using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

public class HardcoreMode : MonoBehaviour
{
    WorldManager worldManager;
    InventoryCollector inventory;
    bool justStarted = true;

    // Use this for initialization
    void Start()
    {
        if (TerrainLoader.Mode != WorldMode.hardcore)
        {
            enabled = false;
            return;
        }
        // A missing key counts as a new character.
        justStarted = CharPrefs.Current().GetInt("JustStarted", 1) == 1;
        inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
        worldManager = GameObject.FindGameObjectWithTag("Terrain").GetComponent<WorldManager>(); 
        if (justStarted)
        {
            // The flag is cleared before the delayed grant so later loads skip it.
            justStarted = false;
            CharPrefs.Current().SetInt("JustStarted", justStarted? 1: 0);
            // Runs startSave by name after one second, so renaming that method breaks this without
            // a compile error.
            Invoke("startSave", 1);
            
            
        }
    }

    void startSave()
    {
        inventory.Collect("Dragon Heart", 0, 9);
        Inventory.Instance.Save();
    }

    public void HardcoreReset()
    {
        worldManager.Delete(WorldManager.loadedWorldName);
        CharPrefs.Current().Reset();
    }
}
