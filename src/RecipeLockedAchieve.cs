/// <summary>
/// Unlocked by the achievement with the given title.
/// </summary>
public class RecipeLockedAchieve : RecipeLocked
{
	public string title;

	public RecipeLockedAchieve(string title)
	{
		this.title = title;
	}
}
