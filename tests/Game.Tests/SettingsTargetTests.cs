/*
 * Tests two components built on their own: an integer preference that sends its saved value
 * through a named function to a receiver and writes slider changes back to PlayerPrefs, and a
 * camera bob that counts steps as its parent body moves. Each test builds the object with Build,
 * advances time with Player.Wait or Engine.Frame, and then checks the receiver, label, stored
 * prefs or camera height.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTargetTests : GameTest
    {
        /// <summary>Records the whole numbers a preference sends.</summary>
        public class IntReceiver : MonoBehaviour
        {
            /// <summary>
            /// Starts at -1 so a receiver that was never called differs from every level the test
            /// expects (0 to 2).
            /// </summary>
            public int lastValue = -1;

            void OnLevel(int value)
            {
                lastValue = value;
            }
        }

        [Fact]
        public void IntPreferenceSendsSavedWholeNumbersWithinItsLoweredMax()
        {
            // The saved 3 is above the max of 2 set below, so the 2 the receiver gets shows the
            // saved value is capped.
            PlayerPrefs.SetInt("Terrain", 3);
            IntReceiver receiver = null;
            IntPreference pref = Build(delegate
            {
                receiver = new GameObject("Receiver").AddComponent<IntReceiver>();
                GameObject go = new GameObject("TerrainQuality");
                IntPreference p = go.AddComponent<IntPreference>();
                p.slider = go.AddComponent<UISlider>();
                p.label = go.AddComponent<UILabel>();
                p.sliderlabel = "Quality {0}";
                p.max = 3;
                p.Key = "Terrain";
                p.eventReceiver = receiver.gameObject;
                p.functionName = "OnLevel";
                return p;
            });
            // As TerrainQualityCheck does when the terrain material lacks the better atlases.
            pref.max = 2;
            // Waiting just over a second gives the preference time to send its saved value.
            Start.Player.Wait(1.1f);
            Assert.Equal(2, receiver.lastValue);
            Assert.Equal("Quality 2", pref.label.text);

            // 0.4 of a 0 to 2 range is 0.8, which the test expects to reach the receiver, the
            // prefs and Get as 1.
            pref.slider.sliderValue = 0.4f;
            Assert.Equal(1, receiver.lastValue);
            Assert.Equal(1, PlayerPrefs.GetInt("Terrain", -1));
            Assert.Equal(1, pref.Get());
        }

        [Fact]
        public void CameraBobStepsWhileWalkingAndRestsWhenStill()
        {
            CameraEffect bob = Build(delegate
            {
                GameObject body = new GameObject("Player");
                GameObject cam = new GameObject("Camera");
                cam.transform.parent = body.transform;
                cam.transform.localPosition = new Vector3(0f, 0.8f, 0f);
                return cam.AddComponent<CameraEffect>();
            });
            // The callback counts each step the bob reports.
            int steps = 0;
            bob.BobStepCallback = delegate() { steps++; };
            Transform player = bob.transform.parent;
            for (int i = 0; i < 50; i++)
            {
                player.position += new Vector3(0.1f, 0f, 0f);
                Engine.Frame();
            }
            // Five units walked: the first step at 1.2 units, then one every 1.6 units.
            Assert.Equal(3, steps);
            // While walking, the camera sits off its rest height of 0.8.
            Assert.NotEqual(0.8f, bob.transform.localPosition.y);

            // One frame without movement brings the camera back to 0.8, to four decimals.
            Engine.Frame();
            Assert.Equal(0.8f, bob.transform.localPosition.y, 4);
            // Once disabled, even a five-unit jump adds no step.
            bob.enabled = false;
            player.position += new Vector3(5f, 0f, 0f);
            Engine.Frame();
            Assert.Equal(3, steps);
        }
    }
}
