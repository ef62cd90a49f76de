using gotye;
using UnityEngine;

/// <summary>
/// Room results of the chat service.
/// </summary>
public class RoomEve : RoomListener
{
	public void onEnterRoom(GotyeStatusCode code, GotyeRoom room)
	{
		Debug.Log("Enter room " + room.Id + ": " + code);
	}
}
