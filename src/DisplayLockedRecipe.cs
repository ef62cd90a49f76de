/*
 * Fills one locked-recipe entry from a Recipe: the result's icon, the translated recipe name, one
 * translated line per lock reason, and the VIP marker. Each widget is optional and is left
 * untouched when it is unassigned.
 */
using UnityEngine;

/// <summary>
/// A recipe book entry for a recipe still locked: its result and what unlocks it.
/// </summary>
public class DisplayLockedRecipe : MonoBehaviour
{
	public UISprite resultIcon;
	public UILabel titleLabel;
	public UILabel lockLabel;
	public UILabel vipLabel;

	public void ShowRecipe(Recipe recipe, bool isVipItem)
	{
		if (resultIcon != null && recipe.result != null)
		{
			resultIcon.atlas = recipe.result.iconAtlas;
			resultIcon.spriteName = recipe.result.iconName;
			resultIcon.color = recipe.result.color;
		}
		if (titleLabel != null)
			titleLabel.text = T.ItemNames(recipe.name);
		if (lockLabel != null)
		{
			string text = string.Empty;
			if (recipe.locks != null)
			{
				foreach (RecipeLocked reason in recipe.locks)
				{
					// A line break goes before every reason after the first, so the text never
					// starts with an empty line.
					if (text.Length > 0)
						text += "\n";
					if (reason is RecipeLockedQuest)
						text += T.UI("Complete the quest of {0}", ((RecipeLockedQuest)reason).npc);
					else if (reason is RecipeLockedAchieve)
						text += T.UI("Earn the achievement {0}", ((RecipeLockedAchieve)reason).title);
				}
			}
			lockLabel.text = text;
		}
		if (vipLabel != null)
			vipLabel.enabled = isVipItem;
	}
}
