/*
 * Plays a new character on the test server and moves it with the HUD controls, measuring the
 * result in world coordinates. Enter builds a small arena by writing blocks straight into the
 * terrain world around the spawn, and it stores the player transform, the world and the feet cell
 * for the tests. Player.Hold takes a control path, then two offsets and a duration in seconds, and
 * returns false when the control is absent. Moved expresses a displacement in the player's own
 * axes, so the assertions do not depend on which way the spawn faces.
 */
using Start;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Walking, jumping, flying and looking around with the HUD's sticks and buttons, held with the start's hold.</summary>
    public class MoveTests : ServerTest
    {
        const string UI = "UI Root (2D)/Camera";
        const string HUD = UI + "/PlayerHUD";
        const string Page = "UI Root (2D)/SettingsCamera";

        /// <summary>
        /// These fields are set by Enter. feet is the spawn position floored to a cell, and the
        /// arena is built relative to it.
        /// </summary>
        Transform player;
        IWorld world;
        Vector3i feet;

        /// <summary>A new character in the world, on flat rock with free air around it.</summary>
        void Enter()
        {
            // A fresh server account is made the current user before the character is played.
            LDUtil.UserID = server.state.NewAccount().userId;
            PlayNewCharacter("Hero");
            // Three seconds lets the world load and the player spawn before the tag lookup.
            Player.Wait(3f);
            player = GameObject.FindWithTag("Player").transform;
            world = MasterDatabase.instance.terrain.world;
            feet = Vector3i.Floor(player.position);
            // A 25 by 25 square, from -12 to 12 on each side of the feet: rock one layer below
            // them and six layers of air from the feet up. Walks of several blocks therefore meet
            // no obstacle and no drop.
            for (int x = -12; x <= 12; x++)
                for (int z = -12; z <= 12; z++)
                {
                    world[new Vector3i(feet.X + x, feet.Y - 1, feet.Z + z)] = new Block(BlockTypes.Rock);
                    for (int y = 0; y < 6; y++)
                        world[new Vector3i(feet.X + x, feet.Y + y, feet.Z + z)] = new Block(BlockTypes.None);
                }
            // Half a second lets the block edits take hold before a test starts moving.
            Player.Wait(0.5f);
        }

        /// <summary>Opens the settings page and lets its preferences send their saved values.</summary>
        static void OpenSettings()
        {
            Assert.True(Player.Click(HUD + "/SettingsButton"));
            // 1.1 seconds is the same wait PreferenceTests uses for preferences to send their
            // saved values.
            Player.Wait(1.1f);
        }

        /// <summary>How far the player went since from, along its facing and to its right.</summary>
        Vector2 Moved(Vector3 from)
        {
            Vector3 d = player.position - from;
            // x is the sideways part (positive to the right) and y the forward part, taken as dot
            // products with the player's current right and forward vectors. For example, three
            // units straight ahead gives (0, 3).
            return new Vector2(Vector3.Dot(d, player.right), Vector3.Dot(d, player.forward));
        }

        [Fact]
        public void TheMoveStickWalksForwardAndSidewaysUntilAWall()
        {
            Enter();
            Vector3 start = player.position;
            // The stick is pushed straight up for two seconds: the player must go more than 3
            // units forward with under 0.1 of sideways drift.
            Assert.True(Player.Hold(HUD + "/MoveJoystick 0 60 2"));
            Vector2 moved = Moved(start);
            Assert.True(moved.y > 3f && Mathf.Abs(moved.x) < 0.1f, moved.ToString());
            Player.Wait(0.5f);

            start = player.position;
            // Pushed right for one second: the player must go more than 1.5 units to the right
            // with under 0.1 forward drift.
            Assert.True(Player.Hold(HUD + "/MoveJoystick 60 0 1"));
            moved = Moved(start);
            Assert.True(moved.x > 1.5f && Mathf.Abs(moved.y) < 0.1f, moved.ToString());
            Player.Wait(0.5f);

            // A wall three blocks high, two ahead: the player walks up to it and no further.
            Vector3i at = Vector3i.Floor(player.position + player.forward * 2f);
            for (int y = 0; y < 3; y++)
                world[new Vector3i(at.X - 1, at.Y + y, at.Z)] = world[new Vector3i(at.X, at.Y + y, at.Z)] = world[new Vector3i(at.X + 1, at.Y + y, at.Z)] = new Block(BlockTypes.Rock);
            Assert.True(Player.Hold(HUD + "/MoveJoystick 0 60 2"));
            Assert.True(player.position.z < at.Z, player.position + " " + at);
        }

        [Fact]
        public void WithTheCrossChosenItsForwardButtonWalks()
        {
            Enter();
            // Before the cross is chosen in the settings, its Forward button is not on the HUD, so
            // the hold returns false.
            Assert.False(Player.Hold(HUD + "/MoveCross/Forward 0 0 1"));
            OpenSettings();
            Assert.True(Player.Click(Page + "/Move/Cross"));
            Assert.True(Player.Click(Page + "/Back"));
            Vector3 start = player.position;
            Assert.True(Player.Hold(HUD + "/MoveCross/Forward 0 0 1"));
            Vector2 moved = Moved(start);
            // The cross is held for only one second, so the bar is 2 units forward rather than the
            // stick's 3.
            Assert.True(moved.y > 2f && Mathf.Abs(moved.x) < 0.1f, moved.ToString());
        }

        [Fact]
        public void JumpLiftsThePlayerWhoLandsAgainWithItsSound()
        {
            Enter();
            float ground = player.position.y;
            AudioSource.played.Clear();
            // The jump sound plays on one jump in five.
            for (int i = 0; i < 40 && !AudioSource.played.Contains("Jump"); i++)
            {
                Assert.True(Player.Hold(HUD + "/Jump 0 0 0.3"));
                Assert.True(player.position.y > ground + 0.3f);
                Player.Wait(1f);
                Assert.Equal(ground, player.position.y, 2);
            }
            Assert.Contains("Jump", AudioSource.played);
        }

        [Fact]
        public void FlyingTheUpButtonRaisesAndTheDownButtonLowers()
        {
            Enter();
            // The elevator buttons appear only once Fly is on.
            Assert.Null(Player.Find(HUD + "/Elevator/Up"));
            Assert.True(Player.Click(HUD + "/Fly"));
            float y = player.position.y;
            Assert.True(Player.Hold(HUD + "/Elevator/Up 0 0 0.5"));
            Assert.True(player.position.y > y + 2f, player.position.y + " " + y);
            // After a second with no input the player is still more than 2 above the start, so
            // flying keeps its height.
            Player.Wait(1f);
            Assert.True(player.position.y > y + 2f);
            y = player.position.y;
            Assert.True(Player.Hold(HUD + "/Elevator/Down 0 0 0.2"));
            Assert.True(player.position.y < y - 0.5f);
        }

        [Fact]
        public void ADragDownTiltsTheViewSoABlockGoesOnTheGround()
        {
            Enter();
            // Five snow blocks arrive through the server and land in quick slot 0.
            MaterialsTests.Redeem(server, "SNOW0005", "xk", 5);
            InventoryStorage quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            Assert.Equal("Snow", quick[0].item.name);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            // Looking level, use places nothing, so the count stays 5.
            Player.Key("use");
            Assert.Equal(5, quick[0].item.count);

            Transform eye = SceneKit.AtPath("Player/Camera").transform;
            // A 250-unit downward drag over 0.2 seconds must tilt the camera until its forward y
            // is below -0.5, which is more than 30 degrees below level.
            Assert.True(Player.Hold(UI + "/TouchArea 0 -250 0.2"));
            Assert.True(eye.forward.y < -0.5f, eye.forward.ToString());
            Player.Key("use");
            Assert.Equal(4, quick[0].item.count);
            // On the ground: in the cell before the player's feet.
            Vector3i ahead = Vector3i.Floor(player.position + player.forward);
            // The block is checked at feet height, in the cell one unit ahead, resting on the
            // arena's rock.
            Assert.Equal(BlockTypes.Snow, world[new Vector3i(ahead.X, feet.Y, ahead.Z)].type);
        }

        [Fact]
        public void WithJoystickTurningTheRightStickTurnsThePlayer()
        {
            Enter();
            OpenSettings();
            // Joystick turning is chosen in the settings before the right stick is held.
            Assert.True(Player.Click(Page + "/Controls/Rotation/Joy"));
            Assert.True(Player.Click(Page + "/Back"));
            Quaternion facing = player.rotation;
            Assert.True(Player.Hold(UI + "/RightJoystick 60 0 1"));
            // A dot product under 0.85 between the old and new forward vectors means the facing
            // turned by more than about 32 degrees.
            Assert.True(Vector3.Dot(facing * Vector3.forward, player.forward) < 0.85f, player.forward.ToString());
        }

        [Fact]
        public void AfterAFallOf72BlocksTheDieButtonLeadsToTheMenuWhenceTheCharacterPlaysAgainAsLastSaved()
        {
            Enter();
            MaterialsTests.Redeem(server, "SNOW0001", "xk", 1);
            // The snow moved to the bag is not saved.
            Assert.True(Player.Click(HUD + "/InventoryButton"));
            Assert.True(Player.Drag(UI + "/QuickSlots/Slot0 " + UI + "/Inventory/Bag/Slot(Clone)"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Assert.True(Player.Click(HUD + "/Fly"));
            // Twelve seconds of rising, then Fly is switched off so the player falls the whole
            // height. Four seconds later the death screen must show.
            Assert.True(Player.Hold(HUD + "/Elevator/Up 0 0 12"));
            Assert.True(Player.Click(HUD + "/Fly"));
            Player.Wait(4f);
            Assert.Contains(UI + "/Die/Title: You died", Player.Screen());

            Assert.True(Player.Click(UI + "/Die/Respawn"));
            // Respawn leads back to the Menu scene, so the character panel is reopened the same
            // way as in MenuTests.
            Player.Wait(6f);
            MenuTests.OpenCharacterPanel();
            Assert.Contains(MenuScene.Menu + "/Characters/List/Profile(Clone)/Label: Hero", Player.Screen());
            Assert.True(Player.Click(MenuScene.Menu + "/Characters/List/Profile(Clone)"));
            Player.Wait(3f);
            // Replayed from its last save, the character is alive and at level 1. Its snow is back
            // in quick slot 0, shown by the slot icon's sprite name in brackets.
            Assert.False(PlayerHealth.instance.IsDead());
            string screen = Player.Screen();
            Assert.Contains(HUD + "/Level: LV1", screen);
            Assert.Contains(UI + "/QuickSlots/Slot0/Icon/Icon [" + InvDatabase.FindByName("Snow").iconName + "]", screen);
        }

        [Fact]
        public void ALongHoldOnASlotThenADragMovesTheWholeStack()
        {
            Enter();
            MaterialsTests.Redeem(server, "SNOW0030", "xk", 30);
            InventoryStorage quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            InventoryStorage bag = SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>();
            Assert.True(Player.Click(HUD + "/InventoryButton"));
            string first = UI + "/QuickSlots/Slot0", second = UI + "/Inventory/Bag/Slot(Clone)";
            // A 1.5-second hold on the slot before the drag makes the drag carry the whole stack.
            // All 30 end up in the bag's first slot, and the quick slot is left empty.
            Assert.True(Player.Hold(first + " 0 0 1.5"));
            Assert.True(Player.Drag(first + " " + second));
            Assert.Null(quick[0].item);
            Assert.Equal(30, bag[0].item.count);
        }
    }
}
