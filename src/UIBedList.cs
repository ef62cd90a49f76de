using System.Collections.Generic;
using Syravia.Terrain;
using UnityEngine;

/// <summary>
/// Displays a list of all beds in the current world.
/// </summary>

[RequireComponent(typeof(UITable))]
[AddComponentMenu("NGUI/Examples/UI Bed List")]
public class UIBedList : MonoBehaviour
{
    public UIBedItem template;
    public TerrainLoader terrain;
    public UIWidget background;
    
    /// <summary>
    /// Rebuilds the list from scratch, adding beds from last to first.
    /// </summary>
    public void ReloadBeds(){
        Helper.DestroyChildren(gameObject, true);

        if (template != null) {
            Transform trans = transform;

            List<Bed> beds = terrain.world.GetBeds();
            
            for (int i = beds.Count - 1; i >= 0; --i) {
                // Create a new icon
                UIBedItem itemIcon = Instantiate(template) as UIBedItem;
                itemIcon.transform.parent = trans;
                itemIcon.transform.localScale = Vector3.one;

                // Assign the item
                itemIcon.SetBed(beds[i]);
            }
            
            
            // The table lays out the new rows; it is required on this object.
            GetComponent<UITable>().Reposition();

            // The background covers the rows where the table laid them.
            var b = NGUIMath.CalculateRelativeWidgetBounds(trans);
            if (background != null)
                background.transform.localScale = b.size;
        }
    }
    /// <summary>
    /// Reloads each time the list is shown, so beds changed meanwhile appear.
    /// </summary>
    void OnEnable(){
        ReloadBeds();
    }
}
