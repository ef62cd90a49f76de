/*
 * Exercises InventoryCollector over two storages built as the play scene holds them: storage[0] is
 * a two-slot quick bar and storage[1] a four-slot bag. Collect joins existing stacks and then
 * fills free slots in storage order. Count sums both storages, and Remove takes from the bag
 * before the quick bar. The last test saves the bag through CharPrefs, resets the engine and
 * rebuilds, showing that the unlocked count and the contents come back from the character.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests : GameTest
    {
        /// <summary>The player's inventory as the play scene holds it: the quick bar, then the bag.</summary>
        internal static InventoryCollector BuildInventory()
        {
            // The tag lets the inventory be found as the play scene finds it, through
            // FindWithTag("Inventory").
            GameObject go = new GameObject("Inventory");
            go.tag = "Inventory";
            InventoryCollector collector = go.AddComponent<InventoryCollector>();
            collector.storage.Add(AddStorage<QuickSlotStorage>(go, "QuickSlots", 2));
            collector.storage.Add(AddStorage<InventoryStorage>(go, "Player", 4));
            return collector;
        }

        /// <summary>
        /// Each storage sits on its own child object; its name is also its storageName, and size
        /// sets how many slots it has.
        /// </summary>
        static T AddStorage<T>(GameObject parent, string name, int size) where T : InventoryStorage
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            T storage = go.AddComponent<T>();
            storage.storageName = name;
            storage.size = size;
            return storage;
        }

        [Fact]
        public void StacksJoinFillTheQuickBarFirstAndAreTakenFromTheBagFirst()
        {
            InventoryCollector inventory = Build(BuildInventory);
            Assert.True(inventory.Collect("Bark", 0, 5));
            Assert.True(inventory.Collect("Bark", 0, 3));
            Assert.True(inventory.Collect("Dye", 9, 1));
            Assert.True(inventory.Collect("Bark", 0, 2));
            // 5 + 3 + 2 Bark all join in quick slot 0 for 10, while the Dye, a different item,
            // takes quick slot 1.
            Assert.Equal(10, inventory.storage[0][0].item.count);
            Assert.Equal("Dye", inventory.storage[0][1].item.name);

            // Set directly rather than collected, so a bag stack lies beside the quick-bar one: 10
            // + 4 = 14.
            inventory.storage[1][2].item = InvDatabase.CreateItem("Bark", 0, 4);
            Assert.Equal(14, inventory.Count("Bark", 0));
            // Count matches the second argument too: the Dye was collected with 9, so asking with
            // 0 finds none.
            Assert.Equal(0, inventory.Count("Dye", 0));
            // Removing 6 empties the bag's 4 first and takes the other 2 from quick slot 0,
            // leaving 8; the emptied slot holds null.
            Assert.True(inventory.Remove("Bark", 0, 6));
            Assert.Null(inventory.storage[1][2].item);
            Assert.Equal(8, inventory.storage[0][0].item.count);
            // Asking for 9 when only 8 are held fails, and the count below shows that nothing was
            // taken.
            Assert.False(inventory.Remove("Bark", 0, 9));
            Assert.Equal(8, inventory.Count("Bark", 0));
        }

        [Fact]
        public void WornToolsKeepApartAndFullOrLockedSlotsTakeNothing()
        {
            InventoryCollector inventory = Build(BuildInventory);
            ((InventoryStorage)inventory.storage[1]).unlocked = 2;
            Assert.True(inventory.Collect("Iron Dig", 0, 250));
            Assert.True(inventory.Collect("Iron Dig", 0, 100));
            Assert.True(inventory.Collect("Iron Dig", 0, 50));
            // 250 and 100 join to 350 in quick slot 0, but the 50 starts its own stack in quick
            // slot 1.
            Assert.Equal(350, inventory.storage[0][0].item.count);
            Assert.Equal(50, inventory.storage[0][1].item.count);
            // Both quick slots are taken and the bag has 2 open empty slots, so the locked slots
            // are not counted as empty.
            Assert.Equal(2, inventory.EmptyCount());

            // Stone and Apple fill the bag's two open slots, which leaves no open slot anywhere.
            Assert.True(inventory.Collect("Stone", 0, 1));
            Assert.True(inventory.Collect("Apple", 0, 1));
            // A new kind of item is refused by both CanCollect and Collect, and an unknown name
            // fails as well.
            Assert.False(inventory.CanCollect("Bread", 0, 1));
            Assert.False(inventory.Collect("Bread", 0, 1));
            Assert.False(inventory.Collect("No Such Item", 0, 1));
            // The locked slot stays empty even though the inventory was full.
            Assert.Null(inventory.storage[1][2].item);
            // Stone can still be collected because it can join the Stone stack already held.
            Assert.True(inventory.CanCollect("Stone", 0, 1));
        }

        [Fact]
        public void TheBagIsKeptWithTheCharacter()
        {
            // A character is created first so that CharPrefs.Current() has a character to save the
            // bag into.
            CharPrefs.Create("Steve");
            InventoryCollector inventory = Build(BuildInventory);
            ((InventoryStorage)inventory.storage[1]).unlocked = 3;
            inventory.storage[1][1].item = InvDatabase.CreateItem("Dye", 9, 4);
            // Lowered after creation, so the restored count of 3 shows that the stack's current
            // count is what was saved.
            inventory.storage[1][1].item.count = 3;
            CharPrefs.Current().Save();

            // After the reset, the rebuilt inventory can only get its bag back from the loaded
            // character.
            Engine.Reset();
            CharPrefs.Load("Steve");
            inventory = Build(BuildInventory);
            InventoryStorage bag = (InventoryStorage)inventory.storage[1];
            Assert.Equal(3, bag.unlocked);
            // With 3 unlocked, index 3 is the first locked slot.
            Assert.True(bag[3].Locked);
            Assert.Equal(3, inventory.Count("Dye", 9));
        }
    }
}
