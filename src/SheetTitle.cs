/// <summary>
/// The translation sheets of T. Quest titles are translated in the sheet named after the quest's
/// npc, so every quest npc has a member here.
/// </summary>
public enum SheetTitle
{
    UI,
    Items,
    ItemNames,
    Mobs,
    NPC_Speak,
    Wizard,
    Miner
}
