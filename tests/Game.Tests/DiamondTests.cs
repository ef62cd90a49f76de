/*
 * Tests the diamond balance held by the static DiamondManager. Every change is reported through
 * the static OnChange event, which the fixture collects into told. Spending also adds to a daily
 * total in PlayerPrefs. A start check clears an impossible balance unless AccountSystem reports a
 * login lock. StorageRowPurchase spends diamonds to unlock inventory rows and saves the result in
 * the character's prefs.
 */
using System.Collections.Generic;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DiamondTests : GameTest
    {
        readonly List<int> told = new List<int>();
        readonly DiamondManager manager;
        readonly MenuActions menu;

        public DiamondTests()
        {
            manager = Build(delegate
            {
                new GameObject("UserSystem").AddComponent<AccountSystem>();
                GameObject root = SceneKit.Path(Scenes.UIRoot);
                SceneKit.Fill(root.AddComponent<MenuActions>());
                return new GameObject("Diamonds").AddComponent<DiamondManager>();
            });
            menu = MenuActions.instance;
            // OnChange is static, so Dispose removes the handler; otherwise it would keep this
            // instance alive and record changes made by later tests.
            DiamondManager.OnChange += Tell;
            Engine.Frame();
        }

        void Tell(int value)
        {
            told.Add(value);
        }

        public override void Dispose()
        {
            DiamondManager.OnChange -= Tell;
            base.Dispose();
        }

        [Fact]
        public void AwardAndSpendKeepTheBalanceAndTodaysSpending()
        {
            // The check reports the starting balance of 0, and the award and spends then report
            // 50, 30 and 25. The daily total is 20 + 5.
            manager.InitCheckOnClick();
            DiamondManager.Award(50);
            DiamondManager.Spend(20);
            DiamondManager.Spend(5);
            Assert.Equal(new int[] { 0, 50, 30, 25 }, told);
            Assert.Equal(25, PlayerPrefs.GetInt("IntheDayDiamondCost"));

            // The balance is still 25 after the user prefs instance is released.
            UserDataPrefs.ReleaseInstance();
            Assert.Equal(25, DiamondManager.value);
        }

        [Fact]
        public void StartCheckWipesAnImpossibleBalanceUnlessTheAccountIsLocked()
        {
            // While loginLock is non-zero, the check keeps 99999 and only shows the lock message.
            // Once the lock is 0, the same balance is reset to 0 and a different message is shown.
            DiamondManager.Award(99999);
            AccountSystem.GetInstance().loginLock = 20000;
            manager.InitCheckOnClick();
            Assert.Equal(99999, DiamondManager.value);
            Assert.StartsWith("账号已被锁定", menu.msgTipLabel.text);

            AccountSystem.GetInstance().loginLock = 0;
            manager.InitCheckOnClick();
            Assert.Equal(0, DiamondManager.value);
            Assert.StartsWith("请支持正版", menu.msgTipLabel.text);
        }

        [Fact]
        public void ABagRowIsPaidForOnlyWhileARowIsLeftToUnlock()
        {
            CharPrefs.Create("Steve");
            StorageRowPurchase offer = Build(delegate
            {
                InventoryCollector inventory = InventoryTests.BuildInventory();
                new GameObject("PurchaseSounds").AddComponent<AudioSource>().gameObject.tag = "PurchaseSounds";
                GameObject notice = SceneKit.Path(Scenes.UIRoot + "/Notify");
                SceneKit.Fill(notice.AddComponent<Notify>());
                GameObject go = SceneKit.Path(Scenes.UIRoot + "/Bag/BuyRow");
                StorageRowPurchase row = go.AddComponent<StorageRowPurchase>();
                SceneKit.Fill(row);
                row.number = go.AddComponent<NumberExperiment>();
                row.number.Value = 30f;
                row.askName = "Diamond";
                row.unlockCount = 2;
                row.storage = (InventoryStorage)inventory.storage[1];
                row.storage.unlocked = 2;
                return row;
            });
            Engine.Frame();
            DiamondManager.Award(50);
            Assert.Equal("30", offer.price.text);

            // Two rows start unlocked, and each purchase adds unlockCount (2) for a price of 30.
            // So 50 − 30 leaves 20, unlocked goes to 4, the offer hides itself, and
            // Player_unlocked in the reloaded character prefs reads 4.
            offer.CheckPurchase();
            Assert.Equal(20, DiamondManager.value);
            Assert.Equal(4, offer.storage.unlocked);
            Assert.False(offer.gameObject.activeSelf);
            CharPrefs.Load("Steve");
            Assert.Equal(4, CharPrefs.Current().GetInt("Player_unlocked"));

            // The second attempt charges nothing and leaves 50. The failure notice is on screen
            // after one frame.
            DiamondManager.Award(30);
            offer.gameObject.SetActive(true);
            offer.CheckPurchase();
            Assert.Equal(50, DiamondManager.value);
            Engine.Frame();
            Assert.Contains(Scenes.UIRoot + "/Notify/label: 扩充失败", Player.Screen());
        }
    }
}
