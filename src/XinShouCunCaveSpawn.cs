using System.Collections;
using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain.chunk;

/// <summary>
/// The cave under the tutorial village: once the tutorial's coal step is past (questCoal), its
/// wizard is summoned there and brought back whenever it is gone. The wizard is peaceful to
/// players of level 10 or lower (Health.PeacefulWizard).
/// </summary>
public class XinShouCunCaveSpawn : MonoBehaviour
{
    public static XinShouCunCaveSpawn instance;
    /// <summary>Set by the quests: false while the player is sent to fetch the cave's coal.</summary>
    public static bool questCoal;

    public GameObject mobWizard;
    /// <summary>How far from the cave's centre the wizard may appear.</summary>
    public int spawnDistance = 2;

    private bool summoning;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    IEnumerator Start()
    {
        while (true)
        {
            if (questCoal && mobWizard == null && !summoning && MasterDatabase.instance != null)
            {
                summoning = true;
                MasterDatabase.instance.mobManager.ForceSpawn(Vector3i.Floor(transform.position), MOBTypes.FantasyWizard, spawnDistance, OnSummoned, Quaternion.identity, true);
                // ForceSpawn may give up without calling back, so try again later.
                yield return new WaitForSeconds(5f);
                summoning = false;
            }
            yield return new WaitForSeconds(3f);
        }
    }

    private void OnSummoned(GameObject wizard)
    {
        mobWizard = wizard;
    }
}
