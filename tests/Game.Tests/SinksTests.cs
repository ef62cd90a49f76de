/*
 * Spends and earns diamonds against a running server state. EnterWorld makes a new server account,
 * sets it as the user id, loads the Menu, reloads diamond data, creates the character "Sinker" and
 * enters PlayingMobile. Each test then awards diamonds through DiamondManager or seeds gift codes
 * and coupons in server.state, clicks through the verify window, shop camera and message window,
 * and checks DiamondManager.value, the bag's contents and what the server recorded. The speed-up
 * tests build their timer components by hand instead.
 */
using System;
using System.IO;
using System.Reflection;
using GameServer;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Behind the Start button's check, in the world, with the game server stand-in up: the diamond sinks bought
    /// through the verify window, the speed-up of a timer, gift codes and coupons, the daily and special gifts, the
    /// rewarded ad and the rating button.
    /// </summary>
    public class SinksTests : ServerTest
    {
        /// <summary>
        /// The HUD camera, the shop camera, the purchase confirmation and the message window;
        /// Notice ends in ": " so a notice's text can be appended.
        /// </summary>
        const string UI = "UI Root (2D)/Camera";
        const string Shop = "UI Root (2D)/ShopCamera";
        const string Verify = "MasterDatabase/Settings/verifyPurchaseWindow";
        const string Notice = Shop + "/Notify/Label: ";
        const string Message = "MasterDatabase/Settings/messageWindow";

        /// <summary>
        /// The account EnterWorld made, checked against a special gift's claims.
        /// </summary>
        string userId;

        /// <summary>Launched at the Menu with a server account, then into the world of a new character.</summary>
        void EnterWorld()
        {
            // A fresh account per test keeps redemptions and claims from carrying over.
            userId = server.state.NewAccount().userId;
            LDUtil.UserID = userId;
            // The Menu runs first, with the new user id already set, before the character is made.
            Engine.LoadScene("Menu");
            Player.Wait(0.5f);
            // Reloading makes the diamond count start at 0, as the tests that award nothing
            // assert.
            DiamondDataPrefs.Reload();
            CharPrefs.Create("Sinker");
            PlayerPrefs.SetString("DefaultCharacter", "Sinker");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(2f);
        }

        static InventoryCollector Bag()
        {
            // The bag collector on the object tagged Inventory, used to count items by name.
            return GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
        }

        [Fact]
        public void ABagRowBoughtWithEnoughDiamondsOpensAndCostsItsPrice()
        {
            EnterWorld();
            DiamondManager.Award(100);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            // Row 4 is not shown until row 3 is bought.
            Assert.Null(Player.Find(UI + "/Inventory/Rows/Row4"));
            Assert.True(Player.Click(UI + "/Inventory/Rows/Row3"));
            Assert.Contains(Verify + "/askCost: 30", Player.Screen());
            Assert.True(Player.Click(Verify + "/purchaseButton"));
            InventoryStorage bag = SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>();
            // Buying row 3 takes the bag from 8 to 12 unlocked slots and 100 diamonds down to 70.
            Assert.Equal(12, bag.unlocked);
            Assert.Equal(70, DiamondManager.value);
            Assert.Null(Player.Find(UI + "/Inventory/Rows/Row3"));
            Assert.NotNull(Player.Find(UI + "/Inventory/Rows/Row4"));
        }

        [Fact]
        public void ARowShortOfDiamondsOpensTheBuyDialogAndStaysLocked()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/Rows/Row3"));
            Assert.True(Player.Click(Verify + "/purchaseButton"));
            Assert.Contains(Shop + "/ChargeOption/Title: Diamond is insufficient", Player.Screen());
            // Without diamonds the buy dialog opens, the bag stays at 8 slots and the count stays
            // 0.
            Assert.Equal(8, SceneKit.AtPath("Player/Inventory/Bag").GetComponent<InventoryStorage>().unlocked);
            Assert.Equal(0, DiamondManager.value);
        }

        [Fact]
        public void ASkillResetGivesTheSpentPointsBackForItsPrice()
        {
            EnterWorld();
            // Level 5 with 3 points spent; the reset costs 50, so 60 becomes 10, spent goes to 0
            // and 4 points show.
            CharPrefs.Current().SetInt("Current Level", 5);
            CharPrefs.Current().SetInt("Skill Points Spent", 3);
            DiamondManager.Award(60);
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.True(Player.Click(UI + "/Inventory/SkillReset"));
            Assert.Contains(Verify + "/askCost: 50", Player.Screen());
            Assert.True(Player.Click(Verify + "/purchaseButton"));
            Assert.Equal(0, CharPrefs.Current().GetInt("Skill Points Spent"));
            Assert.Equal(10, DiamondManager.value);
            Assert.Contains(UI + "/Inventory/SkillPoints: 4", Player.Screen());
        }

        [Fact]
        public void ASpeedUpSpendsTheTickingPriceAndFinishesTheTimer()
        {
            EnterWorld();
            PurchaseSpeedUp speedUp = Build(delegate
            {
                GameObject go = new GameObject("SpeedUp");
                UIDisplayTime time = go.AddComponent<UIDisplayTime>();
                time.label = go.AddComponent<UILabel>();
                // Ten minutes left at 3 diamonds a minute shows a price of 30.
                time.finalTime = DateTime.Now.AddMinutes(10);
                PurchaseSpeedUp s = go.AddComponent<PurchaseSpeedUp>();
                s.displayTime = time;
                s.labelCost = new GameObject("Cost").AddComponent<UILabel>();
                s.costPerMinute = 3f;
                s.settings = Inventory.Instance;
                return s;
            });
            bool finished = false;
            speedUp.OnPurchase += delegate { finished = true; };
            Player.Wait(0.1f);
            Assert.Equal("30", speedUp.labelCost.text);

            // With no diamonds the purchase event does not fire and the buy dialog opens.
            speedUp.UseButton();
            Assert.False(finished);
            Assert.Contains(Shop + "/ChargeOption/Title: Diamond is insufficient", Player.Screen());

            DiamondManager.Award(100);
            // With 100 diamonds the purchase fires, the component disables itself and 30 is taken,
            // leaving 70.
            speedUp.UseButton();
            Assert.True(finished);
            Assert.False(speedUp.enabled);
            Assert.Equal(70, DiamondManager.value);

            // The anvil's repair: the price is the experiment's price a unit times the units to repair.
            PurchaseSpeedUpRepair repair = Build(delegate
            {
                GameObject go = new GameObject("Repair");
                // The object stays inactive until Activate has run and a cost is set; only then is
                // it switched on.
                go.SetActive(false);
                UIDisplayTime time = go.AddComponent<UIDisplayTime>();
                time.label = go.AddComponent<UILabel>();
                PurchaseSpeedUpRepair r = go.AddComponent<PurchaseSpeedUpRepair>();
                r.displayTime = time;
                r.labelCost = new GameObject("Cost").AddComponent<UILabel>();
                r.number = go.AddComponent<NumberExperiment>();
                r.number.Value = 2f;
                r.settings = Inventory.Instance;
                return r;
            });
            repair.Activate();
            repair.cost = 5.5;
            repair.gameObject.SetActive(true);
            Player.Wait(0.1f);
            // A cost of 5.5 times the experiment's value 2 gives 11.
            Assert.Equal("11", repair.labelCost.text);
            repair.UseButton();
            // 70 less 11 leaves 59, and the repair disables itself.
            Assert.Equal(59, DiamondManager.value);
            Assert.False(repair.enabled);
        }

        [Fact]
        public void AGiftCodeGivesItsItemsOnceAndAShortCodeIsRefused()
        {
            // The code gives 50 of zs and 3 of pg, which the test sees as 50 diamonds and 3
            // Apples.
            server.state.AddGiftCode("ABCD1234", "zs", 50, "pg", 3);
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/GiftCode"));
            Assert.True(Player.Type(Shop + "/Exchange/Code ABCD1234"));
            Assert.True(Player.Click(Shop + "/Exchange/Get"));
            Player.Wait(1f);
            string screen = Player.Screen();
            Assert.Contains(Notice + "领取成功!", screen);
            // The Apple entry is the grid's second item.
            Assert.Contains(Shop + "/ExchangeItems/Grid/Item(Clone)[2]/Label: " + T.ItemNames("Apple") + " x3", screen);
            Assert.Equal(50, DiamondManager.value);
            Assert.Equal(3, Bag().Count("Apple", 0));

            Assert.True(Player.Click(Shop + "/ExchangeItems/Close"));
            // The same code, still in the field, is refused on a second try and the bag keeps 3
            // Apples.
            Assert.True(Player.Click(Shop + "/Exchange/Get"));
            Player.Wait(1f);
            Assert.Contains(Notice + "此兑换码已经使用过!", Player.Screen());
            Assert.Equal(3, Bag().Count("Apple", 0));

            // A three-character code is refused and its notice checked with no wait.
            Assert.True(Player.Type(Shop + "/Exchange/Code ABC"));
            Assert.True(Player.Click(Shop + "/Exchange/Get"));
            Assert.Contains(Notice + "兑换码长度不符!", Player.Screen());

            // A second code shows only its own items.
            server.state.AddGiftCode("EFGH5678", "pg", 2);
            Assert.True(Player.Type(Shop + "/Exchange/Code EFGH5678"));
            Assert.True(Player.Click(Shop + "/Exchange/Get"));
            Player.Wait(1f);
            screen = Player.Screen();
            Assert.Contains(Shop + "/ExchangeItems/Grid/Item(Clone)/Label: " + T.ItemNames("Apple") + " x2", screen);
            // The grid no longer holds the earlier code's second item.
            Assert.DoesNotContain("Item(Clone)[2]", screen);
        }

        [Fact]
        public void ACouponGivesItsDiamondsOnce()
        {
            // The server holds the coupon as "123-456-789"; the player types it as three
            // space-separated groups.
            server.state.AddCoupon("123-456-789", 100);
            EnterWorld();
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Player.Click(UI + "/PlayerHUD/Coupon"));
                Assert.Contains(Shop + "/Coupon/Title: " + T.UI("Enter Coupon Code"), Player.Screen());
                Assert.True(Player.Type(Shop + "/Coupon/Code 123 456 789"));
                Assert.True(Player.Click(Shop + "/Coupon/Ok"));
                Player.Wait(1f);
                // The expected label has its line breaks turned into spaces to match the one-line
                // screen text.
                if (i == 1) Assert.Contains(Message + "/messageLabel: " + T.UI("Coupon already redeemed.\n\nWould you like to purchase more Diamonds?").Replace("\n", " "), Player.Screen());
                if (i == 0) Assert.Contains(Message + "/messageLabel: Awarded 100 Diamonds!", Player.Screen());
                // The first message closes with Ok; the second, which offers to buy diamonds, is
                // dismissed with Accept.
                Assert.True(Player.Click(Message + (i == 0 ? "/Ok" : "/Accept")));
            }
            // Two redemptions still give only the coupon's 100 diamonds.
            Assert.Equal(100, DiamondManager.value);
        }

        [Fact]
        public void TheDailyGiftGrantsDayOneAndShowsItReceived()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/DailyGift"));
            Player.Wait(1f);
            const string Window = Shop + "/Gifts/GiftWindow(Clone)";
            string screen = Player.Screen();
            Assert.Contains(Window + "/Normal/Award0/tip: Today", screen);
            Assert.Contains(Window + "/ReciveButton/ReciveButtonLabel: Get", screen);
            Assert.True(Player.Click(Window + "/ReciveButton"));
            Player.Wait(1f);
            // Day one gives 5 diamonds and one Apple.
            Assert.Equal(5, DiamondManager.value);
            Assert.Equal(1, Bag().Count("Apple", 0));

            Assert.True(Player.Click(UI + "/PlayerHUD/DailyGift"));
            Player.Wait(1f);
            screen = Player.Screen();
            // Reopened, day one shows the received icon and the button says it has been received.
            Assert.Contains(Window + "/Normal/Award0/reciveIcon [xuanzhong]", screen);
            Assert.Contains(Window + "/ReciveButton/ReciveButtonLabel: Has received", screen);
        }

        [Fact]
        public void TheSpecialGiftIsClaimedOnce()
        {
            // A person offers it in the server's giftcodes.txt, which the server reads as it starts.
            File.WriteAllText(Path.Combine(dataDir, "server", "giftcodes.txt"), "special Welcome|For the first days|Diamond 20 Bread 2\n");
            // The gift list is reloaded under the state's sync lock, after the file is written.
            lock (server.state.sync) server.state.LoadGiftCodes();
            // The single line of the file gives exactly one special gift.
            SpecialGift gift = Assert.Single(server.state.specialGifts);
            EnterWorld();
            Assert.Contains(Shop + "/SpecialGift/Panel/Des: For the first days", Player.Screen());
            Assert.Contains(Shop + "/SpecialGift/Panel/Title: Welcome", Player.Screen());
            Assert.True(Player.Click(Shop + "/SpecialGift/Panel/Get"));
            Player.Wait(1f);
            Assert.Equal(20, DiamondManager.value);
            Assert.Equal(2, Bag().Count("Bread", 0));
            // The server records the claim against this account.
            Assert.Contains(userId, gift.claimedBy);

            // A second claim leaves the award status at -1.
            SpecialGiftInventory.Instance.getSpecialAward();
            Player.Wait(1f);
            Assert.Equal(-1, SpecialGiftInventory.SpecialAwardStatus);
        }

        [Fact]
        public void TheAdRewardsOnlyAWatchedVideoAndRatingAndUpgradeOpenTheStore()
        {
            EnterWorld();
            Assert.True(Player.Click(UI + "/PlayerHUD/FreeDiamond"));
            Assert.True(Player.Click(Shop + "/AskAD/Watch"));
            // With no video, watching shows a notice and gives no diamonds.
            Assert.Contains(Notice + T.UI("No video available, please try again later"), Player.Screen());
            Assert.Equal(0, DiamondManager.value);
            // The ad SDK's callback for a video watched to the end.
            Assert.Null(Player.Find(Shop + "/AskAD"));
            AskADPanel panel = SceneKit.AtPath(Shop + "/AskAD").GetComponent<AskADPanel>();
            // The private result handler is called by reflection, standing in for the finished
            // video, and gives 1 diamond.
            typeof(AskADPanel).GetMethod("GetPurchaseResult", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, null);
            Assert.Equal(1, DiamondManager.value);

            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            // The settings page has no Facebook button.
            Assert.Null(Player.Find("UI Root (2D)/SettingsCamera/Social/Facebook"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/Social/Rate"));
            Assert.StartsWith("itms-apps://", Application.openedURLs[Application.openedURLs.Count - 1]);
            Assert.Equal(1, PlayerPrefs.GetInt("IsIOSComment"));
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/Social/Upgrade"));
            Assert.StartsWith("market://", Application.openedURLs[Application.openedURLs.Count - 1]);
        }
    }
}
