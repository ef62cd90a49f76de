using System.IO;
using Start;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>The shop behind the Start button's check: buy dialogs, refused payments, store purchases.</summary>
    public class PayTests : GameTest
    {
        const string UI = "UI Root (2D)/Camera";
        const string Shop = "UI Root (2D)/ShopCamera";
        readonly ITestOutputHelper output;

        public PayTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        /// <summary>Launched at the Menu, then into the world of a new character, as its row in the menu leads.</summary>
        static void EnterWorld()
        {
            Engine.LoadScene("Menu");
            Player.Wait(0.5f);
            DiamondDataPrefs.Reload();
            CharPrefs.Create("Buyer");
            PlayerPrefs.SetString("DefaultCharacter", "Buyer");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(2f);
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
            Player.Wait(0.5f);
            screen = Player.Screen();
            Assert.Contains(Shop + "/Notify/Label: Pay failed", screen);
            Assert.DoesNotContain("ChargeOption", screen);
            Assert.Contains(UI + "/PlayerHUD/Diamonds: 0", screen);
            Assert.Equal(0, DiamondManager.value);
        }

        [Fact]
        public void StorePurchaseIsRefusedUntilTheStoreReportsItAndAForgedReceiptPaysNothing()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.Contains(UI + "/Inventory/Tabs/BuyCreative/Price: ¥6.00", Player.Screen());
            Assert.True(Player.Click(UI + "/Inventory/Tabs/BuyCreative"));
            Assert.Null(Player.Find(UI + "/Inventory/Tabs/Creative"));

            Unibiller.CompletePurchase("creative_mode", "");
            Assert.NotNull(Player.Find(UI + "/Inventory/Tabs/Creative"));
            Assert.Null(Player.Find(UI + "/Inventory/Tabs/BuyCreative"));
            Assert.Equal(1, PlayerPrefs.GetInt("Premium"));

            // The pack's receipt must carry the store's signature.
            Assert.True(Player.Click(UI + "/Inventory/Close"));
            Assert.True(Player.Click(UI + "/PlayerHUD/Shop"));
            Assert.Contains(Shop + "/PurchaseDiamonds/Store/Price: ¥6.00", Player.Screen());
            Unibiller.CompletePurchase("diamond_pack_100", "{\"json\":\"{}\",\"signature\":\"AAAA\"}");
            Assert.Equal(0, DiamondManager.value);
            Assert.True(P.IsPirate());
        }
    }
}
