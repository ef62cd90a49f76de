using gotye;

/// <summary>
/// Hands each chat message received to the chat window.
/// </summary>
public class ChatEve : ChatListener
{
	public void onReceiveMessage(GotyeMessage message)
	{
		if (ChatRoom.Instance != null)
		{
			ChatRoom.Instance.GetMessage(message.Sender.NickName, message);
		}
	}
}
