/*
 * Sets up the Gotye chat client: it initializes the client, stores it in GameMain.api, registers
 * login, user, chat and room listeners, starts a polling loop and tries an automatic login.
 * mainLoop and Logout both go through GameMain.api, so Init must run first.
 */
using UnityEngine;
using gotye;

public class QINJIAInit : MonoBehaviour {
	
		public void Init () {
			GotyeAPI api = GotyeAPI.GetInstance();
			api.Init("YOUR_GOTYE_APP_KEY","com.example.game");
			
			GameMain.api = api;
			
			//初始化时 移除所有监听类
			api.RemoveAllListeners();
			// The listeners were cleared just above, so a repeated Init replaces them rather than
			// stacking a second set.
			api.AddListener(new LoginEve ());
			api.AddListener(new UserEve());
			api.AddListener(new ChatEve());
			api.AddListener(new RoomEve());
			
			// MainLoop is pumped every 0.05 s, twenty times a second, starting at once.
			InvokeRepeating("mainLoop", 0f, (0.05f));
			
			autoLoginChatRoom();
		}
		
		private void mainLoop() {
			GameMain.api.MainLoop();
		}
		
		/**
	 * 自动登录聊天室的函数
	 */
		private void autoLoginChatRoom()
		{
			// Any earlier session is closed first. Login needs a network and a non-empty
			// LDUtil.UserID, and any exception is swallowed.
			try
			{
				Logout();
				
				if (LDUtil.HasNet())
				{
					// 只有有网络的时候 才登陆
					if (string.IsNullOrEmpty(LDUtil.UserID))
					{
						return;
					}
					
					GameMain.api.Login(LDUtil.UserID, string.Empty);
				}
			}
			catch (System.Exception)
			{
			}

		}
		
		public void Logout()
		{
			GameMain.api.Logout();
		}
}
