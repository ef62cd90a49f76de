// Stand-in for the gotye chat SDK's data types: chat targets (users and rooms), text messages, status codes and
// the listener interfaces through which GotyeAPI hands its results to the game.

namespace gotye
{
    public enum GotyeStatusCode
    {
        GotyeStatusCodeOK,
        GotyeStatusCodeNotLoginYet,
        GotyeStatusCodeInvalidArgument,
        GotyeStatusCodeNotInRoom,
        GotyeStatusCodeNicknameTaken
    }

    public enum GotyeChatTargetType
    {
        GotyeChatTargetTypeUser,
        GotyeChatTargetTypeRoom
    }

    /// <summary>Whom a message goes to: a user (by name) or a room (by id).</summary>
    public class GotyeChatTarget
    {
        public GotyeChatTargetType Type;
        public long Id;
        public string Name = string.Empty;
    }

    public class GotyeUser : GotyeChatTarget
    {
        public string NickName = string.Empty;

        public GotyeUser(string name)
        {
            Type = GotyeChatTargetType.GotyeChatTargetTypeUser;
            Name = name ?? string.Empty;
        }

        internal GotyeUser Copy()
        {
            GotyeUser copy = new GotyeUser(Name);
            copy.NickName = NickName;
            return copy;
        }
    }

    public class GotyeRoom : GotyeChatTarget
    {
        public GotyeRoom(long id)
        {
            Type = GotyeChatTargetType.GotyeChatTargetTypeRoom;
            Id = id;
        }
    }

    public class GotyeMessage
    {
        public GotyeChatTarget Receiver;
        /// <summary>The sender as the service knew it when the message was sent; set by SendMessage.</summary>
        public GotyeUser Sender;
        public string Text = string.Empty;

        public static GotyeMessage CreateTextMessage(GotyeChatTarget receiver, string text)
        {
            GotyeMessage message = new GotyeMessage();
            message.Receiver = receiver;
            message.Text = text ?? string.Empty;
            return message;
        }
    }

    /// <summary>Any of the listeners below; GotyeAPI.AddListener takes each kind.</summary>
    public interface GotyeListener
    {
    }

    public interface LoginListener : GotyeListener
    {
        void onLogin(GotyeStatusCode code, GotyeUser user);
    }

    public interface UserListener : GotyeListener
    {
        void onModifyUserInfo(GotyeStatusCode code, GotyeUser user);
    }

    public interface ChatListener : GotyeListener
    {
        void onReceiveMessage(GotyeMessage message);
    }

    public interface RoomListener : GotyeListener
    {
        void onEnterRoom(GotyeStatusCode code, GotyeRoom room);
    }
}
