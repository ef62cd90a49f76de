/*
 * Drives the Menu scene and a running game through taps, typing and waits against the test server,
 * then checks both the screen text and the server's stored accounts and logs. On screen, each
 * element shows as its path, then a colon and its text, and the constants below build those
 * prefixes. After any step that contacts the server, the tests wait before reading the screen.
 * AccountSystem keeps its login state in static fields, so the constructor and Dispose reset them
 * to keep one test's sign-in out of the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The account jobs of the Menu scene, the exception and action logs of play, with the server stand-in up.</summary>
    public class AccountTests : ServerTest
    {
        /// <summary>
        /// Notice ends with the label prefix of shared notices, so a notice's text follows it
        /// directly.
        /// </summary>
        const string Title = MenuScene.Menu + "/Title";
        const string Account = MenuScene.Menu + "/Account";
        const string Dialogs = Account + "/Notification";
        const string Notice = Scenes.UIRoot + "/Notify/Label: ";

        public AccountTests()
        {
            AccountSystem.account_List.Clear();
            AccountSystem.IsLogin = false;
            AccountSystem.isLoginning = false;
        }

        public override void Dispose()
        {
            // Unregisters any log handler set during the test before the shared teardown runs.
            Application.RegisterLogCallback(null);
            AccountSystem.account_List.Clear();
            AccountSystem.IsLogin = false;
            base.Dispose();
        }

        static void StartMenu()
        {
            Engine.LoadScene("Menu");
            // In these tests, one second is enough for the Menu's start-up sign-in to finish.
            Player.Wait(1f);
        }

        static void Type(string path, string text)
        {
            // Player.Type receives the field path and the text joined by a space; the assert fails
            // the test when nothing was typed.
            Assert.True(Player.Type(path + " " + text));
        }

        Account ServerAccount(string pwd, bool onThisDevice)
        {
            // Holds the state's sync lock while the account is created, given its password and
            // bound.
            lock (server.state.sync)
            {
                Account account = server.state.NewAccount();
                account.pwd = pwd;
                // Binding to LDUtil.UID makes the Menu treat the account as this device's own; of
                // several bound accounts, the Menu signs into the first, as the picker test shows.
                if (onThisDevice) server.state.Bind(LDUtil.UID, account.userId);
                return account;
            }
        }

        [Fact]
        public void FreshDeviceGetsAnAccountThatTheMenuShows()
        {
            StartMenu();

            // The Menu's start created this account on the server and signed in with it.
            string id = LDUtil.UserID;
            Assert.NotNull(server.state.Find(id));
            Assert.True(AccountSystem.IsLogin);
            Assert.True(Player.Click(Title + "/Account"));
            string screen = Player.Screen();
            Assert.Contains(Account + "/AccountId: " + id, screen);
            Assert.Contains(Account + "/SetSecret/Label: Set password", screen);
            Assert.DoesNotContain("ChangeSecret", screen);
            Assert.True(Player.Click(Account + "/Back"));
            Assert.True(Player.Click(Title + "/About"));
            Assert.Contains(MenuScene.Menu + "/AboutPanel/AccountId: 尘封号:" + id, Player.Screen());
        }

        [Fact]
        public void PasswordIsCheckedSetAndChangedOnlyWithTheRightOldOne()
        {
            StartMenu();
            Account account = server.state.Find(LDUtil.UserID);
            Assert.True(Player.Click(Title + "/Account"));
            Assert.True(Player.Click(Account + "/SetSecret"));
            Assert.Contains(Dialogs + "/SetSecret/AccountId: " + account.userId, Player.Screen());

            // Both fields have five characters, so the first Ok gives the 6-12 length notice.
            // Next, Verify differs while Secret still has five characters, and the mismatch notice
            // appears instead, so the match is checked before the length. Neither attempt changes
            // the stored password.
            Type(Dialogs + "/SetSecret/Secret", "abc12");
            Type(Dialogs + "/SetSecret/Verify", "abc12");
            Assert.True(Player.Click(Dialogs + "/SetSecret/Ok"));
            Assert.Contains(Notice + "密码长度6-12位", Player.Screen());
            Type(Dialogs + "/SetSecret/Verify", "abc123");
            Assert.True(Player.Click(Dialogs + "/SetSecret/Ok"));
            Assert.Contains(Notice + "两次输入密码不一致", Player.Screen());
            Assert.Equal("", account.pwd);

            Type(Dialogs + "/SetSecret/Secret", "abc123");
            Assert.True(Player.Click(Dialogs + "/SetSecret/Ok"));
            Player.Wait(1f);
            string screen = Player.Screen();
            Assert.Contains(Dialogs + "/Success/Label: 设置成功，请牢记密码", screen);
            // Once a password exists, the panel offers Change in place of Set.
            Assert.Contains(Account + "/ChangeSecret/Label: Change password", screen);
            Assert.DoesNotContain(Account + "/SetSecret/Label", screen);
            Assert.Equal("abc123", account.pwd);

            Assert.True(Player.Click(Dialogs + "/Success/Ok"));
            Assert.True(Player.Click(Account + "/ChangeSecret"));
            // With a wrong old password, the server refuses and the stored password stays.
            Type(Dialogs + "/ChangeSecret/Old", "wrong1");
            Type(Dialogs + "/ChangeSecret/New", "newpass1");
            Type(Dialogs + "/ChangeSecret/Verify", "newpass1");
            Assert.True(Player.Click(Dialogs + "/ChangeSecret/Ok"));
            Player.Wait(1f);
            Assert.Contains(Notice + "账号或密码错误", Player.Screen());
            Assert.Equal("abc123", account.pwd);

            Assert.True(Player.Click(Account + "/ChangeSecret"));
            // Only Old is typed this time; New and Verify still hold newpass1 from the refused
            // attempt, so the dialog keeps its fields between openings.
            Type(Dialogs + "/ChangeSecret/Old", "abc123");
            Assert.True(Player.Click(Dialogs + "/ChangeSecret/Ok"));
            Player.Wait(1f);
            Assert.Contains(Dialogs + "/Success/Label: 设置成功，请牢记密码： newpass1", Player.Screen());
            Assert.Equal("newpass1", account.pwd);
        }

        [Fact]
        public void SwitchingAccountShowsTheNewIdAndBacksUpTheOldSaves()
        {
            // This account is not bound to the device, so the Menu starts on its own new account
            // and reaches this one only by id and password.
            Account other = ServerAccount("other12", false);
            StartMenu();
            string oldId = LDUtil.UserID;
            Directory.CreateDirectory(Path.Combine(dataDir, "worlds", "Home"));
            Directory.CreateDirectory(Path.Combine(dataDir, "characters"));
            File.WriteAllText(Path.Combine(dataDir, "characters", "Alex.chr"), "x");

            Assert.True(Player.Click(Title + "/Account"));
            Assert.True(Player.Click(Account + "/ChangeAccount"));
            Type(Dialogs + "/ChangeAccount/Id", other.userId);
            Type(Dialogs + "/ChangeAccount/Secret", "wrong12");
            Assert.True(Player.Click(Dialogs + "/ChangeAccount/Ok"));
            Player.Wait(1f);
            Assert.Contains(Notice + "登录账号失败，请稍候再试", Player.Screen());
            Assert.Equal(oldId, LDUtil.UserID);

            Assert.True(Player.Click(Account + "/ChangeAccount"));
            Type(Dialogs + "/ChangeAccount/Id", other.userId);
            Type(Dialogs + "/ChangeAccount/Secret", "other12");
            Assert.True(Player.Click(Dialogs + "/ChangeAccount/Ok"));
            Player.Wait(1f);
            Assert.Contains(Account + "/AccountId: " + other.userId, Player.Screen());
            Assert.Equal(other.userId, LDUtil.UserID);
            // After the switch, the old account's worlds and characters sit under backup/<old id>,
            // leaving no worlds folder for the new account.
            Assert.True(Directory.Exists(Path.Combine(dataDir, "backup", oldId, "worlds", "Home")));
            Assert.True(File.Exists(Path.Combine(dataDir, "backup", oldId, "characters", "Alex.chr")));
            Assert.False(Directory.Exists(Path.Combine(dataDir, "worlds")));
        }

        [Fact]
        public void PickersListTheDevicesAccountsAndAskForAPassword()
        {
            Account first = ServerAccount("", true);
            Account second = ServerAccount("second1", true);
            StartMenu();
            Assert.Equal(first.userId, LDUtil.UserID);

            Assert.True(Player.Click(Title + "/Account"));
            string screen = Player.Screen();
            Assert.Contains(Account + "/Accounts/Account(Clone)/Label: " + first.userId, screen);
            // Repeated clones carry a bracketed index from the second one on, so [2] is the second
            // account's row.
            Assert.Contains(Account + "/Accounts/Account(Clone)[2]/Label: " + second.userId, screen);
            Assert.True(Player.Click(Account + "/Accounts/Account(Clone)[2]"));
            Assert.Contains(Dialogs + "/ChangeAccount/Id/Label: " + second.userId, Player.Screen());

            // Back in the Menu with the device's accounts known, the picker comes first.
            StartMenu();
            // The picker's login dialog sits beside it at Menu/AccountsLogin, hence picker +
            // "Login" without a slash.
            string picker = MenuScene.Menu + "/Accounts";
            screen = Player.Screen();
            Assert.Contains(picker + "/Account(Clone)[2]/Label: " + second.userId, screen);
            Assert.Contains(picker + "/NewAccount(Clone)/Label: New account", screen);
            Assert.True(Player.Click(picker + "/Account(Clone)[2]"));
            Player.Wait(1f);
            Assert.Contains(picker + "Login/Id/Label: " + second.userId, Player.Screen());
            Type(picker + "Login/Secret", "wrong12");
            Assert.True(Player.Click(picker + "Login/Ok"));
            Player.Wait(1f);
            Assert.Contains(Notice + "账号或密码错误", Player.Screen());
            Assert.Equal(first.userId, LDUtil.UserID);

            Assert.True(Player.Click(picker + "/Account(Clone)[2]"));
            Player.Wait(1f);
            Type(picker + "Login/Secret", "second1");
            Assert.True(Player.Click(picker + "Login/Ok"));
            Player.Wait(1f);
            Assert.Equal(second.userId, LDUtil.UserID);
            // A successful sign-in closes the picker and its progress dialog and shows the title's
            // Start button.
            Assert.Null(Player.Find(picker));
            Assert.Null(Player.Find(picker + "Logining"));
            Assert.NotNull(Player.Find(Title + "/Start"));
        }

        [Fact]
        public void AfterASignInThroughThePickerTheNextMenuStartsKeepTheCharacters()
        {
            ServerAccount("", true);
            Account second = ServerAccount("", true);
            StartMenu();
            StartMenu();
            // This account has no password, so picking it signs in at once, with no login dialog.
            Assert.True(Player.Click(MenuScene.Menu + "/Accounts/Account(Clone)[2]"));
            Player.Wait(1f);
            Assert.Equal(second.userId, LDUtil.UserID);

            // The Menu start after the sign-in binds the saves to the new account.
            StartMenu();
            // The character made now must survive two more Menu starts, so those starts must not
            // move the saves aside as another account's.
            CharPrefs.Create("Kept");
            StartMenu();
            StartMenu();
            Assert.True(File.Exists(Path.Combine(dataDir, "characters", "Kept.chr")));
        }

        [Fact]
        public void AnEmptyAccountRecordOfTheSavesKeepsThem()
        {
            StartMenu();
            StartMenu();
            CharPrefs.Create("Kept");
            // Empties the .dat file named by the prefs' world data name; the next start must still
            // keep the character.
            File.WriteAllBytes(Path.Combine(dataDir, "worlds", UserDataPrefs.GetInstance().GetWorldDataName() + ".dat"), new byte[0]);
            StartMenu();
            Assert.True(File.Exists(Path.Combine(dataDir, "characters", "Kept.chr")));
        }

        [Fact]
        public void WithoutTheServerTheAccountJobsShowTheNetworkNotice()
        {
            // With http_proxy cleared, the requests in this test are expected to fail: no sign-in
            // happens, the user id stays empty and the network notice shows.
            Environment.SetEnvironmentVariable("http_proxy", null);
            StartMenu();
            Assert.Equal("", LDUtil.UserID);
            Assert.Contains(Notice + T.UI("Network connection exception, please try again later"), Player.Screen());

            Assert.True(Player.Click(Title + "/Account"));
            Player.Wait(1f);
            string screen = Player.Screen();
            Assert.Contains(Notice + T.UI("Network connection exception, please try again later"), screen);
            // The account panel tries to sign in again and shows a progress dialog that Cancel
            // closes.
            Assert.Contains(Dialogs + "/Logining/Label: 正在登录，请稍候…", screen);
            Assert.True(Player.Click(Dialogs + "/Logining/Cancel"));
            Assert.DoesNotContain("Logining", Player.Screen());
            Assert.True(Player.Click(Account + "/Back"));
            Assert.NotNull(Player.Find(Title + "/Start"));
        }

        static void EnterWorld()
        {
            // Clears the terrain loader's static persistence so the world is built afresh rather
            // than from an earlier test's.
            Syravia.Terrain.chunk.TerrainLoader.GlobalPersistence = null;
            PlayNewCharacter("Hero");
            Player.Wait(3f);
        }

        [Fact]
        public void ExceptionInPlayLandsInTheLogFileAndOnTheServer()
        {
            EnterWorld();
            Debug.LogException(new InvalidOperationException("lost block"));
            Player.Wait(1f);

            string log = File.ReadAllText(Path.Combine(dataDir, "outLog.txt"));
            Assert.Contains("InvalidOperationException: lost block", log);
            Assert.Contains("AccountTests", log);
            // Exactly one report reaches the server; its text starts with the exception's type and
            // message, and it is tagged with the device id.
            Dictionary<string, string> sent = Assert.Single(server.state.exceptionLogs);
            Assert.StartsWith("InvalidOperationException: lost block", sent["log"]);
            Assert.Equal(LDUtil.UID, sent["uid"]);
        }

        [Fact]
        public void SaveAndExitPostsTheActionLog()
        {
            StartMenu();
            EnterWorld();
            Assert.True(Player.Click("UI Root (2D)/Camera/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(6f);

            // Saving and exiting sends exactly one action log, with every value as a string.
            Dictionary<string, string> sent = Assert.Single(server.state.actionLogs);
            Assert.Equal("2", sent["level"]);
            Assert.Equal("0", sent["diamonds"]);
            Assert.Equal(LDUtil.UID, sent["uid"]);
            DateTime today = DateTime.Now;
            // The date is written as year, month and day joined by slashes without zero padding,
            // followed by a space.
            Assert.StartsWith(today.Year + "/" + today.Month + "/" + today.Day + " ", sent["loginTime"]);
        }

        [Fact]
        public void TheABServiceStartsWithTheGameAndTracksRetentionOnALaterDay()
        {
            // The start date is set eight days back, so this Menu start tracks both the 1-day and
            // 7-day retention goals, and the stored retention value becomes 7, the largest day
            // tracked.
            PlayerPrefs.SetString("StartDateTime", DateTime.Now.AddDays(-8).ToString());
            ABTestingManager.trackedGoals.Clear();
            StartMenu();
            Assert.True(ABTestingManager.StatusEnabled);
            Assert.Equal(new string[] { "Retention: 1-Day Retention Rate = 1", "Retention: 7-Day Retention Rate = 1" }, ABTestingManager.trackedGoals);
            Assert.Equal(7, PlayerPrefs.GetInt("Retention Retention Rate"));
            // trackedGoals is static, so it is cleared again for later tests.
            ABTestingManager.trackedGoals.Clear();
        }
    }
}
