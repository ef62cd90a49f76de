/*
 * Fills a crafting-recipe panel: ShowRecipe writes the result icon, title, stack count and price,
 * then walks a rows by columns grid of ingredient slots, marking slots that the given inventory
 * cannot cover. Awake must run first, as it finds the player's inventory collector and sizes the
 * per-slot arrays. PurchaseResult buys the shown result with the recipe and cost that the last
 * ShowRecipe call stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DisplayRecipe : MonoBehaviour
{
	public UISprite resultIcon;
	/// <summary>
	/// Slot arrays are indexed by cell = row * columns + column, so icons, counts and buttons need
	/// at least rows * columns entries; the indicator array may be empty.
	/// </summary>
	public UISprite[] craftTableIcons;
	public UILabel[] craftTableCounts;
	public UISprite[] craftTableIndicator;
	public RecipeItemClick[] buttons;
	public RecipeItemClick output;
	public UILabel resultCount;
	public UILabel titleLabel;
	public Recipe recipe;
	public int rows;
	public int columns;
	public NumberExperiment number;
	public UILabel price;
	public GameObject buy;
	public UIAutoButtonKey[] topButtons;
	public UIAutoButtonKey[] bottomButtons;
	public UIAutoButtonKey itemButton;
	public UIAutoButtonKey purchaseButton;
	
	private int cost;
	/// <summary>
	/// Shared by every instance; each Awake overwrites it with the InventoryCollector on the
	/// Inventory child of the Player-tagged object.
	/// </summary>
	private static InventoryCollector collector;
	public UILabel vipLabel;
	public GameObject normalLabel;
	private bool isVipItem = false;
	
	
	
	/// <summary>
	/// Recipe minutes covered by one coal ore when an ingredient is Energy: 40 minutes gives
	/// ceil(40 / 18) = 3 coal.
	/// </summary>
	private float coalEnergy = 18.0f;
	private GameObject[] pinzhis;
	private bool[] firstInits;
	private bool resultIconfirstInit = false;
	private GameObject resultPinzhi;
	void Awake()
	{
		Transform tagPlayer = GameObject.FindGameObjectWithTag("Player").transform;

		Transform inventory = tagPlayer.FindChild("Inventory");
		collector = inventory.GetComponent<InventoryCollector>();
		

		
		pinzhis = new GameObject[craftTableIcons.Length];
		firstInits = new bool[craftTableIcons.Length];

	}
	
	public void ShowRecipe (Recipe recipe, InventoryCollector inventory, bool isVipItem = false)
	{
		this.recipe = recipe;
		
		if (string.IsNullOrEmpty(recipe.name))
			Debug.LogWarning("DISPLAY RECIPE: Invalid recipe name", gameObject);
		
		var result = recipe.result;
		
		if (number != null && price != null) 
		{
			if (number.Variant != null)
			{
				number.Variant.variantName += recipe.name;
			}
			number.Value = result.baseItem.price;
			number.Activate();
			if (number.Value > 0)
			{
				// For example a value of 5 with a stack of 4 costs 20; a value of zero or less
				// hides the buy control instead.
				cost = (number != null ? (int)number.Value : result.price) * result.stackCount;
				price.text = cost.ToString();
				buy.SetActive(true);
			}
			else 
			{
				buy.SetActive(false); 
			}
			
			
			
		}

		
		if (resultIcon != null) 
		{
			// Once only: insert an empty Icon object between the sprite and its parent, keeping
			// the sprite's scale, and lower the background one depth step; repeating this would
			// nest wrappers and keep lowering the depth.
			if (!resultIconfirstInit)
			{
				
				Transform background = resultIcon.transform.parent.FindChild("Background");
				
				if (background)
				{
					UISprite bg = resultIcon.transform.parent.FindChild("Background").GetComponent<UISprite>();
					bg.depth -= 1;
				}
				
				Vector3 scale = resultIcon.transform.localScale;
				GameObject icon = new GameObject("Icon");
				icon.transform.parent = resultIcon.transform.parent;
				icon.transform.localScale = Vector3.one;
				icon.transform.eulerAngles = Vector3.zero;
				icon.transform.localPosition = Vector3.zero;
				resultIcon.transform.parent = icon.transform;
				resultIcon.transform.localScale = scale;
				resultIconfirstInit = true;
			}
			if (resultPinzhi)
			{
				DestroyObject(resultPinzhi.gameObject);
			}
			resultIcon.atlas = recipe.result.baseItem.iconAtlas;
			resultIcon.spriteName = recipe.result.baseItem.iconName;
			resultIcon.color = ((recipe.result.baseItem.isRYB) ? Syravia.Terrain.renderer.RYBUtil.ToColor(recipe.result.data) : Color.white);
			resultIcon.transform.parent.localScale = Vector3.one;
			resultPinzhi = RotateSelf.AddBeiJingTu(recipe.result.baseItem, resultIcon);
			
		}
		
		if (titleLabel != null) 
		{
			var title = T.ItemNames(recipe.name, new object[0]);
			Vector2 size = titleLabel.font.CalculatePrintedSize(title, true, UIFont.SymbolStyle.Colored);
			titleLabel.text = title;
			// Width is the printed width times the label's scale, capped by the current lineWidth,
			// so across calls it can only stay or shrink.
			titleLabel.lineWidth = Mathf.Min(Mathf.CeilToInt(size.x * titleLabel.transform.localScale.x), titleLabel.lineWidth);
		}
		
		if (resultCount != null) 
		{
			var stackCount = recipe.result.stackCount;
			
			// A single item shows no number.
			resultCount.text = (stackCount > 1) ? stackCount.ToString() : string.Empty;
		}
		
		// Stock holds each distinct ingredient name's inventory count, read once; it stays null
		// when no inventory is passed, and then no shortage marks are shown.
		Dictionary<string, int> stock = null;
		if (inventory != null) {
			stock = new Dictionary<string, int>();
			for (int i = 0; i < rows; i++) {
				for (int j = 0; j < columns; j++) {
					if (i < recipe.ingredients.GetLength(0) && j < recipe.ingredients.GetLength(1)) {
						var ingredient = recipe.ingredients[i, j];
						if (ingredient != null && !stock.ContainsKey(ingredient.name)) {
							stock[ingredient.name] = inventory.Count(ingredient.name, ingredient.data);
						}
					}
				}
			}
		}
		for (int k = 0; k < rows; k++) {
			for (int j = 0; j < columns; j++) {
				// Row-major slot index: with 3 columns, row 1 column 2 is cell 5.
				int cell = k * columns + j;
				var recipeItemClick = buttons[cell];
				var icon = this.craftTableIcons[cell];
				if (!firstInits[cell] && icon)
				{
					Transform background = icon.transform.parent.FindChild("Background");
					if (background != null)
					{
						UISprite bg = icon.transform.parent.FindChild("Background").GetComponent<UISprite>();
						
						if (bg)
						{
							bg.depth -= 1;
						}
					}
					
					
					Vector3 scale = icon.transform.localScale;
					GameObject iconObj = new GameObject("Icon");
					iconObj.transform.parent = icon.transform.parent;
					iconObj.transform.localScale = Vector3.one;
					iconObj.transform.eulerAngles = Vector3.zero;
					iconObj.transform.localPosition = Vector3.zero;
					icon.transform.parent = iconObj.transform;
					icon.transform.localScale = scale;
					firstInits[cell] = true;
				}
				

				
				if (pinzhis[cell])
					DestroyObject(pinzhis[cell].gameObject);
				
				var indicator = null as UISprite;
				if (craftTableIndicator.Length > 0) 
				{
					indicator = craftTableIndicator[cell];
					indicator.enabled = false;
				}
				int ingredientCount = 0;
				InvGameItem ingredient = null;
				if (k < recipe.ingredients.GetLength(0) && j < recipe.ingredients.GetLength(1)) {
					ingredient = recipe.ingredients[k, j];
				}
				// Slots outside the recipe's ingredient array, or with no ingredient, are blanked.
				if (ingredient == null) {
					icon.enabled = false;
					if (indicator != null) {
						indicator.enabled = false;
					}
					craftTableCounts[cell].text = string.Empty;
				}else {
					icon.enabled = true;
					icon.atlas = ingredient.baseItem.iconAtlas;
					icon.spriteName = ingredient.baseItem.iconName;
					ingredientCount = ingredient.count;
					icon.transform.parent.localScale = Vector3.one;
					
					pinzhis[cell] = RotateSelf.AddBeiJingTu(ingredient.baseItem, icon);
					
					if (stock != null) {
						var name = ingredient.name;
						// Running total across slots: with 3 Wood in stock and two slots needing
						// 2, the first leaves 1 and the second drops to -1, so only the second
						// slot is marked.
						stock[name] -= ingredientCount;
						// Below zero, the inventory lacks some of this ingredient.
						if (indicator != null && stock[name] < 0) {
							indicator.enabled = true;
						}
					}
					icon.color = ((ingredient.baseItem.isRYB) ? Syravia.Terrain.renderer.RYBUtil.ToColor(ingredient.data) : ingredient.color);
					// Energy is shown and passed as one coal ore, with the displayed count derived
					// from recipe minutes instead of the ingredient count.
					if (ingredient.name != "Energy") {
						recipeItemClick.PassItem(ingredient, icon.color, null, true);
					} else {
						var coal = InvDatabase.CreateItem("Coal Ore", 0, 1);
						recipeItemClick.PassItem(coal, icon.color, null, true);
						ingredientCount = Mathf.CeilToInt(recipe.minutes / this.coalEnergy);
					}
					craftTableCounts[cell].text = ((ingredientCount > 1) ? ingredientCount.ToString() : string.Empty);
				}
			}
		}
		if (output != null)
		{
			output.PassItem(recipe.result, (resultIcon != null) ? resultIcon.color : Color.white, number, true);
		}
		
		if(vipLabel == null) return;
		
		if(isVipItem && !LDGameState.VIP){
			vipLabel.enabled = true;
			normalLabel.SetActive(false);
			// Turning off the purchase button's collider stops it receiving clicks while the VIP
			// label shows.
			purchaseButton.gameObject.collider.enabled = false;
		}else{
			vipLabel.enabled = false;
			normalLabel.SetActive(true);
			purchaseButton.gameObject.collider.enabled = true;
		}
		

	}
	
	/// <summary>
	/// Non-VIP players buying a VIP item get a prompt instead; otherwise the result is bought with
	/// the stored cost and number, so ShowRecipe must have run first.
	/// </summary>
	void PurchaseResult ()
	{
		if(isVipItem && !LDGameState.VIP)
		{
			LDUtil.instance.AddVIPAsk();
			return;
		}
		RecipeItemDescription.Purchase(recipe.result, collector, cost, number);
	}
}
