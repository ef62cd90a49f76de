using UnityEngine;

/// <summary>
/// Lists the worlds on disk, a row each; refilled each time it is shown, as the bed list is.
/// </summary>
[RequireComponent(typeof(UITable))]
public class UIWorldList : MonoBehaviour
{
    public UIWorldItem template;
    public WorldManager worlds;

    void OnEnable()
    {
        Helper.DestroyChildren(gameObject, false);
        foreach (WorldManager.WorldDescription world in worlds.List())
        {
            UIWorldItem row = Instantiate(template) as UIWorldItem;
            row.transform.parent = transform;
            row.transform.localScale = Vector3.one;
            row.SetWorld(world);
        }
        GetComponent<UITable>().Reposition();
    }
}
