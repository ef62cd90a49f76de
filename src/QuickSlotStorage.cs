/// <summary>
/// The quick bar. Inventory sets unlocked to the number of slots that fit the screen, so it is not
/// kept with the character.
/// </summary>
public class QuickSlotStorage : InventoryStorage
{
	protected override bool SavesUnlocked
	{
		get { return false; }
	}
}
