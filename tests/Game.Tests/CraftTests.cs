/*
 * Plays the crafting stations inside a character's world through the UI. It covers the 3x3 craft
 * table, including a recipe file from the data folder, and the furnace and anvil, whose progress
 * counts real minutes and is saved in the block's data. It also covers the recipe book and
 * creative store paid in diamonds, an NPC trade, and diamond drops from mining rock. Enter loads
 * the world and records the bag, the inventory, the world and the cell ahead. Use places a station
 * in that cell and opens it, Give fills bag slots, and Rewind moves a station's saved times back
 * so that minutes pass without waiting. Results are read through InventoryCollector.Count and the
 * observed item of UI slots.
 */
using System;
using System.Globalization;
using System.IO;
using Start;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>In the world behind the Start button: the station panels, the recipe book, the stores and the mine's loot.</summary>
    public class CraftTests : GameTest
    {
        const string UI = "UI Root (2D)/Camera";
        const string Bag = UI + "/Inventory/Bag/";
        const string Shop = "UI Root (2D)/ShopCamera";

        InventoryStorage bag;
        InventoryCollector inventory;
        IWorld world;
        /// <summary>
        /// The cell one step along Z from the camera's tool position; stations are placed and rock
        /// is mined there.
        /// </summary>
        Vector3i near;

        /// <summary>The character's world entered; ahead of the view a free cell, then rock.</summary>
        void Enter(bool fresh)
        {
            // Persistence, cached prefs and diamond data are cleared so that every entry reads the
            // saved files again.
            TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            // Only a fresh entry creates Smith; with false, the character saved earlier is loaded
            // as the default.
            if (fresh) CharPrefs.Create("Smith");
            PlayerPrefs.SetString("DefaultCharacter", "Smith");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(3f);
            bag = SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>();
            inventory = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
            world = MasterDatabase.instance.terrain.world;
            Vector3i eye = Vector3i.Floor(SceneKit.AtPath("Player/Camera/Tools").transform.position);
            near = new Vector3i(eye.X, eye.Y, eye.Z + 1);
        }

        /// <summary>The station block ahead, used: its panel opens.</summary>
        void Use(string station)
        {
            // The block is replaced only when it is not already the station, so a reopened station
            // keeps its saved data for Rewind and Smelted.
            if (world[near].type != BlockTypes.GetByName(station)) world[near] = new Block(BlockTypes.GetByName(station));
            Player.Key("use");
            Assert.Contains(UI + "/Inventory/" + station + "/Title:", Player.Screen());
        }

        void Give(int slot, string name, int count)
        {
            bag[slot].item = InvDatabase.CreateItem(name, 0, count);
        }

        static string BagSlot(int i)
        {
            // Bag slot names run Slot(Clone), Slot(Clone)[2], Slot(Clone)[3] and on; index 0 has
            // no suffix and index i gets i+1, so 2 gives "[3]".
            return Bag + "Slot(Clone)" + (i == 0 ? "" : "[" + (i + 1) + "]");
        }

        static InvGameItem Shown(string path)
        {
            return SceneKit.AtPath(UI + path).GetComponent<UIItemSlot>().observedItem;
        }

        /// <summary>As if the player had been away: the station's saved start (and tick) moved back by minutes.</summary>
        void Rewind(int minutes)
        {
            // The station's data is a '|'-separated string whose first two fields are DateTime
            // tick counts; both move back, 5 minutes being 3,000,000,000 ticks, and the other
            // fields are kept.
            string[] state = ((string)world.GetData(near)).Split('|');
            for (int i = 0; i < 2; i++)
                state[i] = new DateTime(long.Parse(state[i], CultureInfo.InvariantCulture)).AddMinutes(-minutes).Ticks.ToString(CultureInfo.InvariantCulture);
            world.SetData(near, string.Join("|", state));
        }

        void SaveAndExit()
        {
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(6f);
            Assert.Equal("Menu", Application.loadedLevelName);
        }

        [Fact]
        public void ARecipeLaidOnTheCraftGridShowsItsOutputAndAClickPaysOneBatch()
        {
            Enter(true);
            Give(0, "Bark", 3);
            Give(1, "Plank", 1);
            Use("CraftTable");
            // A drag lays one bark on the centre slot, and the output shows planks.
            Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot4"));
            Assert.Equal("Plank", Shown("/Inventory/CraftTable/CraftTable3x3/Output").name);

            Assert.True(Player.Click(UI + "/Inventory/CraftTable/CraftTable3x3/Output"));
            // One batch gives four planks: 1 given plus 4 makes 5, and the laid bark is consumed,
            // emptying both the grid and the output.
            Assert.Equal(5, inventory.Count("Plank", 0));
            Assert.Null(Shown("/Inventory/CraftTable/CraftTable3x3/Slot4"));
            Assert.Null(Shown("/Inventory/CraftTable/CraftTable3x3/Output"));

            // Bark beside a plank is no recipe: nothing shows and a click makes nothing.
            Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot4"));
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot3"));
            Assert.Null(Shown("/Inventory/CraftTable/CraftTable3x3/Output"));
            Assert.True(Player.Click(UI + "/Inventory/CraftTable/CraftTable3x3/Output"));
            // One plank now lies on the grid, so the count drops from 5 to 4, and the click added
            // nothing.
            Assert.Equal(4, inventory.Count("Plank", 0));
            Assert.Equal("Bark", Shown("/Inventory/CraftTable/CraftTable3x3/Slot4").name);
        }

        [Fact]
        public void APlayersRecipeFileWithAShortRowMakesItsResultOnTheGrid()
        {
            Directory.CreateDirectory(Path.Combine(dataDir, "recipe"));
            // Written before entering so the recipe is read from the data folder's recipe folder;
            // the second row has a single item, so the shape is two stones over a stick at the
            // left, in grid slots 0, 1 and 3.
            File.WriteAllText(Path.Combine(dataDir, "recipe", "ShortSword.xml"), "<recipe name=\"Short Sword\"><row><item name=\"Stone\"/>"
                + "<item name=\"Stone\"/></row><row><item name=\"Stick\"/></row><result name=\"Stone Sword\" count=\"130\"/></recipe>");
            Enter(true);
            Give(0, "Stone", 2);
            Give(1, "Stick", 1);
            Use("CraftTable");
            Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot0"));
            // Each drag lays one stone, so bag slot 0 supplies both.
            Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot1"));
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/CraftTable/CraftTable3x3/Slot3"));
            Assert.Equal("Stone Sword", Shown("/Inventory/CraftTable/CraftTable3x3/Output").name);
        }

        [Fact]
        public void OreInALitFurnaceBecomesItsProductAfterTheRecipesMinutesAcrossSaveAndExit()
        {
            Enter(true);
            Give(0, "Iron Ore", 2);
            Give(1, "Coal", 1);
            Use("Furnace");
            // A drag on a station's slot lays one at a time.
            Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/Furnace/Input"));
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/Furnace/Fuel"));
            // The running timed fill shows that smelting has started; no bar exists yet, and the
            // furnace is recorded in PlayerPrefs under the world name followed by Furnace.
            Assert.True(SceneKit.AtPath(UI + "/Inventory/Furnace/Fill").GetComponent<UITimedFill>().enabled);
            Assert.Equal(0, inventory.Count("Iron Bar", 0));
            Assert.True(PlayerPrefs.HasKey(WorldManager.loadedWorldName + "Furnace"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));

            SaveAndExit();
            Enter(false);
            // After the reload, five minutes rewound complete one batch: one ore becomes one bar,
            // and the other ore is still in the bag.
            Rewind(5);
            Use("Furnace");
            Player.Wait(0.2f);
            InvGameItem bars = Shown("/Inventory/Furnace/Output");
            Assert.Equal("Iron Bar", bars.name);
            Assert.Equal(1, bars.count);
            Assert.Null(Shown("/Inventory/Furnace/Input"));
            Assert.True(Player.Click(UI + "/Inventory/Furnace/Output"));
            Assert.Equal(1, inventory.Count("Iron Bar", 0));
            Assert.Equal(1, inventory.Count("Iron Ore", 0));
        }

        /// <summary>A bag slot's item laid in the open furnace over the second bag slot's fuel, the panel closed.</summary>
        void Smelt(int slot)
        {
            Assert.True(Player.Drag(BagSlot(slot) + " " + UI + "/Inventory/Furnace/Input"));
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/Furnace/Fuel"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
        }

        /// <summary>The batch done while away: the count of the furnace's output, opened again.</summary>
        int Smelted()
        {
            // Returns the output's count after five rewound minutes, or 0 when the output is
            // empty.
            Rewind(5);
            Use("Furnace");
            Player.Wait(0.2f);
            InvGameItem output = Shown("/Inventory/Furnace/Output");
            return output == null ? 0 : output.count;
        }

        [Fact]
        public void AFurnacesCoalStaysWhileAnotherFurnaceSmeltsWhatItsGridHolds()
        {
            Enter(true);
            Give(0, "Bark", 1);
            Give(1, "Coal", 3);
            Give(2, "Iron Ore", 2);
            Use("Furnace");
            // Bark over coal smelts into coal: one piece after five minutes.
            Smelt(0);
            Assert.Equal(1, Smelted());
            // Ore over the fuel does not start beside the coal made.
            Smelt(2);

            // A second furnace, behind the player, starts smelting ore.
            Vector3i first = near;
            // Holding the touch area turns the view round, so the cell ahead is now two steps back
            // along Z from the old one.
            Assert.True(Player.Hold(UI + "/TouchArea 900 0 0.2"));
            near = new Vector3i(near.X, near.Y, near.Z - 2);
            Use("Furnace");
            Smelt(2);
            Assert.True(Player.Hold(UI + "/TouchArea 900 0 0.2"));
            near = first;
            Use("Furnace");
            // The three coal were all laid as fuel over the three Smelt calls, so the one taken
            // from the first furnace's output makes the count 1.
            Assert.Equal("Coal", Shown("/Inventory/Furnace/Output").name);
            Assert.True(Player.Click(UI + "/Inventory/Furnace/Output"));
            Assert.Equal(1, inventory.Count("Coal", 0));
        }

        [Fact]
        public void BarsLeftInTheFurnaceAreKeptWhenANewBatchFinishesAfterReturning()
        {
            Enter(true);
            Give(0, "Iron Ore", 2);
            Give(1, "Coal", 2);
            Use("Furnace");
            Smelt(0);
            Assert.Equal(1, Smelted());
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            SaveAndExit();
            Enter(false);
            Use("Furnace");
            Smelt(0);
            // The bar left before the save stays in the output, and the new batch adds one: 2.
            Assert.Equal(2, Smelted());
        }

        [Fact]
        public void AWornToolOnTheAnvilComesBackRepairedAfterItsTime()
        {
            Enter(true);
            Give(0, "Iron Hammer", 5);
            Give(1, "Iron Dig", 247);
            Use("Anvil");
            // Three drags lay three of the five hammers; the tool goes in at 247.
            for (int i = 0; i < 3; i++) Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/Anvil/Hammers"));
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/Anvil/Item"));
            Assert.True(SceneKit.AtPath(UI + "/Inventory/Anvil/Fill").GetComponent<UITimedFill>().enabled);
            Assert.Equal(247, Shown("/Inventory/Anvil/Item").count);
            Assert.True(Player.Click(UI + "/Inventory/Close"));

            Rewind(5);
            Use("Anvil");
            // Five minutes rewound mend three points, 247 to 250, using up the laid hammers; the
            // bag keeps the other 2.
            Assert.Equal(250, Shown("/Inventory/Anvil/Item").count);
            Assert.Null(Shown("/Inventory/Anvil/Hammers"));
            Assert.Equal(2, bag[0].item.count);
        }

        [Fact]
        public void AnAnvilReopenedMendsAPointAMinuteAndStopsWhenItsHammersAreUsedUp()
        {
            Enter(true);
            Give(0, "Iron Hammer", 3);
            Give(1, "Iron Dig", 245);
            Use("Anvil");
            for (int i = 0; i < 3; i++) Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/Anvil/Hammers"));
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/Anvil/Item"));
            // Each one-minute rewind followed by a reopen mends one point: 246, then 247.
            for (int minute = 1; minute <= 2; minute++)
            {
                Assert.True(Player.Click(UI + "/Inventory/Close"));
                Rewind(1);
                Use("Anvil");
                Assert.Equal(245 + minute, Shown("/Inventory/Anvil/Item").count);
            }
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Rewind(5);
            Use("Anvil");
            Player.Wait(1f);
            // Five more minutes could mend five points, but only one hammer is left, so the tool
            // stops at 248 and the hammer slot is empty.
            Assert.Equal(248, Shown("/Inventory/Anvil/Item").count);
            Assert.Null(Shown("/Inventory/Anvil/Hammers"));
        }

        [Fact]
        public void TheRecipeBookListsTheStationsRecipesAndBuysOneWithDiamonds()
        {
            Enter(true);
            // Awarding the difference sets the balance to exactly 100, whatever it was before.
            DiamondManager.Award(100 - DiamondManager.value);
            Use("CraftTable");
            Player.Key("recipe book");
            Player.Wait(0.2f);
            string screen = Player.Screen();
            Assert.Contains("]/Title: " + T.ItemNames("Plank") + "\n", screen);
            // Entries are named a_recipe with index suffixes, and the plank recipe's first cell
            // shows the bark icon.
            Assert.Matches(@"/RecipeBook/List/a_recipe\[\d+\]/Cell0/Icon/Icon \[Bark\]", screen);

            DisplayRecipe torch = null;
            foreach (DisplayRecipe entry in SceneKit.AtPath(Shop + "/RecipeBook/List").GetComponentsInChildren<DisplayRecipe>())
                if (entry.recipe.name == "Torch") torch = entry;
            Assert.True(Player.Click(SceneKit.PathOf(torch.buy)));
            // The cost is the item's price times the result's stackCount, taken from 100; the
            // inventory receives the result's count.
            int price = InvDatabase.FindByName("Torch").price * torch.recipe.result.stackCount;
            Assert.Equal(100 - price, DiamondManager.value);
            Assert.Equal(torch.recipe.result.count, inventory.Count("Torch", 0));
        }

        [Fact]
        public void TheRecipeBooksTabsTurnToTheirStationsPages()
        {
            Enter(true);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Player.Key("recipe book");
            Assert.True(Player.Click(Shop + "/RecipeBook/Furnace"));
            Assert.Contains("/RecipeBook/List/a_recipe/Title: " + T.ItemNames("Coal") + "\n", Player.Screen());
            Assert.True(Player.Click(Shop + "/RecipeBook/Anvil"));
            Assert.Contains("/RecipeBook/List/a_recipe/Title: " + T.ItemNames("Iron Dig") + "\n", Player.Screen());
            string screen = Player.Screen();
            Assert.Contains(Shop + "/RecipeBook/Furnace/Label: Furnace", screen);
            // Only the active tab shows its check mark.
            Assert.Contains(Shop + "/RecipeBook/Anvil/Check [check]", screen);
            Assert.DoesNotContain(Shop + "/RecipeBook/Furnace/Check", screen);
            Assert.True(Player.Click(Shop + "/RecipeBook/Table"));
            Assert.Contains("]/Title: " + T.ItemNames("Plank") + "\n", Player.Screen());
        }

        [Fact]
        public void TheCreativeStoreListsACategorysItemsAndSellsOneForItsPrice()
        {
            Enter(true);
            DiamondManager.Award(50 - DiamondManager.value);
            Inventory.Instance.SendMessage("ShowCreativeBook");
            Player.Wait(0.2f);
            // Tab 4 lists tools, with the iron pick icon first and the hammer second.
            Assert.Contains(Shop + "/CreativeBook/Tabs/Tab(Clone)[2]/Label: Items", Player.Screen());
            Assert.True(Player.Click(Shop + "/CreativeBook/Tabs/Tab(Clone)[4]"));
            Player.Wait(0.2f);
            Assert.Contains(Shop + "/CreativeBook/Items/Item(Clone)/Icon [IronPickAxe]", Player.Screen());
            Assert.Contains(Shop + "/CreativeBook/Items/Item(Clone)[2]/Icon [Hammer]", Player.Screen());

            Assert.True(Player.Click(Shop + "/CreativeBook/Items/Item(Clone)"));
            Assert.True(Player.Click(Shop + "/CreativeBook/Notify/Ok"));
            // Buying the first item and confirming the notice takes 20 of the 50 diamonds and
            // gives Iron Dig at 250.
            Assert.Equal(30, DiamondManager.value);
            Assert.Equal(250, inventory.Count("Iron Dig", 0));
        }

        [Fact]
        public void AnNpcTradeTakesItsPriceAndGivesItsItemAndRefusesWithoutThePrice()
        {
            Enter(true);
            // A fixed seed fixes which trade Trade0 offers.
            UnityEngine.Random.seed = 3;
            Inventory.Instance.ShowStoreNPC();
            Player.Wait(0.2f);
            StoreItem trade = SceneKit.AtPath(Shop + "/StoreNPC/Trade0").GetComponent<StoreItem>();
            // The ask and the offer are private fields of StoreItem, read by reflection so the
            // test follows whichever trade the seed produced.
            InvGameItem ask = (InvGameItem)typeof(StoreItem).GetField("askItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(trade);
            InvGameItem offer = (InvGameItem)typeof(StoreItem).GetField("offerItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(trade);
            Assert.Contains(Shop + "/StoreNPC/Trade0/Offer [" + offer.iconName + "]", Player.Screen());
            string verify = "MasterDatabase/Settings/verifyPurchaseWindow/purchaseButton";

            // Without the price in the bag (or the balance) the trade gives nothing.
            DiamondManager.Award(-DiamondManager.value);
            Assert.True(Player.Click(Shop + "/StoreNPC/Trade0/Buy"));
            Assert.True(Player.Click(verify));
            Assert.Equal(0, inventory.Count(offer.name, 0));

            // The price is paid either as diamonds or as items collected into the inventory,
            // whichever the trade asks for.
            if (ask.name == "Diamond") DiamondManager.Award(ask.count);
            else Assert.True(inventory.Collect(ask.name, 0, ask.count));
            Assert.True(Player.Click(Shop + "/StoreNPC/Trade0/Buy"));
            Assert.True(Player.Click(verify));
            Assert.Equal(offer.count, inventory.Count(offer.name, 0));
            // A completed trade takes exactly the asked price, leaving none of it.
            Assert.Equal(0, ask.name == "Diamond" ? DiamondManager.value : inventory.Count(ask.name, 0));
        }

        [Fact]
        public void DiamondOreMinedDropsDiamondsNowAndThenAndTheyArePickedUp()
        {
            Enter(true);
            int before = DiamondManager.value;
            bag[0].item = null;
            InventoryStorage quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            // The Iron Dig in quick slot 0, selected by the click, is the tool that mines.
            quick[0].item = InvDatabase.CreateItem("Iron Dig", 0, 250);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            // A fixed seed makes the drops repeatable.
            UnityEngine.Random.seed = 7;
            int drops = 0;
            for (int i = 0; i < 40; i++)
            {
                world[near] = new Block(BlockTypes.Rock);
                Player.Key("use");
                // Each use breaks the rock at once.
                Assert.Equal(BlockTypes.None, world[near].type);
                // Pickups present right after each break count as drops; the short wait lets them
                // be collected before the next one.
                drops += UnityEngine.Object.FindObjectsOfType<LootPickup>().Length;
                Player.Wait(0.1f);
            }
            // Over 40 blocks, some but not all drop: between 1 and 20.
            Assert.InRange(drops, 1, 20);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<LootPickup>());
            // Every pickup has been collected, and each one added a single diamond.
            Assert.Equal(before + drops, DiamondManager.value);
        }
    }
}
