/*
 * Exercises cloud backup from the Menu's account panel and from the in-game settings page against
 * a local server. It covers full uploads and restores, per-slot uploads of one world and one
 * character, the failure and network messages, and a retry after a failed upload. A typical test
 * plays a new character and saves it with PlayAndSave, then uploads. SecondFolder then switches to
 * an empty data folder signed in as the same account, where the test downloads and checks with
 * PlayAgain that the placed block came back. Fresh runs in the constructor and in Dispose so that
 * no login or slot list carries over; WaitFor polls in real time because the transfers run on
 * threads.
 */
using System;
using System.IO;
using System.IO.Compression;
using Start;
using Syravia.MathLib;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Cloud saves from the Menu's account panel and the settings page, with the server stand-in up.</summary>
    public class CloudTests : ServerTest
    {
        const string UI = "UI Root (2D)/Camera";
        const string Title = MenuScene.Menu + "/Title";
        const string Account = MenuScene.Menu + "/Account";
        const string Dialogs = Account + "/Notification";
        const string Notice = Scenes.UIRoot + "/Notify/Label: ";
        /// <summary>
        /// The same password is given to the server account and to LDUtil, so the second folder
        /// signs in as the same account.
        /// </summary>
        const string Pwd = "abc123";

        /// <summary>
        /// Resetting here and in Dispose makes each test both start and end signed out.
        /// </summary>
        public CloudTests()
        {
            Fresh();
        }

        public override void Dispose()
        {
            Fresh();
            base.Dispose();
        }

        /// <summary>As a freshly started game: no account signed in, no server slots known.</summary>
        static void Fresh()
        {
            AccountSystem.account_List.Clear();
            AccountSystem.IsLogin = false;
            AccountSystem.isLoginning = false;
            AccountModel model = AccountModel.GetInstance();
            model.LoginSuccessDelegate = null;
            model.LoginFailDelegate = null;
            model.IsLogin = false;
            // Clears the five world and five character slots that the download panel lists as
            // indexes 0 to 4.
            for (int i = 0; i < 5; i++)
            {
                model.serverWorldList[i] = null;
                model.serverCharacterList[i] = null;
            }
            AccountModel.lastUpdateTime = string.Empty;
        }

        static void StartMenu()
        {
            Engine.LoadScene("Menu");
            Player.Wait(1f);
        }

        /// <summary>The device's account gets a password, as the account panel sets one.</summary>
        string SignInWithPassword()
        {
            StartMenu();
            // The id is read after the Menu has started, which leaves LDUtil.UserID set for this
            // device.
            string id = LDUtil.UserID;
            // The server's state is shared with its request threads, so it is changed under its
            // sync lock.
            lock (server.state.sync) server.state.Find(id).pwd = Pwd;
            LDUtil.Pwd = Pwd;
            return id;
        }

        /// <summary>Plays a new character's world, puts a glass block beside the player, then Save and Exit.</summary>
        static Vector3i PlayAndSave(string name)
        {
            // Drops any persistence left by an earlier scene before the new character's world
            // loads.
            TerrainLoader.GlobalPersistence = null;
            PlayNewCharacter(name);
            Player.Wait(3f);
            Vector3i feet = Vector3i.Floor(GameObject.FindWithTag("Player").transform.position);
            // Two cells along X from the feet, at foot height; PlayAgain reads this same cell
            // back.
            Vector3i beside = new Vector3i(feet.X + 2, feet.Y, feet.Z);
            MasterDatabase.instance.terrain.world[beside] = new Block(BlockTypes.Glass);
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            // Six seconds covers saving and loading the Menu; the level name shows the exit has
            // finished.
            Player.Wait(6f);
            Assert.Equal("Menu", Application.loadedLevelName);
            return beside;
        }

        /// <summary>Another, empty data folder on which the same account is signed in; returns the folder.</summary>
        string SecondFolder(string id)
        {
            string second = Path.Combine(dataDir, "second");
            // The data folder is chosen through this environment variable, so after it is set and
            // the engine reset, every later path points into the new, empty folder.
            Environment.SetEnvironmentVariable(Application.DataFolderSetting, second);
            Engine.Reset();
            Scenes.RegisterAll();
            TerrainLoader.GlobalPersistence = null;
            // Cached prefs and the account state from the first folder are dropped, so nothing is
            // read from memory.
            UserDataPrefs.ReleaseInstance();
            Fresh();
            LDUtil.UserID = id;
            LDUtil.Pwd = Pwd;
            // Starting the Menu signs in with the id and password set just above, as the assertion
            // checks.
            StartMenu();
            Assert.True(AccountSystem.IsLogin);
            return second;
        }

        /// <summary>At the next start of the Menu the character is listed; picked, its world holds the block placed before the upload.</summary>
        static void PlayAgain(string name, Vector3i beside)
        {
            StartMenu();
            MenuTests.OpenCharacterPanel();
            Assert.Contains(MenuScene.Menu + "/Characters/List/Profile(Clone)/Label: " + name, Player.Screen());
            Assert.True(Player.Click(MenuScene.Menu + "/Characters/List/Profile(Clone)"));
            // Clicking a profile loads the world scene at once, without a further confirmation.
            Assert.Equal("PlayingMobile", Application.loadedLevelName);
            Player.Wait(3f);
            Assert.Equal(BlockTypes.Glass, MasterDatabase.instance.terrain.world[beside].type);
        }

        /// <summary>Runs frames until the screen shows the text: the zipping and the transfers run on threads in real time.</summary>
        static string WaitFor(string text)
        {
            // Waits at most twenty seconds of wall clock; each pass sleeps so the worker threads
            // run, then advances the game a tenth of a second before reading the screen again.
            DateTime end = DateTime.Now.AddSeconds(20);
            string screen = Player.Screen();
            while (!screen.Contains(text) && DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(20);
                Player.Wait(0.1f);
                screen = Player.Screen();
            }
            // Fails with the last screen when the text never appears.
            Assert.Contains(text, screen);
            return screen;
        }

        [Fact]
        public void EverythingUploadedFromOneFolderIsRestoredInAnotherWithTheOldCopiesInBackup()
        {
            string id = SignInWithPassword();
            Vector3i beside = PlayAndSave("Hero");

            Assert.True(Player.Click(Title + "/Account"));
            Assert.True(Player.Click(Account + "/Sync"));
            string screen = Player.Screen();
            // Before any upload the sync dialog offers no download.
            Assert.DoesNotContain(Dialogs + "/Sync/Download", screen);
            Assert.True(Player.Click(Dialogs + "/Sync/Upload"));
            screen = WaitFor(Dialogs + "/SyncUpload/Title: 上传成功");
            // The upload time is kept in PlayerPrefs and shown in the dialog, which now also
            // offers Download all.
            string time = PlayerPrefs.GetString("LastUploadTime");
            Assert.NotEqual("", time);
            Assert.Contains(Dialogs + "/Sync/LastUploadTime: " + time, screen);
            Assert.Contains(Dialogs + "/Sync/Download/Label: Download all", screen);
            // The temporary zip made in the data folder is gone once the upload finishes.
            Assert.False(File.Exists(Path.Combine(dataDir, "upload.zip")));

            string second = SecondFolder(id);
            string before = Path.Combine(second, "worlds");
            // The Menu start may already have made a worlds folder here; a backup of worlds is
            // expected exactly when it did.
            bool hadWorlds = Directory.Exists(before);
            Assert.False(File.Exists(Path.Combine(second, "characters", "Hero.chr")));
            Assert.True(Player.Click(Title + "/Account"));
            Player.Wait(1f);
            Assert.True(Player.Click(Account + "/Sync"));
            // The first folder's upload time shows up once the server has answered.
            WaitFor(Dialogs + "/Sync/LastUploadTime: " + time);
            Assert.True(Player.Click(Dialogs + "/Sync/Download"));
            // Confirming the replacement leaves the folder's previous worlds and characters under
            // backup.
            Assert.True(Player.Click(Dialogs + "/SyncReplace/Yes"));
            WaitFor(Dialogs + "/SyncDownload/Title: 下载成功");
            Assert.True(File.Exists(Path.Combine(second, "characters", "Hero.chr")));
            Assert.Equal(hadWorlds, Directory.Exists(Path.Combine(second, "backup", "worlds")));
            Assert.True(Directory.Exists(Path.Combine(second, "backup", "characters")));
            // Restored again from the download panel: the backup of the first restore gives way to this one.
            Assert.True(Player.Click(Dialogs + "/SyncDownload/Ok"));
            Assert.True(Player.Click(Account + "/DownloadOpen"));
            Assert.True(Player.Click(Account + "/Download/All"));
            WaitFor(Dialogs + "/Download/Title: 下载成功");
            // Hero.chr in backup can only come from the first restore, because the folder had none
            // before it.
            Assert.True(File.Exists(Path.Combine(second, "backup", "characters", "Hero.chr")));

            PlayAgain("Hero", beside);
        }

        [Fact]
        public void OneWorldAndOneCharacterGoToTheirSlotsAndComeBackInAnotherFolder()
        {
            string id = SignInWithPassword();
            Vector3i beside = PlayAndSave("Hero");

            Assert.True(Player.Click(Title + "/Account"));
            Assert.True(Player.Click(Account + "/UploadOpen"));
            // The upload panel lists local worlds and characters by index; Hero is the only entry
            // in each, at 0.
            Assert.Contains(Account + "/Upload/Worlds/0/WorldName: Hero", Player.Screen());
            Assert.True(Player.Click(Account + "/Upload/Worlds/0"));
            // World slot 1 shows the empty marker before the upload and Hero after it; the
            // character goes to character slot 3.
            Assert.Contains(Dialogs + "/WorldSlots/1/Name: [空]", Player.Screen());
            Assert.True(Player.Click(Dialogs + "/WorldSlots/1/Upload"));
            WaitFor(Dialogs + "/Upload/Title: 上传成功");
            Assert.True(Player.Click(Dialogs + "/Upload/Ok"));
            Assert.True(Player.Click(Account + "/Upload/Characters/0"));
            Assert.True(Player.Click(Dialogs + "/CharacterSlots/3/Upload"));
            WaitFor(Dialogs + "/Upload/Title: 上传成功");
            Assert.True(Player.Click(Dialogs + "/Upload/Ok"));
            Assert.True(Player.Click(Account + "/Upload/Worlds/0"));
            Assert.Contains(Dialogs + "/WorldSlots/1/Name: Hero", Player.Screen());
            Assert.True(Player.Click(Dialogs + "/WorldSlots/Close"));
            Assert.True(Player.Click(Account + "/Upload/Characters/0"));
            Assert.Contains(Dialogs + "/CharacterSlots/3/Name: Hero", Player.Screen());
            // Upload All also writes all.zip under the server's uploads folder for this id, and
            // that zip must hold the character file.
            Assert.True(Player.Click(Account + "/Upload/All"));
            WaitFor(Dialogs + "/Upload/Title: 上传成功");
            using (ZipArchive all = ZipFile.OpenRead(Path.Combine(server.state.folder, "uploads", id, "all.zip")))
                Assert.NotNull(all.GetEntry("characters/Hero.chr"));

            string second = SecondFolder(id);
            Assert.True(Player.Click(Title + "/Account"));
            Assert.True(Player.Click(Account + "/DownloadOpen"));
            Player.Wait(1f);
            string screen = Player.Screen();
            Assert.Contains(Account + "/Download/Worlds/1/Name: Hero", screen);
            Assert.Contains(Account + "/Download/Characters/3/Name: Hero", screen);
            // Empty slots show the empty marker and no Download button.
            Assert.Contains(Account + "/Download/Worlds/0/Name: [空]", screen);
            Assert.DoesNotContain(Account + "/Download/Worlds/0/Download", screen);
            Assert.True(Player.Click(Account + "/Download/Worlds/1/Download"));
            WaitFor(Dialogs + "/Download/Title: 下载成功");
            Assert.True(Player.Click(Dialogs + "/Download/Ok"));
            Assert.True(Player.Click(Account + "/Download/Characters/3/Download"));
            WaitFor(Dialogs + "/Download/Title: 下载成功");
            // Downloading the world slot unpacks it into worlds/Hero of the new folder.
            Assert.True(Directory.Exists(Path.Combine(second, "worlds", "Hero")));

            PlayAgain("Hero", beside);
        }

        [Fact]
        public void AnEmptyCloudOrNoNetworkShowsTheGamesOwnMessage()
        {
            SignInWithPassword();
            Assert.True(Player.Click(Title + "/Account"));
            Assert.True(Player.Click(Account + "/DownloadOpen"));
            Player.Wait(1f);
            // Nothing has been uploaded for this account, so the slots are empty and Download All
            // ends in the game's own failure title and text.
            Assert.Contains(Account + "/Download/Characters/4/Name: [空]", Player.Screen());
            Assert.True(Player.Click(Account + "/Download/All"));
            string screen = WaitFor(Dialogs + "/Download/Title: 下载失败");
            Assert.Contains(Dialogs + "/Download/Text: 下载失败，请重新下载。", screen);
            Assert.True(Player.Click(Dialogs + "/Download/Ok"));

            // Requests reach the local server through http_proxy, as the settings test sets it to
            // the server's port; with it cleared, the download gets the translated
            // network-exception notice.
            Environment.SetEnvironmentVariable("http_proxy", null);
            Assert.True(Player.Click(Account + "/Download/All"));
            WaitFor(Notice + T.UI("Network connection exception, please try again later"));
        }

        [Fact]
        public void TheSettingsPageUploadsEverythingAfterSavingAndAgainAfterAFailedUpload()
        {
            SignInWithPassword();
            PlayAndSave("Hero");
            // After saving, the world scene is loaded directly with fresh persistence and prefs,
            // so the settings page is opened inside the saved world.
            TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            Engine.LoadScene("PlayingMobile");
            Player.Wait(2f);
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            // Points requests at port 1 of the local host, so the first upload fails with the
            // network notice.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/Cloud/Upload"));
            WaitFor("UI Root (2D)/SettingsCamera/Cloud/Notice/Text: Network connection exception, please try again later");
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/Cloud/Notice/Cancel"));
            // With the proxy pointing at the server's port again, the retry reaches the server.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/Cloud/Upload"));
            string screen = WaitFor("UI Root (2D)/SettingsCamera/Cloud/Notice/Text: Upload Success");
            // While the success notice is up, Save and Exit is hidden; it is back after OK.
            Assert.DoesNotContain("SettingsCamera/SaveExit", screen);
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/Cloud/Notice/Ok"));
            Assert.Contains("UI Root (2D)/SettingsCamera/SaveExit/Label: Save and Exit", Player.Screen());
            Assert.True(File.Exists(Path.Combine(server.state.folder, "uploads", LDUtil.UserID, "all.zip")));
        }
    }
}
