/// <summary>
/// Unlocked by a quest of the named NPC.
/// </summary>
public class RecipeLockedQuest : RecipeLocked
{
	public string npc;

	public RecipeLockedQuest(string npc)
	{
		this.npc = npc;
	}
}
