/*
 * Builds a list of recipe entries as children of this object and clears them whenever the
 * component is disabled. LoadRecipes clears old entries and starts Load, which waits until the end
 * of the frame, then creates one entry per recipe from the unlocked or locked template. It then
 * links each entry's buttons to the previous entry's buttons for up and down key navigation, and
 * has the UITable lay them out.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipeBook : MonoBehaviour
{
	public GameObject template;
	public GameObject lockedTemplate;
	public InventoryCollector inventory;
	/// <summary>
	/// Shares the same list object, not a copy, so later changes to its contents are seen here.
	/// </summary>
	private List<string> vipItems = GameCommon.vipItems;
	
	public void ClearList() { 
		Helper.DestroyChildren(this.gameObject, false);
	}
	
	void OnDisable()
	{
		ClearList();
	}
	
	public void LoadRecipes(System.Collections.Generic.List<Recipe> recipes, InvBaseItem.CreativeCategory creativeCategory)
	{
		ClearList();
		
		// Must wait for menu to fade until loading.
		// This will cause a small animation pause in the user interface.
		StartCoroutine(Load(recipes, creativeCategory));
	}

	System.Collections.IEnumerator Load(System.Collections.Generic.List<Recipe> recipes, InvBaseItem.CreativeCategory creativeCategory)
	{

		yield return new WaitForEndOfFrame();
		
		List<GameObject> prefabList = new List<GameObject>();
		
		foreach (Recipe recipe in recipes) {

			// Skip orange and purple (these only appear in slot editor).
			if (creativeCategory == InvBaseItem.CreativeCategory.Items && (recipe.result.baseItem.name.Contains("_Orange") || recipe.result.baseItem.name.Contains("_Purple"))) {
				continue;
			}
			
			bool isVipLock = false;
			// Only players without VIP get the lock flag, and only for recipes whose name is
			// listed.
			if (!LDGameState.VIP && vipItems.Contains(recipe.name))
				isVipLock = true;

			GameObject prefab;
			if (!recipe.locked) {
				prefab = Instantiate(template) as GameObject;
				prefab.name = "a_recipe";
				DisplayRecipe _DisplayRecipe = prefab.GetComponent< DisplayRecipe >();
				_DisplayRecipe.ShowRecipe(recipe, inventory, isVipLock);
				DestroyImmediate(prefab.GetComponent< UIPanel> ());
			} else {
				prefab = Instantiate(lockedTemplate) as GameObject;
				prefab.name = "z_recipe";
				DisplayLockedRecipe _DisplayLockedRecipe = prefab.GetComponent< DisplayLockedRecipe >();
				_DisplayLockedRecipe.ShowRecipe(recipe, false);
			}
			prefab.transform.parent = transform;
			prefab.transform.localPosition = new Vector3(0, 0, -10);
			prefab.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			
			prefabList.Add(prefab);
		}
		
		// Starting at 1 pairs each entry with the one before it, so a list of zero or one entries
		// gets no links.
		for (int i = 1; i < prefabList.Count; i++) {
			GameObject obj = prefabList[i];
			DisplayRecipe display = obj.GetComponent<DisplayRecipe>();
			GameObject prevObj = prefabList[i - 1];
			DisplayRecipe prevDisplay = prevObj.GetComponent<DisplayRecipe>();
			
			if (display != null && prevDisplay != null) {
				
				// Top Buttons
				for (int k = 0; k < display.topButtons.Length; k++) {
					UIAutoButtonKey top = display.topButtons[k];
					// Indexes by k, so the previous entry needs at least as many bottom buttons as
					// this one has top buttons.
					UIAutoButtonKey prevBottom = prevDisplay.bottomButtons[k];
					
					top.upTarget = prevBottom;
					prevBottom.downTarget = top;
				}
				
				// Item
				display.itemButton.upTarget = prevDisplay.itemButton;
				prevDisplay.itemButton.downTarget = display.itemButton;
				
				// Purchase
				display.purchaseButton.upTarget = prevDisplay.purchaseButton;
				prevDisplay.purchaseButton.downTarget = display.purchaseButton;
				
			} else {
				// For locked recipe.
				UIAutoButtonKey key = (display == null) ? obj.GetComponent<UIAutoButtonKey>() : display.itemButton;
				UIAutoButtonKey prevKey = (prevDisplay == null) ? prevObj.GetComponent<UIAutoButtonKey>() : prevDisplay.itemButton;
				
				prevKey.downTarget = key;
				key.upTarget = prevKey;
			}
		}
		
		// Runs after every entry is parented, so the layout includes them all.
		GetComponent<UITable>().Reposition();
	}
}
