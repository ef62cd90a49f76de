/*
 * Builds single UI components on their own through Build and checks them after Engine.Frame or
 * timed waits: a countdown label, a text reveal, the Menu scene's confirm dialog, a scrolling
 * coloured line, and windows that depend on the release channel. The channel test changes the
 * static GameCommon.curQDType and puts it back in a finally block, so other tests see the channel
 * they started with.
 */
using System;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WidgetTests : GameTest
    {
        [Fact]
        public void CountdownLabelRoundsUpAndShowsWholeHours()
        {
            UIDisplayTime display = Build(delegate
            {
                UIDisplayTime d = new GameObject("Timer").AddComponent<UIDisplayTime>();
                d.label = d.gameObject.AddComponent<UILabel>();
                return d;
            });
            display.finalTime = DateTime.Now.AddSeconds(4.3);
            Engine.Frame();
            // 4.3 seconds left rounds up to 5, shown as minutes and seconds: "00:05".
            Assert.Equal("00:05", display.label.text);

            display.finalTime = DateTime.Now.AddHours(26).AddMinutes(3);
            Engine.Frame();
            // Just under 26 h 3 min left rounds up to 26:03:00, so hours over 24 are not folded
            // into days.
            Assert.Equal("26:03:00", display.label.text);

            display.gameObject.SetActive(false);
            // Deactivating the object also disables its label, so nothing stays drawn.
            Assert.False(display.label.enabled);
        }

        [Fact]
        public void TypewriterRevealsTheWholeTextOverTime()
        {
            const string text = "Welcome to the village. Find the elder!\nHe waits by the well.";
            UILabel label = Build(delegate
            {
                GameObject go = new GameObject("Story");
                UILabel l = go.AddComponent<UILabel>();
                l.font = go.AddComponent<UIFont>();
                l.text = text;
                go.AddComponent<Typewriter>().drag = go.AddComponent<UIDraggablePanel>();
                return l;
            });
            // Right after being built, only the first character of the text is shown.
            Assert.Equal("W", label.text);

            Player.Wait(0.5f);
            Assert.True(label.text.Length > 1 && label.text.Length < text.Length);
            // The shown text must be the start of the full text, not some other part of it.
            Assert.StartsWith(label.text, text);

            Player.Wait(10f);
            Assert.Equal(text, label.text);
        }

        [Fact]
        public void ConfirmDialogRunsTheAnswerClicked()
        {
            Engine.LoadScene("Menu");
            Engine.Frame();
            GameObject dialog = GameObject.Find("Logo").transform.parent.Find("Confirm").gameObject;
            UIConfirm confirm = dialog.GetComponent<UIConfirm>();
            string answer = null;
            confirm.OnYes = delegate { answer = "yes"; };
            confirm.OnNo = delegate { answer = "no"; };

            // While the dialog is inactive the click does nothing and returns false.
            Assert.False(Player.Click(Scenes.UIRoot + "/Confirm/yesButton"));
            dialog.SetActive(true);
            // Each button runs only its own callback: no first, then yes.
            Assert.True(Player.Click(Scenes.UIRoot + "/Confirm/noButton"));
            Assert.Equal("no", answer);
            Assert.True(Player.Click(Scenes.UIRoot + "/Confirm/yesButton"));
            Assert.Equal("yes", answer);
        }

        [Fact]
        public void DanmuLineScrollsLeftAndIsDestroyedPastTheEdge()
        {
            DM line = Build(delegate
            {
                GameObject go = new GameObject("DM");
                DM dm = go.AddComponent<DM>();
                dm.label = go.AddComponent<UILabel>();
                go.AddComponent<DMMove>();
                // The line starts at x = -999.5, and the test expects it to move to lower x.
                go.transform.localPosition = new Vector3(-999.5f, 40f, 0f);
                return dm;
            });
            line.Init("hello", "FF0000");
            // Init wraps the text in the colour code and the [-] closing tag.
            Assert.Equal("[FF0000]hello[-]", line.label.text);

            Engine.Frame();
            Engine.Frame();
            Assert.True(line.transform.localPosition.x < -999.5f);
            Player.Wait(3f);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // line was destroyed after three seconds.
            Assert.True(line == null);
        }

        [Fact]
        public void ChannelDecidesTheAboutButtonAndTheChargeFailedText()
        {
            // The channel is static, so it is saved here and put back in finally even if an assert
            // fails.
            EQDTYPE channel = GameCommon.curQDType;
            try
            {
                GameCommon.curQDType = EQDTYPE.ET_uc;
                showGameAbout about = Build(delegate { return new GameObject("About").AddComponent<showGameAbout>(); });
                Engine.Frame();
                // On the ET_uc channel the about object deactivates itself by its first frame.
                Assert.False(about.gameObject.activeSelf);

                GameCommon.curQDType = EQDTYPE.ET_migu;
                ChargeFailedWindow window = Build(delegate
                {
                    GameObject go = new GameObject("ChargeFailed");
                    // The window is built inactive, so it first becomes active only after tipText
                    // has its text, and the channel text is applied on that activation.
                    go.SetActive(false);
                    ChargeFailedWindow w = go.AddComponent<ChargeFailedWindow>();
                    w.tipText = go.AddComponent<UILabel>();
                    w.tipText.text = "Charge Failed";
                    return w;
                });
                window.gameObject.SetActive(true);
                // On ET_migu the window adds the contact line to the failure text.
                Assert.Equal("Charge Failed, please connect to GM.", window.tipText.text);
            }
            finally
            {
                GameCommon.curQDType = channel;
            }
        }
    }
}
