using System.Collections.Generic;
using System.Text;

/// <summary>
/// A crafting recipe, or the contents of a crafting grid to be matched against one. Only the
/// smallest rectangle holding the filled cells counts, wherever it sits in the grid, so a recipe
/// written as one cell matches that item in any cell of a 3x3 table. Two recipes are equal when
/// those rectangles hold the same item names in the same places; counts and data do not matter.
/// </summary>
public class Recipe : IRecipe
{
	public string name;
	public float mana;

	/// <summary>
	/// Minutes a timed station takes for one batch.
	/// </summary>
	public float minutes;

	/// <summary>
	/// Diamonds a minute to speed a batch up.
	/// </summary>
	public float cost;

	public InvGameItem[,] ingredients;
	public InvGameItem result;

	/// <summary>
	/// Name of the ingredient whose data the result takes.
	/// </summary>
	public string inheritData;

	public List<RecipeLocked> locks;

	/// <summary>
	/// Loaded from the player's own recipe files.
	/// </summary>
	public bool custom;

	public Recipe()
	{
	}

	public Recipe(InvGameItem[,] ingredients)
	{
		this.ingredients = ingredients;
	}

	InvGameItem IRecipe.result { get { return result; } }

	string IRecipe.name { get { return name; } }

	/// <summary>
	/// A recipe with locks stays locked until the character has it unlocked.
	/// </summary>
	public bool locked
	{
		get { return locks != null && locks.Count > 0 && !RecipeManager.IsUnlocked(name); }
	}

	/// <summary>
	/// A copy whose items can be changed without touching this recipe or the grid it came from.
	/// </summary>
	public Recipe Clone()
	{
		Recipe copy = (Recipe)MemberwiseClone();
		copy.result = InvDatabase.CreateItem(result);
		if (ingredients != null)
		{
			copy.ingredients = new InvGameItem[ingredients.GetLength(0), ingredients.GetLength(1)];
			for (int r = 0; r < ingredients.GetLength(0); r++)
				for (int c = 0; c < ingredients.GetLength(1); c++)
					copy.ingredients[r, c] = InvDatabase.CreateItem(ingredients[r, c]);
		}
		return copy;
	}

	public InvGameItem findIngredient(string name)
	{
		if (ingredients != null)
			foreach (InvGameItem item in ingredients)
				if (item != null && item.name == name)
					return item;
		return null;
	}

	/// <summary>
	/// First row and column of the rectangle holding the filled cells, and its size; 0 by 0 when
	/// nothing is filled.
	/// </summary>
	void Bounds(out int row, out int col, out int rows, out int cols)
	{
		int minRow = int.MaxValue, minCol = int.MaxValue, maxRow = -1, maxCol = -1;
		if (ingredients != null)
		{
			for (int r = 0; r < ingredients.GetLength(0); r++)
			{
				for (int c = 0; c < ingredients.GetLength(1); c++)
				{
					if (ingredients[r, c] == null)
						continue;
					if (r < minRow) minRow = r;
					if (c < minCol) minCol = c;
					if (r > maxRow) maxRow = r;
					if (c > maxCol) maxCol = c;
				}
			}
		}
		if (maxRow < 0)
		{
			row = col = rows = cols = 0;
			return;
		}
		row = minRow;
		col = minCol;
		rows = maxRow - minRow + 1;
		cols = maxCol - minCol + 1;
	}

