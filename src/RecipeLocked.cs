/// <summary>
/// Why a recipe is locked; it stays locked until the character has "Recipe: &lt;name&gt;" set.
/// </summary>
public class RecipeLocked
{
}
