/*
 * Builds preference components by hand inside Build, then checks that their values reach
 * PlayerPrefs and come back after Engine.Reset. BuildSlider wires a FloatPreference to a slider, a
 * label and a Receiver that gets each value through OnValue. BuildCheckbox adds only
 * UICheckboxSave and then fetches a UICheckbox from the same object. StoreData seeds PlayerPrefs
 * from name and text pairs, which come back as a string and as a float.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PreferenceTests : GameTest
    {
        static FloatPreference BuildSlider(Receiver receiver)
        {
            GameObject go = new GameObject("Volume");
            FloatPreference pref = go.AddComponent<FloatPreference>();
            pref.slider = go.AddComponent<UISlider>();
            pref.label = new GameObject("Label").AddComponent<UILabel>();
            // {0} in the label takes the value. With min 10 and max 30, slider position p maps to
            // 10 + 20p, so the default 20 sits at 0.5 and position 0.25 gives 15.
            pref.sliderlabel = "Volume {0}";
            pref.min = 10f;
            pref.max = 30f;
            pref.DefaultValue = 20f;
            pref.Key = "Volume";
            pref.eventReceiver = receiver.gameObject;
            pref.functionName = "OnValue";
            return pref;
        }

        static UICheckbox BuildCheckbox()
        {
            GameObject go = new GameObject("Music");
            go.AddComponent<UICheckboxSave>().key = "Music";
            return go.GetComponent<UICheckbox>();
        }

        [Fact]
        public void SliderAndCheckboxAreKeptAcrossARestart()
        {
            Receiver receiver = null;
            FloatPreference pref = null;
            UICheckbox box = Build(delegate
            {
                receiver = new GameObject("Receiver").AddComponent<Receiver>();
                pref = BuildSlider(receiver);
                return BuildCheckbox();
            });
            // The default reaches the receiver only after a delay; 1.1 seconds is enough.
            Start.Player.Wait(1.1f);
            Assert.Equal(20f, receiver.lastValue);
            Assert.Equal("Volume 20", pref.label.text);
            Assert.False(box.isChecked);

            // Setting the slider sends the value at once: 10 + 0.25 × 20 = 15.
            pref.slider.sliderValue = 0.25f;
            Assert.Equal(15f, receiver.lastValue);
            Assert.Equal("Volume 15", pref.label.text);
            Assert.True(Start.Player.Click("Music"));
            Assert.True(box.isChecked);

            // Quit followed by Reset stands for a restart: the scene is rebuilt, and the saved
            // preferences must still be there.
            Application.Quit();
            Engine.Reset();

            box = Build(delegate
            {
                receiver = new GameObject("Receiver").AddComponent<Receiver>();
                pref = BuildSlider(receiver);
                return BuildCheckbox();
            });
            // The checkbox is restored as soon as it is built. The slider's saved 15 arrives only
            // after the wait, and is turned back into position 0.25.
            Assert.True(box.isChecked);
            Start.Player.Wait(1.1f);
            Assert.Equal(15f, receiver.lastValue);
            Assert.Equal(0.25f, pref.slider.sliderValue, 4);
        }

        [Fact]
        public void StoreDataSeedsStringsAndNumbers()
        {
            Build(delegate
            {
                StoreData data = new GameObject("StoreData").AddComponent<StoreData>();
                data.numDatas = new TextAsset[] { new TextAsset("PlayerName", "Steve"), new TextAsset("MusicVolume", "0.5") };
                return data;
            });
            // One frame is enough for StoreData to write both keys.
            Engine.Frame();
            Assert.Equal("Steve", PlayerPrefs.GetString("PlayerName"));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        }
    }
}
