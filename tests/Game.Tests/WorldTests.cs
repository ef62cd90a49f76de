/*
 * Each test first calls Enter, which makes a new character and stores the quick-slot and bag
 * storages, the terrain world and two cells straight ahead of the Tools camera: near is cleared
 * and far becomes rock, so a "use" acts on near with far behind it. Tests put items straight into
 * storage slots, act through Player taps, drags, holds and keys, and then check both the storage
 * contents and the screen text.
 */
using System.Collections.Generic;
using Start;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>In the world behind the Start button: using blocks, the held item, drag and drop, equipment and item effects.</summary>
    public class WorldTests : GameTest
    {
        const string UI = "UI Root (2D)/Camera";
        /// <summary>
        /// Bag slot paths start here; BagSlot adds the name of each slot.
        /// </summary>
        const string Bag = UI + "/Inventory/Bag/";

        /// <summary>
        /// Set only by Enter, so every test calls it before touching these.
        /// </summary>
        InventoryStorage quick, bag;
        IWorld world;
        Vector3i near, far;

        /// <summary>A new character in the world; ahead of the view a free cell, then rock.</summary>
        void Enter()
        {
            PlayNewCharacter("Hero");
            Player.Wait(3f);
            quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            bag = SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>();
            world = MasterDatabase.instance.terrain.world;
            Vector3i eye = Vector3i.Floor(SceneKit.AtPath("Player/Camera/Tools").transform.position);
            near = new Vector3i(eye.X, eye.Y, eye.Z + 1);
            far = new Vector3i(eye.X, eye.Y, eye.Z + 2);
            // near is cleared and far is made rock, so whatever is placed or used ahead lands in
            // near against that rock.
            world[near] = new Block(BlockTypes.None);
            world[far] = new Block(BlockTypes.Rock);
        }

        static InvGameItem Item(string name, int count)
        {
            return InvDatabase.CreateItem(name, 0, count);
        }

        static string BagSlot(int i)
        {
            // The first slot has no suffix, and later ones are numbered from 2: i = 1 gives
            // "Slot(Clone)[2]", and i = 8 gives "Slot(Clone)[9]".
            return Bag + "Slot(Clone)" + (i == 0 ? "" : "[" + (i + 1) + "]");
        }

        void OpenInventory()
        {
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
        }

        [Fact]
        public void AChestPlacedFromTheHandOpensItsPanelWithItsStoredItems()
        {
            Enter();
            quick[0].item = Item("Chest", 1);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            Player.Key("use");
            // The held chest is placed in near, against the rock, and its quick slot is emptied.
            Assert.Equal(BlockTypes.Chest, world[near].type);
            Assert.Null(quick[0].item);

            LootItem apples = new LootItem();
            apples.name = "Apple";
            apples.count = 3;
            // The chest's contents are set in the world directly, and the next use opens its panel
            // with them.
            world.SetChestContent(near, new List<LootItem> { apples });
            Player.Key("use");
            string screen = Player.Screen();
            Assert.Contains(UI + "/Inventory/Chest/Title: Chest", screen);
            Assert.Equal("Apple", SceneKit.AtPath(UI + "/Inventory/Chest/Slot0").GetComponent<UIStorageSlot>().observedItem.name);
            Assert.Contains(UI + "/Inventory/Chest/Slot0/Count: 3", screen);

            // An apple taken out stays out once the chest is closed and used again.
            Assert.True(Player.Drag(UI + "/Inventory/Chest/Slot0 " + BagSlot(0)));
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            // Closing the panel wrote the taken apple back to the world: 3 − 1 = 2.
            Assert.Equal(2, world.GetChestContent(near)[0].count);
            Player.Key("use");
            Assert.Contains(UI + "/Inventory/Chest/Slot0/Count: 2", Player.Screen());
        }

        [Fact]
        public void EachWorkstationBlockOpensItsOwnPanel()
        {
            Enter();
            string[] stations = { "CraftTable", "Furnace", "Cauldron", "Anvil", "ColoringBlock" };
            foreach (string station in stations)
            {
                world[near] = new Block(BlockTypes.GetByName(station));
                Player.Key("use");
                string screen = Player.Screen();
                foreach (string other in stations)
                    Assert.Equal(other == station, screen.Contains(UI + "/Inventory/" + other + "/Title:"));
                Assert.DoesNotContain(UI + "/Inventory/Chest/Title", screen);
                // The panel is closed before the next block is tried.
                Assert.True(Player.Click(UI + "/Inventory/Close"));
            }
        }

        [Fact]
        public void TheQuickSlotBarSlidesUpWithTheInventoryAndBackWhenItCloses()
        {
            Enter();
            Transform bar = SceneKit.AtPath(UI + "/QuickSlots").transform;
            Vector3 home = bar.localPosition;
            OpenInventory();
            Player.Wait(1f);
            // The bar rises 240 units while the inventory is open. One second lets the movement
            // finish.
            Assert.Equal(home + new Vector3(0f, 240f, 0f), bar.localPosition);
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Player.Wait(1f);
            Assert.Equal(home, bar.localPosition);
        }

        [Fact]
        public void DraggedStacksSwapAndTwoOfOneKindMerge()
        {
            Enter();
            bag[0].item = Item("Iron Dig", 250);
            bag[1].item = Item("Stone Sword", 130);
            bag[2].item = Item("Apple", 1);
            bag[3].item = Item("Apple", 2);
            OpenInventory();

            // Stacks of different kinds change places.
            Assert.True(Player.Drag(BagSlot(0) + " " + BagSlot(1)));
            Assert.Equal("Stone Sword", bag[0].item.name);
            Assert.Equal("Iron Dig", bag[1].item.name);

            Assert.True(Player.Drag(BagSlot(2) + " " + BagSlot(3)));
            Assert.Null(bag[2].item);
            // Two apple stacks join: 1 + 2 = 3, and the source slot is left empty.
            Assert.Equal(3, bag[3].item.count);
            // No item may remain attached to the drag after the drop.
            Assert.Null(UIItemSlot.draggedItem);
        }

        [Fact]
        public void AStackHeldAndDroppedOnAWornStackLosesNoneOfTheWornOnes()
        {
            Enter();
            bag[0].item = Item("Apple", 1);
            bag[1].item = Item("Iron Dig", 249);
            bag[2].item = Item("Iron Dig", 100);
            OpenInventory();

            // The apple taken by a long press, then a drag from one worn pick to the other: the two picks cannot join.
            Assert.True(Player.Hold(BagSlot(0) + " 0 0 1.2"));
            Assert.True(Player.Drag(BagSlot(1) + " " + BagSlot(2)));
            // Both pick counts are unchanged, so nothing moved from one stack to the other.
            Assert.Equal(249, bag[1].item.count);
            Assert.Equal(100, bag[2].item.count);
            Assert.Null(UIItemSlot.draggedItem);
        }

        [Fact]
        public void ASecondFingerOnAnEmptySlotSplitsAStackInHalves()
        {
            Enter();
            bag[0].item = Item("Apple", 5);
            OpenInventory();

            Assert.True(Player.Split(BagSlot(0) + " " + BagSlot(1)));
            // A stack of 5 splits 3 and 2, with the larger half staying in the source slot.
            Assert.Equal(3, bag[0].item.count);
            Assert.Equal(2, bag[1].item.count);
        }

        [Fact]
        public void AnItemDroppedOutsideTheSlotsIsThrownIntoTheWorld()
        {
            Enter();
            bag[0].item = Item("Apple", 1);
            OpenInventory();

            // The "-" target is a drop away from every slot.
            Assert.True(Player.Drag(BagSlot(0) + " -"));
            Assert.Null(bag[0].item);
            Assert.Null(UIItemSlot.draggedItem);
            LootPickup loot = Object.FindObjectOfType<LootPickup>();
            Assert.Equal("Apple", loot.itemName);
            Assert.Equal(1, loot.count);
            // The thrown stack keeps its name and count, and its pickup flag is false.
            Assert.False(loot.pickup);
        }

        [Fact]
        public void ALockedRowRefusesADropAndTheItemGoesBack()
        {
            Enter();
            bag[0].item = Item("Apple", 1);
            OpenInventory();
            // The ninth slot (index 8) shows a lock and the eighth does not, so the locked row
            // begins at index 8.
            Assert.Contains(BagSlot(8) + "/Locked [lock]", Player.Screen());
            Assert.DoesNotContain(BagSlot(7) + "/Locked", Player.Screen());

            Assert.True(Player.Drag(BagSlot(0) + " " + BagSlot(8)));
            Assert.Null(bag[8].item);
            // The refused drop leaves the apple in its original slot.
            Assert.Equal("Apple", bag[0].item.name);
            Assert.Null(UIItemSlot.draggedItem);
        }

        [Fact]
        public void AnItemDroppedOnTheInfoSlotIsDescribedAndGoesBack()
        {
            Enter();
            bag[0].item = Item("Stone Sword", 130);
            OpenInventory();

            Assert.True(Player.Drag(BagSlot(0) + " " + UI + "/Inventory/Info"));
            // The description shows the item's itemName, and the item goes back to its slot with
            // the same name and count.
            Assert.Contains(UI + "/Inventory/Description/itemName: " + bag[0].item.itemName, Player.Screen());
            Assert.Equal("Stone Sword", bag[0].item.name);
            Assert.Equal(130, bag[0].item.count);
            Assert.Null(UIItemSlot.draggedItem);
        }

        [Fact]
        public void AnItemTappedInTheBarIsHeldAndAWornOneTappedInThePanelGoesBack()
        {
            Enter();
            quick[0].item = Item("Stone Sword", 130);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            // Tapping the sword puts one object in the right hand and marks the slot as equipped.
            // A second tap empties the hand.
            Assert.Equal(1, SceneKit.AtPath("Player/Camera/Tools/RightHand").transform.childCount);
            Assert.Contains(UI + "/QuickSlots/Slot0/Equipped [equipped]", Player.Screen());
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            Assert.Equal(0, SceneKit.AtPath("Player/Camera/Tools/RightHand").transform.childCount);

            quick[1].item = Item("Warrior Armor", 300);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot1"));
            Assert.Null(quick[1].item);
            InventoryStorage worn = SceneKit.AtPath("Player/Inventory/Equipment").GetComponent<InventoryStorage>();
            // Tapping armour in the bar moves it into the Equipment storage at the Shirt index and
            // empties the quick slot.
            Assert.Equal("Warrior Armor", worn[(int)InvBaseItem.Slot.Shirt].item.name);

            OpenInventory();
            Assert.True(Player.Click(UI + "/Inventory/PlayerSlots/Shirt"));
            Assert.Null(worn[(int)InvBaseItem.Slot.Shirt].item);
            InventoryCollector collector = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
            // After the shirt is tapped in the panel, the inventory collector counts the armour as
            // 300 again.
            Assert.Equal(300, collector.Count("Warrior Armor", 0));
        }

        [Fact]
        public void FoodEatenRaisesHungerAndAnExplosionNearbyLowersHealth()
        {
            Enter();
            Hunger hunger = GameObject.FindWithTag("Player").GetComponent<Hunger>();
            quick[0].item = Item("Apple", 2);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot0"));
            Player.Key("use");
            // One apple brings hunger to 14 and leaves one apple in the slot.
            Assert.Equal(14f, hunger.curHunger);
            Assert.Equal(1, quick[0].item.count);

            float health = PlayerHealth.instance.GetHealth();
            quick[1].item = Item("TNT", 1);
            Assert.True(Player.Click(UI + "/QuickSlots/Slot1"));
            Player.Key("use");
            Assert.True(PlayerHealth.instance.GetHealth() < health);
            // The TNT goes off by the player: health drops, the rock at far is removed, and the
            // TNT is used up.
            Assert.Equal(BlockTypes.None, world[far].type);
            Assert.Null(quick[1].item);
        }
    }
}
