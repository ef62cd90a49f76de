using System;
using System.Globalization;
using Start;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>In the world behind the Start button: dug blocks, tool wear, crafted stations and armour, thrown items, the recipe book's ingredients and the slots' icons.</summary>
    public class MaterialsTests : GameTest
    {
        const string UI = "UI Root (2D)/Camera";
        const string Bag = UI + "/Inventory/Bag/";
        const string Shop = "UI Root (2D)/ShopCamera";

        InventoryStorage bag, quick;
        InventoryCollector inventory;
        IWorld world;
        Vector3i near;

        /// <summary>The character's world entered; near is the cell ahead of the view.</summary>
        void Enter(bool fresh)
        {
            TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            if (fresh) CharPrefs.Create("Miner");
            PlayerPrefs.SetString("DefaultCharacter", "Miner");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(3f);
            bag = SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>();
            quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            inventory = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
            world = MasterDatabase.instance.terrain.world;
            Vector3i eye = Vector3i.Floor(SceneKit.AtPath("Player/Camera/Tools").transform.position);
            near = new Vector3i(eye.X, eye.Y, eye.Z + 1);
        }

        /// <summary>The station block ahead, used: its panel opens.</summary>
        void Use(string station)
        {
            if (world[near].type != BlockTypes.GetByName(station)) world[near] = new Block(BlockTypes.GetByName(station));
            Player.Key("use");
            Assert.Contains(UI + "/Inventory/" + station + "/Title:", Player.Screen());
        }

        /// <summary>The pick in the first quick slot, tapped into the hand.</summary>
        void HoldPick()
        {
            quick[0].item = InvDatabase.CreateItem("Iron Dig", 0, 250);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
        }

        void Dig(BlockType type)
        {
            world[near] = new Block(type);
            Player.Key("use");
            Assert.Equal(BlockTypes.None, world[near].type);
        }

        /// <summary>Lays one item of the first bag slot on each of the craft grid's cells, then takes the output.</summary>
        void Craft(params int[] cells)
        {
            Use("CraftTable");
            foreach (int cell in cells)
                Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/CraftTable/Slot" + cell));
            Assert.True(Player.Click(UI + "/Inventory/CraftTable/Output"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
        }

        static string BagSlot(int i)
        {
            return Bag + "Slot(Clone)" + (i == 0 ? "" : "[" + (i + 1) + "]");
        }

        static InvGameItem Shown(string path)
        {
            return SceneKit.AtPath(UI + path).GetComponent<UIItemSlot>().observedItem;
        }

        /// <summary>As if the player had been away: the station's saved start (and tick) moved back by minutes.</summary>
        void Rewind(int minutes)
        {
            string[] state = ((string)world.GetData(near)).Split('|');
            for (int i = 0; i < 2; i++)
                state[i] = new DateTime(long.Parse(state[i], CultureInfo.InvariantCulture)).AddMinutes(-minutes).Ticks.ToString(CultureInfo.InvariantCulture);
            world.SetData(near, string.Join("|", state));
        }

        [Fact]
        public void DugBlocksComeAsTheItemsThatPlaceThemAndTheDugOreSmeltsOverTheDugCoal()
        {
            Enter(true);
            HoldPick();
            string[] blocks = { "IronOre", "CoalOre", "Stone", "Bark", "Wheat" };
            foreach (string block in blocks) Dig(BlockTypes.GetByName(block));
            foreach (string item in new string[] { "Iron Ore", "Coal Ore", "Stone", "Bark", "Wheat" })
                Assert.Equal(1, inventory.Count(item, 0));

            Use("Furnace");
            Assert.True(Player.Drag(UI + "/QuickSlots/Slot1 " + UI + "/Inventory/Furnace/Input"));
            Assert.True(Player.Drag(UI + "/QuickSlots/Slot2 " + UI + "/Inventory/Furnace/Fuel"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Rewind(5);
            Use("Furnace");
            Assert.Equal("Iron Bar", Shown("/Inventory/Furnace/Output").name);
        }

        [Fact]
        public void TheWorldAroundANewCharacterHoldsEveryBlockTheFurnaceAndTheCauldronTake()
        {
            Enter(true);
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
            HoldPick();
            for (int i = 0; i < 10; i++) Dig(BlockTypes.Rock);
            Assert.Equal(240, quick[0].item.count);
            Assert.Equal(0.96f, SceneKit.AtPath(UI + "/QuickSlots/Slot0/Durability").GetComponent<UIFilledSprite>().fillAmount, 4);
            Assert.Equal(10, inventory.Count("Stone", 0));

            bag[0].item = InvDatabase.CreateItem("Iron Hammer", 0, 10);
            Use("Anvil");
            for (int i = 0; i < 10; i++) Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/Anvil/Hammers"));
            Assert.True(Player.Drag(UI + "/QuickSlots/Slot0 " + UI + "/Inventory/Anvil/Item"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Rewind(10);
            Use("Anvil");
            Assert.Equal(250, Shown("/Inventory/Anvil/Item").count);
        }

        [Fact]
        public void UndiggableRockStaysUnwornAndAFullBagLeavesTheDugBlockLying()
        {
            Enter(true);
            HoldPick();
            world[near] = new Block(BlockTypes.UndiggableRock);
            Player.Key("use");
            Assert.Equal(BlockTypes.UndiggableRock, world[near].type);
            Assert.Equal(250, quick[0].item.count);

            foreach (ItemStorage storage in inventory.storage)
                foreach (ItemSlot slot in storage)
                    if (!slot.Locked && slot.item == null) slot.item = InvDatabase.CreateItem("Apple", 0, 1);
            Dig(BlockTypes.Iron);
            Player.Wait(0.5f);
            Assert.Equal(0, inventory.Count("Iron Ore", 0));
            Assert.Equal("Iron Ore", UnityEngine.Object.FindObjectOfType<LootPickup>().itemName);
        }

        [Fact]
        public void ACraftedChestPlacedAndFilledKeepsItsItemsAcrossSaveAndExit()
        {
            Enter(true);
            bag[0].item = InvDatabase.CreateItem("Plank", 0, 8);
            bag[1].item = InvDatabase.CreateItem("Apple", 0, 3);
            Craft(0, 1, 2, 3, 5, 6, 7, 8);
            Assert.Equal("Chest", quick[0].item.name);

            // Ahead of the view a free cell, then rock: the chest goes in the free cell.
            world[near] = new Block(BlockTypes.None);
            world[new Vector3i(near.X, near.Y, near.Z + 1)] = new Block(BlockTypes.Rock);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            Player.Key("use");
            Assert.Equal(BlockTypes.Chest, world[near].type);
            Player.Key("use");
            Assert.True(Player.Drag(BagSlot(1) + " " + UI + "/Inventory/Chest/Slot0"));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(6f);

            Enter(false);
            Player.Key("use");
            InvGameItem kept = Shown("/Inventory/Chest/Slot0");
            Assert.Equal("Apple", kept.name);
            Assert.Equal(1, kept.count);
        }

        [Fact]
        public void ACraftedHatIsWornAndTakenOff()
        {
            Enter(true);
            bag[0].item = InvDatabase.CreateItem("Iron Bar", 0, 5);
            Craft(0, 1, 2, 3, 5);
            Assert.Equal("Skeletone Helmet", quick[0].item.name);

            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            InventoryStorage worn = SceneKit.AtPath("Player/Inventory/Equipment").GetComponent<InventoryStorage>();
            Assert.Equal("Skeletone Helmet", worn[(int)InvBaseItem.Slot.Hat].item.name);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/PlayerSlots/Hat"));
            Assert.Null(worn[(int)InvBaseItem.Slot.Hat].item);
            Assert.Equal(200, inventory.Count("Skeletone Helmet", 0));
        }

        [Fact]
        public void AThrownIronBarLiesInTheWorldAndIsPickedUpAgain()
        {
            Enter(true);
            bag[0].item = InvDatabase.CreateItem("Iron Bar", 0, 1);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Drag(BagSlot(0) + " -"));
            LootPickup loot = UnityEngine.Object.FindObjectOfType<LootPickup>();
            Assert.Equal("Iron Bar", loot.itemName);
            Assert.Equal(0, inventory.Count("Iron Bar", 0));

            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Player.Wait(1f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LootPickup>());
            Player.Wait(2f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<LootPickup>());
            Assert.Equal(1, inventory.Count("Iron Bar", 0));
        }

        [Fact]
        public void AnIngredientTappedInTheRecipeBookIsDescribedAndBoughtAndTheAnvilPageListsItsRecipe()
        {
            Enter(true);
            DiamondManager.Award(100 - DiamondManager.value);
            Use("CraftTable");
            Player.Key("recipe book");
            Player.Wait(0.2f);
            DisplayRecipe torch = null;
            foreach (DisplayRecipe entry in SceneKit.AtPath(Shop + "/RecipeBook/List").GetComponentsInChildren<DisplayRecipe>())
                if (entry.recipe.name == "Torch") torch = entry;
            Assert.True(Player.Click(SceneKit.PathOf(torch.buttons[0].gameObject)));
            InvBaseItem coal = InvDatabase.FindByName("Coal Ore");
            Assert.Contains(Shop + "/ItemDescription/itemName: " + T.ItemNames("Coal Ore"), Player.Screen());
            Assert.True(Player.Click(Shop + "/ItemDescription/Buy"));
            Assert.Equal(100 - coal.price, DiamondManager.value);
            Assert.Equal(1, inventory.Count("Coal Ore", 0));

            Assert.True(Player.Click(Shop + "/RecipeBook/Close"));
            Use("Anvil");
            Player.Key("recipe book");
            Player.Wait(0.2f);
            Assert.Contains(Shop + "/RecipeBook/List/a_recipe/Title: " + T.ItemNames("Iron Dig") + "\n", Player.Screen());
        }

        [Fact]
        public void TheBagsSlotsShowTheirItemsSprites()
        {
            Enter(true);
            bag[0].item = InvDatabase.CreateItem("Iron Dig", 0, 250);
            bag[1].item = InvDatabase.CreateItem("Coal Ore", 0, 4);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            string screen = Player.Screen();
            Assert.Contains(BagSlot(0) + "/Icon/Icon [IronPickAxe]", screen);
            Assert.Contains(BagSlot(1) + "/Icon/Icon [LootCoal]", screen);
        }
    }
}
