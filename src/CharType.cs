/// <summary>
/// Chat kinds: the world room, the GM room and private chat (Siliao).
/// </summary>
public enum CharType
{
	World,
	GM,
	Siliao
}
