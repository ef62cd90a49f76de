// The world's part of the "PlayingMobile" scene: the tools in the player's hand, the worn equipment, the chest
// and the station storages, and the inventory window's bag with its locked rows, armour and hand slots, info slot
// and the chest and station panels; the prefabs the item list names (tools, loot and its atlas).
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        const string BagSlotPrefab = "UI/BagSlot";

        /// <summary>Registered with the scenes: the item list keeps the prefabs it loads once read.</summary>
        public static void RegisterWorldPrefabs()
        {
            Engine.RegisterPrefab("Tools/Block", delegate { return Tool("Block", ItemUse.Action.Place); });
            Engine.RegisterPrefab("Tools/Food", delegate { return Tool("Food", ItemUse.Action.Eat); });
            Engine.RegisterPrefab("Tools/TNT", delegate { return Tool("TNT", ItemUse.Action.Explode); });
            Engine.RegisterPrefab("Tools/Sword", delegate
            {
                GameObject sword = Tool("Sword", ItemUse.Action.Hit);
                sword.AddComponent<SwordAttack>();
                return sword;
            });
            Engine.RegisterPrefab("Tools/Pick", delegate
            {
                GameObject pick = new GameObject("Pick");
                pick.AddComponent<Digger>();
                return HeldItem(pick, "Pickaxe");
            });
            // Each item of the list lies in the world as the same plain loot (its default prefab, Loot/<name>).
            foreach (XElement element in XDocument.Parse(Resources.Load<TextAsset>("Items").text).Root.Elements("item"))
            {
                string item = element.Attribute("name").Value;
                Engine.RegisterPrefab(LootPrefab + item, delegate { return Loot(item); });
            }
            // The item list's atlas: its icons are blank placeholders, as all art here.
            Engine.RegisterPrefab("Items", delegate { return new GameObject("Items", typeof(UIAtlas)); });
            Engine.RegisterPrefab(BagSlotPrefab, BagSlot);
            TravelPrefabs();
        }

        static GameObject Tool(string name, ItemUse.Action action)
        {
            GameObject tool = new GameObject(name);
            tool.AddComponent<ItemUse>().action = action;
            return tool;
        }

        /// <summary>A bag slot: taps equip its item, and a slot of a row not bought shows a lock.</summary>
        static GameObject BagSlot()
        {
            GameObject slot = new GameObject("Slot");
            UIStorageSlot storageSlot = (UIStorageSlot)SlotParts(slot, typeof(UIStorageSlot));
            storageSlot.LockedSprite = Child<UISprite>(slot, "Locked");
            storageSlot.LockedSprite.spriteName = "lock";
            Equip(slot);
            return slot;
        }

        /// <summary>UIEquip on a slot, with the indicator that lights while the hand holds its item.</summary>
        static void Equip(GameObject slot)
        {
            UISprite indicator = Child<UISprite>(slot, "Equipped");
            indicator.spriteName = "equipped";
            indicator.gameObject.SetActive(false);
            slot.AddComponent<UIEquip>().indicator = indicator.gameObject;
        }

        static void World(Inventory inventory, InventoryCollector collector, InventoryStorage bag, List<GameObject> quickSlots)
        {
            // The player: hunger that food fills, a body that explosions reach, and what it wears.
            GameObject player = SceneKit.Path("Player");
            Hunger hunger = player.AddComponent<Hunger>();
            hunger.maxHunger = 20f;
            hunger.curHunger = 10f;
            hunger.foodDesired = new List<string>();
            SceneKit.Add<AudioSource>("Player/EatSounds").gameObject.tag = "EatSounds";
            player.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
            InventoryStorage worn = SceneKit.Add<InventoryStorage>("Player/Inventory/Equipment");
            worn.storageName = "Equipment";
            worn.size = (int)InvBaseItem.Slot._LastDoNotUse;
            InvEquipment equipment = SceneKit.Path("Player/Inventory").AddComponent<InvEquipment>();
            equipment.storage = worn;

            // The storages of the blocks the player uses; the panels show them.
            ChestStorage chest = SceneKit.Add<ChestStorage>("MasterDatabase/Chest");
            chest.size = 8;
            FurnaceItemStorage craftTable = SceneKit.Add<FurnaceItemStorage>("MasterDatabase/CraftTableStorage");
            craftTable.size = 9;
            FurnaceItemStorage coloring = SceneKit.Add<FurnaceItemStorage>("MasterDatabase/ColoringStorage");
            coloring.size = 3;
            inventory.craftTableStorage = craftTable.gameObject;
            inventory.coloringStorage = coloring.gameObject;

            // The tools: they follow the view; the item in a hand brings its tool to the hand's point.
            GameObject tools = SceneKit.Path("Player/Camera/Tools");
            tools.AddComponent<EventFallthrough>();
            BlockUse use = tools.AddComponent<BlockUse>();
            use.view = tools.transform;
            use.chest = chest.gameObject;
            SceneKit.Add<InvAttachmentPoint>("Player/Camera/Tools/RightHand").slot = InvBaseItem.Slot.Weapon;
            SceneKit.Add<InvAttachmentPoint>("Player/Camera/Tools/LeftHand").slot = InvBaseItem.Slot.LeftHand;
            // The Use button reaches the held tool wherever its model hangs: the camera's hand, or the model's in third person.
            inventory.tools = SceneKit.Path("Player");
            UICamera.fallThrough = tools;

            // The quick-slot bar: a tap equips, and one slot at a time is selected.
            UISlotSelector selector = SceneKit.Add<UISlotSelector>(UI + "/QuickSlots");
            selector.inventory = inventory;
            selector.slots = new UIItemSlot[quickSlots.Count];
            for (int i = 0; i < quickSlots.Count; i++)
            {
                Equip(quickSlots[i]);
                selector.slots[i] = quickSlots[i].GetComponent<UIItemSlot>();
            }

            // The HUD's quick-slot bar slides up to the inventory window while it is open and back down after.
            TweenPosition slide = inventory.quickSlotBar.AddComponent<TweenPosition>();
            slide.from = inventory.quickSlotBar.transform.localPosition;
            slide.to = slide.from + new Vector3(0f, 240f, 0f);
            slide.duration = 0.3f;
            slide.enabled = false;
            HUDController hudController = SceneKit.Add<HUDController>(UI + "/HUDController");
            hudController.tweens = new TweenPosition[] { slide };
            SceneKit.Button(UI + "/PlayerHUD/InventoryButton", hudController.gameObject, "Hide");
            SceneKit.Button(UI + "/Inventory/Close", hudController.gameObject, "Show");

            // The inventory window: the bag, whose rows past the first two are sold.
            typeof(InventoryStorage).GetField("mUnlocked", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bag, 8);
            UIInventoryItemStorage bagGrid = SceneKit.Add<UIInventoryItemStorage>(UI + "/Inventory/Bag");
            Grid(bagGrid, bag, bag.size, 4, 4);
            bagGrid.template = Resources.Load<GameObject>(BagSlotPrefab);

            // The player panel: armour and hand slots; a tap puts the item back in the bag.
            inventory.invPlayerSlots = SceneKit.Path(UI + "/Inventory/PlayerSlots");
            InvBaseItem.Slot[] wornSlots = { InvBaseItem.Slot.Hat, InvBaseItem.Slot.Shirt, InvBaseItem.Slot.Pants, InvBaseItem.Slot.Boots, InvBaseItem.Slot.LeftHand };
            foreach (InvBaseItem.Slot s in wornSlots)
            {
                UIPlayerPanelSlot panelSlot = (UIPlayerPanelSlot)SlotParts(SceneKit.Path(UI + "/Inventory/PlayerSlots/" + s), typeof(UIPlayerPanelSlot));
                panelSlot.SlotType = s;
                panelSlot.equip = equipment;
                panelSlot.inventory = collector;
            }
            RightHandPanelSlot hand = (RightHandPanelSlot)SlotParts(SceneKit.Path(UI + "/Inventory/PlayerSlots/RightHand"), typeof(RightHandPanelSlot));
            hand.SlotType = InvBaseItem.Slot.Weapon;
            hand.equip = equipment;

            // The info slot and the description it fills.
            UIInfoSlot info = (UIInfoSlot)SlotParts(SceneKit.Path(UI + "/Inventory/Info"), typeof(UIInfoSlot));
            SceneKit.Label(UI + "/Inventory/Info/Label", "?");
            GameObject about = SceneKit.Path(UI + "/Inventory/Description");
            SceneKit.Sprite(UI + "/Inventory/Description/Background", "frame");
            SceneKit.Path(UI + "/Inventory/Description/NoBuyPanel").SetActive(false);
            RecipeItemDescription description = about.AddComponent<RecipeItemDescription>();
            description.collector = collector;
            description.itemIcon = SceneKit.Add<UISlicedSprite>(UI + "/Inventory/Description/Icon");
            description.panel = about;
            SceneKit.Fill(description);
            description.purchaseButton.SetActive(false);
            description.cancelButton.SetActive(false);
            info.info = description;

            // The chest panel: hand-placed slots over the chest's storage.
            inventory.invChest = Panel("Chest", "Chest");
            UIItemStorageCustom chestSlots = inventory.invChest.AddComponent<UIItemStorageCustom>();
            chestSlots.storage = chest;
            List<UIStorageSlot> slots = new List<UIStorageSlot>();
            for (int i = 0; i < chest.size; i++)
            {
                GameObject slot = SceneKit.Path(UI + "/Inventory/Chest/Slot" + i);
                slot.transform.localPosition = new Vector3(80f * (i % 4), -80f * (i / 4), 0f);
                slots.Add((UIStorageSlot)SlotParts(slot, typeof(UIStorageSlot)));
            }
            typeof(UIItemStorageCustom).GetField("slots", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chestSlots, slots);

            // The stations' panels; what they hold is the crafting's.
            inventory.invCraftTable = Panel("CraftTable", "Craft Table");
            inventory.invFurnace = Panel("Furnace", "Furnace");
            inventory.invCauldron = Panel("Cauldron", "Cauldron");
            inventory.invAnvil = Panel("Anvil", "Anvil");
            inventory.invColoringBlock = Panel("ColoringBlock", "Coloring Block");
        }

        static GameObject Panel(string name, string title)
        {
            SceneKit.Label(UI + "/Inventory/" + name + "/Title", title);
            GameObject panel = SceneKit.Path(UI + "/Inventory/" + name);
            panel.SetActive(false);
            return panel;
        }
    }
}
