using UnityEngine;

/// <summary>
/// The recipe book window's pages: 0 the crafting table, 1 the furnace, 2 the cauldron, 3 the
/// anvil and 4 the colouring block, each listing the recipes of that station's RecipeManager. It
/// sits on the window, which Inventory opens after choosing the page, so the list is filled when
/// the window shows.
/// </summary>
public class RecipeBookManager : MonoBehaviour
{
	public RecipeManager[] pages;
	public RecipeBook book;

	int page;

	public void Set(int page)
	{
		this.page = page;
		if (book.gameObject.activeInHierarchy)
			Load();
	}

	void OnEnable()
	{
		Load();
	}

	void Load()
	{
		RecipeManager manager = (page >= 0 && page < pages.Length) ? pages[page] : null;
		if (manager == null)
		{
			book.ClearList();
			return;
		}
		// A page mixes every category of its station; as items, the editor-only tiers stay hidden.
		book.LoadRecipes(manager.recipeList, InvBaseItem.CreativeCategory.Items);
	}
}
