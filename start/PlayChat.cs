// The chat window of the "PlayingMobile" scene: the switch that slides the room in, the message list, the speak
// and danmu buttons, the typing box, the nickname panel (the inventory's chatNick) and the danmu layer.
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        const string Chat = UI + "/ChatRoom";
        const string DanmuPrefab = "UI/DM";
        // The nickname panel opens after KillGUI has turned the HUD camera off, so it has a camera of its own.
        const string NickName = "UI Root (2D)/ChatCamera/NickName";

        static void BuildChat(Inventory inventory)
        {
            Engine.RegisterPrefab(DanmuPrefab, Danmu);
            GameObject window = SceneKit.Path(Chat);
            ChatRoom chat = window.AddComponent<ChatRoom>();
            chat.qinjia = window.AddComponent<QINJIAInit>();

            chat.switchBtn = SceneKit.Path(Chat + "/Switch");
            chat.switchBtnCollider = chat.switchBtn.AddComponent<BoxCollider>();
            chat.switchBtnTr = chat.switchBtn.AddComponent<TweenRotation>();
            chat.switchBtnTr.to = new Vector3(0f, 0f, 180f);
            chat.switchBtnTr.duration = 0.3f;
            chat.switchBtnTr.enabled = false;
            SceneKit.Label(Chat + "/Switch/Label", "Chat");

            // The room waits off the left edge; the switch slides it 275 to the right.
            chat.chatRoom = SceneKit.Path(Chat + "/Room");
            chat.chatRoom.transform.localPosition = new Vector3(-275f, 0f, 0f);
            chat.chatRoomTp = chat.chatRoom.AddComponent<TweenPosition>();
            chat.chatRoomTp.duration = 0.3f;
            chat.chatRoomTp.enabled = false;
            chat.textList = SceneKit.Add<UITextList>(Chat + "/Room/List");
            chat.textList.gameObject.AddComponent<BoxCollider>();
            chat.textList.textLabel = SceneKit.Label(Chat + "/Room/List/Label", "");
            chat.inputParent = SceneKit.Path(Chat + "/Room/Input");
            chat.uiInputLabel = SceneKit.Add<UIInput>(Chat + "/Room/Input/Field");
            chat.uiInputLabel.label = SceneKit.Label(Chat + "/Room/Input/Field/Label", "");
            chat.submitBtn = SceneKit.Path(Chat + "/Room/Input/Send");
            SceneKit.Label(Chat + "/Room/Input/Send/Label", "Send");
            chat.fayanBtn = SceneKit.Path(Chat + "/Room/Speak");
            SceneKit.Label(Chat + "/Room/Speak/Label", "Speak");
            chat.danmuBtn = SceneKit.Path(Chat + "/Room/Danmu");
            chat.dmSprite = SceneKit.Sprite(Chat + "/Room/Danmu/Icon", "danmu2");

            chat.keyBoard = SceneKit.Add<MyKeyBoard>(Chat + "/KeyBoard");
            chat.keyBoard.input = chat.keyBoard.gameObject.AddComponent<UIInput>();
            chat.keyBoard.input.label = SceneKit.Label(Chat + "/KeyBoard/Label", "");
            chat.keyBoard.gameObject.SetActive(false);

            GameObject nickCamera = SceneKit.Path("UI Root (2D)/ChatCamera");
            nickCamera.AddComponent<Camera>();
            nickCamera.AddComponent<UICamera>();
            chat.changeNamePanel = SceneKit.Path(NickName);
            SceneKit.Label(NickName + "/Title", "Nickname");
            UIInput nickName = SceneKit.Add<UIInput>(NickName + "/Input");
            chat.nickNameInput = SceneKit.Label(NickName + "/Input/Label", "");
            nickName.label = chat.nickNameInput;
            chat.nickNameOKBtn = SceneKit.Path(NickName + "/OK");
            SceneKit.Label(NickName + "/OK/Label", "OK");
            chat.nickNameCancelBtn = SceneKit.Path(NickName + "/Cancel");
            SceneKit.Label(NickName + "/Cancel/Label", "Cancel");
            chat.randomNameBtn = SceneKit.Path(NickName + "/Random");
            SceneKit.Label(NickName + "/Random/Label", "Random");
            chat.changeNamePanel.SetActive(false);
            inventory.chatNick = chat.changeNamePanel;

            // Danmu lines move in world units, as under NGUI's UI root, which scales the screen's pixels by 2 / 720.
            chat.dmParent = SceneKit.Path(Chat + "/Danmu").transform;
            chat.dmParent.localScale = Vector3.one * (2f / 720f);
            chat.dmParent.gameObject.AddComponent<UIPanel>().enabled = false;
            chat.dmObject = Resources.Load<GameObject>(DanmuPrefab);
        }

        /// <summary>One danmu line: its label, the text setter and the mover.</summary>
        static GameObject Danmu()
        {
            GameObject line = new GameObject("DM");
            line.AddComponent<DM>().label = line.AddComponent<UILabel>();
            line.AddComponent<DMMove>();
            return line;
        }
    }
}