	/// <summary>
	/// Each filled cell of this recipe with the input's cell at the same place in the input's
	/// rectangle; null when the rectangles differ in size.
	/// </summary>
	List<KeyValuePair<InvGameItem, InvGameItem>> Pairs(Recipe input)
	{
		int row, col, rows, cols, inRow, inCol, inRows, inCols;
		Bounds(out row, out col, out rows, out cols);
		input.Bounds(out inRow, out inCol, out inRows, out inCols);
		if (rows != inRows || cols != inCols)
			return null;
		List<KeyValuePair<InvGameItem, InvGameItem>> pairs = new List<KeyValuePair<InvGameItem, InvGameItem>>();
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < cols; c++)
			{
				InvGameItem mine = ingredients[row + r, col + c];
				if (mine != null)
					pairs.Add(new KeyValuePair<InvGameItem, InvGameItem>(mine, input.ingredients[inRow + r, inCol + c]));
			}
		}
		return pairs;
	}

	/// <summary>
	/// "Energy" stands for fuel a timed station burns from its fuel slot, so it never limits or
	/// pays for a batch here.
	/// </summary>
	static bool IsEnergy(InvGameItem item)
	{
		return item.name == "Energy";
	}

	public bool HasEnough(Recipe input)
	{
		List<KeyValuePair<InvGameItem, InvGameItem>> pairs = Pairs(input);
		if (pairs == null)
			return false;
		foreach (KeyValuePair<InvGameItem, InvGameItem> pair in pairs)
			if (pair.Value == null || pair.Value.count < pair.Key.count)
				return false;
		return true;
	}

	public int MaxCraft(Recipe input)
	{
		List<KeyValuePair<InvGameItem, InvGameItem>> pairs = Pairs(input);
		if (pairs == null)
			return 0;
		int max = int.MaxValue;
		foreach (KeyValuePair<InvGameItem, InvGameItem> pair in pairs)
		{
			if (pair.Value == null)
				return 0;
			if (IsEnergy(pair.Key) || pair.Key.count <= 0)
				continue;
			int batches = pair.Value.count / pair.Key.count;
			if (batches < max)
				max = batches;
		}
		return max == int.MaxValue ? 0 : max;
	}

	public int Consume(Recipe input, int batches)
	{
		int count = MaxCraft(input);
		if (batches < count)
			count = batches;
		if (count <= 0)
			return 0;
		foreach (KeyValuePair<InvGameItem, InvGameItem> pair in Pairs(input))
			if (!IsEnergy(pair.Key))
				pair.Value.count -= pair.Key.count * count;
		return count;
	}

	public override bool Equals(object obj)
	{
		Recipe other = obj as Recipe;
		if (other == null)
			return false;
		List<KeyValuePair<InvGameItem, InvGameItem>> pairs = Pairs(other);
		if (pairs == null)
			return false;
		// Pairs holds this recipe's filled cells, so the other must have exactly as many filled.
		int filled = 0;
		if (other.ingredients != null)
			foreach (InvGameItem item in other.ingredients)
				if (item != null)
					filled++;
		if (filled != pairs.Count)
			return false;
		foreach (KeyValuePair<InvGameItem, InvGameItem> pair in pairs)
			if (pair.Value == null || pair.Key.name != pair.Value.name)
				return false;
		return true;
	}

	public override int GetHashCode()
	{
		int row, col, rows, cols;
		Bounds(out row, out col, out rows, out cols);
		int hash = rows * 7 + cols;
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < cols; c++)
			{
				InvGameItem item = ingredients[row + r, col + c];
				string itemName = item != null ? item.name : null;
				hash = hash * 31 + (itemName != null ? itemName.GetHashCode() : 0);
			}
		}
		return hash;
	}

	public override string ToString()
	{
		StringBuilder text = new StringBuilder("Recipe ");
		text.Append(name);
		if (ingredients != null)
		{
			for (int r = 0; r < ingredients.GetLength(0); r++)
			{
				text.Append(r == 0 ? ": " : " / ");
				for (int c = 0; c < ingredients.GetLength(1); c++)
				{
					InvGameItem item = ingredients[r, c];
					if (c > 0) text.Append(", ");
					text.Append(item != null ? item.count + " " + item.name : "-");
				}
			}
		}
		if (result != null)
			text.Append(" = " + result.count + " " + result.name);
		return text.ToString();
	}
}
