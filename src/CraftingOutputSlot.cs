/*
 * Turns the contents of a grid of craft slots into a recipe query and delivers the matched result.
 * Clicks and held presses put it into the player's inventory, and drags put it on the cursor. Each
 * path reads the grid with GetItemArray, lets ConvertToEnergy swap energy items when requireEnergy
 * is set, wraps the grid in a Recipe and asks recipeManager.search for a match. Three Phenix Soul
 * results are refused while pet storage for the tier below still holds an item. The slot refuses
 * normal placing and taking, and it refreshes its preview whenever a craft slot changes.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Crafting Output Slot")]
public class CraftingOutputSlot : UIItemSlot
{
	public bool debug;
	
	/// <summary>
	/// Grid size used to read craftSlots. craftSlots must hold at least maxRow * maxCol slots,
	/// which are read row by row from index 0.
	/// </summary>
	public int maxRow = 2;
	public int maxCol = 2;
	
	public ItemStorage craftSlots;
	public RecipeManager recipeManager;
	public InventoryCollector inventoryCollector;

    /// <summary>
    /// The touch seen at the last press or release; AutoCraft polls it to learn when the hold ends.
    /// </summary>
    public UICamera.MouseOrTouch pressTouch;

    /// <summary>
    /// When set, ConvertToEnergy replaces energy-bearing items outside row 0 before recipe
    /// matching.
    /// </summary>
    public bool requireEnergy;
	
	/// <summary>
	/// Copies craftSlots into a maxRow x maxCol array row by row, so in a 2x2 grid slots 0 and 1
	/// fill row 0 and slots 2 and 3 fill row 1. Stacks with a count of zero or less become null, so
	/// empty stacks never count as ingredients.
	/// </summary>
	protected InvGameItem[,] GetItemArray()
	{
		InvGameItem[,] items = new InvGameItem[maxRow, maxCol];
		int index = 0;
		
		for (int r = 0; r < maxRow; r++)
		{
			for (int c = 0; c < maxCol; c++)
			{
				items[r, c] = craftSlots[index++].item;
				
				if (items[r, c] != null && items[r, c].count <= 0)
					items[r, c] = null;
			}
		}
		return items;
	}
	
    public override void OnPress(bool pressed)
    {
        base.OnPress(pressed);
        // Stored on release as well, so the coroutine sees the touch's pressed state change.
        pressTouch = UICamera.currentTouch;
        if (pressed)
            StartCoroutine(AutoCraft());
    }
    
    /// <summary>
    /// After a one-second hold, crafts every 0.3 seconds while the touch stays pressed on this
    /// object, and stops at the first DoCraft that fails. The batch size doubles every seven
    /// crafts: seven crafts of 1, then seven of 2, then 4, and so on.
    /// </summary>
    private IEnumerator AutoCraft()
    {
        yield return new WaitForSeconds(1);
        int craftCount = 1;
        int loopCount = 7;
        // Checked again after each wait, so releasing or sliding off the slot ends the loop.
        while (pressTouch.current == gameObject && pressTouch.pressed)
        {
            if (!DoCraft(craftCount))
                yield break;
            loopCount--;
            if (loopCount == 0)
            {
                loopCount = 7;
                // Nothing caps this value; DoCraft clamps it to what the grid can make.
                craftCount = craftCount << 1;
            }
            yield return new WaitForSeconds(.3f);
        }
    }
	
	public override void OnClick()
	{
        DoCraft(1);
	}
	
	/// <summary>
	/// Gives the dragged item to the object tagged "Tools" through an OnDrop message, then clears
	/// the drag; does nothing when no item is being dragged.
	/// </summary>
	public override void OnCancelDrag()
	{
		if (mDraggedItem == null)
			return;
			
		GameObject.FindGameObjectWithTag("Tools").SendMessage ("OnDrop", gameObject);
		ClearDrag();
	}
	
	/// <summary>
	/// Works like DoCraft, but it consumes the ingredients and returns a new item instead of
	/// collecting it, which lets OnDrag put the result on the cursor. Returns null when no recipe
	/// matches or a Phenix check fails. The new stack holds result.count times the crafts Consume
	/// reports, so a recipe yielding 4 with one craft gives 4.
	/// </summary>
	protected virtual InvGameItem Craft(int count)
	{
		InvGameItem[,] itemArray = GetItemArray();

        // Runs before the Recipe is built, so the search sees Energy where fuel items were.
        ConvertToEnergy(itemArray);
		Recipe inputReceipe = new Recipe(itemArray);
        if (debug)
        {
            if (inputReceipe != null && inputReceipe.result != null)
                Debug.Log("The input recipe is " + inputReceipe.result.name);
            else
                Debug.Log("The input recipe is null");
        }
		IRecipe recipe = recipeManager.search(inputReceipe);
		
		if (recipe == null)
			return null;
		
		InvGameItem result = recipe.result;
		
		// Each Phenix Soul output needs the pet storage of the tier below to be empty: White for
		// Blue, Blue for Purple, Purple for Orange. Otherwise a red notice shows for 2 seconds and
		// nothing is consumed.
		if (result.name.Equals("Phenix Soul_Blue"))
		{
			if (!CheckPetItemIsNull("Phenix_White"))
			{
                Notify.Notification("宠物背包还有物品  无法合成", Color.red, 2);
				return null;	
			}
		}
		else if (result.name.Equals("Phenix Soul_Purple"))
		{
			if (!CheckPetItemIsNull("Phenix_Blue"))
			{
                Notify.Notification("宠物背包还有物品  无法合成", Color.red, 2);
				return null;
			}
		}
		else if (result.name.Equals("Phenix Soul_Orange"))
		{
			if (!CheckPetItemIsNull("Phenix_Purple"))
			{
                Notify.Notification("宠物背包还有物品  无法合成", Color.red, 2);
				return null;
			}
		}
		
		int actual = recipe.Consume(inputReceipe, count);
		InvGameItem item = InvDatabase.CreateItem(result.name, result.data, result.count * actual);
		
        Analytics.LogEvent("Craft", "item:" + result.name, "custom:" + inputReceipe.custom);
		return item;
	}
	
	/// <summary>
	/// Returns true only when a recipe matches, passes the Phenix check, can be made at least once
	/// and its output fits in the inventory. count is clamped to recipe.MaxCraft: asking for 8 when
	/// the ingredients allow 3 crafts makes 3. A lack of space returns false before any ingredient
	/// is consumed.
	/// </summary>
	public bool DoCraft(int count)
	{
		InvGameItem[,] itemArray = GetItemArray();
        ConvertToEnergy(itemArray);

		Recipe inputReceipe = new Recipe(itemArray);
		
		if (debug)
			Debug.Log("The input recipe is " + inputReceipe.ToString());

		IRecipe recipe = recipeManager.search(inputReceipe);
		
		if (recipe == null)
			return false;
		
		InvGameItem result = recipe.result;
		
		if (result.name.Equals("Phenix Soul_Blue"))
		{
			if (!CheckPetItemIsNull("Phenix_White"))
			{
                Notify.Notification("宠物背包还有物品  无法合成", Color.red, 2);
				return false;	
			}
		}
		else if (result.name.Equals("Phenix Soul_Purple"))
		{
			if (!CheckPetItemIsNull("Phenix_Blue"))
			{
                Notify.Notification("宠物背包还有物品  无法合成", Color.red, 2);
				return false;
			}
		}
		else if (result.name.Equals("Phenix Soul_Orange"))
		{
			if (!CheckPetItemIsNull("Phenix_Purple"))
			{
                Notify.Notification("宠物背包还有物品  无法合成", Color.red, 2);
				return false;
			}
		}
		
		int maxCrafts = recipe.MaxCraft(inputReceipe);
		
		count = Mathf.Min(maxCrafts, count);
		// Space is checked for the full multiplied amount that is then collected.
		if (count > 0 && inventoryCollector.CanCollect(result.name, result.data, result.count * count))
		{
			// The amount collected uses the crafts Consume reports, which is not taken to equal
			// count.
			inventoryCollector.Collect(result.name, result.data, result.count * recipe.Consume(inputReceipe, count));
		}
		else
		{
			return false;
		}
		
		Analytics.LogEvent("Craft", "item:" + result.name, "custom:" + inputReceipe.custom);
		return true;
	}

    /// <summary>
    /// Changes the array in place. Each non-null item with energy above zero in a row other than
    /// row 0 becomes a new Energy item with data 0 and count 1. In a 2x2 grid only slots 2 and 3
    /// can change.
    /// </summary>
    protected void ConvertToEnergy(InvGameItem[,] craftItems)
    {
        if (requireEnergy)
        {
            InvGameItem item;
            for (int i = 0; i < craftItems.GetLength(0); i++)
                for (int j = 0; j < craftItems.GetLength(1); j++)
                {
                    item = craftItems[i, j];
                    if (i != 0 && item != null && item.baseItem.energy > 0)
                    {
                        craftItems[i, j] = InvDatabase.CreateItem("Energy", 0, 1);
                    }
                }
        }
    }

	/// <summary>
	/// Matches the current grid without consuming anything; observedItem uses it for the preview.
	/// </summary>
	public virtual IRecipe getRecipe()
	{
		InvGameItem[,] itemArray = GetItemArray();
        ConvertToEnergy(itemArray);
		Recipe inputReceipe = new Recipe(itemArray);
		
		if (debug)
		{
			string myString = "CRAFTING: items = ";
			foreach (InvGameItem item in itemArray)
			{
				if (item != null)
					myString += item.name + " ; ";
			}
			Debug.Log(myString);
			
			Debug.Log (inputReceipe.ToString ());
		}
		
		return recipeManager.search(inputReceipe);
	}
	
	/// <summary>
	/// Starts a drag only when none is active. One craft's ingredients are consumed at once, and
	/// the dragged item is null when Craft fails.
	/// </summary>
	public override void OnDrag(Vector2 delta)
	{
		if (mDraggedItem != null)
			return;
			
		InvGameItem item = Craft(1);
		longHoldEnabled = false;
		mDraggedItem = item;

		dragOrigin = this;
		dragTouch = UICamera.currentTouch;
		
		NGUITools.PlaySound(grabSound);
		UpdateCursor();
	}

	public override void DragHalf()
	{
		
	}

    /// <summary>
    /// Shows the matched recipe's result as a preview rather than a stored item, or null when
    /// nothing matches.
    /// </summary>
    public override InvGameItem observedItem
    {
        get
        {
			IRecipe recipe = getRecipe();
			if (debug)
				Debug.Log ("Matched recipe " + (recipe == null ? "null" : recipe.name));
			
			return (recipe == null ? null : recipe.result);
		}
	}

	/// <summary>
	/// Hands back the given item unchanged, so nothing can be placed into the output.
	/// </summary>
	public override InvGameItem Replace(InvGameItem item)
	{
		return item;
	}
	
	public override void DropAll(UIItemSlot go)
	{
		
	}

	/// <summary>
	/// Subscribes to the change event of each craft slot so that any edit to the grid refreshes the
	/// preview, then refreshes once.
	/// </summary>
	public override void Start()
	{
		base.Start();
		for (int i = 0; i < craftSlots.size; i++)
			craftSlots[i].OnItemChange += OnTableChanged;
		UpdateItem();
	}
	
	public void OnTableChanged(ItemSlot slot)
	{
		InvGameItem item = slot.item;
		if (debug)
			Debug.Log("Item changed " + (item == null ? string.Empty : item.baseItem.name));
		
		UpdateItem();
	}
	
	public override bool CanAccept(InvGameItem item)
	{
		return false;
	}
	
	public override bool CanTake(InvGameItem item)
	{
		return false;
	}

    public void OnEnable()
    {
        UpdateItem();
    }
    /// <summary>
    /// Reads 16 indexed entries stored under phenixName in CharPrefs and returns false at the first
    /// whose name is not empty. Only the name entries decide the result.
    /// </summary>
    public bool CheckPetItemIsNull(string phenixName)
    {
        for (int i = 0; i < 16; i++)
        {
            string _tmpName = CharPrefs.Current().GetString(phenixName + "_name_" + i);
            int _tmpData = CharPrefs.Current().GetInt(phenixName + "_data_" + i, 0);
            int _tmpCount = CharPrefs.Current().GetInt(phenixName + "_count_" + i, 0);
            if (!_tmpName.Equals(string.Empty))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Writes starting stats under keys built from phenixName plus "(Clone)": level 0, experience
    /// 0, Fireball 100, and Attack, MaxHealth and CurHealth by tier. The Attack of 20 written first
    /// is replaced by the branch. Branches test with Contains, so "Phenix_Blue" gets 24, 120 and
    /// 120, and any unmatched name gets 20, 100 and 100.
    /// </summary>
    public void ReSetPhenixState(string phenixName)
    {
        phenixName += "(Clone)";
        CharPrefs.Current().SetInt(phenixName + " Current Level", 0);
        CharPrefs.Current().SetInt(phenixName + " Current Experience", 0);
        CharPrefs.Current().SetFloat(phenixName + " Attack", 20f);
        CharPrefs.Current().SetFloat(phenixName + " Fireball", 100);
        if (phenixName.Contains("Phenix_White"))
        {
            CharPrefs.Current().SetFloat(phenixName + " Attack", 21f);
            CharPrefs.Current().SetFloat(phenixName + " MaxHealth", 105f);
            CharPrefs.Current().SetFloat(phenixName + " CurHealth", 105f);
        }
        else if (phenixName.Contains("Phenix_Blue"))
        {
            CharPrefs.Current().SetFloat(phenixName + " Attack", 24f);
            CharPrefs.Current().SetFloat(phenixName + " MaxHealth", 120f);
            CharPrefs.Current().SetFloat(phenixName + " CurHealth", 120f);
        }
        else if (phenixName.Contains("Phenix_Purple"))
        {
            CharPrefs.Current().SetFloat(phenixName + " Attack", 27f);
            CharPrefs.Current().SetFloat(phenixName + " MaxHealth", 135f);
            CharPrefs.Current().SetFloat(phenixName + " CurHealth", 135f);
        }
        else
        {
            CharPrefs.Current().SetFloat(phenixName + " Attack", 20f);
            CharPrefs.Current().SetFloat(phenixName + " MaxHealth", 100f);
            CharPrefs.Current().SetFloat(phenixName + " CurHealth", 100f);
        }
    }
}
