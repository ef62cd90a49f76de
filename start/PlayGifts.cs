// The "PlayingMobile" scene's diamond sinks and gifts: the verify window's confirm button, the skill reset and the
// bag's row offers, the purchase sound; the coupon dialog, the gift-code window and the window of what a code gave;
// the daily and VIP gift button with its window (a prefab), the special gift panel; the rewarded-ad panel; and the
// rating, upgrade and social buttons on the settings page.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        /// <summary>
        /// Resource path under which GiftWindow is registered as a prefab factory, and the same
        /// path that fills the gift button's window field, so the two uses stay in step only while
        /// both read this constant.
        /// </summary>
        const string GiftWindowPrefab = "UI/GiftWindow";
        /// <summary>
        /// Shared path for the SpecialAwardItem factory's registration and for the special gift
        /// panel's item prefab lookup; renaming it in one place alone would break that lookup.
        /// </summary>
        const string SpecialItemPrefab = "UI/SpecialAwardItem";

        /// <summary>
        /// Wires the scene's diamond sinks and gifts onto objects found by path, then hands the
        /// finished windows to the Inventory. Offers and panels are kept inactive while their
        /// components are added and their fields set. They are only switched on afterwards, because
        /// Unity runs a component's Awake when its object becomes active and each script should
        /// then find its references already filled.
        /// </summary>
        static void BuildGifts(Inventory inventory, GameObject settings, InventoryCollector collector, InventoryStorage bag)
        {
            SceneKit.Add<PlayingMobileSceneObject>("MasterDatabase/SceneObject").collector = collector;
            // The tag must be defined in the project's tag list, or Unity throws when it is
            // assigned here.
            SceneKit.Add<AudioSource>("MasterDatabase/PurchaseSounds").gameObject.tag = "PurchaseSounds";
            // The verify window's confirm button sends "Purchase" to the verify window's own
            // object.
            SceneKit.Button("MasterDatabase/Settings/verifyPurchaseWindow/purchaseButton", inventory.verifyPurchaseWindow.gameObject, "Purchase");

            // The skill points and their reset, bought for diamonds through the verify window.
            StatsCollector stats = settings.AddComponent<StatsCollector>();
            // Starts empty; the text is left for StatsCollector to fill.
            stats.skillPointsLabel = SceneKit.Label(UI + "/Inventory/SkillPoints", "");
            // Offer returns the object still inactive, with a NumberExperiment on it and its
            // button sending "VerifyPurchase" to itself.
            GameObject reset = Offer(UI + "/Inventory/SkillReset", "Reset skills", "Skill Reset");
            SkillResetPurchase skillReset = reset.AddComponent<SkillResetPurchase>();
            // The price experiment is the one Offer added, so the purchase and the offer read the
            // same number.
            skillReset.number = reset.GetComponent<NumberExperiment>();
            skillReset.price = SceneKit.Label(UI + "/Inventory/SkillReset/Price", "");
            skillReset.askName = "Diamond";
            // The verify name repeats the description given to Offer; "Skill Reset" must be used
            // in both places.
            reset.AddComponent<VerifyPurchaseAccess>().verifyName = "Skill Reset";
            // Activated only now, after every field above is set.
            reset.SetActive(true);

            // The bag's locked rows: the offer of the next row to buy, 4 slots each.
            StorageLockedRows rows = SceneKit.Add<StorageLockedRows>(UI + "/Inventory/Rows");
            rows.storage = bag;
            // Two buyable rows. The loop builds one per entry, so the size set here is the only
            // count to change.
            rows.storageRows = new StorageLockedRows.StorageRow[2];
            for (int i = 0; i < rows.storageRows.Length; i++)
            {
                // Rows are numbered from 3: i = 0 gives Row3 and i = 1 gives Row4.
                string path = UI + "/Inventory/Rows/Row" + (i + 3);
                GameObject row = Offer(path, "Unlock row " + (i + 3), "Storage Row");
                // The price grows by 30 a row: Row3 costs 30 and Row4 costs 60. It is set after
                // Offer has added the component.
                row.GetComponent<NumberExperiment>().Value = 30 * (i + 1);
                StorageRowPurchase purchase = row.AddComponent<StorageRowPurchase>();
                purchase.rows = rows;
                purchase.storage = bag;
                // Every purchase unlocks four slots at once.
                purchase.unlockCount = 4;
                purchase.number = row.GetComponent<NumberExperiment>();
                purchase.price = SceneKit.Label(path + "/Price", "");
                purchase.askName = "Diamond";
                row.AddComponent<VerifyPurchaseAccess>().verifyName = "Storage Row";
                rows.storageRows[i] = new StorageLockedRows.StorageRow();
                rows.storageRows[i].row = row;
                // The unlock size steps by four: 8 for Row3 and 12 for Row4, in step with
                // unlockCount.
                rows.storageRows[i].unlockSize = 8 + 4 * i;
                row.SetActive(true);
            }
            // Assigned only after the loop, so the Inventory never sees a half-filled storageRows
            // array.
            inventory.playerLockedRows = rows;

            // The coupon dialog: the digits typed are the coupon's code.
            HudButton("Coupon", "Coupon", settings, "ShowRedeemCoupon");
            // The coupon dialog is stored in the Inventory's petName fields.
            inventory.petNameWindow = SceneKit.Path(Shop + "/Coupon");
            inventory.petNameTitle = SceneKit.Label(Shop + "/Coupon/Title", "");
            UIInput couponInput = SceneKit.Add<UIInput>(Shop + "/Coupon/Code");
            couponInput.label = SceneKit.Label(Shop + "/Coupon/Code/Label", "");
            // One label backs both couponCode and petNameWindowLabel, so the typed digits reach
            // both fields.
            inventory.couponCode = couponInput.label;
            inventory.petNameWindowLabel = couponInput.label;
            // Its own OK button; the Inventory's couponMessage is the one the name dialog's OK carries.
            SceneKit.Button(Shop + "/Coupon/Ok", settings, "RedeemCoupon");
            SceneKit.Label(Shop + "/Coupon/Ok/Label", "OK");
            // Hidden only after its children are wired; the HUD's "ShowRedeemCoupon" message opens
            // it.
            inventory.petNameWindow.SetActive(false);
            // Each of the message window's three buttons is found by child name and gets a UILabel
            // on its "Label" child.
            inventory.messageWindow.accept.button = MessageButton(inventory.messageWindow, "Accept");
            inventory.messageWindow.cancel.button = MessageButton(inventory.messageWindow, "Cancel");
            inventory.messageWindow.ok.button = MessageButton(inventory.messageWindow, "Ok");

            // The gift-code window, whose opener shows only while the server has codes open.
            GameObject exchangeWindow = SceneKit.Path(Shop + "/Exchange");
            GameObject opener = SceneKit.Path(UI + "/PlayerHUD/GiftCode");
            // ShowExchange receives the opener's label and a collider it can switch to show or
            // hide the button.
            ShowExchange show = opener.AddComponent<ShowExchange>();
            show.lb = SceneKit.Label(UI + "/PlayerHUD/GiftCode/Label", "Gift code");
            show.btnCollider = opener.AddComponent<BoxCollider>();
            UIButtonTween open = opener.AddComponent<UIButtonTween>();
            open.tweenTarget = exchangeWindow;
            open.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            LDExchange exchange = exchangeWindow.AddComponent<LDExchange>();
            UIInput codeInput = SceneKit.Add<UIInput>(Shop + "/Exchange/Code");
            codeInput.label = SceneKit.Label(Shop + "/Exchange/Code/Label", "");
            exchange.DuiHuanLabel = codeInput.label;
            // Holds the tip's starting text, shown until a code is typed.
            exchange.DianJiTip = SceneKit.Label(Shop + "/Exchange/Tip", "点击输入兑换码");
            exchange.inventoryCollector = collector;
            // Starts empty; LDExchange is handed a list rather than null.
            exchange.ListgameItem = new List<InvGameItem>();
            // "Get" sends "ButtonClick" to the window itself, where LDExchange sits.
            SceneKit.Button(Shop + "/Exchange/Get", exchangeWindow, "ButtonClick");
            SceneKit.Label(Shop + "/Exchange/Get/Label", "Get");
            exchangeWindow.SetActive(false);

            // What a code gave: a row an item.
            GameObject given = SceneKit.Path(Shop + "/ExchangeItems");
            ExchangeItemWindow givenWindow = given.AddComponent<ExchangeItemWindow>();
            // The grid lays out the item rows and the template is the model row.
            givenWindow.grid = SceneKit.Add<UIGrid>(Shop + "/ExchangeItems/Grid");
            givenWindow.template = SceneKit.Path(Shop + "/ExchangeItems/Item");
            SceneKit.Sprite(Shop + "/ExchangeItems/Item/Icon", "");
            SceneKit.Label(Shop + "/ExchangeItems/Item/Label", "");
            // The template's Icon and Label are made before it is hidden, so it keeps both while
            // its own row stays out of view.
            givenWindow.template.SetActive(false);
            // Close sends "GameMode" to the settings object, like the other shop windows' Close
            // buttons.
            MenuClose(Shop + "/ExchangeItems/Close", settings, "GameMode");
            inventory.ExchangeItemWindow = given;
            given.SetActive(false);

            // The daily and VIP gifts: the button lights while a gift is due; its window is made on first use.
            Engine.RegisterPrefab(GiftWindowPrefab, GiftWindow);
            Engine.RegisterPrefab(SpecialItemPrefab, SpecialAwardItem);
            GameObject giftButton = SceneKit.Path(UI + "/PlayerHUD/DailyGift");
            SceneKit.Label(UI + "/PlayerHUD/DailyGift/Label", "Daily gift");
            SceneKit.Sprite(UI + "/PlayerHUD/DailyGift/Light", "light");
            GiftButton gift = giftButton.AddComponent<GiftButton>();
            // Attention sits on the same Light object as the "light" sprite made just above.
            gift.buttonLight = SceneKit.Add<Attention>(UI + "/PlayerHUD/DailyGift/Light");
            gift.window = Resources.Load<GameObject>(GiftWindowPrefab);
            // The Gifts object under the shop camera is handed to the button as the parent for its
            // window.
            gift.parent = SceneKit.Path(Shop + "/Gifts");
            inventory.giftButton = giftButton;

            // The server's special gift, asked for when the world starts.
            GameObject special = SceneKit.Path(Shop + "/SpecialGift");
            special.SetActive(false);
            SpecialGiftInventory specialGift = special.AddComponent<SpecialGiftInventory>();
            specialGift.settings = inventory;
            specialGift.collector = collector;
            specialGift.specialGiftPanel = SceneKit.Path(Shop + "/SpecialGift/Panel");
            specialGift.titleLabel = SceneKit.Label(Shop + "/SpecialGift/Panel/Title", "");
            specialGift.desLabel = SceneKit.Label(Shop + "/SpecialGift/Panel/Des", "");
            specialGift.NormalTable = SceneKit.Add<UIGrid>(Shop + "/SpecialGift/Panel/Items");
            // listTable and NormalTable point at the same Items object, once as a GameObject and
            // once as a UIGrid.
            specialGift.listTable = specialGift.NormalTable.gameObject;
            // The draggable panel is on the same Items object as the grid.
            specialGift._UIDraggablePanel = SceneKit.Add<UIDraggablePanel>(Shop + "/SpecialGift/Panel/Items");
            // The load must return an object, or GetComponent is called on null and this line
            // throws.
            specialGift.itemPrefab = Resources.Load<GameObject>(SpecialItemPrefab).GetComponent<SpecialAwardItem>();
            // "Get" sends "Receive" to the special object, and the button's object is also kept as
            // ReciveButton.
            specialGift.ReciveButton = SceneKit.Button(Shop + "/SpecialGift/Panel/Get", special, "Receive").gameObject;
            SceneKit.Label(Shop + "/SpecialGift/Panel/Get/Label", "Get");
            MenuClose(Shop + "/SpecialGift/Panel/Close", special, "closeGiftInventoryWindows");
            // Only the inner panel is hidden, so the root can wake and run while nothing shows.
            // The Inventory keeps the panel to open later.
            specialGift.specialGiftPanel.SetActive(false);
            inventory.SpecialGiftDialog = specialGift.specialGiftPanel;
            special.SetActive(true);

            // The rewarded ad for diamonds.
            GameObject ad = SceneKit.Path(Shop + "/AskAD");
            // Never switched back on here; the FreeDiamond button's tween with EnableThenPlay
            // enables it when touched.
            ad.SetActive(false);
            AskADPanel askAd = ad.AddComponent<AskADPanel>();
            askAd.showText = SceneKit.Label(Shop + "/AskAD/Text", "");
            askAd.askAdEnum = AskADPanel.AskAdPanelEnum.PurchaseAD;
            inventory.AskADPanelWindow = ad;
            // "Watch" sends "ShowFunc" to the panel's object, where AskADPanel sits.
            SceneKit.Button(Shop + "/AskAD/Watch", ad, "ShowFunc");
            SceneKit.Label(Shop + "/AskAD/Watch/Label", "Watch");
            GameObject adOpener = SceneKit.Path(UI + "/PlayerHUD/FreeDiamond");
            SceneKit.Label(UI + "/PlayerHUD/FreeDiamond/Label", "Free diamond");
            UIButtonTween openAd = adOpener.AddComponent<UIButtonTween>();
            openAd.tweenTarget = ad;
            openAd.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;

            // The settings page's rating and social buttons.
            const string Social = "UI Root (2D)/SettingsCamera/Social";
            // The Rate button sends "ToComment" to the object that IOSComment was added to.
            SceneKit.Button(Social + "/Rate", SceneKit.Add<IOSComment>(Social + "/Rate").gameObject, "ToComment");
            SceneKit.Label(Social + "/Rate/Label", "Rate us");
            TwitterFollow twitter = SceneKit.Add<TwitterFollow>(Social + "/Twitter");
            // Both social ids are fixed strings in the code.
            twitter.userId = "voxelgame";
            SceneKit.Button(Social + "/Twitter", twitter.gameObject, "Follow");
            SceneKit.Label(Social + "/Twitter/Label", "Follow");
            // The Facebook entry gets no button here, only a label and its FacebookLike and
            // IfFacebook components.
            SceneKit.Add<FacebookLike>(Social + "/Facebook").pageId = "voxelgame";
            SceneKit.Label(Social + "/Facebook/Label", "Like");
            SceneKit.Add<IfFacebook>(Social + "/Facebook");
            // IOSDisappear is on the whole Social group, not on one button.
            SceneKit.Add<IOSDisappear>(Social);
            // "Full version" sends "ByFull" to the settings object.
            SceneKit.Button(Social + "/Upgrade", settings, "ByFull");
            SceneKit.Label(Social + "/Upgrade/Label", "Full version");
        }

        /// <summary>
        /// Returns the window's child button named by name; its "Label" child gets a fresh UILabel,
        /// and nothing else is added.
        /// </summary>
        static GameObject MessageButton(MessageWindowModifier window, string name)
        {
            GameObject button = SceneKit.Child(window.gameObject, name);
            SceneKit.Child(button, "Label").AddComponent<UILabel>();
            return button;
        }

        /// <summary>An offer bought through the verify window: its button, label and price experiment; left closed while it is wired.</summary>
        static GameObject Offer(string path, string text, string description)
        {
            GameObject offer = SceneKit.Path(path);
            offer.SetActive(false);
            SceneKit.Label(path + "/Label", text);
            offer.AddComponent<NumberExperiment>();
            SceneKit.Button(path, offer, "VerifyPurchase");
            return offer;
        }

        /// <summary>The daily gift window: seven days of two awards, the VIP awards, the get and buy-VIP buttons.</summary>
        static GameObject GiftWindow()
        {
            // Built inactive, so GiftInventory and the award cells are wired before any of their
            // Awake methods run.
            GameObject window = new GameObject("GiftWindow");
            window.SetActive(false);
            GiftInventory gifts = window.AddComponent<GiftInventory>();
            gifts.NormalTable = SceneKit.Child(window, "Normal").transform;
            // Fourteen cells, Award0 to Award13, under "Normal"; the VIP table below gets Award0
            // and Award1.
            for (int i = 0; i < 14; i++) AwardCell(SceneKit.Child(gifts.NormalTable.gameObject, "Award" + i));
            gifts.VIPTable = SceneKit.Child(window, "Vip").transform;
            for (int i = 0; i < 2; i++) AwardCell(SceneKit.Child(gifts.VIPTable.gameObject, "Award" + i));
            gifts._UIDraggablePanel = gifts.NormalTable.gameObject.AddComponent<UIDraggablePanel>();
            SceneKit.Fill(gifts);
            gifts.ReciveButton.AddComponent<BoxCollider>();
            // Reparented under the button so the label moves and hides along with it.
            gifts.ReciveButtonLabel.transform.parent = gifts.ReciveButton.transform;
            // Returned active, unlike the offers, which their builders switch on themselves.
            window.SetActive(true);
            return window;
        }

        /// <summary>
        /// Makes one award cell. Its scale tween and VIP fade are added disabled, so neither plays
        /// until turned on, and the VIP sprite starts hidden.
        /// </summary>
        static void AwardCell(GameObject cell)
        {
            AwardItem award = cell.AddComponent<AwardItem>();
            award.itemClick = cell.AddComponent<RecipeItemClick>();
            award.scale = cell.AddComponent<TweenScale>();
            award.scale.enabled = false;
            SceneKit.Fill(award);
            // vipSprite is read after Fill; the fade is added to that sprite's own object.
            award.vipTweenAlpha = award.vipSprite.gameObject.AddComponent<TweenAlpha>();
            award.vipTweenAlpha.enabled = false;
            award.vipSprite.enabled = false;
        }

        /// <summary>
        /// The factory behind SpecialItemPrefab. It returns a cell with SpecialAwardItem and its
        /// click handler, filled in by SceneKit.Fill.
        /// </summary>
        static GameObject SpecialAwardItem()
        {
            GameObject cell = new GameObject("SpecialAwardItem");
            SpecialAwardItem item = cell.AddComponent<SpecialAwardItem>();
            item.itemClick = cell.AddComponent<RecipeItemClick>();
            SceneKit.Fill(item);
            return cell;
        }
    }
}
