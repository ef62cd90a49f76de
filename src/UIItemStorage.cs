/*
 * Builds a grid of slot objects from a template and binds each one to an entry of an ItemStorage,
 * starting at slotIndex. Awake lays out up to maxItemCount cells row by row, wires their clicks to
 * the OnClick event and scales the background to the grid's bounds. Refresh rebinds the kept slots
 * after the storage changes, and the indexer, Count and enumerators expose the same slot list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class UIItemStorage : MonoBehaviour, IEnumerable<UIStorageSlot>
{	
	public ItemStorage 	storage;
	public int slotIndex = 0;
	public GameObject	template;
	public UIWidget background;
	
	public float 	offset = 0; //Offset used for all columns, usually 0 or 0.5
	public int maxItemCount = 8;
	public int maxRows = 4;
	public int maxColumns = 4;
	public int spacing = 128;
	public int padding = 10;
	
    protected System.Collections.Generic.List<UIStorageSlot> slots = new System.Collections.Generic.List<UIStorageSlot>();
    
    IEnumerator IEnumerable.GetEnumerator()
    {
        return slots.GetEnumerator();
    }
    
    public UIStorageSlot find(InvGameItem item)
    {
        // Searches child components rather than the slot list and returns the first slot holding
        // exactly this object. A null item matches the first empty slot.
        UIStorageSlot[] uiSlots = GetComponentsInChildren<UIStorageSlot>();
        foreach (UIStorageSlot slot in uiSlots)
        {
            if (slot.observedItem == item)
                return slot;
        }
        return null;
    }
	
	public event System.Action<UIItemSlot> OnClick;
	
	protected void OnClickedSlot (UIItemSlot slot) 
	{
		if (OnClick != null)
			OnClick(slot);
	}
	//===================================================================================================
	/// Hook up the Item Storage through this function
	public void Refresh () 
	{
		int i = 0;
		foreach (UIStorageSlot slot in this.slots)
		{	
			// Awake keeps a null entry for a template without a storage slot.
			if (slot != null)
				slot.Bind(this.storage[i+this.slotIndex]);
			// Every list entry, null or not, takes up an index, so slot i stays bound to storage
			// entry i + slotIndex.
			if (++i >= this.maxItemCount)
				break;
		}
	}
	
	public void Awake () 
	{		
		if (this.template != null)
		{
			int i = 0;	
			Bounds bound = new Bounds();
			
			for (int r = 0; r < this.maxRows && i < this.maxItemCount; r++)
			{
				for (int c = 0; c < this.maxColumns; c++)
				{
					GameObject go = NGUITools.AddChild(gameObject, this.template);
					Transform t = go.transform;
					// Cells are centered in their spacing squares. With padding 10, spacing 128
					// and offset 0, column 1 of row 0 is at (202, -74).
					t.localPosition = new Vector3(
						padding + (c + this.offset + 0.5f) * this.spacing,
						-padding - (r + 0.5f) * this.spacing, 
						0f);
					
					UIStorageSlot slot = go.GetComponent<UIStorageSlot>();
					
					if (slot != null)
					{
						slot.OnClicked += OnClickedSlot;
						slot.Bind(this.storage[i+this.slotIndex]);
					}
					slots.Add(slot);
					
					// Bounds starts as a zero-sized box at the origin, so each cell's outer corner
					// grows it from (0,0). For 4 columns and 2 rows, the last corner (532, -276)
					// gives a background scale of (532, 276, 0).
					bound.Encapsulate( new Vector3(
						padding*2f + (c + 1) * this.spacing,
						-padding * 2f -(r + 1) * this.spacing, 
						0f));					
					
					// The inner break stops the current row, and the outer loop condition then
					// stops the remaining rows.
					if (++i >= this.maxItemCount)
					{
						if (this.background != null)
						{
							this.background.transform.localScale = bound.size;
						}
						break;
					}
				}
			}
			
			if (this.background != null)
			{
				this.background.transform.localScale = bound.size;
			}
		}
	}
    public UIStorageSlot this[int key]
    {
        get
        {
            return slots[key];
        }
    }
    public int Count
    {
        get { return slots.Count; }
    }
    public IEnumerator<UIStorageSlot> GetEnumerator()
    {
        return slots.GetEnumerator();
    }
}
