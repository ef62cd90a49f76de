/*
 * Sends chat text as "nickname:text" through GameMain.api, choosing the target by
 * GameMain.currType.
 */
using UnityEngine;
using gotye;

//消息处理
public class MesManage{
	internal void Send(string value){
		value = GameMain.api.GetLoginUser().NickName + ":" + value;
		int result = GameMain.api.SendMessage(CreateTextMessage(value));
		Debug.Log(result);
	}
	GotyeMessage CreateTextMessage(string value){
		return GotyeMessage.CreateTextMessage(GetGotyeChatTarget(),value);
	}
	/// <summary>
	/// World and GM messages go to the room, and Siliao messages go to the current user. With no
	/// current user, it switches currType to World permanently and retries. Other types return
	/// null.
	/// </summary>
	public GotyeChatTarget GetGotyeChatTarget(){
		GotyeChatTarget Gcht = null;
		switch(GameMain.currType){
			case CharType.World:
			case CharType.GM:
				Gcht = GameMain.room;
				Gcht.Type = GotyeChatTargetType.GotyeChatTargetTypeRoom;
				break;
			case CharType.Siliao:
			Gcht =  GameMain.curruser;
			if(Gcht == null){
				GameMain.currType = CharType.World;
				Gcht = GetGotyeChatTarget();
				
			}else{
				Gcht.Type = GotyeChatTargetType.GotyeChatTargetTypeUser;
			}
				break;
			default:
				break;
		}
		return Gcht;
	}

}
