using gotye;

/// <summary>
/// Login results of the chat service: once logged in, the player enters the game's room.
/// </summary>
public class LoginEve : LoginListener
{
	public void onLogin(GotyeStatusCode code, GotyeUser user)
	{
		if (code == GotyeStatusCode.GotyeStatusCodeOK)
		{
			GameMain.api.EnterRoom(GameMain.room);
		}
	}
}
