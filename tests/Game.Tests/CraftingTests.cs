/*
 * Exercises crafting on a three-by-three table. The constructor wires a nine-cell ItemStorage, a
 * RecipeManager built from recipe text assets and an InventoryCollector into one
 * CraftingOutputSlot. Each test fills cells with Put, reads observedItem for the previewed result,
 * then crafts by clicking the output or calling DoCraft. Crafted items are counted in the shared
 * inventory, and leftovers are read back from the grid.
 */
using Start;
using Syravia.Terrain.renderer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CraftingTests : GameTest
    {
        readonly InventoryCollector inventory;
        readonly ItemStorage grid;
        readonly CraftingOutputSlot output;

        public CraftingTests()
        {
            // The delegate sets up the table scene and returns the output slot, with every link
            // the slot needs assigned inside it.
            output = Build(delegate
            {
                InventoryCollector collector = InventoryTests.BuildInventory();
                RecipeManager recipes = new GameObject("CraftTableRecipes").AddComponent<RecipeManager>();
                recipes.categorizedRecipes.Add(Category(InvBaseItem.CreativeCategory.Blocks, "Table/Blocks/Plank", "Table/Blocks/CraftTable"));
                recipes.categorizedRecipes.Add(Category(InvBaseItem.CreativeCategory.Items, "Table/Items/Stick", "Coloring/Items/Dye"));

                ItemStorage table = SceneKit.Add<ItemStorage>("UI Root/Camera/CraftTable/Grid");
                table.size = 9;
                SceneKit.Sprite("UI Root/Camera/CraftTable/Output/Background", "slot");
                CraftingOutputSlot slot = SceneKit.Add<CraftingOutputSlot>("UI Root/Camera/CraftTable/Output");
                SceneKit.Fill(slot);
                slot.maxRow = 3;
                slot.maxCol = 3;
                slot.craftSlots = table;
                slot.recipeManager = recipes;
                slot.inventoryCollector = collector;
                return slot;
            });
            // Inventory and grid are read back from the slot, so the tests use exactly the objects
            // it was wired to.
            inventory = output.inventoryCollector;
            grid = output.craftSlots;
            Engine.Frame();
        }

        static RecipeManager.CategorizedRecipes Category(InvBaseItem.CreativeCategory category, params string[] files)
        {
            RecipeManager.CategorizedRecipes list = new RecipeManager.CategorizedRecipes();
            list.category = category;
            list.recipes = new TextAsset[files.Length];
            // Each name is loaded from Resources under Recipes/, and the array keeps the order in
            // which the names were given.
            for (int i = 0; i < files.Length; i++) list.recipes[i] = Resources.Load<TextAsset>("Recipes/" + files[i]);
            return list;
        }

        void Put(int cell, string name, byte data, int count)
        {
            grid[cell].item = InvDatabase.CreateItem(name, data, count);
        }

        [Fact]
        public void TheGridMakesItsRecipeWhereverItSitsAndPaysForEachBatch()
        {
            // One bark makes four planks. The click crafts one batch: planks go from 0 to 4 and
            // bark from 3 to 2. DoCraft(5) then makes only the two batches the remaining bark pays
            // for, giving 4 + 8 = 12. No bark is left after that, so there is no preview and a
            // further craft fails.
            Put(8, "Bark", 0, 3);
            Assert.Equal("Plank", output.observedItem.name);
            Assert.True(Player.Click("UI Root/Camera/CraftTable/Output"));
            Assert.Equal(4, inventory.Count("Plank", 0));
            Assert.Equal(2, grid[8].item.count);
            Assert.True(output.DoCraft(5));
            Assert.Equal(12, inventory.Count("Plank", 0));
            Assert.Null(output.observedItem);
            Assert.False(output.DoCraft(1));

            // If the nine cells run three to a row, cells 1 and 4 are stacked, 1 and 2 sit side by
            // side, and 1, 2, 4 and 5 form a square. Only the stacked pair and the square produce
            // an item.
            Put(1, "Plank", 0, 1);
            Put(4, "Plank", 0, 1);
            Assert.Equal("Stick", output.observedItem.name);
            Put(4, null, 0, 0);
            Put(2, "Plank", 0, 1);
            Assert.Null(output.observedItem);
            Put(4, "Plank", 0, 1);
            Put(5, "Plank", 0, 1);
            Assert.Equal("Craft Table", output.observedItem.name);
        }

        [Fact]
        public void DyesMixIntoOneColourableBlockUpToFullStrength()
        {
            // Colour amounts add up. Snow already carrying 1 red, a dye of 1 red and a dye of 2 of
            // the second component give snow of RYB(2, 2, 0). One craft uses one of the five snow
            // blocks.
            Put(0, "Snow", RYBUtil.getRYB(1, 0, 0), 5);
            Put(4, "Dye", RYBUtil.getRYB(1, 0, 0), 1);
            Put(8, "Dye", RYBUtil.getRYB(0, 2, 0), 1);
            Assert.Equal("Snow", output.observedItem.name);
            Assert.Equal(RYBUtil.getRYB(2, 2, 0), output.observedItem.data);
            Assert.True(output.DoCraft(1));
            Assert.Equal(1, inventory.Count("Snow", RYBUtil.getRYB(2, 2, 0)));
            Assert.Equal(4, grid[0].item.count);

            // A 3-red dye added to the snow's own red is not accepted, and neither is a stone in
            // the dye's place, so neither shows a result.
            Put(4, "Dye", RYBUtil.getRYB(3, 0, 0), 1);
            Assert.Null(output.observedItem);
            Put(4, "Stone", 0, 1);
            Assert.Null(output.observedItem);
        }
    }
}
