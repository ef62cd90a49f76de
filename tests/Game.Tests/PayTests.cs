/*
 * Runs the payment flows against the test game server, whose ServerState records accounts, trades,
 * VIP end dates and diamond ledgers for the assertions. A purchase creates a trade whose id the
 * game keeps in LDGameState.CurrentTradeId. PaySucceeds then marks that trade paid on the server
 * and sends the billing result to the SDKService object, which delivers diamonds, items or VIP.
 * Without PaySucceeds the billing reports failure, so several tests first see a refused payment
 * and an unchanged balance.
 */
using System;
using System.IO;
using GameServer;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop behind the Start button's check, with the game server stand-in up: buy dialogs, payments refused by
    /// the billing stand-ins, and payments a test makes succeed (the channel's notice to the server, then the Android
    /// side's message to the game), delivery, unfinished orders, the diamond ledger, store purchases.
    /// </summary>
    public class PayTests : ServerTest
    {
        const string UI = "UI Root (2D)/Camera";
        const string Shop = "UI Root (2D)/ShopCamera";

        /// <summary>Launched at the Menu with a server account, then into the world of a new character.</summary>
        void EnterWorld()
        {
            // A fresh server account is made current before the menu loads.
            LDUtil.UserID = server.state.NewAccount().userId;
            Engine.LoadScene("Menu");
            Player.Wait(0.5f);
            // The diamond prefs are reloaded before the character exists. Buyer is then made the
            // default, so loading PlayingMobile enters its world without the character panel.
            DiamondDataPrefs.Reload();
            CharPrefs.Create("Buyer");
            PlayerPrefs.SetString("DefaultCharacter", "Buyer");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(2f);
        }

        /// <summary>The channel tells the server the trade was paid; the carrier SDK tells the game, as UnitySendMessage does.</summary>
        static void PaySucceeds(ServerState state)
        {
            string trade = LDGameState.CurrentTradeId;
            Assert.True(state.PayTrade(trade));
            // The message is the trade id followed by two pipe-separated fields; the test always
            // sends 1 and 0.
            GameObject.Find("SDKService").SendMessage("OnBillingResult", trade + "|1|0");
            Player.Wait(1f);
            // Within a second the game must report delivery back to the server's record of the
            // trade.
            Assert.True(state.trades[trade].delivered);
        }

        [Fact]
        public void BuyDialogShowsThePacksAndARefusedPaymentLeavesTheBalance()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/Gifts"));
            Assert.True(Player.Click(Shop + "/GiftBag/Tabs/AncientRelics"));
            Assert.True(Player.Click(Shop + "/GiftBag/Buy"));
            string screen = Player.Screen();
            Assert.Contains(Shop + "/ChargeOption/Title: Buy Items", screen);
            Assert.Contains(Shop + "/ChargeOption/Des: Cost 8 get 远古遗物", screen);

            // A diamond sink short of 500 diamonds offers the 700 pack, with its first-purchase bonus.
            Inventory.Instance.ShowMoreDiamond(500);
            screen = Player.Screen();
            Assert.Contains(Shop + "/ChargeOption/Title: Diamond is insufficient", screen);
            Assert.Contains(Shop + "/ChargeOption/Des: Cost 30 get 700钻石", screen);
            Assert.Contains(Shop + "/ChargeOption/FirstPurchase: Buy first time get 700 more diamonds", screen);

            Assert.True(Player.Click(Shop + "/ChargeOption/Pay"));
            Player.Wait(1f);
            screen = Player.Screen();
            Assert.Contains(Shop + "/Notify/Label: Pay failed", screen);
            Assert.DoesNotContain("ChargeOption", screen);
            // With nothing paid, the balance stays 0, and the trade's orderId holds the
            // 700-diamond pack type.
            Assert.Equal(0, DiamondManager.value);
            Trade trade = server.state.trades[LDGameState.CurrentTradeId];
            Assert.Equal((int)GameCommon.payType.Diamond_700, trade.orderId);
            Assert.False(trade.paid);
        }

        [Fact]
        public void MenuShopOffersAPackForTheCostAndARefusedPaymentClosesIt()
        {
            LDUtil.UserID = server.state.NewAccount().userId;
            CharPrefs.Create("Ann");
            CharPrefs.Create("Bob");
            Engine.LoadScene("Menu");
            Player.Wait(1f);
            MenuTests.OpenCharacterPanel();
            Assert.True(Player.Click(MenuScene.Menu + "/Characters/List/NewProfile(Clone)"));
            Assert.True(Player.Type(MenuScene.Menu + "/NewCharacter/Name Cara"));
            Assert.True(Player.Click(MenuScene.Menu + "/NewCharacter/Create"));
            // With two characters already saved, creating another opens the cost panel. Confirming
            // it with no diamonds offers the 1650-diamond pack for 68 yuan.
            Assert.True(Player.Click(MenuScene.Menu + "/CostPanel/Yes"));
            Assert.Contains(MenuScene.Menu + "/BuyDiamond/Panel/Tip: 花费68元购买1650钻石", Player.Screen());

            Assert.True(Player.Click(MenuScene.Menu + "/BuyDiamond/Panel/Pay"));
            Player.Wait(1f);
            string screen = Player.Screen();
            Assert.Contains("UI Root/Camera/Notify/Label: Pay failed", screen);
            Assert.DoesNotContain("BuyDiamond/Panel", screen);
            Assert.Equal(0, DiamondManager.value);
        }

        [Fact]
        public void TheTextMessageTabListsItsPacks()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/Shop"));
            Assert.True(Player.Click(Shop + "/PurchaseDiamonds/OptionMessage"));
            string screen = Player.Screen();
            // The text-message tab lists its packs under Message, and neither the Net list nor any
            // first-purchase notice is shown.
            Assert.Contains(Shop + "/PurchaseDiamonds/Message/Diamond_700/Label: ", screen);
            Assert.DoesNotContain(Shop + "/PurchaseDiamonds/Net/", screen);
            Assert.DoesNotContain("FirstPurchase", screen);
        }

        [Fact]
        public void PaidDiamondPackIsDeliveredWithTheFirstPurchaseBonusOnce()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/Shop"));
            Assert.True(Player.Click(Shop + "/PurchaseDiamonds/Net/Diamond_100"));
            Player.Wait(1f);
            Assert.Equal(0, DiamondManager.value);

            // The first paid 100 pack credits 200, and the second only 120, so the first-purchase
            // extra is granted once: 200 + 120 = 320.
            PaySucceeds(server.state);
            Assert.Equal(200, DiamondManager.value);
            Assert.Contains("Pay successful", Player.Screen());

            Assert.True(Player.Click(UI + "/PlayerHUD/Shop"));
            Assert.True(Player.Click(Shop + "/PurchaseDiamonds/Net/Diamond_100"));
            Player.Wait(1f);
            PaySucceeds(server.state);
            Assert.Equal(320, DiamondManager.value);
        }

        [Fact]
        public void PaidGiftPackPutsItsItemsInTheBag()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/Gifts"));
            Assert.True(Player.Click(Shop + "/GiftBag/Tabs/AncientRelics"));
            Assert.True(Player.Click(Shop + "/GiftBag/Buy"));
            Assert.True(Player.Click(Shop + "/ChargeOption/Pay"));
            Player.Wait(1f);
            InventoryCollector bag = GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>();
            // Before payment the bag holds no Iron Hammer. Paying delivers the pack's tools and
            // leaves the diamond balance at 0.
            Assert.Equal(0, bag.Count("Iron Hammer", 0));

            PaySucceeds(server.state);
            Assert.True(bag.Count("Iron Hammer", 0) > 0);
            Assert.True(bag.Count("Iron Shovel", 0) > 0);
            Assert.Equal(0, DiamondManager.value);
        }

        [Fact]
        public void PaidVipIsSetOnTheServerAndShowsWhenItEnds()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/VIP"));
            Player.Wait(1f);
            // Clicking VIP starts a payment at once, which the billing refuses first.
            Assert.Contains("Pay failed", Player.Screen());

            PaySucceeds(server.state);
            // The notice shows the end date 30 days ahead, as the first space-separated part of
            // the local date string. The server must hold an end more than 29 days away, and the
            // VIP purchase also credits 100 diamonds.
            Assert.Contains("Your VIP is valid until [FF0000]" + DateTime.Now.AddDays(30).ToString().Split(' ')[0], Player.Screen());
            Assert.True(server.state.vipUntil[LDUtil.UserID] > DateTime.Now.AddDays(29));
            Assert.Equal(100, DiamondManager.value);
        }

        [Fact]
        public void UnfinishedOrderIsDeliveredOnceAtStart()
        {
            string userId = server.state.NewAccount().userId;
            // This trade is paid on the server but never delivered. EnterWorld plays a different
            // account, so the balance stays 0 until this user is made current.
            Trade paid = server.state.NewTrade(userId, (int)GameCommon.payType.Diamond_450, 0);
            server.state.PayTrade(paid.tradeId);
            EnterWorld();
            Assert.Equal(0, DiamondManager.value);

            LDUtil.UserID = userId;
            Engine.LoadScene("PlayingMobile");
            Player.Wait(3f);
            Assert.Equal(450, DiamondManager.value);
            Assert.True(paid.delivered);

            // Loading the scene again must not deliver the order twice: the balance stays 450.
            Engine.LoadScene("PlayingMobile");
            Player.Wait(3f);
            Assert.Equal(450, DiamondManager.value);
        }

        [Fact]
        public void SaveAndExitSendsTheLedgerAndClearsItOnlyWhenTheServerTakesIt()
        {
            EnterWorld();
            string ledger = Path.Combine(dataDir, "characters", "diamond.dat");
            // The award and the payDiamond record are both 30, and the ledger file under
            // characters must contain it.
            DiamondManager.Award(30);
            DiamondDataPrefs.GetInstance().payDiamond(30, DateTime.Now.ToString());
            Assert.Contains("30", File.ReadAllText(ledger));

            // No server answers: the ledger stays.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
            Inventory.Instance.Save();
            Player.Wait(1f);
            Assert.Contains("30", File.ReadAllText(ledger));
            Assert.False(server.state.diamondLedgers.ContainsKey(LDUtil.UserID));

            // A spend recorded while the ledger is on its way stays for the next upload.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
            Inventory.Instance.Save();
            // This spend is recorded after Save starts but before its upload returns. The server
            // gets one entry starting "30:1_30_", and the file keeps only the later spend under
            // the key "2later".
            DiamondDataPrefs.GetInstance().useDiamond(5, "later");
            Player.Wait(1f);
            Assert.StartsWith("30:1_30_", Assert.Single(server.state.diamondLedgers[LDUtil.UserID]));
            Assert.Contains("\"2later\":5", File.ReadAllText(ledger));

            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(3f);
            // Save and exit uploads the rest. The server now has two entries, the second being
            // "30:2_5_later", and the file no longer contains the 30 record.
            Assert.Equal(2, server.state.diamondLedgers[LDUtil.UserID].Count);
            Assert.Equal("30:2_5_later", server.state.diamondLedgers[LDUtil.UserID][1]);
            Assert.DoesNotContain("30", File.ReadAllText(ledger));
        }

        [Fact]
        public void StorePurchaseIsRefusedUntilTheStoreReportsItAndAForgedReceiptPaysNothing()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.Contains(UI + "/Inventory/Tabs/BuyCreative/Price: ¥6.00", Player.Screen());
            Assert.True(Player.Click(UI + "/Inventory/Tabs/BuyCreative"));
            // Clicking the buy tab alone does not unlock Creative; the store has to report the
            // purchase first.
            Assert.Null(Player.Find(UI + "/Inventory/Tabs/Creative"));

            // Reported with an empty receipt, creative_mode unlocks the Creative tab, removes the
            // buy tab and sets Premium to 1.
            Unibiller.CompletePurchase("creative_mode", "");
            Assert.NotNull(Player.Find(UI + "/Inventory/Tabs/Creative"));
            Assert.Null(Player.Find(UI + "/Inventory/Tabs/BuyCreative"));
            Assert.Equal(1, PlayerPrefs.GetInt("Premium"));

            // The pack's receipt must carry the store's signature.
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Assert.True(Player.Click(UI + "/PlayerHUD/Shop"));
            Assert.Contains(Shop + "/PurchaseDiamonds/Store/Price: ¥6.00", Player.Screen());
            Unibiller.CompletePurchase("diamond_pack_100", "{\"json\":\"{}\",\"signature\":\"AAAA\"}");
            // With this receipt the balance stays 0 and P.IsPirate returns true.
            Assert.Equal(0, DiamondManager.value);
            Assert.True(P.IsPirate());
        }
    }
}
