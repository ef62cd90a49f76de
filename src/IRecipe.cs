/// <summary>
/// What a crafting grid makes: a fixed recipe, or a colour mix worked out from the grid.
/// </summary>
public interface IRecipe
{
	InvGameItem result { get; }
	string name { get; }

	/// <summary>
	/// Takes up to batches batches of ingredients out of the input grid's stacks and returns how
	/// many it took.
	/// </summary>
	int Consume(Recipe input, int batches);

	/// <summary>
	/// How many batches the input grid can pay for.
	/// </summary>
	int MaxCraft(Recipe input);
}
