/*
 * Drives the settings page and HUD of the PlayingMobile scene end to end through Player's clicks,
 * drags and typing. Each test first enters a character's world with Enter, opens settings from the
 * HUD button where needed, then checks the camera, audio, prefs, save file, tilt control,
 * mode-specific widgets or health bar. One test simulates a restart by resetting the engine and
 * re-registering scenes, so that settings can only come back through what was stored. Dispose
 * clears the input values the tilt test changes.
 */
using System.IO;
using Start;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Path prefixes of the HUD camera and of the settings page's camera.
        /// </summary>
        const string UI = "UI Root (2D)/Camera";
        const string Page = "UI Root (2D)/SettingsCamera";

        /// <summary>The world entered for a character, as the menu's character panel loads it.</summary>
        static void Enter(string name, bool create)
        {
            // Dropping the persistence and user data and reloading diamond data makes each entry
            // start from what is stored, not from a previous world in the same process.
            TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            // A new character is created on first entry; later entries load the existing one.
            if (create) CharPrefs.Create(name);
            else CharPrefs.Load(name);
            PlayerPrefs.SetString("DefaultCharacter", name);
            Engine.LoadScene("PlayingMobile");
            // Three seconds for the world to load and the HUD to appear.
            Player.Wait(3f);
        }

        /// <summary>Opens the settings page and lets its preferences send their saved values.</summary>
        static void OpenSettings()
        {
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            // Same 1.1 second wait the preference tests use for saved values to be sent.
            Player.Wait(1.1f);
        }

        public override void Dispose()
        {
            // The device's attitude and the pointer belong to the machine, not to the engine the base resets.
            Input.acceleration = Vector3.zero;
            Input.mousePosition = Vector3.zero;
            base.Dispose();
        }

        /// <summary>
        /// Finds the object at a scene path and returns its component of type T.
        /// </summary>
        static T At<T>(string path) where T : Component
        {
            return Player.Find(path).GetComponent<T>();
        }

        [Fact]
        public void SliderAndSoundCheckboxApplyAtOnceAndComeBackAfterARestart()
        {
            Enter("Hero", true);
            OpenSettings();
            Camera eye = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
            // Fresh settings: field of view 60 and sound not muted.
            Assert.Equal(60f, eye.fieldOfView);
            Assert.Contains(Page + "/FOV/Label: Field of view 60", Player.Screen());
            Assert.False(NGUITools.mute);

            // The slider dragged from its start to its end, where its label sits.
            Assert.True(Player.Drag(Page + "/FOV " + Page + "/FOV/Label"));
            // The slider's end gives a field of view of 100.
            Assert.Equal(100f, eye.fieldOfView);
            Assert.Contains(Page + "/FOV/Label: Field of view 100", Player.Screen());
            // Clicking Sound turns sound off, so mute becomes true.
            Assert.True(Player.Click(Page + "/Sound"));
            Assert.True(NGUITools.mute);

            // SaveExit saves and returns to the Menu within six seconds.
            Assert.True(Player.Click(Page + "/SaveExit"));
            Player.Wait(6f);
            Assert.Equal("Menu", Application.loadedLevelName);

            // A new start: the process's statics are back to their first values.
            Application.Quit();
            Engine.Reset();
            Scenes.RegisterAll();
            // Mute is set back by hand, so the true seen after re-entry can only come from the
            // stored setting.
            NGUITools.mute = false;
            Enter("Hero", false);
            OpenSettings();
            eye = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
            Assert.Equal(100f, eye.fieldOfView);
            // A slider value of 1 is the slider's end, matching the stored 100.
            Assert.Equal(1f, At<UISlider>(Page + "/FOV").sliderValue, 4);
            // The Sound checkbox stays unchecked while sound is muted.
            Assert.False(At<UICheckbox>(Page + "/Sound").isChecked);
            Assert.True(NGUITools.mute);
        }

        [Fact]
        public void ExitWithoutSavingGoesToTheMenuLeavingTheLastSaveAsItWas()
        {
            Enter("Hero", true);
            string save = CharPrefs.GetCharPath("Hero");
            // The save file's write time is taken before leaving; an unchanged time afterwards
            // shows nothing was written.
            System.DateTime saved = File.GetLastWriteTimeUtc(save);
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.Contains(Page + "/ExitNoSave/Label: Exit without Saving", Player.Screen());
            Assert.True(Player.Click(Page + "/ExitNoSave"));
            Player.Wait(6f);
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Equal(saved, File.GetLastWriteTimeUtc(save));
        }

        [Fact]
        public void ExitToDesktopQuitsTheGame()
        {
            Enter("Hero", true);
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click(Page + "/ExitDesktop"));
            // Exit to desktop is seen through the engine's quit flag.
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void MusicOffThenOnPlaysTheBiomesMusicAgain()
        {
            Enter("Hero", true);
            AudioSource music = Player.Find("Player/Music").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            OpenSettings();
            Assert.True(Player.Click(Page + "/Music"));
            // Music is turned off, and the page closed; after six seconds it has stopped.
            Assert.True(Player.Click(Page + "/Back"));
            Player.Wait(6f);
            Assert.False(music.isPlaying);

            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            // Clicking Music a second time turns it back on; it plays again within four seconds.
            Assert.True(Player.Click(Page + "/Music"));
            Assert.True(Player.Click(Page + "/Back"));
            Player.Wait(4f);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void TiltControlTurnsByTheCalibratedTiltAndTheDotShowsIt()
        {
            Enter("Hero", true);
            OpenSettings();
            TouchControl control = GameObject.FindWithTag("Player").GetComponent<TouchControl>();
            // Tilt rotation is off in a fresh world.
            Assert.False(control.tiltRotation);

            // Choosing Tilt turns tilt on, joystick rotation off, and stores "Tilt" under
            // "Rotation".
            Assert.True(Player.Click(Page + "/Controls/Rotation/Tilt"));
            Assert.True(control.tiltRotation);
            Assert.False(control.joyRotation);
            Assert.Equal("Tilt", PlayerPrefs.GetString("Rotation"));

            // On this machine the cursor stands for the device's attitude: held here, it is taken as level.
            Input.mousePosition = new Vector3(320f, 540f, 0f);
            Player.Wait(0.1f);
            Assert.True(Player.Click(Page + "/Controls/Calibrate"));
            // The attitude read from the cursor at this spot is stored as the calibration.
            Assert.Equal(new Vector3(0.75f, 0.75f, 0f), control.tilt.calibrate);
            Player.Wait(0.1f);
            Transform dot = Player.Find(Page + "/Controls/TiltPad/Dot").transform;
            // At the calibrated attitude the dot rests at the pad's centre.
            Assert.Equal(Vector3.zero, dot.localPosition);
            // Raising the cursor by 72 pixels moves the dot 20 units up.
            Input.mousePosition = new Vector3(320f, 612f, 0f);
            Player.Wait(0.1f);
            Assert.Equal(20f, dot.localPosition.y, 3);

            // Back in the game the player turns only when the device leaves the calibrated attitude.
            Assert.True(Player.Click(Page + "/Back"));
            Transform body = control.transform;
            Quaternion facing = body.rotation;
            // Holding exactly the calibrated attitude must leave the facing unchanged; 0.3 off in
            // y must turn the player.
            Input.acceleration = control.tilt.calibrate;
            Player.Wait(0.5f);
            Assert.Equal(facing, body.rotation);
            Input.acceleration = control.tilt.calibrate + new Vector3(0f, -0.3f, 0f);
            Player.Wait(0.5f);
            Assert.NotEqual(facing, body.rotation);
        }

        [Fact]
        public void EachWorldModeShowsItsOwnWidgets()
        {
            Enter("Hero", true);
            string screen = Player.Screen();
            // A new world shows the health bar but neither the creative book nor the controller
            // hint.
            Assert.Contains(UI + "/PlayerHUD/Health [bar_back]", screen);
            Assert.DoesNotContain("CreativeBook", screen);
            Assert.DoesNotContain("ControllerHint", screen);

            // Switching the world's mode and reloading the scene swaps the health bar for the
            // creative book.
            TerrainLoader.GlobalPersistence.Mode = WorldMode.Creative;
            Engine.LoadScene("PlayingMobile");
            Player.Wait(1f);
            screen = Player.Screen();
            Assert.Contains(UI + "/PlayerHUD/CreativeBook/Label: Creative Book", screen);
            Assert.DoesNotContain(UI + "/PlayerHUD/Health", screen);
        }

        [Fact]
        public void DamageAndHealingMoveTheBarAndFloatTheirNumbers()
        {
            Enter("Hero", true);
            PlayerHealth health = PlayerHealth.instance;
            Transform bar = Player.Find(UI + "/PlayerHUD/Health/Bar").transform;
            // At full health both the health widget and its bar have an x scale of 3.
            Assert.Equal(3f, Player.Find(UI + "/PlayerHUD/Health").transform.localScale.x);
            Assert.Equal(3f, bar.localScale.x);
            Assert.DoesNotContain("Health/Hurt", Player.Screen());

            // 30 damage leaves the bar at 2.1, that is 3 × 70%, consistent with a maximum of 100.
            health.Attacked(-30f, null, null);
            Assert.Equal(2.1f, bar.localScale.x, 3);
            string screen = Player.Screen();
            // Damage floats a red "-30" above the player and shows the half-heart hurt mark;
            // healing floats a green "+20.0".
            Assert.Contains("Player/HitLablePos/PlayerHit(Clone): -30", screen);
            Assert.Contains(UI + "/PlayerHUD/Health/Hurt [heart_half]", screen);
            Assert.Equal(Color.red, Player.Find("Player/HitLablePos/PlayerHit(Clone)").GetComponent<UnityEngine.UI.Text>().color);

            health.AddjustCurrentHealth(20f);
            Assert.Contains("Player/HitLablePos/PlayerHeal(Clone): +20.0", Player.Screen());
            Assert.Equal(Color.green, Player.Find("Player/HitLablePos/PlayerHeal(Clone)").GetComponent<UnityEngine.UI.Text>().color);

            // Low health flashes the bar red; a full one hides the hurt mark.
            health.Attacked(-85f, null, null);
            Assert.True(Player.Find(UI + "/PlayerHUD/Health/RedFlash") != null);
            // Healing 100 fills the bar, which hides the hurt mark.
            health.AddjustCurrentHealth(100f);
            Assert.DoesNotContain("Health/Hurt", Player.Screen());

            // 100 experience raises the player to level 2.
            GameObject.FindWithTag("Player").GetComponent<Experience>().AddjustCurrentExperience(100);
            Assert.Contains(UI + "/PlayerHUD/Level: LV2", Player.Screen());
        }
    }
}
