using gotye;

/// <summary>
/// Hands the chat service's answer to a nickname change to the chat window (1 accepted).
/// </summary>
public class UserEve : UserListener
{
	public void onModifyUserInfo(GotyeStatusCode code, GotyeUser user)
	{
		if (ChatRoom.Instance != null)
		{
			ChatRoom.Instance.qinjiaChangeNickName(code == GotyeStatusCode.GotyeStatusCodeOK ? 1 : 0);
		}
	}
}
