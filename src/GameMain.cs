using gotye;

/// <summary>
/// The chat's shared state: the gotye client, the chat kind in use, the game's chat room and the
/// user chosen for private chat.
/// </summary>
public class GameMain
{
	/// <summary>
	/// The room every player of the game chats in.
	/// </summary>
	const long WORLD_ROOM_ID = 1;

	public static GotyeAPI api { get; set; }
	public static CharType currType { get; set; }
	public static GotyeRoom room = new GotyeRoom(WORLD_ROOM_ID);
	public static GotyeUser curruser;
}
