/*
 * Plays the whole game through its UI in the play scene, with a GameServerHost behind it. Each
 * test enters a character's world, gets items by redeeming gift codes made on the server, then
 * taps, drags, holds and waits as a player would, and checks the inventory, the world's blocks and
 * the screen dump. Enter must run first, because it fills the shared fields that every helper
 * reads. Slots are found by item name through SlotOf, so the helpers work wherever the inventory
 * put an item. Rewind moves a station's saved times back so timed work finishes without waiting.
 */
using System;
using System.Globalization;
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
    /// <summary>In the world behind the Start button: dug blocks, tool wear, crafted stations and armour, thrown items, the recipe book's ingredients and the slots' icons.</summary>
    public class MaterialsTests : ServerTest
    {
        /// <summary>
        /// Scene paths are built from these prefixes; Bag and Small end in a slash so slot names
        /// can be appended directly.
        /// </summary>
        const string UI = "UI Root (2D)/Camera";
        const string Bag = UI + "/Inventory/Bag/";
        const string Shop = "UI Root (2D)/ShopCamera";
        const string Small = UI + "/Inventory/Crafting/CraftTable2x2/";

        /// <summary>
        /// Set by Enter after each scene load and read by every helper.
        /// </summary>
        InventoryStorage bag, quick;
        InventoryCollector inventory;
        IWorld world;
        Transform player, eye;
        /// <summary>
        /// Counts gifts so each code within a test is different: MINER001, MINER002 and so on.
        /// </summary>
        int codes;

        /// <summary>The character's world entered (a new one of a set seed, with these saved values), with an account on the server stand-in.</summary>
        void Enter(bool fresh, params string[] prefs)
        {
            // Terrain persistence is cleared, user data released and diamond data reread before
            // the scene loads, so each entry starts from stored state rather than values left from
            // an earlier one.
            TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            if (fresh)
            {
                // The new account's user id becomes the client's, so gift codes are redeemed
                // against this account.
                LDUtil.UserID = server.state.NewAccount().userId;
                CharPrefs.Create("Miner");
                // prefs is read as name, value pairs; an odd count makes prefs[i + 1] run past the
                // end of the array and throw.
                for (int i = 0; i < prefs.Length; i += 2) CharPrefs.Current().SetString(prefs[i], prefs[i + 1]);
                // The same world each run, as MobsTests makes it: where the ores lie and how deep the ground goes.
                string folder = Path.Combine(dataDir, "worlds", "Miner");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "world.json"), "{\"seed\":\"miner\"}");
                File.WriteAllLines(Path.Combine(folder, "world.txt"), new string[] { "miner", "Survival" });
            }
            // With fresh false, this loads the Miner character and world saved earlier in the same
            // test.
            PlayerPrefs.SetString("DefaultCharacter", "Miner");
            Engine.LoadScene("PlayingMobile");
            // Three seconds give the scene time to load before its objects are looked up.
            Player.Wait(3f);
            bag = SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>();
            quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            inventory = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
            world = MasterDatabase.instance.terrain.world;
            player = GameObject.FindWithTag("Player").transform;
            // The tools camera is the point Rewind aims from.
            eye = SceneKit.AtPath("Player/Camera/Tools").transform;
        }

        void Gift(params object[] items)
        {
            // D3 pads the counter to three digits, so the third gift is MINER003.
            Redeem(server, "MINER" + (++codes).ToString("D3"), items);
        }

        /// <summary>A gift code made on the server stand-in for these items (short names and counts), typed into the HUD's Gift code window.</summary>
        public static void Redeem(GameServerHost server, string code, params object[] items)
        {
            // The code is registered before it is typed, so the Get request can find it.
            server.state.AddGiftCode(code, items);
            Assert.True(Player.Click(UI + "/PlayerHUD/GiftCode"));
            // Player.Type takes the field's path, then the text after a space.
            Assert.True(Player.Type(Shop + "/Exchange/Code " + code));
            Assert.True(Player.Click(Shop + "/Exchange/Get"));
            // One second for the server's answer before the window of received items is closed.
            Player.Wait(1f);
            Assert.True(Player.Click(Shop + "/ExchangeItems/Close"));
        }

        /// <summary>The path of the quick-bar or bag slot holding the item.</summary>
        string SlotOf(string item)
        {
            // The quick bar is searched before the bag, and only the first match is returned, so a
            // name held in both resolves to its quick-bar slot.
            for (int i = 0; i < quick.size; i++)
                if (quick[i].item != null && quick[i].item.name == item) return UI + "/QuickSlots/Slot" + i;
            for (int i = 0; i < bag.size; i++)
                if (bag[i].item != null && bag[i].item.name == item) return BagSlot(i);
            // Assert.Fail throws, so the return below only completes the method.
            Assert.Fail(item + " not held");
            return null;
        }

        /// <summary>The item's slot tapped: it comes into the hand.</summary>
        InvGameItem Hold(string item)
        {
            string slot = SlotOf(item);
            Assert.True(Player.Click(slot));
            // Tests keep this item and read its count after later digging and mending, and the
            // count changes, so it follows the held stack.
            return SceneKit.AtPath(slot).GetComponent<UIItemSlot>().observedItem;
        }

        static void LookDown()
        {
            // A 250-pixel drag down the touch area tips the view downward.
            Assert.True(Player.Hold(UI + "/TouchArea 0 -250 0.2"));
        }

        /// <summary>Turns the player half round (0.2 degrees a pixel dragged).</summary>
        static void TurnRound()
        {
            // 900 pixels at 0.2 degrees each is 180 degrees.
            Assert.True(Player.Hold(UI + "/TouchArea 900 0 0.2"));
        }

        /// <summary>The station item held and used on the ground in view: the station stands there, and used, its panel opens.</summary>
        void Place(string station)
        {
            Hold(station);
            // The first use puts the held station down; Use then presses use again to open it.
            Player.Key("use");
            // Panel names drop the spaces, so "Craft Table" opens the CraftTable panel.
            Use(station.Replace(" ", ""));
        }

        void Use(string station)
        {
            Player.Key("use");
            // The panel counts as open when its Title label appears in the screen dump.
            Assert.Contains(UI + "/Inventory/" + station + "/Title:", Player.Screen());
        }

        /// <summary>Lays one item of the ingredient's slot on each of the craft grid's cells, then takes the output.</summary>
        void Craft(string ingredient, params int[] cells)
        {
            foreach (int cell in cells)
                Assert.True(Player.Drag(SlotOf(ingredient) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot" + cell));
            Assert.True(Player.Click(UI + "/Inventory/CraftTable/CraftTable3x3/Output"));
            // Closing the panel returns to play, so a later Hold or Place acts on the HUD.
            Assert.True(Player.Click(UI + "/Inventory/Close"));
        }

        static string BagSlot(int i)
        {
            // Bag slots are copies of one prefab: i = 0 gives "Slot(Clone)", i = 1 gives
            // "Slot(Clone)[2]", and i = 4 gives "Slot(Clone)[5]".
            return Bag + "Slot(Clone)" + (i == 0 ? "" : "[" + (i + 1) + "]");
        }

        static InvGameItem Shown(string path)
        {
            return SceneKit.AtPath(UI + path).GetComponent<UIItemSlot>().observedItem;
        }

        /// <summary>
        /// The nearest block of the kind, read from the world, dug from above with the held pick: the player flies
        /// over it, lands, looks straight down and digs its way down to it; then looks ahead again.
        /// </summary>
        void DigNearest(BlockType type)
        {
            Vector3i at = Vector3i.Floor(player.position), target = at;
            int best = int.MaxValue, top = at.Y;
            // The search box spans 81 by 81 columns, from 16 blocks below to 24 above the player's
            // block.
            for (int x = -40; x <= 40; x++)
                for (int z = -40; z <= 40; z++)
                    for (int y = -16; y <= 24; y++)
                    {
                        Block block = world[at.X + x, at.Y + y, at.Z + z];
                        // Height counts double: a block 4 across and level costs 16, and so does
                        // one straight 2 below. The strict < keeps the first block found among
                        // equal costs.
                        int d = x * x + z * z + 4 * y * y;
                        if (block.type == type && d < best)
                        {
                            best = d;
                            target = new Vector3i(at.X + x, at.Y + y, at.Z + z);
                        }
                    }
            // Fails, naming the block type, when no block of that kind lies in the box.
            Assert.True(best < int.MaxValue, type.name);
            // top rises to the highest solid block over the rectangle between the player and the
            // target, searching up to 40 above the player's block. Starting each column at the
            // current top means top can only grow.
            for (int x = Math.Min(at.X, target.X); x <= Math.Max(at.X, target.X); x++)
                for (int z = Math.Min(at.Z, target.Z); z <= Math.Max(at.Z, target.Z); z++)
                    for (int y = top; y < at.Y + 40; y++)
                        if (world[x, y, z].IsSolid) top = y;

            Assert.True(Player.Click(UI + "/PlayerHUD/Fly"));
            while (player.position.y < top + 3f) Assert.True(Player.Hold(UI + "/PlayerHUD/Elevator/Up 0 0 0.2"));
            for (int i = 0; i < 200; i++)
            {
                // Steers toward the centre of the target column (+0.5). The joystick offset is 60
                // per block of distance, capped at ±60, so 0.5 blocks away gives 30 and the player
                // slows near the end. It stops within 0.1 of the centre, or after 200 steps.
                float dx = target.X + 0.5f - player.position.x, dz = target.Z + 0.5f - player.position.z;
                if (Mathf.Abs(dx) < 0.1f && Mathf.Abs(dz) < 0.1f) break;
                Assert.True(Player.Hold(string.Format(CultureInfo.InvariantCulture, "{0}/PlayerHUD/MoveJoystick {1} {2} 0.1", UI, Mathf.Clamp(dx * 60f, -60f, 60f), Mathf.Clamp(dz * 60f, -60f, 60f))));
            }
            // Turning flying off lets the player drop onto the column, and two seconds give time
            // to land.
            Assert.True(Player.Click(UI + "/PlayerHUD/Fly"));
            Player.Wait(2f);
            // A 1000-pixel drag, far longer than LookDown's 250, to face straight down.
            Assert.True(Player.Hold(UI + "/TouchArea 0 -1000 0.2"));
            // Uses half a second apart until the target block is no longer of the kind, giving up
            // after 60.
            for (int i = 0; i < 60 && world[target].type == type; i++)
            {
                Player.Key("use");
                Player.Wait(0.5f);
            }
            Assert.NotEqual(type, world[target].type);
            // A 400-pixel drag upward turns the view ahead again.
            Assert.True(Player.Hold(UI + "/TouchArea 0 400 0.2"));
        }

        /// <summary>As if the player had been away: the saved start (and tick) of the station in view moved back by minutes.</summary>
        void Rewind(int minutes)
        {
            Vector3i hit, before;
            // Aims up to 4 units from the tools camera; hit is the block of the station in view.
            Assert.True(BlockUse.Aim(eye, 4f, out hit, out before));
            // The station's data is a '|'-joined string whose first two fields are DateTime tick
            // counts; only those two are moved, and the rest is written back unchanged.
            string[] state = ((string)world.GetData(hit)).Split('|');
            for (int i = 0; i < 2; i++)
                state[i] = new DateTime(long.Parse(state[i], CultureInfo.InvariantCulture)).AddMinutes(-minutes).Ticks.ToString(CultureInfo.InvariantCulture);
            world.SetData(hit, string.Join("|", state));
        }

        [Fact]
        public void DugBlocksComeAsTheItemsThatPlaceThemAndTheDugOreSmeltsOverTheDugCoal()
        {
            Enter(true);
            Gift("tg", 1, "rl", 1);
            Hold("Iron Dig");
            string[] blocks = { "IronOre", "CoalOre", "Bark", "Wheat" };
            foreach (string block in blocks) DigNearest(BlockTypes.GetByName(block));
            // Stone is not sought, but digging down to the ores also yields it.
            foreach (string item in new string[] { "Iron Ore", "Coal Ore", "Stone", "Bark", "Wheat" })
                Assert.True(inventory.Count(item, 0) > 0, item);

            LookDown();
            Place("Furnace");
            // The iron ore goes into the furnace's input, and the coal ore into its fuel slot.
            Assert.True(Player.Drag(SlotOf("Iron Ore") + " " + UI + "/Inventory/Furnace/Input"));
            Assert.True(Player.Drag(SlotOf("Coal Ore") + " " + UI + "/Inventory/Furnace/Fuel"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            // With its times moved back five minutes, the furnace counts the smelt as done.
            Rewind(5);
            // Reopening the furnace shows its output.
            Use("Furnace");
            Assert.Equal("Iron Bar", Shown("/Inventory/Furnace/Output").name);
        }

        [Fact]
        public void TheWorldAroundANewCharacterHoldsEveryBlockTheFurnaceAndTheCauldronTake()
        {
            // A world of a new seed.
            PlayNewCharacter("Anyone");
            Player.Wait(3f);
            world = MasterDatabase.instance.terrain.world;
            // Searches 128 by 128 columns and 40 levels around the spawn, and stops at the first
            // block found of each kind.
            Vector3i at = Vector3i.Floor(GameObject.FindWithTag("Player").transform.position);
            string[] wanted = { "IronOre", "CoalOre", "Stone", "Bark", "Wheat" };
            foreach (string name in wanted)
            {
                BlockType type = BlockTypes.GetByName(name);
                bool found = false;
                for (int x = -64; x < 64 && !found; x++)
                    for (int z = -64; z < 64 && !found; z++)
                        for (int y = -20; y < 20 && !found; y++)
                            found = world[at.X + x, at.Y + y, at.Z + z].type == type;
                Assert.True(found, name);
            }
        }

        [Fact]
        public void EachDigWearsThePickAUnitAndTheAnvilMendsIt()
        {
            Enter(true);
            Gift("tg", 1, "tc", 3, "tz", 1);
            LookDown();
            Place("Anvil");
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            TurnRound();
            // Turning half round points the digging away from the anvil just placed.
            InvGameItem pick = Hold("Iron Dig");
            // Each use digs the next block along the view, while one is in reach.
            for (int i = 0; i < 3; i++) Player.Key("use");
            // 250 − 3 = 247, one unit for each dig; the durability bar shows 247 / 250 = 0.988.
            Assert.Equal(247, pick.count);
            Assert.Equal(0.988f, SceneKit.AtPath(SlotOf("Iron Dig") + "/Durability").GetComponent<UIFilledSprite>().fillAmount, 4);
            // Each dug block gives one Stone.
            Assert.Equal(3, inventory.Count("Stone", 0));

            TurnRound();
            Use("Anvil");
            // Three hammers, dragged one at a time, with the slot found again for each drag.
            for (int i = 0; i < 3; i++) Assert.True(Player.Drag(SlotOf("Iron Hammer") + " " + UI + "/Inventory/Anvil/Hammers"));
            Assert.True(Player.Drag(SlotOf("Iron Dig") + " " + UI + "/Inventory/Anvil/Item"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            // Three minutes back finish the mending, which restores all 250 units.
            Rewind(3);
            Use("Anvil");
            Assert.Equal(250, Shown("/Inventory/Anvil/Item").count);
        }

        [Fact]
        public void UndiggableRockStaysUnwornAndAFullBagLeavesTheDugBlockLying()
        {
            Enter(true);
            // Every open slot of the quick bar and the bag taken, one by the pick.
            Gift("tg", 1, "pg", 1, "mb", 1, "hb", 1, "td", 1, "tnt", 1, "lzhq", 1, "tc", 1, "muban", 1, "xk", 1, "mk", 1, "gzt", 1, "rl", 1, "tz", 1, "mg", 1, "mt", 1, "tk", 1, "xm", 1);
            InvGameItem pick = Hold("Iron Dig");
            LookDown();
            // With every open slot taken, the dug stone cannot be collected.
            Player.Key("use");
            Player.Wait(0.5f);
            Assert.Equal(0, inventory.Count("Stone", 0));
            // Instead it lies in the world as a loot pickup.
            Assert.Equal("Stone", UnityEngine.Object.FindObjectOfType<LootPickup>().itemName);

            // Flying, the player digs straight down to the undiggable floor at the world's bottom.
            Assert.True(Player.Click(UI + "/PlayerHUD/Fly"));
            Assert.True(Player.Hold(UI + "/TouchArea 0 -1000 0.2"));
            // The block 1.4 below the player's position is taken as the one underfoot.
            Vector3i under = Vector3i.Floor(player.position + Vector3.down * 1.4f);
            // Digs and sinks in turn, at most 600 times, until the block underfoot is undiggable
            // rock.
            for (int i = 0; i < 600 && world[under].type != BlockTypes.UndiggableRock; i++)
            {
                Player.Key("use");
                Assert.True(Player.Hold(UI + "/PlayerHUD/Elevator/Down 0 0 0.4"));
                under = Vector3i.Floor(player.position + Vector3.down * 1.4f);
            }
            // One more use leaves both the rock and the pick's count unchanged.
            int units = pick.count;
            Player.Key("use");
            Assert.Equal(BlockTypes.UndiggableRock, world[under].type);
            Assert.Equal(units, pick.count);
        }

        [Fact]
        public void ACraftedChestPlacedAndFilledKeepsItsItemsAcrossSaveAndExit()
        {
            Enter(true);
            Gift("gzt", 1, "muban", 8, "pg", 3);
            LookDown();
            TurnRound();
            Place("Craft Table");
            // Planks on every cell but 4 make one chest.
            Craft("Plank", 0, 1, 2, 3, 5, 6, 7, 8);
            Assert.Equal(1, inventory.Count("Chest", 0));

            // The chest goes on the ground the other way, where the player looks as it comes back.
            TurnRound();
            Place("Chest");
            Assert.True(Player.Drag(SlotOf("Apple") + " " + UI + "/Inventory/Chest/Slot0"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            // Six seconds for save and exit to finish before entering again.
            Player.Wait(6f);

            // Without fresh, no account or world is made; the saved character and world are
            // loaded.
            Enter(false);
            LookDown();
            Player.Key("use");
            InvGameItem kept = Shown("/Inventory/Chest/Slot0");
            Assert.Equal("Apple", kept.name);
            Assert.Equal(1, kept.count);
        }

        [Fact]
        public void GiftedBarkCraftedOnTheInventorysOwnGridBecomesPlanksSticksAndACraftTable()
        {
            Enter(true);
            // Two bark, each crafted alone on the small grid; together they give 8 planks.
            Gift("sp", 2);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/Tabs/Crafting"));
            // The Crafting tab hides the player's wear slots.
            Assert.DoesNotContain(UI + "/Inventory/PlayerSlots/", Player.Screen());
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Player.Drag(SlotOf("Bark") + " " + Small + "Slot0"));
                Assert.True(Player.Click(Small + "Output"));
            }
            Assert.Equal(8, inventory.Count("Plank", 0));
            // Planks on cells 0 and 2 give 4 sticks, and planks on all four cells give a craft
            // table.
            foreach (int cell in new int[] { 0, 2 }) Assert.True(Player.Drag(SlotOf("Plank") + " " + Small + "Slot" + cell));
            Assert.True(Player.Click(Small + "Output"));
            Assert.Equal(4, inventory.Count("Stick", 0));
            for (int cell = 0; cell < 4; cell++) Assert.True(Player.Drag(SlotOf("Plank") + " " + Small + "Slot" + cell));
            Assert.True(Player.Click(Small + "Output"));
            Assert.Equal(1, inventory.Count("Craft Table", 0));

            // A plank beside a stick is no recipe: nothing shows.
            Assert.True(Player.Drag(SlotOf("Plank") + " " + Small + "Slot0"));
            Assert.True(Player.Drag(SlotOf("Stick") + " " + Small + "Slot1"));
            Assert.Null(SceneKit.AtPath(Small + "Output").GetComponent<UIItemSlot>().observedItem);
            Assert.True(Player.Click(UI + "/Inventory/Tabs/PlayerSlots"));
            // Back on the PlayerSlots tab the Hat slot shows and the small grid is hidden.
            Assert.Contains(UI + "/Inventory/PlayerSlots/Hat", Player.Screen());
            Assert.DoesNotContain(Small, Player.Screen());
        }

        [Fact]
        public void TheQuickSlotKeysTurnTheInventoryWindowsTabs()
        {
            Enter(true);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            // While the inventory is open, "quick slot next" turns from the player slots to
            // Crafting, a second press turns back to the player slots, and "quick slot prev" goes
            // the other way.
            Player.Key("quick slot next");
            Assert.Contains(UI + "/Inventory/Tabs/Crafting/Check [check]", Player.Screen());
            Assert.Contains(Small + "Output", Player.Screen());
            Player.Key("quick slot next");
            Assert.Contains(UI + "/Inventory/PlayerSlots/Hat", Player.Screen());
            Assert.DoesNotContain(Small, Player.Screen());
            Player.Key("quick slot prev");
            Assert.Contains(Small + "Output", Player.Screen());
        }

        [Fact]
        public void TheTutorialsHandGoesFromTheBarksSlotToTheSmallGridUntilThePlanksAreMade()
        {
            // The tutorial is saved at step ask_bark, so its hints show.
            Enter(true, "Quest: Tutorial", "ask_bark");
            Gift("sp", 1);
            string slot = SlotOf("Bark");
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/Tabs/Crafting"));
            // A frame marks the bark's slot.
            Assert.Contains(slot + "/Frame [frame]", Player.Screen());
            Transform hand = SceneKit.AtPath(UI + "/Inventory/Crafting/Hand_QuickSlots").transform;
            Assert.Contains(UI + "/Inventory/Crafting/Hand_QuickSlots [hand]", Player.Screen());
            Vector3 from = hand.localPosition;
            Player.Wait(0.5f);
            // Within half a second the hand has moved more than 50 units down.
            Assert.True(hand.localPosition.y < from.y - 50f);
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/Tabs/Crafting"));
            // After reopening the window the hand is still moving: 0.2 seconds later it is more
            // than 20 units lower.
            Player.Wait(0.7f);
            Vector3 again = hand.localPosition;
            Player.Wait(0.2f);
            Assert.True(hand.localPosition.y < again.y - 20f);

            Assert.True(Player.Drag(slot + " " + Small + "Slot0"));
            Assert.True(Player.Click(Small + "Output"));
            Player.Wait(1.5f);
            // Making planks moves the tutorial to talk_plank and removes the hand and the frame.
            Assert.Equal("talk_plank", QuestManager.instance.FindQuest("Tutorial").StepID);
            Assert.DoesNotContain("/Hand_QuickSlots", Player.Screen());
            Assert.DoesNotContain("/Frame [frame]", Player.Screen());
        }

        [Fact]
        public void ACraftedHatIsWornAndTakenOff()
        {
            Enter(true);
            Gift("gzt", 1, "td", 5);
            LookDown();
            Place("Craft Table");
            // Five iron bars on cells 0, 1, 2, 3 and 5 make the helmet.
            Craft("Iron Bar", 0, 1, 2, 3, 5);

            // Tapping the helmet's slot puts it on, into the Hat slot of the equipment storage.
            Hold("Skeletone Helmet");
            InventoryStorage worn = SceneKit.AtPath("Player/Inventory/Equipment").GetComponent<InventoryStorage>();
            Assert.Equal("Skeletone Helmet", worn[(int)InvBaseItem.Slot.Hat].item.name);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/PlayerSlots/Hat"));
            // Tapping the Hat slot takes the helmet off, and it comes back to the inventory with a
            // count of 200.
            Assert.Null(worn[(int)InvBaseItem.Slot.Hat].item);
            Assert.Equal(200, inventory.Count("Skeletone Helmet", 0));
        }

        [Fact]
        public void AThrownIronBarLiesInTheWorldAndIsPickedUpAgain()
        {
            Enter(true);
            Gift("td", 1);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            // Dragging the slot to "-" throws the item out of the inventory.
            Assert.True(Player.Drag(SlotOf("Iron Bar") + " -"));
            LootPickup loot = UnityEngine.Object.FindObjectOfType<LootPickup>();
            Assert.Equal("Iron Bar", loot.itemName);
            Assert.Equal(0, inventory.Count("Iron Bar", 0));

            Assert.True(Player.Click(UI + "/Inventory/Close"));
            // After one second the pickup still lies in the world; two seconds later it has been
            // picked up.
            Player.Wait(1f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LootPickup>());
            Player.Wait(2f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<LootPickup>());
            Assert.Equal(1, inventory.Count("Iron Bar", 0));
        }

        [Fact]
        public void AnIngredientTappedInTheRecipeBookIsDescribedAndBoughtAndGoesWithTheBookAndTheAnvilPageListsItsRecipe()
        {
            Enter(true);
            Gift("zs", 100, "gzt", 1, "tz", 1);
            LookDown();
            Place("Craft Table");
            Player.Key("recipe book");
            Player.Wait(0.2f);
            DisplayRecipe torch = null;
            foreach (DisplayRecipe entry in SceneKit.AtPath(Shop + "/RecipeBook/List").GetComponentsInChildren<DisplayRecipe>())
                if (entry.recipe.name == "Torch") torch = entry;
            // Taps Torch's first ingredient button, which describes Coal Ore.
            Assert.True(Player.Click(SceneKit.PathOf(torch.buttons[0].gameObject)));
            InvBaseItem coal = InvDatabase.FindByName("Coal Ore");
            string screen = Player.Screen();
            Assert.Contains(Shop + "/ItemDescription/itemName: " + T.ItemNames("Coal Ore"), screen);
            Assert.Contains(Shop + "/ItemDescription/Buy/Label: Buy", screen);
            Assert.Contains(SceneKit.PathOf(torch.buy) + "/Label: Buy", screen);
            Assert.True(Player.Click(Shop + "/ItemDescription/Buy"));
            // Buying takes the item's price from the 100 gifted diamonds and adds one Coal Ore.
            Assert.Equal(100 - coal.price, DiamondManager.value);
            Assert.Equal(1, inventory.Count("Coal Ore", 0));

            Assert.True(Player.Click(Shop + "/RecipeBook/Close"));
            // Closing the book closes the description with it.
            Assert.DoesNotContain("ItemDescription", Player.Screen());
            TurnRound();
            Place("Anvil");
            Player.Key("recipe book");
            Player.Wait(0.2f);
            // Opened at the anvil, the book's entry is titled with the anvil's recipe, Iron Dig,
            // followed by a newline.
            Assert.Contains(Shop + "/RecipeBook/List/a_recipe/Title: " + T.ItemNames("Iron Dig") + "\n", Player.Screen());
        }

        [Fact]
        public void TheBagsSlotsShowTheirItemsSprites()
        {
            Enter(true);
            Gift("tg", 1, "mk", 4);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            string screen = Player.Screen();
            // The screen dump lists each sprite's name in brackets after its icon's path.
            Assert.Contains(SlotOf("Iron Dig") + "/Icon/Icon [IronPickAxe]", screen);
            Assert.Contains(SlotOf("Coal Ore") + "/Icon/Icon [LootCoal]", screen);
        }
    }
}
