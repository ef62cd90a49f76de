/*
 * Drives the world's chat room through its UI: choosing a nickname that the server accepts or
 * refuses, sending messages that are appended to the list label and also shown as scrolling danmu
 * labels, and the wait between sends. Each test first makes a new server account and opens the
 * room with EnterWorld. ChooseNickName and Say are the shared input steps, and ListText and Danmu
 * read back what appeared. Timings rely on Player.Wait advancing game time, so waits of six and
 * thirty seconds pass without real delay.
 */
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The chat window of the world, with the gotye chat stand-in and the game server stand-in for the nickname.</summary>
    public class ChatTests : ServerTest
    {
        const string Chat = "UI Root (2D)/Camera/ChatRoom";
        const string NickName = "UI Root (2D)/ChatCamera/NickName";
        /// <summary>
        /// A notice is matched as this path followed directly by its text, the way Player.Screen
        /// prints a label.
        /// </summary>
        const string Notice = "UI Root (2D)/Camera/Notify/Label: ";

        /// <summary>The world entered as after the menu's character panel, with an account of the server on this device.</summary>
        void EnterWorld()
        {
            // The account must exist on the server before the world loads, so the nickname chosen
            // later is recorded against this id.
            LDUtil.UserID = server.state.NewAccount().userId;
            PlayNewCharacter("Hero");
            Player.Wait(2f);
            // Switch shows the room panel that holds Speak, the list and the danmu layer.
            Assert.True(Player.Click(Chat + "/Switch"));
            Player.Wait(0.5f);
        }

        /// <summary>Speak opens the nickname panel while none is chosen; the name typed there is sent with OK.</summary>
        static void ChooseNickName(string name)
        {
            // Speak is clicked only when the panel is closed, so after a refused name leaves the
            // panel open the next name is typed straight in.
            if (Player.Find(NickName) == null) Assert.True(Player.Click(Chat + "/Room/Speak"));
            Assert.True(Player.Type(NickName + "/Input " + name));
            Assert.True(Player.Click(NickName + "/OK"));
            Player.Wait(1f);
        }

        static void Say(string text)
        {
            Assert.True(Player.Click(Chat + "/Room/Speak"));
            // Typing into the keyboard sends the message; no separate send click follows.
            Assert.True(Player.Type(Chat + "/KeyBoard " + text));
            Player.Wait(0.2f);
        }

        static string ListText()
        {
            return Player.Find(Chat + "/Room/List/Label").GetComponent<UILabel>().text;
        }

        static Transform Danmu()
        {
            Transform layer = Player.Find(Chat + "/Danmu").transform;
            // The newest danmu is the last child of the layer; null once every label has gone.
            return layer.childCount > 0 ? layer.GetChild(layer.childCount - 1) : null;
        }

        [Fact]
        public void ANicknameIsWelcomedAndTwoMessagesAppearInOrderEachWithADanmu()
        {
            EnterWorld();
            Assert.True(Player.Click(Chat + "/Room/Speak"));
            // Before any name is chosen, the input already holds a non-empty default.
            Assert.NotEqual("", Player.Find(NickName + "/Input/Label").GetComponent<UILabel>().text);
            ChooseNickName("Alice");
            Assert.Contains(Notice + "Welcome to join,Alice", Player.Screen());
            // After an accepted name, Cancel closes the panel, and Speak from then on opens the
            // keyboard instead.
            Assert.True(Player.Click(NickName + "/Cancel"));
            Assert.Null(Player.Find(NickName));

            // With danmu on, each message sent also spawns a label on the danmu layer.
            Assert.True(Player.Click(Chat + "/Room/Danmu"));
            Say("hello");
            Transform first = Danmu();
            Assert.Contains(Chat + "/Danmu/DM(Clone): [", Player.Screen());
            // The label opens with a colour tag, so only the part after its closing bracket is
            // checked.
            Assert.EndsWith("]hello[-]", first.GetComponent<UILabel>().text);
            float start = first.localPosition.x;
            // Six seconds moves the label left and also passes the five-second wait before the
            // next Say is accepted.
            Player.Wait(6f);
            Assert.True(first.localPosition.x < start);
            Say("world");
            Assert.EndsWith("]world[-]", Danmu().GetComponent<UILabel>().text);
            string list = ListText();
            // Each list line is a newline, the coloured nickname, then the message; hello must
            // appear after the start and world must be the last line.
            int hello = list.IndexOf("\n[ADD8E6]Alice[-][D1D1D1]:hello[-]");
            Assert.True(hello > 0, list);
            Assert.EndsWith("\n[ADD8E6]Alice[-][D1D1D1]:world[-]", list);

            // Thirty more seconds removes every danmu label.
            Player.Wait(30f);
            Assert.Null(Danmu());
        }

        [Fact]
        public void AnEmptyMessageIsNotSentAndASentOneWaitsFiveSeconds()
        {
            EnterWorld();
            ChooseNickName("Bob");
            Assert.True(Player.Click(NickName + "/Cancel"));
            string before = ListText();

            // An empty message leaves the list unchanged and does not start the wait.
            Say("");
            Assert.Equal(before, ListText());
            Say("hi");
            Assert.EndsWith("Bob[-][D1D1D1]:hi[-]", ListText());
            // Within five seconds of a send, Speak opens no keyboard and the list shows a wait
            // notice instead.
            Assert.True(Player.Click(Chat + "/Room/Speak"));
            Assert.Null(Player.Find(Chat + "/KeyBoard"));
            Assert.Contains("Please wait for", ListText());
            // Six seconds passes the wait, so the next message goes through.
            Player.Wait(6f);
            Say("again");
            Assert.EndsWith("Bob[-][D1D1D1]:again[-]", ListText());
        }

        [Fact]
        public void ANicknameAnotherAccountHoldsIsRefusedByTheServerAndTheNextOneIsUsed()
        {
            // Another account of the server has taken "Carol".
            string other = server.state.NewAccount().userId;
            // Changed on the server before this device enters, so "Carol" is already taken when
            // chosen below.
            server.state.Find(other).nickName = "Carol";
            EnterWorld();

            // This name is refused with the length notice, and no welcome is shown.
            ChooseNickName("勇敢的矿工们");
            Assert.Contains(Notice + "Please less than 10 characters", Player.Screen());
            // A name held by another account gets no welcome, is not left in the input, and is not
            // kept in PlayerPrefs under nNickName.
            ChooseNickName("Carol");
            Assert.DoesNotContain("Welcome to join", Player.Screen());
            Assert.NotEqual("Carol", Player.Find(NickName + "/Input/Label").GetComponent<UILabel>().text);
            Assert.Equal("", PlayerPrefs.GetString("nNickName"));

            ChooseNickName("Dave");
            Assert.Contains(Notice + "Welcome to join,Dave", Player.Screen());
            // An accepted name is recorded on the server for this device's account, and messages
            // are then listed under it.
            Assert.Equal("Dave", server.state.Find(LDUtil.UserID).nickName);
            Assert.True(Player.Click(NickName + "/Cancel"));
            Say("hi");
            Assert.EndsWith("[ADD8E6]Dave[-][D1D1D1]:hi[-]", ListText());
        }
    }
}
