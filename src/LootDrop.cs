/*
 * Rolls Random.value against chance and spawns the prefab within 0.3 units of the position, then
 * tells the spawned object its count and that it can be picked up. For example, a chance of 0.25
 * drops about one time in four.
 */
using UnityEngine;

[System.Serializable]
public class LootDrop
{
    public GameObject prefab;
    public float chance;
    public int count=1;

    public bool AttemptDrop(Transform trans)
    {
        return AttemptDrop(trans.position, trans.rotation);
    }

    public bool AttemptDrop(Vector3 position, Quaternion rotation)
    {
        Debug.Log ("Attempt drop of " + prefab.name + " with chance: " + (chance * 100) + "%");
        // A chance of 0 or less never drops.
        if (Random.value < chance)
        {
            GameObject go = (GameObject)Object.Instantiate(prefab, position + Random.insideUnitSphere * 0.3f, rotation);
            go.SendMessage("SetCount", count);
            go.SendMessage("SetPickup", true);
            Debug.Log (prefab.name + " dropped!");
            return true;
        }
        return false;
    }
}
