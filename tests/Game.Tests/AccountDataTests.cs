/*
 * Tests four data helpers against real files in the test data folder: the MiniJSON round trip of
 * numbers and strings, the Zipper's packing and guarded unpacking of save folders, the persistence
 * and diamond balance of the UserDataPrefs singleton, and the translation helper's fallback to the
 * key text. The prefs test releases and reloads the singleton itself, so what it checks comes from
 * disk rather than from memory.
 */
using System.Collections.Generic;
using System.IO;
using BlockStory.MiniJSON;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Game.Tests
{
    public class AccountDataTests : GameTest
    {
        [Fact]
        public void JsonGivesTablesListsLongsAndDoublesAndKeepsFloatsDouble()
        {
            // Whole numbers come back as long and fractions as double, so the asserts must use 7L
            // and 2.5 rather than int or float literals.
            Dictionary<string, object> table = (Dictionary<string, object>)Json.Deserialize("{\"result\":\"1\",\"list\":[7,2.5,true,null]}");
            Assert.Equal("1", table["result"]);
            List<object> list = (List<object>)table["list"];
            Assert.Equal(7L, list[0]);
            Assert.Equal(2.5, list[1]);
            Assert.Equal(true, list[2]);
            Assert.Null(list[3]);
            // Text that is not JSON yields null rather than throwing.
            Assert.Null(Json.Deserialize("<html>"));

            Dictionary<string, object> values = new Dictionary<string, object>();
            values["speed"] = 5f;
            values["level"] = 3;
            values["name"] = "Ünsal \"Steve\"";
            Dictionary<string, object> back = (Dictionary<string, object>)Json.Deserialize(Json.Serialize(values));
            // The float goes out and comes back as the double 5.0, and the int as the long 3;
            // quotes and non-ASCII letters in a string survive the trip.
            Assert.Equal(5.0, back["speed"]);
            Assert.Equal(3L, back["level"]);
            Assert.Equal("Ünsal \"Steve\"", back["name"]);
        }

        [Fact]
        public void ZipperRebuildsFoldersAndRefusesEntriesThatLeaveTheTarget()
        {
            string worlds = Path.Combine(dataDir, "worlds", "Home");
            Directory.CreateDirectory(worlds);
            File.WriteAllText(Path.Combine(worlds, "level.dat"), "blocks");
            Directory.CreateDirectory(Path.Combine(dataDir, "characters"));
            File.WriteAllText(Path.Combine(dataDir, "characters", "Steve.chr"), "steve");

            string zip = Path.Combine(dataDir, "upload.zip");
            // No Mines folder exists; zipping still succeeds, and the restored tree simply lacks
            // it.
            Zipper.ZipFolders(zip, new List<string> { Path.Combine(dataDir, "worlds"), Path.Combine(dataDir, "characters"), Path.Combine(dataDir, "Mines") });
            string restore = Path.Combine(dataDir, "restore");
            Assert.True(Zipper.UnzipFolder(zip, restore));
            Assert.Equal("blocks", File.ReadAllText(Path.Combine(restore, "worlds", "Home", "level.dat")));
            Assert.Equal("steve", File.ReadAllText(Path.Combine(restore, "characters", "Steve.chr")));
            Assert.False(Directory.Exists(Path.Combine(restore, "Mines")));

            // Zipping one folder stores its contents at the archive root, so level.dat lands
            // directly in copy without Home above it.
            Zipper.ZipFolder(zip, worlds);
            string copy = Path.Combine(dataDir, "copy");
            Assert.True(Zipper.UnzipFolder(zip, copy));
            Assert.Equal("blocks", File.ReadAllText(Path.Combine(copy, "level.dat")));

            using (ZipOutputStream output = new ZipOutputStream(File.Create(zip)))
            {
                output.PutNextEntry(new ZipEntry("ok.txt"));
                // Two entries with no data, the second climbing out of the target through "../".
                output.PutNextEntry(new ZipEntry("../evil.txt"));
            }
            string target = Path.Combine(dataDir, "target");
            Assert.False(Zipper.UnzipFolder(zip, target));
            Assert.False(File.Exists(Path.Combine(dataDir, "evil.txt")));
            // ok.txt is not written either, so one bad entry fails the whole unzip.
            Assert.False(File.Exists(Path.Combine(target, "ok.txt")));
            // A file that is not a zip archive also gives false.
            Assert.False(Zipper.UnzipFolder(Path.Combine(dataDir, "characters", "Steve.chr"), target));
        }

        [Fact]
        public void UserDataIsWrittenAtOnceAndTheBalanceStaysAtOrAboveZero()
        {
            UserDataPrefs.ReleaseInstance();
            UserDataPrefs prefs = UserDataPrefs.GetInstance();
            Assert.Equal(1, prefs.getCharacterVersion());
            prefs.rechargeDiamond(120);
            prefs.spendDiamond(20);
            prefs.SetWorldDataName("abc");
            prefs.addCharacter("Steve");
            prefs.setCharacterVerison(2);

            // No save call comes between the setters and this release, so the reload shows they
            // write through at once: 120 recharged minus 20 spent gives 100.
            UserDataPrefs.ReleaseInstance();
            prefs = UserDataPrefs.GetInstance();
            Assert.Equal(100, prefs.getDiamond());
            Assert.Equal("abc", prefs.GetWorldDataName());
            Assert.Equal(2, prefs.getCharacterVersion());
            Assert.True(File.Exists(Path.Combine(dataDir, "characters", "config.dat")));

            // Spending 500 out of 100 leaves 0, not -400.
            prefs.spendDiamond(500);
            Assert.Equal(0, prefs.getDiamond());

            // With the characters folder, which holds config.dat, moved away, Reload falls back to
            // 0 diamonds and an empty world name.
            Directory.Move(Path.Combine(dataDir, "characters"), Path.Combine(dataDir, "backup"));
            UserDataPrefs.Reload();
            Assert.Equal(0, UserDataPrefs.GetInstance().getDiamond());
            Assert.Equal(string.Empty, UserDataPrefs.GetInstance().GetWorldDataName());
        }

        [Fact]
        public void TextsStandForThemselvesUnlessTheirSheetNamesThem()
        {
            // A text missing from its sheet comes back as the key, and the arguments fill its
            // placeholders; Collect_Failed is instead a key that the item sheet turns into a
            // sentence.
            Assert.Equal("Day {0}", T.translate(SheetTitle.UI, "Day {0}"));
            Assert.Equal("Character: Steve, already exists!", T.UI("Character: {0}, already exists!", "Steve"));
            Assert.Equal("Not enough room in inventory for 3 Bread.", T.Items("Collect_Failed", 3, "Bread"));
        }
    }
}
