/*
 * Loads compressed structures for terrain generation and adds a cave spawner in PvE and tutorial
 * worlds. Awake loads every placement of the three StructureSpecs into lists stored under keys 0,
 * 1 and 2, and GetStructs wraps that table for the generator. Awake fills the table before Start
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Syravia.Terrain.chunk;

public class XinShouCun : StructureLoader
{

    void Awake()
    {
        _instence = this;

        fangwuList = new List<CompressedStructure>();
        foreach (StructurePlacement sp in fangwu.Placement)
        {
            // A new cache is made for each placement, so no entry is shared between loads through
            // it.
            var cache = new Dictionary<TextAsset, CompressedStructure>();
            fangwuList.Add(Load(cache, sp.structure));
        }
        // Keys are fixed: 0 for fangwu, 1 for appleTrees, 2 for village.
        xinShoucunStruct.Add(0, fangwuList);

        treesList = new List<CompressedStructure>();
        foreach (StructurePlacement sp in appleTrees.Placement)
        {
            var cache = new Dictionary<TextAsset, CompressedStructure>();
            treesList.Add(Load(cache, sp.structure));
        }
        xinShoucunStruct.Add(1, treesList);

        villageList = new List<CompressedStructure>();
        foreach (StructurePlacement sp in village.Placement)
        {
            var cache = new Dictionary<TextAsset, CompressedStructure>();
            villageList.Add(Load(cache, sp.structure));
        }
        xinShoucunStruct.Add(2, villageList);
    }

    void Start()
    {

        if (TerrainLoader.GlobalPersistence.Mode == WorldMode.PvE || TerrainLoader.GlobalPersistence.Mode == WorldMode.Tutorial)
        {
            GameObject go = new GameObject("XinShouCunCaveSpawn");
            go.AddComponent<XinShouCunCaveSpawn>();
            // The spawner object is placed at a fixed world position.
            go.transform.position = new Vector3(38.0f, -5.0f, 41.0f);
        }
    }
    public StructureSpec fangwu;
    List<CompressedStructure> fangwuList;

    public StructureSpec appleTrees;
    List<CompressedStructure> treesList;

    public StructureSpec village;
    List<CompressedStructure> villageList;
    
    Dictionary<int, List<CompressedStructure>> xinShoucunStruct = new Dictionary<int, List<CompressedStructure>>();

    /// <summary>
    /// Set in Awake; holds the last instance to wake.
    /// </summary>
    public static XinShouCun _instence;

    public Syravia.Terrain.generator.StructInXinShouCun GetStructs()
    {
        // Each call builds a new wrapper over the same table.
        return new Syravia.Terrain.generator.StructInXinShouCun(xinShoucunStruct);
    }
}
