/*
 * Abstract base for an NGUI inventory slot where items are grabbed, split and dropped by mouse,
 * touch, controller or modifier keys. The static fields mDraggedItem, dragOrigin and dragTouch
 * hold the single carried item, shared by every slot, so a grab on one slot and a drop on another
 * see the same state. OnPress, OnClick and OnDrag choose an operation from UICamera.currentTouchID
 * and held keys. TakeItem and CanTake merge stacks, and ClearDrag ends a carry. Subclasses supply
 * observedItem and Replace, and UpdateItem redraws the slot.
 */
using UnityEngine;
using System.Collections;
using Syravia.Terrain.renderer;

public abstract class UIItemSlot : MonoBehaviour
{	
	public UISprite		icon;
	public UISlotColor 	slotColor;
	public UILabel		label;
	public UILabel		countLabel;
	public AudioClip	grabSound;
	public AudioClip	placeSound;
	public AudioClip	errorSound;
	public MOBManagement mobList;
	public GameObject	durabilityBar;
	public UIFilledSprite filledBar;
	/// <summary>
	/// Holds the object returned by RotateSelf.AddBeiJingTu for the current icon; UpdateItem
	/// destroys it and rebuilds it on every refresh.
	/// </summary>
	GameObject pinzhi;
	//每次保持idle后的第一次渲染需要特殊处理，因为每次的父节点的变化影响图标是否高
	private bool			firstInit = true;
		
	/// <summary>
	/// Raised by OnLeftClick with this slot as the argument.
	/// </summary>
	public event System.Action<UIItemSlot> OnClicked;

	/// The item observed by this slot.
	public abstract InvGameItem observedItem { get; }

	/// Replace the observed item with the specified one, returning the previous item.
	public abstract InvGameItem Replace (InvGameItem item);

	/// Whether the item in the slot is currently selected.
	private bool _selected = false;
	/// <summary>
	/// Only a real change does anything: selecting makes this the UICamera selected object, and
	/// either change redraws the slot so slotColor follows.
	/// </summary>
	public bool selected
	{
		get
		{
			return _selected;
		}
		
		set
		{
			if (_selected != value)
			{
				_selected = value;
				if (value) UICamera.selectedObject = gameObject;
				UpdateItem();
			}
		}
	}
	
	/// <summary>
	/// Shared by every slot, so at most one item is carried at a time; null means nothing is being
	/// dragged.
	/// </summary>
	protected static InvGameItem mDraggedItem = null;
    
	private string mText = string.Empty;
			
