/*
 * Drives the game end to end through the scripted Player helper: each test sets up a character and
 * a world, loads the playing scene, taps HUD paths, and then checks scene names, persistence
 * folders under dataDir, PlayerPrefs and the text returned by Player.Screen. Shared helpers write
 * blocks straight into the terrain world, walk by holding the move joystick, and buy store items
 * before holding them. ServerClockAt puts a clock offset into an environment variable that Dispose
 * clears, so no test leaves a shifted clock behind. Most checks follow timed waits, so the order
 * of taps, waits and scene loads matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Start;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Moving through the worlds, behind the Start button's check: a character and a world made as the menu makes them.</summary>
    public class TravelTests : ServerTest
    {
        /// <summary>
        /// Root of the in-game HUD, joined to the widget names that Player.Click, Player.Hold and
        /// Player.Screen use.
        /// </summary>
        const string UI = "UI Root (2D)/Camera";
        /// <summary>
        /// Panel opened by the HUD's FubenButton; it holds the Mines enter and exit buttons and the
        /// Mineral and Farm entries.
        /// </summary>
        const string Fuben = "wQuestGUI/FubenCamera/Panel";
        /// <summary>
        /// Camera root for the shop, its notices, the PetName dialog and the CreativeBook store.
        /// </summary>
        const string Shop = "UI Root (2D)/ShopCamera";
        /// <summary>A motor input source besides the touch controls, which hold theirs at rest.</summary>

        static GameObject PlayerObject()
        {
            // Looked up again on every call, so after a scene load callers get the player of the
            // current scene.
            return GameObject.FindWithTag("Player");
        }

        /// <summary>The menu's new world, played with a new character.</summary>
        static void EnterWorld(string world, WorldMode mode)
        {
            // The character is created and made the default before the scene loads, because the
            // scene reads these prefs when it starts.
            CharPrefs.Create("Hero");
            PlayerPrefs.SetString("DefaultCharacter", "Hero");
            PlayerPrefs.SetString(LDGameState.KEY_DEFAULT_WORLD, world);
            // Build gets a delegate that puts a JsonWorldManager on a new GameObject, and
            // Load(world) on that manager returns the persistence object whose Mode is set next,
            // before the scene starts.
            IWorldPersistence made = Build(delegate { return new GameObject("W").AddComponent<JsonWorldManager>(); }).Load(world);
            made.Mode = mode;
            Engine.LoadScene("PlayingMobile");
            // Three seconds lets the scene load the terrain and place the player before the test
            // looks for either.
            Player.Wait(3f);
        }

        /// <summary>The server's clock moved to the next given time of day; the game asks for it on its next start.</summary>
        static void ServerClockAt(int hour, int minute)
        {
            DateTime now = DateTime.Now;
            // The target is always a time on today's date. For example, at 14:20:10 a call with
            // 23:55 gives an offset of about 574.83 minutes, and 575.33 is written.
            DateTime at = now.Date.AddHours(hour).AddMinutes(minute);
            // Half a minute is added to the difference. Formatting with the invariant culture
            // keeps '.' as the decimal point, whatever the machine's culture is.
            Environment.SetEnvironmentVariable(Clock.OffsetSetting, ((at - now).TotalMinutes + 0.5).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public override void Dispose()
        {
            // A null value removes the variable, so the next test starts with no clock offset.
            Environment.SetEnvironmentVariable(Clock.OffsetSetting, null);
            base.Dispose();
        }

        /// <summary>Holds the move stick that way (the player faces +z as it lands): x sideways, z forward.</summary>
        static void Walk(Vector3 direction, float seconds)
        {
            // The stick is deflected 80 units per unit of direction. Vector3.right for 2 seconds
            // becomes ".../MoveJoystick 80 0 2". The invariant culture keeps the space-separated
            // numbers free of comma decimals.
            Assert.True(Player.Hold(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/PlayerHUD/MoveJoystick {1} {2} {3}", UI, direction.x * 80f, direction.z * 80f, seconds)));
        }

        static Vector3i Feet()
        {
            // The cell half a unit below the player's transform, which is the cell the player
            // stands on.
            return Vector3i.Floor(PlayerObject().transform.position + Vector3.down * 0.5f);
        }

        static void Put(Vector3i at, BlockType type)
        {
            // Writes the block through the world indexer with no player action involved, so the
            // tests can build walls, hazards or water anywhere.
            MasterDatabase.instance.terrain.world[at] = new Block(type);
        }

        [Fact]
        public void TheMinesVisitCountsDownAndTimesOutBackToTheHomeWorld()
        {
            // A new character plays its own world, as the New character panel leads there.
            PlayNewCharacter("Hero");
            Player.Wait(3f);
            Vector3i feet = Feet();
            // A marker two cells to the side and one up. Finding it again later shows that the
            // home world was saved and loaded back, not made anew.
            Vector3i beside = new Vector3i(feet.X + 2, feet.Y + 1, feet.Z);
            Put(beside, BlockTypes.Glass);
            // 885 of today's 900 seconds used already.
            PlayerPrefs.SetString("LastEnterMinesTime", DateTime.Now.Date.AddHours(1).ToString());
            PlayerPrefs.SetInt("StayMinesTime", 885);

            Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
            Assert.True(Player.Click(Fuben + "/EnterButton"));
            Player.Wait(5f);

            Assert.Equal("PlayingMobileMines", Application.loadedLevelName);
            FSWorldPersistence mines = (FSWorldPersistence)TerrainLoader.GlobalPersistence;
            // The mines world is kept in its own Mines folder beside the worlds folder.
            Assert.Equal(Path.Combine(dataDir, "Mines"), mines.directory.FullName);
            // The timer row must show a red countdown of the form 0:ss, because less than a minute
            // is left.
            Assert.Matches("UI Root \\(2D\\)/PlayerHUD/Panel2/Buttons/Transform/Tween/MinesTabel/shijian: \\[FF0000\\]0:\\d\\d\\[-\\]", Player.Screen());

            // 885 + 15 = 900 seconds, the daily limit, so this wait runs the visit out and the
            // game goes back to PlayingMobile.
            Player.Wait(15f);
            Assert.Equal("PlayingMobile", Application.loadedLevelName);
            Assert.Equal(BlockTypes.Glass, MasterDatabase.instance.terrain.world[beside].type);
            // After the visit the worlds folder holds only the character's own world, so the mines
            // visit made no world folder there.
            Assert.Equal(new string[] { Path.Combine(dataDir, "worlds", "Hero") }, Directory.GetDirectories(Path.Combine(dataDir, "worlds")));
            Assert.DoesNotContain("MinesTabel", Player.Screen());
            // The counter ends at 900 or more, the whole daily allowance.
            Assert.True(PlayerPrefs.GetInt("StayMinesTime") >= 900);
        }

        [Fact]
        public void APaymentRefusedInTheMinesGivesTheHudBack()
        {
            // A fresh account on the test server, so the purchase is made for a known user ID.
            LDUtil.UserID = server.state.NewAccount().userId;
            PlayNewCharacter("Hero");
            Player.Wait(3f);
            Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
            Assert.True(Player.Click(Fuben + "/EnterButton"));
            Player.Wait(5f);
            Assert.Equal("PlayingMobileMines", Application.loadedLevelName);

            // The wait window hides the HUD while the order is made; the refusal closes it.
            Assert.True(Player.Click(UI + "/PlayerHUD/Shop"));
            Assert.True(Player.Click(Shop + "/PurchaseDiamonds/Net/Diamond_100"));
            // One second for the order request to be refused and the wait window to close.
            Player.Wait(1f);
            string screen = Player.Screen();
            Assert.Contains(Shop + "/Notify/Label: Pay failed", screen);
            // The inventory button's label on the screen shows the HUD is visible again.
            Assert.Contains(UI + "/PlayerHUD/InventoryButton/Label: Inventory", screen);
        }

        [Fact]
        public void AMinesVisitLateInTheDayCountsOnFromTheSecondsUsedEarlier()
        {
            PlayNewCharacter("Hero");
            Player.Wait(3f);
            // 600 of today's 900 seconds used this morning; two short visits shortly before midnight.
            PlayerPrefs.SetString("LastEnterMinesTime", DateTime.Now.Date.AddHours(9).ToString());
            // With 600 seconds stored, each visit must count on from 600, not start again from
            // zero, even though it begins minutes before midnight.
            PlayerPrefs.SetInt("StayMinesTime", 600);
            ServerClockAt(23, 55);
            for (int visit = 0; visit < 2; visit++)
            {
                Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
                Assert.True(Player.Click(Fuben + "/EnterButton"));
                Player.Wait(5f);
                Assert.Equal("PlayingMobileMines", Application.loadedLevelName);
                // More than 600 means time from this visit was added to the morning's 600 seconds.
                Assert.True(PlayerPrefs.GetInt("StayMinesTime") > 600);
                Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
                // Leaving through ExitBtn, so each of the two visits ends before the next one
                // starts.
                Assert.True(Player.Click(Fuben + "/ExitBtn/Button"));
                Player.Wait(5f);
                Assert.Equal("PlayingMobile", Application.loadedLevelName);
            }
        }

        [Fact]
        public void AnEventWorldOpensOnlyInItsHoursByTheServersClockAndComesBack()
        {
            // At 10:00 the Mineral world is closed, so tapping it must show only the not-started
            // notice and keep the player in PlayingMobile.
            ServerClockAt(10, 0);
            EnterWorld("Home", WorldMode.Survival);
            Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
            Assert.True(Player.Click(Fuben + "/Mineral"));
            Player.Wait(0.5f);
            Assert.Contains(UI + "/Notify/Label: 未开始", Player.Screen());
            Assert.Equal("PlayingMobile", Application.loadedLevelName);

            ServerClockAt(12, 35);
            // Reloading the scene and asking for the net time again makes the game read the new
            // 12:35 offset; the clock is only read then.
            Engine.LoadScene("PlayingMobile");
            LDUtil.instance.AskNetTime();
            Player.Wait(2f);
            Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
            Assert.True(Player.Click(Fuben + "/Farm"));
            Player.Wait(6f);
            Assert.Equal("Farm", Application.loadedLevelName);
            // The fuben pref records which event world is open: 2 while in Farm, and 0 once back
            // home.
            Assert.Equal(2, PlayerPrefs.GetInt("fuben"));
            // The Farm event world is stored in its own folder directly under dataDir.
            Assert.True(Directory.Exists(Path.Combine(dataDir, "Farm")));

            Assert.True(Player.Click(UI + "/PlayerHUD/FubenButton"));
            // Tapping Farm again while inside it leaves the event world.
            Assert.True(Player.Click(Fuben + "/Farm"));
            Player.Wait(6f);
            Assert.Equal("PlayingMobile", Application.loadedLevelName);
            Assert.Equal(0, PlayerPrefs.GetInt("fuben"));
        }

        [Fact]
        public void AHardcoreCharacterGetsItsItemOnceAndResetDeletesItsWorld()
        {
            EnterWorld("Brave", WorldMode.Hardcore);
            InventoryCollector bag = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
            // The hardcore start grants 9 Dragon Hearts and clears JustStarted from its default of
            // 1 to 0.
            Assert.Equal(9, bag.Count("Dragon Heart", 0));
            Assert.Equal(0, CharPrefs.Current().GetInt("JustStarted", 1));

            Engine.LoadScene("PlayingMobile");
            Player.Wait(2f);
            // After a reload the count is still 9. With JustStarted now 0, the grant is not
            // repeated.
            Assert.Equal(9, GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>().Count("Dragon Heart", 0));

            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/HardcoreReset"));
            // HardcoreReset deletes the world's folder at once.
            Assert.False(Directory.Exists(Path.Combine(dataDir, "worlds/Brave")));
            // The scene's world, its folder gone, fails to save when the scene ends; Unity only logs that.
            Engine.RethrowErrors = false;
        }

        [Fact]
        public void WallsStopThePlayerAndLavaHurtsOnceASecondWithItsIcon()
        {
            EnterWorld("Home", WorldMode.Survival);
            Vector3i feet = Feet();
            // A three-block-high rock column two cells to the right, too tall to be stepped over.
            for (int y = 0; y <= 2; y++) Put(new Vector3i(feet.X + 2, feet.Y + y, feet.Z), BlockTypes.Rock);
            Walk(Vector3.right, 2f);
            // The player must stop at least 0.39 short of the wall's cell. With feet.X = 5 the
            // rock starts at x = 7, so x must stay below 6.61.
            Assert.True(PlayerObject().transform.position.x < feet.X + 2 - 0.39f);

            PlayerHealth health = PlayerObject().GetComponent<PlayerHealth>();
            List<float> hits = new List<float>();
            // Only negative changes are counted, so healing or regeneration cannot add entries.
            health.health.OnValueChanged += delegate(float adj) { if (adj < 0f) hits.Add(adj); };
            Put(Feet(), BlockTypes.Lava);
            Player.Wait(2.5f);
            Assert.Contains(UI + "/PlayerHUD/Hazards/Fire [fire]", Player.Screen());
            // Three hits in 2.5 seconds fits one hit on entering the lava and one each second
            // after it, at 0, 1 and 2 seconds.
            Assert.Equal(3, hits.Count);

            // Cactus one cell to the left. The half-second walk left brings the player against it
            // and the poison icon appears.
            Vector3i cactus = new Vector3i(Feet().X - 1, Feet().Y, Feet().Z);
            Put(cactus, BlockTypes.Cactus);
            Walk(Vector3.left, 0.5f);
            Assert.Contains(UI + "/PlayerHUD/Hazards/Poison [poison]", Player.Screen());
        }

        [Fact]
        public void AFallFromAHeightHurtsOnce()
        {
            EnterWorld("Home", WorldMode.Survival);
            PlayerHealth health = PlayerObject().GetComponent<PlayerHealth>();
            List<float> hits = new List<float>();
            health.health.OnValueChanged += delegate(float adj) { if (adj < 0f) hits.Add(adj); };
            // 25 units up, and four seconds to fall and land. A single damage event means the
            // landing is counted once, not once per frame.
            PlayerObject().transform.position += Vector3.up * 25f;
            Player.Wait(4f);
            Assert.Single(hits);
        }

        /// <summary>Bought in the creative store (its tab, the row of its icon), then tapped in the quick-slot bar: the hand holds it.</summary>
        static void BuyAndHold(string tab, string icon)
        {
            // Enough diamonds to pay for the item the store sells.
            DiamondManager.Award(500);
            Assert.True(Player.Click(UI + "/PlayerHUD/CreativeBook"));
            // The tab and item rows are found by their visible text, because their widget paths
            // are not known in advance.
            Assert.True(Player.Click(Row(Player.Screen(), "/Label: " + tab)));
            Player.Wait(0.2f);
            Assert.True(Player.Click(Row(Player.Screen(), "/Icon [" + icon + "]")));
            Assert.True(Player.Click(Shop + "/CreativeBook/Notify/Ok"));
            // The exit key closes the store before the quick-slot bar is used.
            Player.Key("exit");
            InventoryStorage quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            // Every quick slot holding an item of that name is tapped to put it in the hand. If
            // none holds it, nothing is tapped.
            for (int i = 0; i < quick.size; i++)
                if (quick[i].item != null && quick[i].item.name == icon)
                    Assert.True(Player.Click(UI + "/QuickSlots/Slot" + i));
        }

        /// <summary>The path of the row whose line on the screen ends so.</summary>
        static string Row(string screen, string end)
        {
            // Takes the first screen line ending with the given text and returns what comes before
            // it, which is the widget's path. For example, "A/B/label: Home" with end "/label:
            // Home" gives "A/B".
            foreach (string line in screen.Split('\n'))
                if (line.EndsWith(end)) return line.Substring(0, line.Length - end.Length);
            // The test fails here, showing the whole screen; the return after it only satisfies
            // the compiler.
            Assert.Fail(end + " not on the screen: " + screen);
            return null;
        }

        [Fact]
        public void ACarSetDownIsMountedDrivesAndIsLeftAndABoatDrivesOnlyOnTheWatersSurface()
        {
            EnterWorld("Home", WorldMode.Creative);
            // A clear road ahead, whatever the world's seed put there.
            Vector3i road = Vector3i.Floor(PlayerObject().transform.position);
            for (int x = -2; x <= 2; x++)
                for (int z = -2; z <= 10; z++)
                {
                    // A rock floor one cell below the player, with three Sunlit cells above it
                    // over a 5 × 13 area that reaches 10 cells ahead.
                    Put(new Vector3i(road.X + x, road.Y - 1, road.Z + z), BlockTypes.Rock);
                    for (int y = 0; y <= 2; y++) Put(new Vector3i(road.X + x, road.Y + y, road.Z + z), BlockTypes.Sunlit);
                }
            BuyAndHold("Vehicles", "Car");
            Player.Key("use");
            Player.Wait(1f);
            Car car = UnityEngine.Object.FindObjectOfType<Car>();
            Vector3 start = car.transform.position;
            // The car is placed more than one unit ahead of the player along +z.
            Assert.True(start.z > PlayerObject().transform.position.z + 1f, start + " " + PlayerObject().transform.position);

            Player.Key("use");
            Assert.True(car.mounted);
            // While mounted, the player's transform is a child of the car, so it moves with the
            // car.
            Assert.Same(car.transform, PlayerObject().transform.parent);
            Walk(Vector3.forward, 1f);
            Assert.True(car.transform.position.z > start.z + 1f, car.transform.position + " " + start);
            Player.Key("unmount");
            Assert.False(PlayerMounted.isMounted);
            // Unmounting clears both the static mounted flag and the player's parent.
            Assert.Null(PlayerObject().transform.parent);

            BuyAndHold("Vehicles", "Boat");
            Player.Key("use");
            Player.Wait(1f);
            Boat boat = UnityEngine.Object.FindObjectOfType<Boat>();
            Player.Key("use");
            Assert.True(boat.mounted);
            Vector3 dry = boat.transform.position;
            Walk(Vector3.forward, 1f);
            // On dry ground the boat must not move: less than 0.1 along z after a second of
            // forward input.
            Assert.True(Math.Abs(dry.z - boat.transform.position.z) < 0.1f, dry + " " + boat.transform.position);

            // Deep water rising a block over it: the boat comes up to the surface and rides there as it drives.
            Vector3i cell = Vector3i.Floor(boat.transform.position);
            for (int x = -2; x <= 2; x++)
                for (int z = -2; z <= 20; z++)
                    for (int y = -3; y <= 3; y++) Put(new Vector3i(cell.X + x, cell.Y + y, cell.Z + z), y <= 1 ? BlockTypes.Water : BlockTypes.Sunlit);
            // One second for the boat to float up before it is driven.
            Player.Wait(1f);
            Walk(Vector3.forward, 5f);
            Assert.True(boat.transform.position.z > dry.z + 5f, dry + " " + boat.transform.position);
            Assert.Equal(cell.Y + 1, Vector3i.Floor(boat.transform.position).Y);
        }

        [Fact]
        public void TheThirdPersonViewPullsBackAndCountsItsTime()
        {
            EnterWorld("Home", WorldMode.Survival);
            float before = LDGameState.ThirdTimeSum;
            Assert.True(Player.Click(UI + "/PlayerHUD/ThirdView"));
            // 36 seconds in the third-person view before the camera and time checks.
            Player.Wait(36f);
            GameObject third = SceneKit.AtPath("Player/Camera/ThirdView");
            Assert.True(third.GetComponent<Camera>().enabled);
            // The third-person camera sits behind the player, between 0.3 and 4 units back on its
            // local z.
            Assert.InRange(third.transform.localPosition.z, -4f, -0.3f);
            Assert.False(SceneKit.AtPath("Player/Camera/HandTools").activeSelf);

            Assert.True(Player.Click(UI + "/PlayerHUD/ThirdView"));
            Player.Wait(1f);
            // The range fits about 36 to 37 seconds counted in hours, since 36 / 3600 = 0.01 and
            // 37 / 3600 ≈ 0.0103.
            Assert.InRange(LDGameState.ThirdTimeSum - before, 0.0099f, 0.0103f);
            Assert.True(SceneKit.AtPath("Player/Camera/HandTools").activeSelf);
        }

        [Fact]
        public void TheMinimapFollowsThePlayer()
        {
            EnterWorld("Home", WorldMode.Survival);
            Transform map = SceneKit.AtPath("MasterDatabase/MapCamera").transform;
            Walk(Vector3.forward, 1f);
            Player.Wait(0.1f);
            Vector3 p = PlayerObject().transform.position;
            // The map camera follows the player in x and z to three decimals and stays above the
            // player.
            Assert.Equal(p.x, map.position.x, 3);
            Assert.Equal(p.z, map.position.z, 3);
            Assert.True(map.position.y > p.y);
        }

        /// <summary>A Bed bought and used on the rock ahead of the view: it stands before the rock and its name dialog opens.</summary>
        Vector3i UseBed()
        {
            EnterWorld("Home", WorldMode.Creative);
            // The cell just ahead of the view is cleared and the one after it set to rock, so the
            // placed bed must land in the cleared cell against the rock.
            Vector3i eye = Vector3i.Floor(SceneKit.AtPath("Player/Camera/Tools").transform.position);
            Vector3i at = new Vector3i(eye.X, eye.Y, eye.Z + 1);
            Put(at, BlockTypes.Sunlit);
            Put(new Vector3i(eye.X, eye.Y, eye.Z + 2), BlockTypes.Rock);
            BuyAndHold("Items", "Bed");
            Player.Key("use");
            Assert.Equal(BlockTypes.Bed, MasterDatabase.instance.terrain.world[at].type);
            // Placing the bed opens the name dialog, whose title is the UI text looked up for that
            // key.
            Assert.Contains(Shop + "/PetName/Title: " + T.UI("Enter spawn point name", new object[0]), Player.Screen());
            return at;
        }

        [Fact]
        public void ABedNamedIsListedAndItsRowBringsThePlayerBackInANewSession()
        {
            Vector3i bed = UseBed();
            // Typing "Home" into the Name field gives the bed that name.
            Assert.True(Player.Type(Shop + "/PetName/Name Home"));
            Assert.True(Player.Click(Shop + "/PetName/Ok"));
            Assert.True(Player.Click(UI + "/PlayerHUD/BedsButton"));
            Assert.Contains("UI Root (2D)/Teleport/Beds/Bed(Clone)/label: Home", Player.Screen());
            // The background covers the row, the same each time the list opens.
            Transform background = SceneKit.AtPath("UI Root (2D)/Teleport/BedsBackground").transform;
            // The background's scale is recorded once and must come back the same when the list
            // opens again.
            Vector3 size = background.localScale;
            Assert.True(size.x > 0f && size.y > 0f, size.ToString());
            Assert.True(Player.Click("UI Root (2D)/Teleport/Close"));
            Assert.True(Player.Click(UI + "/PlayerHUD/BedsButton"));
            Assert.Equal(size, background.localScale);

            // Loading the scene again starts a new session, so the bed must come from saved data.
            Engine.LoadScene("PlayingMobile");
            Player.Wait(2f);
            Assert.True(Player.Click(UI + "/PlayerHUD/BedsButton"));
            Assert.True(Player.Click(Row(Player.Screen(), "/label: Home")));
            Vector3 at = PlayerObject().transform.position;
            // Only x and z are compared, as whole cells. The player lands 1.5 to 2.5 above the
            // bed's cell: with bed.Y = 10 that is 11.5 to 12.5.
            Assert.True(new Vector3i(bed.X, 0, bed.Z) == new Vector3i(Mathf.FloorToInt(at.x), 0, Mathf.FloorToInt(at.z)), at + " " + bed);
            Assert.InRange(at.y, bed.Y + 1.5f, bed.Y + 2.5f);
        }

        [Fact]
        public void ABedLeftUnnamedKeepsItsItemsNameWithTheFiltersNotice()
        {
            UseBed();
            // No text is typed, so the name is empty.
            Assert.True(Player.Type(Shop + "/PetName/Name"));
            Assert.True(Player.Click(Shop + "/PetName/Ok"));
            // An empty name brings up the filter's notice, and the bed keeps its item name "Bed"
            // in the list.
            Assert.Contains(UI + "/Notify/Label: 名字不能为空", Player.Screen());
            Assert.True(Player.Click(UI + "/PlayerHUD/BedsButton"));
            Assert.Contains("UI Root (2D)/Teleport/Beds/Bed(Clone)/label: Bed", Player.Screen());
        }

        [Fact]
        public void TheWorldListListsEachWorldOnDiskAndATapLoadsIt()
        {
            // The character's own world, then a second one made in the Menu's New world panel.
            PlayNewCharacter("Home");
            Player.Wait(3f);
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            // Save and exit goes back to the menu, where a second world is made.
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(6f);
            MenuTests.OpenCharacterPanel();
            Assert.True(Player.Click(MenuScene.Menu + "/Characters/World"));
            Assert.True(Player.Type(MenuScene.Menu + "/NewWorld/Name Other"));
            Assert.True(Player.Click(MenuScene.Menu + "/NewWorld/Create"));
            Player.Wait(3f);
            // The new world "Other" is now the loaded one.
            Assert.Equal("Other", ((FSWorldPersistence)TerrainLoader.GlobalPersistence).directory.Name);

            Assert.True(Player.Click(UI + "/PlayerHUD/WorldsButton"));
            string screen = Player.Screen();
            // Only checks that "Other" is listed; Row fails the test if it is missing.
            Row(screen, "/label: Other");
            Assert.True(Player.Click(Row(screen, "/label: Home")));
            Player.Wait(1f);
            Assert.Equal("PlayingMobile", Application.loadedLevelName);
            Assert.Equal("Home", ((FSWorldPersistence)TerrainLoader.GlobalPersistence).directory.Name);
            // Tapping a world also saves it as the default world for the next start.
            Assert.Equal("Home", PlayerPrefs.GetString(LDGameState.KEY_DEFAULT_WORLD));
        }
    }
}
