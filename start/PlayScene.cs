// The "PlayingMobile" scene: the world, the player, the HUD and the windows, built from the game's own components.
using System.Collections.Generic;
using Syravia.Terrain.chunk;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        const string UI = "UI Root (2D)/Camera";
        const string SlotPrefab = "UI/ItemSlot";

        public static void Build()
        {
            // The slot factory is registered before Grid loads a template from the same SlotPrefab
            // path, so it comes ahead of every HUD or window grid built below.
            Engine.RegisterPrefab(SlotPrefab, ItemSlot);

            // The world first: the player's controller takes the world when it wakes.
            MasterDatabase master = SceneKit.Add<MasterDatabase>("MasterDatabase");
            GameObject terrainObject = SceneKit.Path("MasterDatabase/Terrain");
            terrainObject.tag = "Terrain";
            terrainObject.AddComponent<JsonWorldManager>();
            // XinShouCun gets three structure specs; each spec holds one placement for each name,
            // loaded in the order the names are given.
            XinShouCun structures = terrainObject.AddComponent<XinShouCun>();
            structures.fangwu = Structures("house", "hut", "farm");
            structures.appleTrees = Structures("appletrees");
            structures.village = Structures("village");
            // master.terrain is kept here because Build later passes the same TerrainLoader to Fx.
            master.terrain = terrainObject.AddComponent<TerrainLoader>();
            master.terrain.structures = structures;

            SceneKit.Add<DiamondManager>("MasterDatabase/DiamondManager");
            // The drop object is tagged before ItemDropLoot is added to the same path.
            SceneKit.Path("MasterDatabase/DiamondMineDrop").tag = "DiamondMineDrop";
            SceneKit.Add<ItemDropLoot>("MasterDatabase/DiamondMineDrop");
            SceneKit.Add<ErrorEye>("MasterDatabase/ErrorEye");
            SceneKit.Add<UICustomCursor>(UI + "/Cursor");

            // The player: motor, terrain controller, health and stats, and the inventory it carries.
            GameObject player = SceneKit.Path("Player");
            player.tag = "Player";
            player.AddComponent<AABBCharacterController>();
            CharacterMotor motor = player.AddComponent<CharacterMotor>();
            // Health has a base maximum of 100, and its regeneration is a separate attribute with
            // id HealthRegen and a base maximum of 1.
            CharacterAttributeScaled health = SceneKit.Add<CharacterAttributeScaled>("Player/Attributes/Health");
            health.baseMaxValue = 100f;
            health.regen = SceneKit.Add<CharacterAttribute>("Player/Attributes/HealthRegen");
            health.regen.id = InvStat.Identifier.HealthRegen;
            health.regen.baseMaxValue = 1f;
            // Armor gets only its id; its base maximum keeps its default.
            SceneKit.Add<CharacterAttribute>("Player/Attributes/Armor").id = InvStat.Identifier.Armor;
            PlayerHealth playerHealth = player.AddComponent<PlayerHealth>();
            playerHealth.health = health;
            // An empty allergy array is given, not null.
            playerHealth.allergies = new Allergy.Effect[0];
            Experience experience = player.AddComponent<Experience>();
            Mobs(master, player.transform);
            // The flight controller drives the same motor as the player, and Inventory later
            // receives both.
            FlyController flight = player.AddComponent<FlyController>();
            flight.motor = motor;
            // The arrow component turns the child "Arrow", not its own object.
            SceneKit.Add<LDQuestArrow>("Player/QuestArrow").transfArrow = SceneKit.Path("Player/QuestArrow/Arrow").transform;
            SceneKit.Add<LDChangAn>("MasterDatabase/QuestMarker");
            GameObject eye = SceneKit.Path("Player/Camera");
            eye.tag = "MainCamera";
            eye.AddComponent<Camera>();
            // The blur starts disabled; Inventory holds it as openWindowBlur.
            BlurEffect blur = eye.AddComponent<BlurEffect>();
            blur.enabled = false;

            GameObject carried = SceneKit.Path("Player/Inventory");
            carried.tag = "Inventory";
            QuickSlotStorage quick = SceneKit.Add<QuickSlotStorage>("Player/Inventory/QuickSlots");
            quick.storageName = "QuickSlots";
            // Ten quick slots, one for each UI slot the loop below creates with SlotIndex 0 to 9.
            quick.size = 10;
            InventoryStorage bag = SceneKit.Add<InventoryStorage>("Player/Inventory/Bag");
            bag.storageName = "Inventory";
            bag.size = 16;
            // The collector's storage list gets the quick slots first and then the bag.
            InventoryCollector collector = carried.AddComponent<InventoryCollector>();
            collector.storage.Add(quick);
            collector.storage.Add(bag);

            // The HUD: diamonds, level, the quest line, the first bag slots and the buttons.
            GameObject settings = SceneKit.Path("MasterDatabase/Settings");
            // The tagged Settings object is the message target of nearly every button, and it
            // later carries MogaManager, Inventory and GameSettings.
            settings.tag = "Settings";
            GameObject guiCamera = SceneKit.Path(UI);
            // The HUD camera, its UICamera and UIPanel are kept in locals so Inventory can be
            // given them at the end.
            Camera camera = guiCamera.AddComponent<Camera>();
            UICamera uiCamera = guiCamera.AddComponent<UICamera>();
            UIPanel panel = guiCamera.AddComponent<UIPanel>();
            SceneKit.Add<Notify>(UI + "/Notify").label = SceneKit.Label(UI + "/Notify/Label", "");
            SceneKit.Label(UI + "/PlayerHUD/Diamonds", "").gameObject.AddComponent<DisplayCurrency>();
            SceneKit.Label(UI + "/PlayerHUD/Level", "").gameObject.AddComponent<LvlValueDisplay>().stat = experience;
            // This label is shared: the quest manager gets it as its hint further down.
            UILabel hint = SceneKit.Label(UI + "/PlayerHUD/QuestHint", "");
            UIBagSlotStorage hudBag = SceneKit.Add<UIBagSlotStorage>(UI + "/PlayerHUD/Bag");
            // Three items in one row of three columns, 80 apart, so the HUD shows only the bag's
            // first three slots.
            Grid(hudBag, bag, 3, 1, 3);
            // Each button is given the Settings object and the name of the function it calls
            // there.
            SceneKit.Button(UI + "/PlayerHUD/InventoryButton", settings, "ShowInventory");
            SceneKit.Label(UI + "/PlayerHUD/InventoryButton/Label", "Inventory");
            SceneKit.Button(UI + "/PlayerHUD/SettingsButton", settings, "MainSettings");
            SceneKit.Label(UI + "/PlayerHUD/SettingsButton/Label", "Settings");

            // The quick-slot bar: ten slots, of which the game keeps those that fit the screen.
            UITable table = SceneKit.Add<UITable>(UI + "/QuickSlots");
            List<GameObject> quickSlots = new List<GameObject>();
            for (int i = 0; i < 10; i++)
            {
                GameObject slot = SceneKit.Path(UI + "/QuickSlots/Slot" + i);
                // The result of SlotParts is cast back to UIQuickStorageSlot, the type it was
                // asked to add.
                UIQuickStorageSlot quickSlot = SlotParts(slot, typeof(UIQuickStorageSlot)) as UIQuickStorageSlot;
                quickSlot.storage = quick;
                // SlotIndex ties UI slot i to index i of the quick-slot storage.
                quickSlot.SlotIndex = i;
                // The frame a tutorial hint puts round the slot holding the item it points at.
                SceneKit.Sprite(UI + "/QuickSlots/Slot" + i + "/Frame", "frame").gameObject.SetActive(false);
                // Slots sit 80 apart, matching their 80-wide colliders: slot 0 at x 0, slot 9 at x
                // 720.
                slot.transform.localPosition = new Vector3(80f * i, 0f, 0f);
                quickSlots.Add(slot);
            }
            BoxCollider screenWidth = SceneKit.Add<BoxCollider>(UI + "/QuickSlots/Modifier");
            // A width of 680 centred at 340 puts the box from x 0 to 680, and 80 high like a slot;
            // Inventory receives its object as quickSlotModifier.
            screenWidth.size = new Vector3(680f, 80f, 1f);
            screenWidth.center = new Vector3(340f, 0f, 0f);

            // The inventory window: the bag and a close button.
            SceneKit.Label(UI + "/Inventory/Title", "Inventory");
            SceneKit.Button(UI + "/Inventory/Close", settings, "GameMode");
            SceneKit.Label(UI + "/Inventory/Close/Label", "Close");

            // The quest window, shown by the quests button: on the shop's camera, as opening it turns the HUD's off.
            QuestManager quests = SceneKit.Add<QuestManager>("MasterDatabase/QuestManager");
            // Title and text start empty.
            quests.questTitle = SceneKit.Label(Windows + "/Quests/Title", "");
            quests.questText = SceneKit.Label(Windows + "/Quests/Text", "");
            quests.options = SceneKit.Path(Windows + "/Quests/Options");
            quests.infos = SceneKit.Path(Windows + "/Quests/Infos");
            quests.optionTemplate = SceneKit.Path(Windows + "/Quests/OptionTemplate");
            // The template's label is made before the template is switched off, so copies of it
            // carry a label.
            SceneKit.Label(Windows + "/Quests/OptionTemplate/Label", "");
            quests.optionTemplate.SetActive(false);
            // The info label template is hidden as well.
            quests.infoTemplate = SceneKit.Label(Windows + "/Quests/QuestLabelInfo", "");
            quests.infoTemplate.gameObject.SetActive(false);
            quests.hint = hint;

            // The settings page, on its own camera: save and exit goes back to the menu.
            GameObject settingsCamera = SceneKit.Path("UI Root (2D)/SettingsCamera");
            Camera settingsView = settingsCamera.AddComponent<Camera>();
            UICamera settingsInput = settingsCamera.AddComponent<UICamera>();
            GameObject saveExit = SceneKit.Path("UI Root (2D)/SettingsCamera/SaveExit");
            // SaveExit is wired by hand: UIButtonMessage with the Settings object as target and
            // "ExitToMenu" as function.
            UIButtonMessage exit = saveExit.AddComponent<UIButtonMessage>();
            exit.target = settings;
            exit.functionName = "ExitToMenu";
            SceneKit.Label("UI Root (2D)/SettingsCamera/SaveExit/Label", "Save and Exit");
            SceneKit.Button("UI Root (2D)/SettingsCamera/ExitNoSave", settings, "ExitToMenuWithoutSaving");
            SceneKit.Label("UI Root (2D)/SettingsCamera/ExitNoSave/Label", "Exit without Saving");
            SceneKit.Button("UI Root (2D)/SettingsCamera/ExitDesktop", settings, "ExitToDesctop");
            SceneKit.Label("UI Root (2D)/SettingsCamera/ExitDesktop/Label", "Exit to Desktop");
            SceneKit.Button("UI Root (2D)/SettingsCamera/Back", settings, "GameMode");
            SceneKit.Label("UI Root (2D)/SettingsCamera/Back/Label", "Back");
            // The settings page starts closed, and Settings adds its widgets under this same path
            // later.
            settingsCamera.SetActive(false);

            // The controller of all of it, on the object tagged "Settings".
            settings.AddComponent<MogaManager>();
            Inventory inventory = settings.AddComponent<Inventory>();
            inventory.moga = settings.GetComponent<MogaManager>();
            inventory.motor = motor;
            inventory.flight = flight;
            inventory.openWindowBlur = blur;
            inventory.guiCamera = camera;
            inventory.guiCameraScript = uiCamera;
            inventory.guiCameraPanel = panel;
            inventory.settingsCamera = settingsView;
            inventory.settingsCameraScript = settingsInput;
            inventory.hud = SceneKit.Path(UI + "/PlayerHUD");
            inventory.quickSlotBar = table.gameObject;
            inventory.quickslotTable = table;
            inventory.quickSlots = quickSlots;
            inventory.quickSlotModifier = screenWidth.gameObject;
            inventory.quickSlotStorage = quick;
            inventory.inventoryGameObject = SceneKit.Path(UI + "/Inventory");
            inventory.invInventory = SceneKit.Path(UI + "/Inventory/Bag");
            inventory.questGameObject = SceneKit.Path(Windows + "/Quests");
            // The quest window starts closed.
            inventory.questGameObject.SetActive(false);
            SceneKit.Path("MasterDatabase/Settings/PurchaseBuybutton/Button");
            inventory.PurchaseBuybutton = SceneKit.Path("MasterDatabase/Settings/PurchaseBuybutton");
            // Each purchase and message window is a closed child of Settings, with its UI fields
            // filled by Hidden.
            inventory.purchaseVipWindow = Hidden<PurchaseVipWindow>(settings, "purchaseVipWindow");
            inventory.verifyPurchaseWindow = Hidden<VerifyPurchase>(settings, "verifyPurchaseWindow");
            inventory.messageWindow = Hidden<MessageWindowModifier>(settings, "messageWindow");
            // The builders below take the objects made above; Settings runs before FillHidden, as
            // its summary requires, and FillHidden comes last and hides whatever windows Fill
            // adds.
            World(inventory, collector, bag, quickSlots);
            BuildCraft(inventory, collector);
            Settings(settings, inventory);
            BuildChat(inventory);
            BuildPay(inventory, settings, collector);
            Fx(inventory, quests, master.terrain);
            Travel(inventory, settings, player);
            BuildCloud();
            BuildGifts(inventory, settings, collector, bag);
            PetDialogs(inventory, settings);
            FillHidden(inventory);
        }

        /// <summary>
        /// Makes one placement for each name, loading Structures/XinShouCun/&lt;name&gt; as a
        /// TextAsset; for example "house", "hut", "farm" give three placements in that order.
        /// Resources.Load gives null for a missing asset, and no names give an empty array.
        /// </summary>
        public static StructureSpec Structures(params string[] names)
        {
            StructureSpec spec = new StructureSpec();
            spec.placements = new StructurePlacement[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                spec.placements[i] = new StructurePlacement();
                spec.placements[i].structure = Resources.Load<TextAsset>("Structures/XinShouCun/" + names[i]);
            }
            return spec;
        }

        /// <summary>An item slot as the slot prefab holds it: background, icon, count and durability bar.</summary>
        static UIItemSlot SlotParts(GameObject slot, System.Type type)
        {
            // The 80 by 80 collider matches the 80 spacing used by the grids and the quick-slot
            // bar.
            slot.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
            // The type passed in must be a UIItemSlot, or the cast throws.
            UIItemSlot itemSlot = (UIItemSlot)slot.AddComponent(type);
            Child<UISprite>(slot, "Background").spriteName = "slot";
            itemSlot.icon = Child<UISprite>(slot, "Icon");
            itemSlot.countLabel = Child<UILabel>(slot, "Count");
            itemSlot.filledBar = Child<UIFilledSprite>(slot, "Durability");
            // The durability bar object is the Durability child that holds filledBar.
            itemSlot.durabilityBar = itemSlot.filledBar.gameObject;
            return itemSlot;
        }

        /// <summary>
        /// Creates or finds the named child with SceneKit.Child and adds a new T to it.
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            return SceneKit.Child(parent, name).AddComponent<T>();
        }

        /// <summary>
        /// Prefab factory for SlotPrefab: a root named "Slot" carrying UIStorageSlot and its parts.
        /// </summary>
        static GameObject ItemSlot()
        {
            GameObject slot = new GameObject("Slot");
            SlotParts(slot, typeof(UIStorageSlot));
            return slot;
        }

        /// <summary>
        /// Points a storage grid at an item storage, uses the SlotPrefab template and caps the grid
        /// at count items in at most rows by columns cells.
        /// </summary>
        static void Grid(UIItemStorage grid, ItemStorage storage, int count, int rows, int columns)
        {
            grid.storage = storage;
            grid.template = Resources.Load<GameObject>(SlotPrefab);
            grid.maxItemCount = count;
            grid.maxRows = rows;
            grid.maxColumns = columns;
            // A spacing of 80 equals the slot size.
            grid.spacing = 80;
        }

        /// <summary>A window component on a closed window of its own, its UI fields filled.</summary>
        static T Hidden<T>(GameObject parent, string name) where T : Component
        {
            T c = Child<T>(parent, name);
            // Fill runs while the object is still active; the object is switched off only
            // afterwards.
            SceneKit.Fill(c);
            c.gameObject.SetActive(false);
            return c;
        }

        /// <summary>Fills the component's unset UI fields; the windows and panels made for them start closed.</summary>
        static void FillHidden(Component c)
        {
            // The child count is taken before Fill, so the loop switches off only children
            // appended after it; for example, 3 children before and 5 after hide indices 3 and 4.
            int before = c.transform.childCount;
            SceneKit.Fill(c);
            for (int i = before; i < c.transform.childCount; i++) c.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