    public static Color BLUE = new Color(0.3f, 0.78f, 0.87f);
    public static Color PURPLE = new Color(0.59f, 0.27f, 1.0f);
    public static Color ORANGE = new Color(1.0f, 0.5f, 0.0f);
    public static Color WHITE = new Color(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Set by LongHold when it starts and cleared by OnDrag once movement passes the threshold,
    /// which cancels the pending long-hold grab.
    /// </summary>
    public bool longHoldEnabled;
	
    //To avoid dragging an item over ourselves, or repeatedly dragging the same item
    protected static UICamera.MouseOrTouch dragTouch = null;
    protected static UIItemSlot dragOrigin = null;
    public static InvGameItem draggedItem { get { return mDraggedItem; } }
	
	//===================================================================================================
    void OnDisable()
    {
        // A carried item is passed on through DiscardAll so that it does not stay on the cursor of
        // a hidden slot.
        if (mDraggedItem != null)
        {
            DiscardAll();
		}
    }
	
	//===================================================================================================
    protected virtual void ItemDragged(InvGameItem item) { }
	
	//===================================================================================================
    public virtual void Start()
    {
    }
	
	//===================================================================================================
    public static InvGameItem GetDraggedItem()
    {
        return mDraggedItem;
    }

    /// <summary>
    /// Running sum of squared drag deltas for the current press; OnPress resets it on release.
    /// </summary>
    protected float totalDrag = 0;
	
	//===================================================================================================
    protected IEnumerator LongHold()
    {
        // The touch is copied into d at the start because dragTouch is static and may change
        // during the one-second wait. After the wait, the whole stack is grabbed only if the hold
        // was not turned into a drag, nothing else is carried, the slot still has an item and the
        // touch is still pressed.
        longHoldEnabled = true;
        UICamera.MouseOrTouch d = dragTouch;
        yield return new WaitForSeconds(1f);
        if (UICamera.currentTouchID > -100 &&
            longHoldEnabled &&
            observedItem != null &&
            mDraggedItem == null &&
            d.pressed != null)
        {
            GrabAll();
        }
    }
	
	//===================================================================================================
    public virtual void OnPress(bool pressed)
    {
        if (!enabled)
            return;
        if (!pressed) totalDrag = 0;

		// A slot named "Button" blocks GrabAll, DragHalf and DragOne while it is pressed by
		// clearing UICamera.canDragItem, and allows them again on release.
		if (gameObject.name.Equals("Button"))
		{
			if (pressed)
			{
				UICamera.canDragItem = false;
			}
			else
			{
				UICamera.canDragItem = true;
			}
		}
			
		
        InvGameItem item = observedItem;
		
		if (ControllerCheck.hasController)
	        UICustomCursor.SetPosition(gameObject);
		
        // grabbing an item?
        if (pressed && mDraggedItem == null && item != null)
        {
            // Records which touch started on which slot; LongHold and the two-finger split below
            // both depend on this.
            dragTouch = UICamera.currentTouch;
            dragOrigin = this;
			
            StartCoroutine("LongHold");
        }
        else StopCoroutine("LongHold");

        // Dragging more than one item and holding it over an empty slot
        if (pressed && mDraggedItem != null && item == null &&
            mDraggedItem.count > 0 && dragTouch != UICamera.currentTouch
            && UICamera.currentTouchID >= 0)
        {
            DropHalf();
        }

        // Holding a stack and one to a new slot
        if (pressed && mDraggedItem == null && item == null &&
            dragTouch != UICamera.currentTouch && dragOrigin != null &&
            dragTouch != null && dragTouch.pressed)
        {
            SplitHalf(dragOrigin);
        }
        // Releasing the touch that started the drag forgets it, but the carried item stays in
        // mDraggedItem.
        if (!pressed && dragTouch == UICamera.currentTouch)
            dragTouch = null;
    }
	
	//===================================================================================================
    private void DropOne()
    {
        if (mDraggedItem == null)
            return;

        // When the carried count is at most one unit of base durability, the whole item is placed
        // instead of splitting off a single unit.
        if (mDraggedItem.count <= mDraggedItem.baseItem.durability)
        {
            DropAll();
            return;
        }

        InvGameItem i = InvDatabase.CreateItem(mDraggedItem.baseItem, mDraggedItem.data, mDraggedItem.durability);    	     

        if (TakeItem(i))
        {
            // The carried count shrinks only after the new slot has accepted the unit; the carry
            // ends when the count reaches zero.
            mDraggedItem.count -= i.count;
            if (mDraggedItem.count == 0)
                ClearDrag();
			
            UpdateCursor();
        }
    }
	
	//===================================================================================================
    protected virtual void SplitHalf(UIItemSlot itemOrigin)
    {
        InvGameItem i = itemOrigin.observedItem;
        if (i == null) return;

        // On the "Button" slot, the whole origin stack goes to the Tools EventFallthrough as a
        // copy, the origin count is zeroed and the carry is cleared.
        if (gameObject.name.Equals("Button"))
        {
            InvGameItem itemtodrop = InvDatabase.CreateItem(i.baseItem, i.data, i.count);
            i.count = 0;
            GameObject.Find("Tools").GetComponent<EventFallthrough>().OnDrop(itemtodrop);
			
            DropOnDesktop();
            return;
        }

        // Takes half of the raw count, rounded down but at least one: count 7 gives 3, and count 1
        // gives 1. The origin is cleared only when its count drops to zero.
        int half = i.count / 2;
        if (half < 1 && i.count > 0)
            half = 1;
        InvGameItem newItem = InvDatabase.CreateItem(i.baseItem, i.data, half);

        if (TakeItem(newItem))
        {
            i.count -= half;
            if (i.count == 0)
                itemOrigin.Replace(null);
        }
    }
	
	//===================================================================================================
    private void DropHalf()
    {
        if (mDraggedItem == null) return;        

        // Same hand-off to the Tools EventFallthrough as in SplitHalf, but for the carried item.
        if (gameObject.name.Equals("Button"))
        {
            InvGameItem item = InvDatabase.CreateItem(mDraggedItem.baseItem, mDraggedItem.data, mDraggedItem.count);
            mDraggedItem.count = 0;
            GameObject.Find("Tools").GetComponent<EventFallthrough>().OnDrop(item);
			
            DropOnDesktop();
            return;
        }

        // Pick up half of the items from the dragged object and drop them off here
        InvGameItem i = InvDatabase.CreateItem(mDraggedItem.baseItem, mDraggedItem.data, mDraggedItem.halfStack);

        if (TakeItem(i))
        {
            mDraggedItem.count -= i.count;
            if (mDraggedItem.count == 0)
                ClearDrag();
				
            UpdateCursor();
        }
    }

    /// <summary>
    /// If we were dragging the item, try to drop it on this item.
    /// </summary>

    public virtual void OnClick()
    {
        // The checks run in order: touch-ID cases first, then held LeftShift or LeftControl, then
        // the plain default. Each pair picks the grab or the drop variant depending on whether an
        // item is already carried.
        if (!enabled || !Inventory.allowInput)
            return;
        UICamera.MouseOrTouch touch = UICamera.currentTouch;

        // Dragging more than one item and clicking on the destination object with a different touch
        if (mDraggedItem != null && dragTouch != null &&
            dragTouch != touch && mDraggedItem.count > 1 &&
            UICamera.currentTouchID >= 0)
        {
            // Do nothing
        }
        else if (mDraggedItem == null && UICamera.currentTouchID == -105)
        {
            OnLeftClick();
        }
        else if (mDraggedItem != null && UICamera.currentTouchID == -105)
        {
            DropAll();
        }
        // Grab the entire item
        else if (mDraggedItem == null && (UICamera.currentTouchID == -104 || UICamera.currentTouchID == -106 || UICamera.currentTouchID == -2))
        {
            GrabAll();
        }
        // Drop the entire item
        else if (mDraggedItem != null && (UICamera.currentTouchID == -104 || UICamera.currentTouchID == -2))
        {
            DropAll();
        }
        // Drag half the item
        else if (mDraggedItem == null && (UICamera.currentTouchID == -103 || UICamera.currentTouchID == -3))
        {
            DragHalf();
        }
        // Drop half of the held item
        else if (mDraggedItem != null && (UICamera.currentTouchID == -103 || UICamera.currentTouchID == -3))
        {
            DropHalf();
        }
        else if (mDraggedItem == null && UICamera.currentTouchID == -101)
        {
            DragOne();
        }
        else if (mDraggedItem != null && UICamera.currentTouchID == -101)
        {
            DropOne();
        }
        else if (mDraggedItem == null && UICamera.currentTouchID == -102)
        {
            return;
        }
        // Discard the dragged item
        else if (mDraggedItem != null && UICamera.currentTouchID == -102)
        {
            // The discard waits until the end of the frame before the fall-through handler
            // receives this slot.
            StartCoroutine(_DiscardAll());
        }
        else if (mDraggedItem != null && Input.GetKey(KeyCode.LeftShift))
        {
            DropHalf();
        }
        else if (mDraggedItem == null && Input.GetKey(KeyCode.LeftShift))
        {
            DragHalf();
        }
        else if (mDraggedItem != null && Input.GetKey(KeyCode.LeftControl))
        {
            DropAll();
        }
        else if (mDraggedItem == null && Input.GetKey(KeyCode.LeftControl))
        {
            GrabAll();
        }
        //When a stack is being dragged, a click places one from that stack only
        else if (mDraggedItem != null)
        {
            DropOne();
        }
        // Nothing special? Just a left-click then.
        else
        {
            OnLeftClick();
        }
    }
	
	//===================================================================================================
    protected IEnumerator _DiscardAll()
    {
        yield return new WaitForEndOfFrame();
        DiscardAll();
    }
	
	//===================================================================================================
    protected void DiscardAll()
    {
        // Sends this slot's GameObject, not the item, to UICamera.fallThrough's OnDrop.
        UICamera.fallThrough.SendMessage("OnDrop", gameObject);			
    }
	
	//===================================================================================================
    public virtual void OnLeftClick()
    {
        if (OnClicked != null)
            OnClicked(this);
		NGUITools.PlaySound(placeSound);
    }
	
	//===================================================================================================
    public void DropOnDesktop()
    {
        ClearDrag();
    }
	
	//===================================================================================================
    public virtual void OnCancelDrag()
    {
        if (mDraggedItem == null)
            return;
        
        // Called on the slot the item came from: the carried item goes back there if it fits, and
        // otherwise it is spawned as loot at the position of the inventory's parent.
        if (!TakeItem(mDraggedItem))
            DropItem(mDraggedItem);
        
        ClearDrag();
    }
	
	//===================================================================================================
    private void DropItem(InvGameItem item)
    {
        Debug.LogWarning("Dropping item " + item.name);
        
        GameObject inv = GameObject.FindWithTag("Inventory");
        inv.GetComponent<InventoryCollector>().DropLoot(inv.transform.parent.position, item, false);
    }
	
	//===================================================================================================
    private void OnDropOther(GameObject other)
    {
        OnCancelDrag();
    }
	
	//===================================================================================================
    public virtual void GrabAll()
    {
        if (!UICamera.canDragItem)
            return;

        InvGameItem item = observedItem;

        if (item != null)
        {
			// The place sound plays whenever the slot has an item, even when the grab is then
			// refused because something is already carried.
			NGUITools.PlaySound(placeSound);
        }

        // Only allow grabbing the item if there isn't already one being dragged
        if (mDraggedItem != null)
            return;
        
        if (item != null)
        {
            // Replace(null) removes the whole item from this slot and returns it as the carried
            // item.
            mDraggedItem = Replace(null);
            dragOrigin = this;
            dragTouch = UICamera.currentTouch;
            NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }
    }
	
	//===================================================================================================
    public virtual void OnDrag(Vector2 delta)
    {
        if (!enabled)
            return;
        // Movement adds squared per-event deltas, so moves of 10 pixels add 100 each and the
        // second one reaches the 200 threshold.
        totalDrag += delta.sqrMagnitude;
        if (totalDrag < 200) return;
        longHoldEnabled = false;
        InvGameItem item = observedItem;

        // Only allow grabbing the item if there isn't already one being dragged
        if (mDraggedItem != null)
            return;

        // There is an item in the slot
        if (item != null)
        {
            InvGameItem temp = null;
            // From a multi-stack slot only the top stack is picked up, and the rest stays; a
            // single stack is removed whole.
            if (item.stackCount > 1)
            {
                temp = InvDatabase.CreateItem(item.baseItem, item.data, item.topStack);
                item.count -= temp.count;
            }
            else
            {
                temp = Replace(null);
            }

            // The item can now be dragged (and will be picked up in OnDrop)
            mDraggedItem = temp;
            dragOrigin = this;
            dragTouch = UICamera.currentTouch;
            NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }
    }
	
	//===================================================================================================
    public virtual void DragHalf()
    {
        if (!UICamera.canDragItem)
            return;
        InvGameItem item = observedItem;

        // Grab half of the item instead of the whole thing
        if (item != null)
        {
            // A single stack cannot be halved by stacks, so DragOne takes its top stack instead.
            if (item.stackCount == 1)
            {
                DragOne();
                return;
            }
            InvGameItem newItem = InvDatabase.CreateItem(item.baseItem, item.data, item.halfStack);
            item.count -= newItem.count;

            mDraggedItem = newItem;
            dragOrigin = this;
            dragTouch = UICamera.currentTouch;
            NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }
    }
	
	//===================================================================================================
    public virtual void DragOne()
    {
        if (!UICamera.canDragItem)
            return;
        
        InvGameItem item = observedItem;

        // Grab the top of the stack instead of the whole thing
        if (item != null)
        {            
            InvGameItem newItem = InvDatabase.CreateItem(item.baseItem, item.data, item.topStack);
            
            item.count -= newItem.count;

            mDraggedItem = newItem;
            dragOrigin = this;
            dragTouch = UICamera.currentTouch;
            NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }
    }
	
	//===================================================================================================
    public void DropAll()
    {
        // Uses the slot where the drag began as the source, so a refused drop can return the item
        // there.
        DropAll(dragOrigin);
    }
	
    /// <summary>
    /// Drop the object on top of us.
    /// </summary>
	//===================================================================================================
    public virtual void OnDrop(GameObject go)
    {
        if (go != null)
        {
            // The source slot is null when the dropped object has no UIItemSlot; the drop still
            // happens but cannot fall back to a source.
            DropAll(go.GetComponent<UIItemSlot>());
        }
        else
        {
            DropAll((UIItemSlot)null);
        }
    }
	
    /// <summary>
    /// An item whose count is zero also counts as empty.
    /// </summary>
    public bool IsEmpty () { return observedItem == null || observedItem.count == 0; }

    /// <summary>
    /// Can the dragged item be dropped at this time?
    /// Stacked items may be placed down in slots that already have a stack.
    /// </summary>
	//===================================================================================================
    public virtual bool CanAccept (InvGameItem item)
    {
    	if (observedItem != null)
        {
        	InvGameItem i = observedItem;
			// An occupied slot accepts the item when either item is a whole stack or the origin
			// slot is now empty, which still allows a swap. This dereferences item and dragOrigin,
			// so both must be non-null here.
			return (item.count % item.durability == 0) || (i.count % i.durability == 0) || dragOrigin.observedItem == null;       
        }
        else
        	return true;
    }
	
	//===================================================================================================
    public virtual bool CanTake(InvGameItem item)
    {
        // An empty slot takes anything, including null; an occupied slot refuses null.
        if (IsEmpty())
            return true;
        if (item == null)
            return false;

        InvGameItem obs = observedItem;

        // As TakeItem merges: two worn stacks are never joined.
        return obs.baseItemID == item.baseItemID
            && obs.data == item.data
            && (obs.count % obs.durability == 0 || item.count % item.durability == 0);
    }
	
    /// <summary>
    /// Try to place the specified item into this item slot.
    /// The specified 'item' should be a copy of the other item, not a reference to it.
    /// </summary>
	//===================================================================================================
    public bool TakeItem(InvGameItem item)
    {
    	// When empty, the given object itself is stored, which is why callers pass a copy.
    	if (!CanTake(item))
            return false;
	
    	if (IsEmpty())
        {
            Replace(item);
            return true;
        }

        InvGameItem i = observedItem;
        if (i.baseItemID == item.baseItemID && i.data == item.data)
        {
        	// Counts are added only if one side is whole. With durability 10, a slot at 20 takes a
        	// worn item at 7 and becomes 27, but a slot at 27 refuses another worn 7.
        	if (i.count % i.durability == 0 ||
                item.count % item.durability == 0)
            {
                i.count += item.count;
                return true;
            }
        }
        return false;
    }
	
	//===================================================================================================
    protected void ClearDrag()
    {
        // Resets all shared drag state together and clears the cursor; any slot can end a carry
        // this way.
        mDraggedItem = null;
        dragTouch = null;
        dragOrigin = null;
		UpdateCursor();
    }

    /// <summary>
    /// Drops the item held by the mouse into this item slot.
    /// </summary>
	//===================================================================================================
    public virtual void DropAll(UIItemSlot source)
    {
        if (mDraggedItem == null)
            return;
		
        // A refused drop sends the item back to its source; with no source, it stays carried.
        if (!CanAccept(mDraggedItem))
        {
            if (source != null)
            {
                source.OnCancelDrag();
                ClearDrag();
                NGUITools.PlaySound(placeSound);
            }
            return;
        }

        // The current item is captured before TakeItem, so it is still available for the swap
        // branch if the merge fails.
        InvGameItem targetItem = observedItem;
        if(TakeItem(mDraggedItem))
        {
            ClearDrag();
            NGUITools.PlaySound(placeSound);
            return;
        }

        // A swap happens only when the source can take this slot's item: this slot receives the
        // carried item and the source receives the old one.
        if (source != null && source.CanTake(targetItem))
        {
            Replace(mDraggedItem);
            source.TakeItem(targetItem);
            ClearDrag();
            NGUITools.PlaySound(placeSound);
        }
        else if (source != null)
        {
            source.OnCancelDrag();
            ClearDrag();
            NGUITools.PlaySound(placeSound);
        }
        else
        {
            NGUITools.PlaySound(errorSound);
        }
    }

    /// <summary>
    /// Update the dragged item's position.
    /// </summary>
	//===================================================================================================
    protected void UpdateCursor()
    {
        // The cursor shows the carried item's icon, name and color, and is cleared whenever
        // nothing with a base item is carried.
        if (mDraggedItem != null && mDraggedItem.baseItem != null)
            UICursor.Set(mDraggedItem.baseItem.iconAtlas, mDraggedItem.baseItem.iconName,
                getItemName(mDraggedItem), mDraggedItem.color, mDraggedItem.baseItem);
        else
            UICursor.Clear();
    }
    
    /// <summary>
    /// Subscribe and UnSubscribe must be called on the same item, so that count changes redraw this
    /// slot only while it shows that item.
    /// </summary>
    protected void Subscribe(InvGameItem item)
    {
        if (item != null)
        {
            item.OnCountChange += OnItemCountChange;
        }
    }

    protected void UnSubscribe(InvGameItem item)
    {
        if (item != null)
        {
            item.OnCountChange -= OnItemCountChange;
        }
    }

    private void OnItemCountChange(InvGameItem item)
    {
        UpdateItem();
    }

    private string getItemName(InvGameItem i)
    {
        if (i == null) return null;
        return i.itemName;
    }
	
	//===================================================================================================
    public virtual void UpdateItem()
    {
    	// On the first redraw, the Background sprite drops one depth step and the icon is moved
    	// under a new "Icon" object at its old parent, keeping its own scale.
    	if (firstInit && icon)
        {
			UISprite bgIcon = icon.transform.parent.FindChild("Background").GetComponent<UISprite>();
			if (bgIcon)
				bgIcon.depth--;
			
            Vector3 originScale = icon.transform.localScale;
            GameObject go = new GameObject("Icon");
            go.transform.parent = icon.transform.parent;
            go.transform.localScale = Vector3.one;
            go.transform.eulerAngles = Vector3.zero;
            go.transform.localPosition = Vector3.zero;
            icon.transform.parent = go.transform;
            icon.transform.localScale = originScale;
            firstInit = false;
        }
        InvGameItem item = observedItem;    
        
        // An item used up to zero or less is removed and its pinzhi object destroyed, and the rest
        // of the redraw is skipped.
        if (item != null && item.count <= 0)
        {
            Replace(null);
            if (pinzhi != null)
            {
                Destroy(pinzhi.gameObject); 
                pinzhi = null;    
            }
            return;
        }

        InvBaseItem baseItem = item != null ? item.baseItem : null;

        //Name: item name
        if (label != null)
        {
			// The label's design-time text is cached once, so an empty slot can show its
			// translated placeholder.
			if (string.IsNullOrEmpty(mText)) mText = label.text;
            string nameText = getItemName(item);
            label.text = nameText != null ? nameText : T.ItemNames(mText);
        }

        //Icon
        if (icon != null)
        {
            if (baseItem == null || baseItem.iconAtlas == null)
            {
                icon.enabled = false;
                if (pinzhi != null)
                {
                    Destroy(pinzhi.gameObject); 
                    pinzhi = null; 
                }
            }
            else
            {                
                icon.atlas = baseItem.iconAtlas;
                icon.spriteName = baseItem.iconName;
                icon.transform.parent.localScale = Vector3.one;
                if (pinzhi != null)
                {
                    Destroy(pinzhi.gameObject); 
                    pinzhi = null; 
                }
				if (item.count > 0)
				{
					// The pinzhi object is rebuilt only for a positive count; it was destroyed
					// just above.
					pinzhi = RotateSelf.AddBeiJingTu (baseItem, icon);
				}
                if (item.baseItem.isRYB)
                {
                    // RYB items are tinted from their data value instead of the item color.
                    icon.color = RYBUtil.ToColor(item.data);
                }
                else
                {
                    icon.color = item.color;
                }
                icon.enabled = true;
            }
        }

        //Selection
        if (slotColor != null)
        {
            slotColor.OnPress(selected);
        }
		
		
		//Durability
        if (durabilityBar != null)
        {
			if (item != null)
			{			
                int itemMaxDurability = item.baseItem.durability;
                if (itemMaxDurability > 1)
                {					
                    // The last unit's wear comes from the count: with durability 10, count 27
                    // gives (26 % 10) + 1 = 7, so the fraction is 0.7 and the bar is green. Count
                    // 30 gives 10, which is full, so the bar is hidden.
                    int itemDurability = (item.count - 1) % itemMaxDurability + 1;
                    float fraction = (float) itemDurability / (float) itemMaxDurability;
                    
                    durabilityBar.SetActive(itemDurability < itemMaxDurability);
                    filledBar.fillAmount = fraction;
                    
                    if (fraction > 0.6f)
                        filledBar.color = Color.green;
                    else if (fraction > 0.3f)
                        filledBar.color = Color.yellow;
                    else
                        filledBar.color = Color.red;
                }
                else
                {
                    durabilityBar.SetActive(false);
                }
            }
			else
			{
				durabilityBar.SetActive(false);	
				
				// The empty-slot case also hides the count label here; the count section below
				// hides it again.
				if (countLabel != null)
					countLabel.gameObject.SetActive(false);
			}
		}
		
        //Count
        if (countLabel != null)
        {
            if (item != null)
            {
                int itemCount = item.stackCount;
                if (itemCount > 1)
                {
                    // Counts above 999 use a smaller label scale, 40 instead of 50, so that four
                    // or more digits fit.
                    if (itemCount > 999)
                    {
                        countLabel.transform.localScale = new Vector3(40f, 40f, 1f);
                    }
                    else
                    {
                        countLabel.transform.localScale = new Vector3(50f, 50f, 1f);
                    }
                    countLabel.text = itemCount.ToString();
                    countLabel.gameObject.SetActive(true);
                }
                else
                {
                    if (itemCount <= 0)
                    {
                        Debug.LogWarning("ITEM SLOT: Count = " + itemCount);
                    }
                    // Clear the label if the count is 1 or less
                    countLabel.text = string.Empty;
                    countLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                //// Clear the label if there is no item
                countLabel.gameObject.SetActive(false);
            }
        }
    }
}
