// The crafting's part of the "PlayingMobile" scene: the station panels of the inventory window (the craft grid
// and its output, the furnace and the cauldron with their fuel, timers and speed-up, the anvil), the recipe book,
// the creative diamond store, the NPC trade store and the diamond mine's loot.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        // The windows that close the HUD (KillGUI turns its camera off) take touches through the shop's camera.
        const string Windows = "UI Root (2D)/ShopCamera";
        /// <summary>
        /// These prefab keys are registered in BuildCraft and loaded back by Resources.Load under
        /// the same strings, so both uses must match.
        /// </summary>
        const string RecipeEntryPrefab = "UI/RecipeEntry";
        const string LockedRecipePrefab = "UI/LockedRecipe";
        const string StoreEntryPrefab = "UI/StoreEntry";
        const string StoreTabPrefab = "UI/StoreTab";

        static void BuildCraft(Inventory inventory, InventoryCollector collector)
        {
            // Registration happens before any Resources.Load below reads these keys for the recipe
            // book and store templates.
            Engine.RegisterPrefab(RecipeEntryPrefab, RecipeEntry);
            Engine.RegisterPrefab(LockedRecipePrefab, LockedRecipe);
            Engine.RegisterPrefab(StoreEntryPrefab, StoreEntry);
            Engine.RegisterPrefab(StoreTabPrefab, StoreTab);
            Engine.RegisterPrefab(LootPrefab + "Diamond", delegate { return Loot("Diamond"); });
            // The sounds object gets an AudioSource and the PurchaseSounds tag. QuestGUI is tagged
            // wQuestGUI, and the ingredient description is added to it further down.
            SceneKit.Path("MasterDatabase/PurchaseSounds").AddComponent<AudioSource>().gameObject.tag = "PurchaseSounds";
            SceneKit.Path("MasterDatabase/QuestGUI").tag = "wQuestGUI";

            // The craft table: a 3x3 grid over the block's slots and the output it makes.
            RecipeManager tableRecipes = Recipes<RecipeManager>("Table");
            // The 3x3 grid binds storage cells 0 to 8 of the craft-table block's ItemStorage.
            CraftGrid(UI + "/Inventory/CraftTable/CraftTable3x3/", inventory.craftTableStorage.GetComponent<ItemStorage>(), 3, tableRecipes, collector);

            // The inventory window's Crafting tab: the player's own 2x2 grid, making the table's recipes that fit it.
            ItemStorage small = SceneKit.Add<ItemStorage>("MasterDatabase/CraftPlayerStorage");
            // Four cells match side*side for the 2x2 grid exactly, since CraftGrid binds
            // storage[0] through storage[3].
            small.size = 4;
            CraftGrid(UI + "/Inventory/Crafting/CraftTable2x2/", small, 2, tableRecipes, collector);
            inventory.Crafting = SceneKit.Path(UI + "/Inventory/Crafting");
            inventory.invCraftPlayer = SceneKit.Path(UI + "/Inventory/Crafting/CraftTable2x2");
            inventory.invPlayerTabs = SceneKit.Path(UI + "/Inventory/Tabs");
            // The Player tab sends CloseCraft and the Crafting tab sends ShowCrafting, both to the
            // Inventory. The crafting check and panel start hidden, so Player begins as the marked
            // tab.
            SceneKit.Button(UI + "/Inventory/Tabs/PlayerSlots", inventory.gameObject, "CloseCraft");
            SceneKit.Label(UI + "/Inventory/Tabs/PlayerSlots/Label", "Player");
            inventory.playerSlotsCheck = SceneKit.Sprite(UI + "/Inventory/Tabs/PlayerSlots/Check", "check").gameObject;
            SceneKit.Button(UI + "/Inventory/Tabs/Crafting", inventory.gameObject, "ShowCrafting");
            SceneKit.Label(UI + "/Inventory/Tabs/Crafting/Label", "Crafting");
            inventory.craftCheck = SceneKit.Sprite(UI + "/Inventory/Tabs/Crafting/Check", "check").gameObject;
            inventory.craftCheck.SetActive(false);
            inventory.Crafting.SetActive(false);
            inventory.invTabs = new GameObject[] { SceneKit.Path(UI + "/Inventory/Tabs/PlayerSlots"), SceneKit.Path(UI + "/Inventory/Tabs/Crafting") };

            // The tutorial's hints in the HUD: the hand by the inventory button, beside which the three others rest until
            // a step moves them from a quick slot to a grid, and the apple thrown to the dragon.
            inventory.Hecheng = inventory.invCraftPlayer.transform;
            inventory.CraftTable = SceneKit.Path(UI + "/Inventory/CraftTable/CraftTable3x3").transform;
            // Hand_InvSlots and ThrowApple are plain hidden sprites. The three quick-slot hands
            // also loop a TweenPosition.
            inventory.Hand_InvSlots = Hint("Hand_InvSlots", "hand");
            inventory.Hand_QuickSlots = Hand("Hand_QuickSlots");
            inventory.Hand_QuickSlots2 = Hand("Hand_QuickSlots2");
            inventory.Hand_QuickSlots3 = Hand("Hand_QuickSlots3");
            inventory.throwApple = Hint("ThrowApple", "Apple");

            // The furnace and the cauldron: the ingredient over the fuel, burning for the recipe's minutes.
            MasterDatabase master = MasterDatabase.instance ?? SceneKit.Path("MasterDatabase").GetComponent<MasterDatabase>();
            RecipeExperimentManager furnaceRecipes = Recipes<RecipeExperimentManager>("Furnace");
            RecipeExperimentManager cauldronRecipes = Recipes<RecipeExperimentManager>("Cauldron");
            // Each timed station builds its own two-cell storage, and its output slot is stored on
            // the master database.
            master.furnaceOutput = TimedStation("Furnace", furnaceRecipes, collector, inventory);
            master.cauldronOutput = TimedStation("Cauldron", cauldronRecipes, collector, inventory);

            // The anvil: hammers in the first slot mend the item in the second, a point a minute.
            string anvil = UI + "/Inventory/Anvil/";
            RepairItemStorage anvilStorage = SceneKit.Add<RepairItemStorage>("MasterDatabase/AnvilStorage");
            anvilStorage.size = 2;
            // The casts hold because StationSlot builds the slot from the type passed: slot 0
            // holds the hammers and slot 1 the item.
            RepairSlot hammers = (RepairSlot)StationSlot(anvil + "Hammers", typeof(RepairSlot), anvilStorage, 0);
            RepairItemSlot mended = (RepairItemSlot)StationSlot(anvil + "Item", typeof(RepairItemSlot), anvilStorage, 1);
            // The two anvil slots reference each other, and the hammer slot also gets the shared
            // storage.
            mended.repair = hammers;
            hammers.repairItemSlot = mended;
            hammers.storage = anvilStorage;
            // Only "Iron Hammer" is a consumable here, and the ignore list is empty.
            RepairSlot.ConsumableItem hammer = new RepairSlot.ConsumableItem();
            hammer.name = "Iron Hammer";
            hammers.consumables = new List<RepairSlot.ConsumableItem> { hammer };
            hammers.ignoreRepair = new List<string>();
            hammers.timedFill = TimedFill(anvil + "Fill");
            PurchaseSpeedUpRepair repairSpeedUp = SpeedUp<PurchaseSpeedUpRepair>(anvil + "SpeedUp", inventory);
            // The anvil's speed-up gets a NumberExperiment fixed at 1, whereas the furnace and
            // cauldron set costPerMinute instead.
            repairSpeedUp.number = repairSpeedUp.gameObject.AddComponent<NumberExperiment>();
            repairSpeedUp.number.Value = 1f;
            hammers.speedUp = repairSpeedUp;

            // The recipe book: a page a station, opened by the "Recipe Book" button.
            GameObject bookWindow = SceneKit.Path(Windows + "/RecipeBook");
            RecipeBook book = SceneKit.Add<RecipeBook>(Windows + "/RecipeBook/List");
            // The list's UITable lays out entries built from the two prefabs loaded just below.
            book.gameObject.AddComponent<UITable>();
            book.template = Resources.Load<GameObject>(RecipeEntryPrefab);
            book.lockedTemplate = Resources.Load<GameObject>(LockedRecipePrefab);
            book.inventory = collector;
            RecipeBookManager pages = bookWindow.AddComponent<RecipeBookManager>();
            // The pages run table, furnace, cauldron, anvil, coloring, the same order as the tabs
            // below. Anvil and Coloring are plain RecipeManagers, so they get no experiment
            // template.
            pages.pages = new RecipeManager[] { tableRecipes, furnaceRecipes, cauldronRecipes, Recipes<RecipeManager>("Anvil"), Recipes<RecipeManager>("Coloring") };
            pages.book = book;
            inventory.recipeBookGo = bookWindow;
            inventory.recipeBookManager = pages;
            inventory.recipeBookStandard = BookTab("Table", "ShowRecipeBookStandard", inventory);
            inventory.recipeBookFurnace = BookTab("Furnace", "ShowRecipeBookFurnace", inventory);
            inventory.recipeBookCauldron = BookTab("Cauldron", "ShowRecipeBookCauldron", inventory);
            inventory.recipeBookAnvil = BookTab("Anvil", "ShowRecipeBookAnvil", inventory);
            inventory.recipeBookColoring = BookTab("Coloring", "ShowRecipeBookColoring", inventory);
            // Close sends GameMode to the Settings object, as the NPC store's Close does.
            SceneKit.Button(Windows + "/RecipeBook/Close", SceneKit.Path("MasterDatabase/Settings"), "GameMode");
            bookWindow.SetActive(false);

            // A tapped ingredient's description, on the wQuestGUI object where RecipeItemClick looks; its panel shows over the windows.
            string about = Windows + "/ItemDescription/";
            // NoBuyPanel starts hidden.
            SceneKit.Path("MasterDatabase/QuestGUI/NoBuyPanel").SetActive(false);
            RecipeItemDescription description = SceneKit.Add<RecipeItemDescription>("MasterDatabase/QuestGUI");
            description.collector = collector;
            description.panel = SceneKit.Path(Windows + "/ItemDescription");
            inventory.purchaseRecipeItemWindow = description.panel;
            SceneKit.Sprite(about + "Background", "frame");
            description.itemIcon = SceneKit.Add<UISlicedSprite>(about + "Icon");
            description.itemName = SceneKit.Label(about + "itemName", "");
            description.itemDescription = SceneKit.Label(about + "itemDescription", "");
            description.itemCost = SceneKit.Label(about + "itemCost", "");
            // Buy sends Purchase and Close sends Close, both to the QuestGUI object that carries
            // the description.
            description.purchaseButton = SceneKit.Button(about + "Buy", description.gameObject, "Purchase").gameObject;
            SceneKit.Label(about + "Buy/Label", "Buy");
            description.cancelButton = SceneKit.Button(about + "Close", description.gameObject, "Close").gameObject;
            description.panel.SetActive(false);

            // The creative store: a tab a category, each listing the items the item list prices.
            GameObject creative = SceneKit.Path(Windows + "/CreativeBook");
            StoreBook store = SceneKit.Add<StoreBook>(Windows + "/CreativeBook/Items");
            // Store entries are laid out by a UIGrid. The tab list builds its tabs from the tab
            // prefab, and Sold fills the categories.
            store.gameObject.AddComponent<UIGrid>();
            store.template = Resources.Load<GameObject>(StoreEntryPrefab);
            StoreBookList tabs = SceneKit.Add<StoreBookList>(Windows + "/CreativeBook/Tabs");
            tabs.storeBook = store;
            tabs.prefab = Resources.Load<GameObject>(StoreTabPrefab);
            Sold(store);
            SceneKit.Label(Windows + "/CreativeBook/Notify/Question", "Buy?");
            GameObject settings = SceneKit.Path("MasterDatabase/Settings");
            // OK sends PurchaseCreativeAA and Cancel sends CloseCreativeNotifyPanel, both to
            // Settings.
            SceneKit.Button(Windows + "/CreativeBook/Notify/Ok", settings, "PurchaseCreativeAA");
            SceneKit.Button(Windows + "/CreativeBook/Notify/Cancel", settings, "CloseCreativeNotifyPanel");
            inventory.creativeNotifyPanel = SceneKit.Path(Windows + "/CreativeBook/Notify");
            inventory.creativeNotifyPanel.SetActive(false);
            inventory.creativeBookGo = creative;
            creative.SetActive(false);

            // The NPC trade store: three trades drawn from the trader's goods when it opens.
            GameObject trader = SceneKit.Path(Windows + "/StoreNPC");
            StoreInventory goods = trader.AddComponent<StoreInventory>();
            // Each trade is given offer first, then ask. For example, the first one offers 2 Bread
            // and asks 3 Apple.
            goods.possibleItems = new List<StoreInventory.Item>
            {
                Trade("Bread", 2, "Apple", 3), Trade("Iron Bar", 1, "Iron Ore", 2),
                Trade("Iron Hammer", 1, "Diamond", 5), Trade("Torch", 4, "Coal", 1)
            };
            goods.storeItems = new List<StoreItem>();
            // The three slots stack 100 units apart: Trade0 at y 0, Trade1 at -100, Trade2 at
            // -200.
            for (int i = 0; i < 3; i++)
            {
                string path = Windows + "/StoreNPC/Trade" + i;
                StoreItem slot = SceneKit.Add<StoreItem>(path);
                slot.transform.localPosition = new Vector3(0f, -100f * i, 0f);
                slot.inventory = collector;
                slot.settings = inventory;
                slot.description = "Trade";
                SceneKit.Button(path + "/Buy", slot.gameObject, "VerifyPurchase");
                // Set writes non-public instance fields by reflection. If a name matches no field,
                // GetField returns null and the SetValue call throws a NullReferenceException.
                Set(slot, "offerIcon", SceneKit.Sprite(path + "/Offer", ""));
                Set(slot, "offerLabel", SceneKit.Label(path + "/Offer/Count", ""));
                Set(slot, "askIcon", SceneKit.Sprite(path + "/Ask", ""));
                Set(slot, "askLabel", SceneKit.Label(path + "/Ask/Count", ""));
                // The Held label counts what the collector holds, and it is handed to the slot's
                // private display field.
                DisplayCount balance = SceneKit.Label(path + "/Held", "").gameObject.AddComponent<DisplayCount>();
                balance.inventory = collector;
                Set(slot, "display", balance);
                goods.storeItems.Add(slot);
            }
            SceneKit.Button(Windows + "/StoreNPC/Close", settings, "GameMode");
            inventory.storeNPC = trader;
            trader.SetActive(false);
            // The verify-purchase window already exists on the inventory. Its purchase button is
            // found by path and wired to send Purchase back to the window.
            VerifyPurchase verify = inventory.verifyPurchaseWindow;
            SceneKit.Button(SceneKit.PathOf(verify.purchaseButton), verify.gameObject, "Purchase");

            // The diamond mine: a dug block drops a diamond now and then.
            ItemDropLoot mine = SceneKit.Path("MasterDatabase/DiamondMineDrop").GetComponent<ItemDropLoot>();
            mine.lootDrop = new LootDrop();
            mine.lootDrop.prefab = Resources.Load<GameObject>("Loot/Diamond");
            mine.lootDrop.chance = 0.1f;
        }

        /// <summary>A station's recipes, a list a category folder of src/Resources/Recipes/&lt;station&gt;.</summary>
        static T Recipes<T>(string station) where T : RecipeManager
        {
            // The holder is named after the station, for example MasterDatabase/FurnaceRecipes,
            // and the manager is added to it.
            GameObject holder = SceneKit.Path("MasterDatabase/" + station + "Recipes");
            T manager = holder.AddComponent<T>();
            // Each subfolder under Recipes/station is one category. Its name must parse as a
            // CreativeCategory, or Enum.Parse throws an ArgumentException.
            foreach (string folder in Directory.GetDirectories(Path.Combine(Resources.Folder, "Recipes", station)))
            {
                RecipeManager.CategorizedRecipes list = new RecipeManager.CategorizedRecipes();
                list.category = (InvBaseItem.CreativeCategory)System.Enum.Parse(typeof(InvBaseItem.CreativeCategory), Path.GetFileName(folder));
                string[] files = Directory.GetFiles(folder, "*.xml");
                // Directory.GetFiles gives no guaranteed order, so sorting fixes the order of the
                // recipes within a category.
                System.Array.Sort(files);
                list.recipes = new TextAsset[files.Length];
                for (int i = 0; i < files.Length; i++)
                    list.recipes[i] = Resources.Load<TextAsset>("Recipes/" + station + "/" + Path.GetFileName(folder) + "/" + Path.GetFileNameWithoutExtension(files[i]));
                manager.categorizedRecipes.Add(list);
            }
            // Only experiment managers, here the furnace and cauldron, get a template and a
            // variant name.
            RecipeExperimentManager experiments = manager as RecipeExperimentManager;
            if (experiments != null)
            {
                // The template each recipe's experiment is cloned from: its minutes, then its speed-up cost.
                GameObject template = SceneKit.Child(holder, "Template");
                template.AddComponent<SplitforceVariant>();
                template.AddComponent<NumberExperiment>();
                template.AddComponent<NumberExperiment>();
                experiments.template = template;
                experiments.variantName = station;
            }
            return manager;
        }

        /// <summary>A square craft grid over the storage's first cells and the output it makes.</summary>
        static void CraftGrid(string grid, ItemStorage storage, int side, RecipeManager recipes, InventoryCollector collector)
        {
            // Cells sit 80 units apart, with column i % side and row i / side. For side 3, cell 5
            // lands at (160, -80).
            for (int i = 0; i < side * side; i++)
            {
                UIStorageSlot cell = StationSlot(grid + "Slot" + i, typeof(UICraftingSlot), storage, i);
                cell.transform.localPosition = new Vector3(80f * (i % side), -80f * (i / side), 0f);
            }
            // The output is not bound to a storage cell. It reads the whole grid through
            // craftSlots, sized by maxRow and maxCol.
            CraftingOutputSlot output = (CraftingOutputSlot)SlotParts(SceneKit.Path(grid + "Output"), typeof(CraftingOutputSlot));
            output.maxRow = side;
            output.maxCol = side;
            output.craftSlots = storage;
            output.recipeManager = recipes;
            output.inventoryCollector = collector;
        }

        /// <summary>A recipe book tab with its station's name: a tap checks it alone (its mark shows) and shows its station's page.</summary>
        static UICheckbox BookTab(string name, string page, Inventory inventory)
        {
            UICheckbox tab = SceneKit.Add<UICheckbox>(Windows + "/RecipeBook/" + name);
            // Using the parent as the radio root puts every tab under RecipeBook in one group.
            tab.radioButtonRoot = tab.transform.parent;
            SceneKit.Label(Windows + "/RecipeBook/" + name + "/Label", name);
            GameObject mark = SceneKit.Sprite(Windows + "/RecipeBook/" + name + "/Check", "check").gameObject;
            mark.SetActive(false);
            // Since onStateChange is the mark's SetActive, the check mark follows the checkbox
            // state directly.
            tab.onStateChange = mark.SetActive;
            UIRadioEvent tap = tab.gameObject.AddComponent<UIRadioEvent>();
            // UIRadioEvent calls the named page function, such as ShowRecipeBookFurnace, on the
            // Inventory.
            tap.eventReceiver = inventory.gameObject;
            tap.functionName = page;
            return tab;
        }

        /// <summary>A hidden hint in the HUD.</summary>
        static GameObject Hint(string name, string spriteName)
        {
            GameObject hint = SceneKit.Sprite(UI + "/PlayerHUD/" + name, spriteName).gameObject;
            hint.SetActive(false);
            return hint;
        }

        /// <summary>A hidden hand in the HUD, moving over and over along the way a quest step sets on its tween.</summary>
        static GameObject Hand(string name)
        {
            GameObject hand = Hint(name, "hand");
            hand.AddComponent<TweenPosition>().style = UITweener.Style.Loop;
            return hand;
        }

        static UIStorageSlot StationSlot(string path, System.Type type, ItemStorage storage, int index)
        {
            // SlotParts builds the slot of the requested type, and Bind ties it to that one
            // storage cell.
            UIStorageSlot slot = (UIStorageSlot)SlotParts(SceneKit.Path(path), type);
            slot.Bind(storage[index]);
            return slot;
        }

        static CraftingOutputSlotSpeedUp TimedStation(string name, RecipeManager recipes, InventoryCollector collector, Inventory inventory)
        {
            string panel = UI + "/Inventory/" + name + "/";
            // The storage has two cells, the input at 0 and the fuel at 1, which is why the output
            // reads a grid of 2 rows by 1 column.
            FurnaceItemStorage storage = SceneKit.Add<FurnaceItemStorage>("MasterDatabase/" + name + "Storage");
            storage.size = 2;
            StationSlot(panel + "Input", typeof(UICraftingSlot), storage, 0);
            UICraftingSlotTimed fuel = (UICraftingSlotTimed)StationSlot(panel + "Fuel", typeof(UICraftingSlotTimed), storage, 1);
            CraftingOutputSlotSpeedUp output = (CraftingOutputSlotSpeedUp)SlotParts(SceneKit.Path(panel + "Output"), typeof(CraftingOutputSlotSpeedUp));
            output.maxRow = 2;
            output.maxCol = 1;
            // Energy is required and the fuel slot is the timed one, so burning time runs through
            // that slot and the fill bar.
            output.requireEnergy = true;
            output.craftSlots = storage;
            output.storage = storage;
            output.timedSlot = fuel;
            output.recipeManager = recipes;
            output.inventoryCollector = collector;
            output.timedFill = TimedFill(panel + "Fill");
            output.speedUp = SpeedUp<PurchaseSpeedUp>(panel + "SpeedUp", inventory);
            // The timed stations price their speed-up at 1 per minute.
            output.speedUp.costPerMinute = 1f;
            return output;
        }

        static UITimedFill TimedFill(string path)
        {
            UITimedFill fill = SceneKit.Add<UITimedFill>(path);
            fill.sprite = SceneKit.Sprite(path + "/Bar", "fill");
            // Both the fill and the speed-up start disabled.
            fill.enabled = false;
            return fill;
        }

        /// <summary>The speed-up: the time left, its price in diamonds and the button that pays it.</summary>
        static T SpeedUp<T>(string path, Inventory inventory) where T : PurchaseSpeedUp
        {
            T speedUp = SceneKit.Add<T>(path);
            speedUp.settings = inventory;
            speedUp.displayTime = SceneKit.Add<UIDisplayTime>(path + "/Time");
            speedUp.displayTime.label = SceneKit.Label(path + "/Time", "");
            speedUp.labelCost = SceneKit.Label(path + "/Cost", "");
            // Fill runs after the time and cost labels are assigned, and before the purchase
            // button is wired to send Purchase to the speed-up.
            SceneKit.Fill(speedUp);
            SceneKit.Button(path + "/purchaseButton", speedUp.gameObject, "Purchase");
            speedUp.enabled = false;
            return speedUp;
        }

        static void Set(Component c, string field, object value)
        {
            c.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(c, value);
        }

        static StoreInventory.Item Trade(string offer, int offerCount, string ask, int askCount)
        {
            return new StoreInventory.Item(Game(offer, offerCount), Game(ask, askCount));
        }

        static InvDatabase.GameItem Game(string name, int count)
        {
            InvDatabase.GameItem item = new InvDatabase.GameItem();
            item.name = name;
            item.count = count;
            return item;
        }

        /// <summary>The creative store's goods: a few items of each category, one at a time for the item list's price.</summary>
        static void Sold(StoreBook store)
        {
            store.soldBlocks = new List<StoreBook.CategoryItems>();
            store.soldItems = new List<StoreBook.CategoryItems>();
            store.soldWeapons = new List<StoreBook.CategoryItems>();
            store.soldTools = new List<StoreBook.CategoryItems>();
            store.soldArmor = new List<StoreBook.CategoryItems>();
            store.soldAnimals = new List<StoreBook.CategoryItems>();
            store.soldPlants = new List<StoreBook.CategoryItems>();
            store.soldVehicles = new List<StoreBook.CategoryItems>();
            string[] goods = { "Plank", "Stone", "Torch", "Furnace", "Stick", "Coal", "Iron Bar", "Iron Dig", "Iron Hammer", "TNT", "Apple", "Wheat",
                "Bed", "Dragon Summoner", "Car", "Boat" };
            foreach (string name in goods)
            {
                InvBaseItem item = InvDatabase.FindByName(name);
                // Each item is created with count 0 and its own durability, priced at the item's
                // price, and added to the list for its category.
                StoreBook.CategoryItems sold = new StoreBook.CategoryItems(InvDatabase.CreateItem(item, 0, item.durability));
                sold.diamonds = item.price;
                store.GetItems(item.category).Add(sold);
            }
        }

        /// <summary>A recipe book entry: the result, its 3x3 ingredients with counts, its price and Buy.</summary>
        static GameObject RecipeEntry()
        {
            GameObject entry = new GameObject("Recipe");
            DisplayRecipe display = entry.AddComponent<DisplayRecipe>();
            display.rows = 3;
            display.columns = 3;
            display.titleLabel = Child<UILabel>(entry, "Title");
            display.titleLabel.font = Child<UIFont>(entry, "Font");
            display.resultIcon = Child<UISprite>(SceneKit.Child(entry, "Result"), "Icon");
            display.resultCount = Child<UILabel>(SceneKit.Child(entry, "Result"), "Count");
            display.output = SceneKit.Child(entry, "Result").AddComponent<RecipeItemClick>();
            // Nine icons, counts and buttons match the 3x3 rows and columns. The indicator and the
            // top and bottom key arrays are left empty.
            display.craftTableIcons = new UISprite[9];
            display.craftTableCounts = new UILabel[9];
            display.craftTableIndicator = new UISprite[0];
            display.buttons = new RecipeItemClick[9];
            for (int i = 0; i < 9; i++)
            {
                GameObject cell = SceneKit.Child(entry, "Cell" + i);
                display.craftTableIcons[i] = Child<UISprite>(cell, "Icon");
                display.craftTableCounts[i] = Child<UILabel>(cell, "Count");
                display.buttons[i] = cell.AddComponent<RecipeItemClick>();
            }
            display.number = entry.AddComponent<NumberExperiment>();
            entry.AddComponent<SplitforceVariant>();
            display.price = Child<UILabel>(entry, "Price");
            display.buy = SceneKit.Child(entry, "Buy");
            Child<UILabel>(display.buy, "Label").text = "Buy";
            // Buy gets a BoxCollider to take touches and sends PurchaseResult to the entry.
            display.buy.AddComponent<BoxCollider>();
            UIButtonMessage buy = display.buy.AddComponent<UIButtonMessage>();
            buy.target = entry;
            buy.functionName = "PurchaseResult";
            display.purchaseButton = display.buy.AddComponent<UIAutoButtonKey>();
            // The result cell's RecipeItemClick object also gets a key, which becomes itemButton.
            display.itemButton = display.output.gameObject.AddComponent<UIAutoButtonKey>();
            display.topButtons = new UIAutoButtonKey[0];
            display.bottomButtons = new UIAutoButtonKey[0];
            return entry;
        }

        static GameObject LockedRecipe()
        {
            GameObject entry = new GameObject("Locked");
            // A locked entry shows only title, icon and lock text, with no buttons of its own
            // besides its key.
            DisplayLockedRecipe display = entry.AddComponent<DisplayLockedRecipe>();
            display.titleLabel = Child<UILabel>(entry, "Title");
            display.titleLabel.font = Child<UIFont>(entry, "Font");
            display.resultIcon = Child<UISprite>(entry, "Icon");
            display.lockLabel = Child<UILabel>(entry, "Lock");
            entry.AddComponent<UIAutoButtonKey>();
            return entry;
        }

        /// <summary>A creative store entry: icon, count a tap, price; a tap asks to confirm.</summary>
        static GameObject StoreEntry()
        {
            GameObject entry = new GameObject("Item");
            // The collider lets the entry itself take the tap.
            entry.AddComponent<BoxCollider>();
            DisplayCreativeItem display = entry.AddComponent<DisplayCreativeItem>();
            display.icon = Child<UISprite>(entry, "Icon");
            display.countLabel = Child<UILabel>(entry, "Count");
            display.priceLabel = Child<UILabel>(entry, "Price");
            return entry;
        }

        static GameObject StoreTab()
        {
            // The tab carries a checkbox, a radio event, a key and a Label child, none of them
            // configured here.
            GameObject tab = new GameObject("Tab");
            tab.AddComponent<BoxCollider>();
            tab.AddComponent<UICheckbox>();
            tab.AddComponent<UIRadioEvent>();
            tab.AddComponent<UIAutoButtonKey>();
            Child<UILabel>(tab, "Label");
            return tab;
        }
    }
}
