using UnityEngine;

/// <summary>
/// Put in the tutorial village's cave: brings in the wizard mob there, whom Health calms for
/// low-level players.
/// </summary>
public class XinShouCunCaveSpawn : MonoBehaviour
{
    public static XinShouCunCaveSpawn instance;

    public GameObject mobWizard;

    void Awake()
    {
        instance = this;
    }

    // Start, not Awake: XinShouCun moves this object to the cave after adding the component.
    void Start()
    {
        // The prefab path follows MOBManagement's "<resource type>/<MOBTypes name>".
        GameObject prefab = Resources.Load("NPCPrefabs/FantasyWizard") as GameObject;
        if (prefab != null)
        {
            mobWizard = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
        }
    }
}
