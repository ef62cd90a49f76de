using System.IO;
using Start;
using Syravia.MathLib;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayTests : GameTest
    {
        const string UI = "UI Root (2D)/Camera";

        /// <summary>A character made as the menu's create panel makes it, then the world entered for it.</summary>
        static void EnterWorldAs(string name)
        {
            // As at launch: no world chosen yet, and the user's saves read from this test's data folder.
            Syravia.Terrain.chunk.TerrainLoader.GlobalPersistence = null;
            PlayNewCharacter(name);
            Player.Wait(3f);
        }

        [Fact]
        public void EnteringTheWorldShowsTheHudAndThePlayerStandsOnTheGround()
        {
            EnterWorldAs("Hero");

            string screen = Player.Screen();
            Assert.Contains(UI + "/PlayerHUD/Diamonds: 0", screen);
            Assert.Contains(UI + "/PlayerHUD/Level: LV1", screen);
            Assert.Contains(UI + "/QuickSlots/Slot0/Background [slot]", screen);
            Assert.DoesNotContain(UI + "/Inventory/", screen);

            CharacterMotor motor = GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
            Vector3 standing = motor.transform.position;
            Assert.True(motor.grounded);
            Assert.True(MasterDatabase.instance.terrain.world[Syravia.MathLib.Vector3i.Floor(standing + Vector3.down)].IsSolid);
            Player.Wait(1f);
            Assert.Equal(standing, motor.transform.position);
            Assert.True(Directory.Exists(Path.Combine(dataDir, "worlds/Hero")));
        }

        [Fact]
        public void TheInventoryWindowPausesTheGameWhileItIsOpen()
        {
            EnterWorldAs("Hero");
            Assert.False(Inventory.isPaused);

            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            string screen = Player.Screen();
            Assert.Contains(UI + "/Inventory/Title: Inventory", screen);
            Assert.DoesNotContain(UI + "/PlayerHUD/", screen);
            Assert.True(Inventory.isPaused);

            Assert.True(Player.Click(UI + "/Inventory/Close"));
            screen = Player.Screen();
            Assert.DoesNotContain(UI + "/Inventory/", screen);
            Assert.Contains(UI + "/PlayerHUD/Diamonds: 0", screen);
            Assert.False(Inventory.isPaused);
        }

        [Fact]
        public void SaveAndExitWritesTheSavesAndBringsBackTheMenu()
        {
            EnterWorldAs("Hero");
            string characters = Path.Combine(dataDir, "characters");
            string[] saves = { "Hero.chr", "config.dat", "diamond.dat" };
            foreach (string file in saves) File.Delete(Path.Combine(characters, file));
            Vector3i feet = Vector3i.Floor(GameObject.FindWithTag("Player").transform.position);
            Vector3i beside = new Vector3i(feet.X + 2, feet.Y, feet.Z);
            MasterDatabase.instance.terrain.world[beside] = new Block(BlockTypes.Glass);

            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(6f);

            Assert.Equal("Menu", Application.loadedLevelName);
            MenuTests.OpenCharacterPanel();
            Assert.Contains(MenuScene.Menu + "/Characters/List/Profile(Clone)/Label: Hero", Player.Screen());
            // The character file holds what was played: the tutorial quest was taken on.
            CharPrefs.Load("Hero");
            Assert.Equal("ask_break2", CharPrefs.Current().GetString("Quest: Tutorial"));
            Assert.True(File.Exists(Path.Combine(characters, "config.dat")));
            // With a network the diamond ledger goes to the game server first and is written on its answer.
            if (!LDUtil.HasNet()) Assert.True(File.Exists(Path.Combine(characters, "diamond.dat")));

            // Played again, as when the character is picked in the menu: the world kept the change.
            PlayerPrefs.SetString("DefaultCharacter", "Hero");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(1f);
            Assert.Equal(BlockTypes.Glass, MasterDatabase.instance.terrain.world[beside].type);
        }
    }
}
