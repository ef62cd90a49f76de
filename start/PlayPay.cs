// The "PlayingMobile" scene's shop: the HUD's shop, gift and VIP buttons; the diamond window with its online and
// text-message tabs; the gift bag with a tab for each bundle; the buy dialog; the VIP and charge-failed windows;
// the payment delivery (LDIAP, with the delivery of orders left unfinished) and the billing callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        /// <summary>
        /// Order matters: Packs returns the row transforms in this order. Each name is also the
        /// child path under Net/, so "Diamond_100" is found at Net/Diamond_100.
        /// </summary>
        static readonly GameCommon.payType[] netPacks = { GameCommon.payType.Diamond_100, GameCommon.payType.Diamond_450, GameCommon.payType.Diamond_700, GameCommon.payType.Diamond_1650, GameCommon.payType.Diamond_2550 };
        /// <summary>
        /// The text-message tab offers only the three smallest packs, all of which the online list
        /// also has.
        /// </summary>
        static readonly GameCommon.payType[] messagePacks = { GameCommon.payType.Diamond_100, GameCommon.payType.Diamond_450, GameCommon.payType.Diamond_700 };
        /// <summary>
        /// Each entry is the message its tab sends. With "Load" removed it is also the tab's path
        /// and label, so "LoadGiftBag4" makes Tabs/GiftBag4. Indexes 0, 1 and 7 are read by
        /// BuildPay, so the list needs at least eight entries.
        /// </summary>
        static readonly string[] bundleTabs = { "LoadNewPlayerGift", "LoadAncientRelics", "LoadDustyTreasures", "LoadGiftBag4", "LoadGiftBag5", "LoadGiftBag6", "LoadGiftBag7", "LoadGiftBag8" };

        /// <summary>The shop's windows have a camera of their own: opening one turns the HUD's camera off.</summary>
        const string Shop = "UI Root (2D)/ShopCamera";

        /// <summary>
        /// Wires the shop under its own camera: the payment objects, the HUD openers, the diamond
        /// window, the store items, the gift bag, the buy dialog and the charge-failed window. The
        /// four shop windows are switched off together only at the end, after every field is set.
        /// </summary>
        static void BuildPay(Inventory inventory, GameObject settings, InventoryCollector collector)
        {
            // Camera and UICamera go on the Shop root, so the shop draws and takes touches on its
            // own.
            SceneKit.Add<Camera>(Shop);
            SceneKit.Add<UICamera>(Shop);
            MenuScene.BillingCallbacks();
            // The account system's prefab, which the delivery of unfinished orders makes; the game has it whichever scene comes first.
            Engine.RegisterPrefab("Prefabs/UserSystem", delegate
            {
                GameObject go = new GameObject("UserSystem");
                go.AddComponent<AccountSystem>();
                return go;
            });
            // LDIAP, AddVIP and checkUnfinishedConsume share one object under MasterDatabase.
            GameObject iap = SceneKit.Path("MasterDatabase/LDIAP");
            iap.AddComponent<LDIAP>();
            iap.AddComponent<AddVIP>();
            iap.AddComponent<checkUnfinishedConsume>();
            // The waiting window hides itself when it wakes.
            WaitingWindow waiting = SceneKit.Add<WaitingWindow>(Shop + "/Waiting");
            waiting.labNotify = SceneKit.Label(Shop + "/Waiting/Label", "");
            // The Notify label starts empty.
            SceneKit.Add<Notify>(Shop + "/Notify").label = SceneKit.Label(Shop + "/Notify/Label", "");

            // The HUD's openers.
            HudButton("Shop", "Buy diamonds", settings, "ShowPurchaseDiamond");
            HudButton("Gifts", "Gift packs", settings, "ShowGiftBag");
            GameObject vip = SceneKit.Path(UI + "/PlayerHUD/VIP");
            SceneKit.Label(UI + "/PlayerHUD/VIP/Label", "VIP");
            // The VIP opener has no message button; its PayBtnController carries the VIP order,
            // with IsNetPay left at its default.
            vip.AddComponent<AddVIP>();
            vip.AddComponent<PayBtnController>().orderId = GameCommon.payType.VIP;

            // The diamond window: a pay button for each pack, online or by text message.
            GameObject shop = SceneKit.Path(Shop + "/PurchaseDiamonds");
            LDPurchaseDiamondsWindow window = shop.AddComponent<LDPurchaseDiamondsWindow>();
            // Tab gives each option a checkbox and collider; the two messages go to the diamond
            // window's object.
            window.Option_net = Tab(Shop + "/PurchaseDiamonds/OptionNet", "Online", shop, "showNetWindow");
            window.Option_message = Tab(Shop + "/PurchaseDiamonds/OptionMessage", "Text message", shop, "showMessageWindow");
            window.netItems = SceneKit.Path(Shop + "/PurchaseDiamonds/Net");
            window.messageItems = SceneKit.Path(Shop + "/PurchaseDiamonds/Message");
            // Online rows pass true and message rows false, and that value becomes each
            // PayBtnController's IsNetPay.
            window.netItems_Ttansf = Packs(Shop + "/PurchaseDiamonds/Net/", netPacks, true);
            window.messageItems_Ttansf = Packs(Shop + "/PurchaseDiamonds/Message/", messagePacks, false);
            // The first-purchase marks: the online 100, 700 and 2550 packs (places 2 to 4), the text-message packs
            // (places 0, 1 and 5).
            window.FirstPurchase_Sprite = new GameObject[6];
            window.FirstPurchase_Des = new GameObject[6];
            string[] marked = { "Message/Diamond_100", "Message/Diamond_450", "Net/Diamond_100", "Net/Diamond_700", "Net/Diamond_2550", "Message/Diamond_700" };
            for (int i = 0; i < marked.Length; i++)
            {
                // For example, i = 2 gives ".../PurchaseDiamonds/Net/Diamond_100", the row Packs
                // made for the online 100 pack.
                string row = Shop + "/PurchaseDiamonds/" + marked[i];
                window.FirstPurchase_Sprite[i] = SceneKit.Sprite(row + "/FirstPurchase", "shouchong").gameObject;
                window.FirstPurchase_Des[i] = SceneKit.Label(row + "/FirstPurchaseDes", "首充双倍").gameObject;
            }
            MenuClose(Shop + "/PurchaseDiamonds/Close", settings, "ShowPurchaseDiamond");

            // The store (Unibill): a diamond pack in the diamond window, the creative mode among the inventory's tabs.
            SceneKit.Add<InitUnibiller>("MasterDatabase/InitUnibiller");
            PurchasePack pack = SceneKit.Add<PurchasePack>(Shop + "/PurchaseDiamonds/Store");
            // The store pack's SKU is tied to a fixed count of 100 diamonds.
            pack.sku = "diamond_pack_100";
            pack.diamondCount = 100;
            pack.title = SceneKit.Label(Shop + "/PurchaseDiamonds/Store/Title", "Store");
            pack.countLabel = SceneKit.Label(Shop + "/PurchaseDiamonds/Store/Count", "");
            pack.priceLabel = SceneKit.Label(Shop + "/PurchaseDiamonds/Store/Price", "");
            SceneKit.Button(Shop + "/PurchaseDiamonds/Store", pack.gameObject, "Purchase");
            IAPInventory skus = SceneKit.Add<IAPInventory>("MasterDatabase/IAPInventory");
            IAPInventory.Reference creativeSku = new IAPInventory.Reference();
            creativeSku.type = IAPInventory.ManagedType.Creative;
            creativeSku.sku = "creative_mode";
            // The managed list gets one entry, the creative mode, matched to the BuyCreative tab
            // by its Creative type.
            skus.managedSKUReference.Add(creativeSku);
            SceneKit.Add<UITable>(UI + "/Inventory/Tabs");
            // Bag starts as the checked tab.
            SceneKit.Add<UICheckbox>(UI + "/Inventory/Tabs/Bag").isChecked = true;
            SceneKit.Label(UI + "/Inventory/Tabs/Bag/Label", "Bag");
            PurchaseService creative = SceneKit.Add<PurchaseService>(UI + "/Inventory/Tabs/BuyCreative");
            creative.skuType = IAPInventory.ManagedType.Creative;
            creative.title = SceneKit.Label(UI + "/Inventory/Tabs/BuyCreative/Title", "Creative");
            creative.priceLabel = SceneKit.Label(UI + "/Inventory/Tabs/BuyCreative/Price", "");
            SceneKit.Button(UI + "/Inventory/Tabs/BuyCreative", creative.gameObject, "Purchase");
            creative.creativeButton = SceneKit.Path(UI + "/Inventory/Tabs/Creative");
            creative.creativeButton.AddComponent<UICheckbox>();
            SceneKit.Label(UI + "/Inventory/Tabs/Creative/Label", "Creative");
            // The Creative tab starts hidden and is handed to PurchaseService as its
            // creativeButton.
            creative.creativeButton.SetActive(false);
            inventory.purchaseDiamondWindow = shop;

            // The gift bag: a tab for each bundle, its five item slots, the buy button.
            GameObject bag = SceneKit.Path(Shop + "/GiftBag");
            sortButton tabs = SceneKit.Add<sortButton>(Shop + "/GiftBag/Tabs");
            tabs.grid = tabs.gameObject.AddComponent<UIGrid>();
            for (int i = 0; i < bundleTabs.Length; i++)
            {
                GameObject tab = Tab(Shop + "/GiftBag/Tabs/" + bundleTabs[i].Replace("Load", ""), bundleTabs[i].Replace("Load", ""), bag, bundleTabs[i]);
                // Index 0 is NewPlayerGift and index 1 is AncientRelics; index 7, GiftBag8, keeps
                // the whole tab object.
                if (i == 0) tabs.gift1Box = tab.GetComponent<UICheckbox>();
                if (i == 1) tabs.gift2Box = tab.GetComponent<UICheckbox>();
                if (i == 7) tabs.gift8 = tab;
            }
            // Reads gift1Box, so it has to follow the loop.
            tabs.xinshouGift = tabs.gift1Box.gameObject;
            tabs.gift8BG = SceneKit.Path(Shop + "/GiftBag/Tabs/GiftBag8Background");
            LoadGiftItem gifts = bag.AddComponent<LoadGiftItem>();
            // GiftSlots makes five slots, Items/Item0 to Item4, in list order.
            gifts.list = GiftSlots(Shop + "/GiftBag/Items/");
            gifts.GiftItemIcon1 = SceneKit.Add<UISlicedSprite>(Shop + "/GiftBag/Icon1").gameObject;
            gifts.GiftItemIcon2 = SceneKit.Add<UISlicedSprite>(Shop + "/GiftBag/Icon2").gameObject;
            gifts.inventoryCollector = collector;
            gifts.sort = tabs;
            // sort and sortTab both point at the same sortButton.
            gifts.sortTab = tabs;
            gifts.label = SceneKit.Label(Shop + "/GiftBag/Title", "");
            gifts.desLabel = SceneKit.Label(Shop + "/GiftBag/Des", "");
            gifts.lableOnlyBuyOnce = SceneKit.Label(Shop + "/GiftBag/OnlyOnce", "");
            // "Buy" sends "SlotStorage" to the bag, and its caption UILabel sits on the button
            // object itself.
            gifts.buyLabel = SceneKit.Button(Shop + "/GiftBag/Buy", bag, "SlotStorage").gameObject.AddComponent<UILabel>();
            MenuClose(Shop + "/GiftBag/Close", settings, "GameMode");
            inventory.giftBag = bag;

            // The buy dialog: title, description, the first-purchase hint, the items, the pay buttons.
            GameObject dialog = SceneKit.Path(Shop + "/ChargeOption");
            LDChangeBuyGift buy = dialog.AddComponent<LDChangeBuyGift>();
            buy.title = SceneKit.Label(Shop + "/ChargeOption/Title", "");
            buy.des = SceneKit.Label(Shop + "/ChargeOption/Des", "");
            buy.FP_des = SceneKit.Label(Shop + "/ChargeOption/FirstPurchase", "");
            buy.Shadow1 = SceneKit.Add<UISlicedSprite>(Shop + "/ChargeOption/Shadow");
            // The dialog gets its own five slots under ChargeOption/Items.
            buy.GiftItems = GiftSlots(Shop + "/ChargeOption/Items/");
            buy.messagePayBtn = PayButton(Shop + "/ChargeOption/MessagePay", "Pay by text message");
            buy.netPayBtn = PayButton(Shop + "/ChargeOption/NetPay", "Pay online");
            buy.OnePayBtn = PayButton(Shop + "/ChargeOption/Pay", "Pay");
            // This reads the UILabel that PayButton's label call left on Pay/Label.
            buy.OnePayLab = SceneKit.Path(Shop + "/ChargeOption/Pay/Label").GetComponent<UILabel>();
            MenuClose(Shop + "/ChargeOption/Close", settings, "GameMode");
            inventory.ChargeOptionWindow = dialog;
            inventory.ChangeBuyGift = buy;

            ChargeFailedWindow failed = SceneKit.Add<ChargeFailedWindow>(Shop + "/ChargeFailed");
            failed.tipText = SceneKit.Label(Shop + "/ChargeFailed/Tip", "Charge Failed");
            MenuClose(Shop + "/ChargeFailed/Close", settings, "GameMode");
            inventory.chargeFailedWindow = failed.gameObject;

            foreach (GameObject go in new GameObject[] { shop, bag, dialog, failed.gameObject })
                go.SetActive(false);
        }

        /// <summary>
        /// The label path is built from name, so each HUD button must have a "Label" child under
        /// PlayerHUD/name.
        /// </summary>
        static GameObject HudButton(string name, string text, GameObject target, string functionName)
        {
            SceneKit.Label(UI + "/PlayerHUD/" + name + "/Label", text);
            return SceneKit.Button(UI + "/PlayerHUD/" + name, target, functionName).gameObject;
        }

        /// <summary>
        /// Every close button shows the same "Close" caption.
        /// </summary>
        static void MenuClose(string path, GameObject target, string functionName)
        {
            SceneKit.Button(path, target, functionName);
            SceneKit.Label(path + "/Label", "Close");
        }

        /// <summary>A tab: a checkbox with a collider and a label, sending functionName to target when touched.</summary>
        static GameObject Tab(string path, string text, GameObject target, string functionName)
        {
            GameObject tab = SceneKit.Button(path, target, functionName).gameObject;
            tab.AddComponent<UICheckbox>();
            tab.AddComponent<BoxCollider>();
            SceneKit.Label(path + "/Label", text);
            return tab;
        }

        /// <summary>A pay button per pack, named after its pay type and labelled with its pack and price.</summary>
        static Transform[] Packs(string parent, GameCommon.payType[] packs, bool netPay)
        {
            Transform[] rows = new Transform[packs.Length];
            for (int i = 0; i < packs.Length; i++)
            {
                // The pack's name and price come from the enum's numeric value.
                GameCommon.MyCommonData data = GameCommon.getDataByOrder((int)packs[i]);
                GameObject row = SceneKit.Path(parent + packs[i]);
                PayBtnController pay = row.AddComponent<PayBtnController>();
                pay.orderId = packs[i];
                pay.IsNetPay = netPay;
                // The label joins the pack's name and price with a yuan sign, such as "<name>
                // <price>元" for Diamond_100.
                SceneKit.Label(parent + packs[i] + "/Label", data.name + " " + data.price + "元");
                rows[i] = row.transform;
            }
            return rows;
        }

        /// <summary>
        /// Builds five gift slots under parent, Item0 to Item4, each with an Icon sprite and empty
        /// Count and Label texts.
        /// </summary>
        static List<GiftItem> GiftSlots(string parent)
        {
            List<GiftItem> slots = new List<GiftItem>();
            for (int i = 0; i < 5; i++)
            {
                GiftItem slot = SceneKit.Add<GiftItem>(parent + "Item" + i);
                slot.Icon = SceneKit.Add<UISprite>(parent + "Item" + i + "/Icon");
                slot.Count = SceneKit.Label(parent + "Item" + i + "/Count", "");
                slot.Label = SceneKit.Label(parent + "Item" + i + "/Label", "");
                slots.Add(slot);
            }
            return slots;
        }

        /// <summary>
        /// Labels the path first, then adds a UIButtonMessage with no target or function set here.
        /// </summary>
        static UIButtonMessage PayButton(string path, string text)
        {
            SceneKit.Label(path + "/Label", text);
            return SceneKit.Add<UIButtonMessage>(path);
        }
    }
}
