// Stand-in for the gotye chat SDK's client (GotyeAPI) and the chat service it talks to. The service lives in this
// process: it keeps each user's nickname and each room's members, and a text sent into a room reaches every
// client logged into that room, the sender's own included. As with the SDK, requests return at once and their
// results (login, entering a room, a changed nickname, a received message) reach the listeners when the game
// pumps MainLoop.
using System;
using System.Collections.Generic;

namespace gotye
{
    public class GotyeAPI
    {
        static GotyeAPI instance;

        readonly List<GotyeListener> listeners = new List<GotyeListener>();
        readonly Queue<Action> pending = new Queue<Action>();
        string appKey;
        GotyeUser loginUser;

        GotyeAPI()
        {
            ChatService.clients.Add(this);
        }

        public static GotyeAPI GetInstance()
        {
            if (instance == null) instance = new GotyeAPI();
            return instance;
        }

        public GotyeStatusCode Init(string appKey, string packageName)
        {
            if (string.IsNullOrEmpty(appKey)) return GotyeStatusCode.GotyeStatusCodeInvalidArgument;
            this.appKey = appKey;
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        public void AddListener(GotyeListener listener)
        {
            if (listener != null && !listeners.Contains(listener)) listeners.Add(listener);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>Hands the results that have come in since the last call to the listeners.</summary>
        public void MainLoop()
        {
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }

        public GotyeStatusCode Login(string user, string password)
        {
            if (appKey == null || string.IsNullOrEmpty(user)) return GotyeStatusCode.GotyeStatusCodeInvalidArgument;
            pending.Enqueue(delegate
            {
                ChatService.Leave(this);
                loginUser = new GotyeUser(user);
                loginUser.NickName = ChatService.NickNameOf(user);
                foreach (LoginListener l in Listeners<LoginListener>()) l.onLogin(GotyeStatusCode.GotyeStatusCodeOK, loginUser.Copy());
            });
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        public GotyeStatusCode Logout()
        {
            if (loginUser == null) return GotyeStatusCode.GotyeStatusCodeNotLoginYet;
            ChatService.Leave(this);
            loginUser = null;
            pending.Clear();
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        /// <summary>1 while logged in, 0 otherwise.</summary>
        public int IsOnLine()
        {
            return loginUser != null ? 1 : 0;
        }

        /// <summary>A copy of the logged-in user (a user without name when logged out); changing it changes nothing until ReqModifyUserInfo.</summary>
        public GotyeUser GetLoginUser()
        {
            return loginUser != null ? loginUser.Copy() : new GotyeUser(string.Empty);
        }

        public GotyeStatusCode EnterRoom(GotyeRoom room)
        {
            if (loginUser == null) return GotyeStatusCode.GotyeStatusCodeNotLoginYet;
            if (room == null) return GotyeStatusCode.GotyeStatusCodeInvalidArgument;
            pending.Enqueue(delegate
            {
                GotyeStatusCode code = loginUser != null ? GotyeStatusCode.GotyeStatusCodeOK : GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                if (loginUser != null) ChatService.Enter(this, room.Id);
                foreach (RoomListener l in Listeners<RoomListener>()) l.onEnterRoom(code, room);
            });
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        /// <summary>Sends a text to a room this client is in, or to a user; returns the GotyeStatusCode as an int.</summary>
        public int SendMessage(GotyeMessage message)
        {
            if (loginUser == null) return (int)GotyeStatusCode.GotyeStatusCodeNotLoginYet;
            if (message == null || message.Receiver == null || string.IsNullOrEmpty(message.Text))
                return (int)GotyeStatusCode.GotyeStatusCodeInvalidArgument;
            List<GotyeAPI> receivers;
            if (message.Receiver.Type == GotyeChatTargetType.GotyeChatTargetTypeRoom)
            {
                if (!ChatService.IsIn(this, message.Receiver.Id)) return (int)GotyeStatusCode.GotyeStatusCodeNotInRoom;
                receivers = ChatService.Members(message.Receiver.Id);
            }
            else
            {
                receivers = ChatService.ClientsOf(message.Receiver.Name);
                if (!receivers.Contains(this)) receivers.Add(this);
            }
            message.Sender = loginUser.Copy();
            foreach (GotyeAPI client in receivers) client.Receive(message);
            return (int)GotyeStatusCode.GotyeStatusCodeOK;
        }

        void Receive(GotyeMessage message)
        {
            pending.Enqueue(delegate
            {
                foreach (ChatListener l in Listeners<ChatListener>()) l.onReceiveMessage(message);
            });
        }

        /// <summary>Asks the service to take the user's nickname; the result reaches UserListener.onModifyUserInfo.</summary>
        public GotyeStatusCode ReqModifyUserInfo(GotyeUser user, string iconPath)
        {
            if (loginUser == null) return GotyeStatusCode.GotyeStatusCodeNotLoginYet;
            if (user == null || user.Name != loginUser.Name) return GotyeStatusCode.GotyeStatusCodeInvalidArgument;
            string nickName = user.NickName == null ? string.Empty : user.NickName.Trim();
            pending.Enqueue(delegate
            {
                GotyeStatusCode code;
                if (loginUser == null) code = GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                else if (nickName.Length == 0) code = GotyeStatusCode.GotyeStatusCodeInvalidArgument;
                else if (!ChatService.TakeNickName(loginUser.Name, nickName)) code = GotyeStatusCode.GotyeStatusCodeNicknameTaken;
                else
                {
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                    loginUser.NickName = nickName;
                }
                foreach (UserListener l in Listeners<UserListener>()) l.onModifyUserInfo(code, GetLoginUser());
            });
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        string LoginName
        {
            get { return loginUser != null ? loginUser.Name : null; }
        }

        List<T> Listeners<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (GotyeListener l in listeners)
                if (l is T) list.Add(l as T);
            return list;
        }

        /// <summary>The chat service: users' nicknames and rooms' members, shared by every client in the process.</summary>
        static class ChatService
        {
            static readonly Dictionary<string, string> nickNames = new Dictionary<string, string>();
            static readonly Dictionary<long, List<GotyeAPI>> rooms = new Dictionary<long, List<GotyeAPI>>();
            public static readonly List<GotyeAPI> clients = new List<GotyeAPI>();

            public static string NickNameOf(string user)
            {
                string nick;
                return nickNames.TryGetValue(user, out nick) ? nick : string.Empty;
            }

            /// <summary>False when another user holds the nickname.</summary>
            public static bool TakeNickName(string user, string nickName)
            {
                foreach (KeyValuePair<string, string> pair in nickNames)
                    if (pair.Value == nickName && pair.Key != user) return false;
                nickNames[user] = nickName;
                return true;
            }

            public static void Enter(GotyeAPI client, long room)
            {
                List<GotyeAPI> members;
                if (!rooms.TryGetValue(room, out members)) rooms[room] = members = new List<GotyeAPI>();
                if (!members.Contains(client)) members.Add(client);
            }

            public static void Leave(GotyeAPI client)
            {
                foreach (List<GotyeAPI> members in rooms.Values) members.Remove(client);
            }

            public static bool IsIn(GotyeAPI client, long room)
            {
                List<GotyeAPI> members;
                return rooms.TryGetValue(room, out members) && members.Contains(client);
            }

            public static List<GotyeAPI> Members(long room)
            {
                List<GotyeAPI> members;
                return rooms.TryGetValue(room, out members) ? new List<GotyeAPI>(members) : new List<GotyeAPI>();
            }

            public static List<GotyeAPI> ClientsOf(string user)
            {
                List<GotyeAPI> found = new List<GotyeAPI>();
                foreach (GotyeAPI client in clients)
                    if (client.LoginName == user) found.Add(client);
                return found;
            }
        }
    }
}
