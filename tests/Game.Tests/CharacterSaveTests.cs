/*
 * Tests a character's preference store: it keeps one set of values per world mode, saves them to a
 * file that is not plain text, reads them back, and moves older PlayerPrefs keys into itself the
 * first time they are read. Play switches the mode by replacing the global persistence. The same
 * prefs object then returns the new mode's values, so the mode is looked up at every get and set.
 * In the mines mode, reads and writes go to the mode that the MysteriousMines_temp component holds
 * in Initmode.
 */
using System;
using System.IO;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CharacterSaveTests : GameTest
    {
        /// <summary>
        /// Installs a new in-memory persistence for the "seed" world with the given mode, dropping
        /// whatever mode and data the previous one held.
        /// </summary>
        static void Play(WorldMode mode)
        {
            TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("seed");
            TerrainLoader.GlobalPersistence.Mode = mode;
        }

        [Fact]
        public void SaveIsEncryptedAndEachModeKeepsItsOwnValues()
        {
            Play(WorldMode.Survival);
            CharPrefs.Create("Steve");
            CharPrefs prefs = CharPrefs.Current();
            prefs.SetInt("Level", 3);
            prefs.SetFloat("Speed", 5f);
            prefs.SetString("Pet", "Rex");
            // Creative has no Level yet, so GetInt returns 0; Survival's 3 must be untouched by
            // the 9 set next.
            Play(WorldMode.Creative);
            Assert.Equal(0, prefs.GetInt("Level"));
            prefs.SetInt("Level", 9);
            prefs.Save();

            // Unlike the plain "{}" file that the second test loads, the saved file neither starts
            // with '{' nor contains the stored string "Rex".
            string file = File.ReadAllText(CharPrefs.GetCharPath("Steve"));
            Assert.NotEqual('{', file[0]);
            Assert.DoesNotContain("Rex", file);

            // Load replaces the current prefs, so the object is fetched again; after the round
            // trip both modes keep their own Level, 9 and 3.
            CharPrefs.Load("Steve");
            prefs = CharPrefs.Current();
            Assert.Equal(9, prefs.GetInt("Level"));
            Play(WorldMode.Survival);
            Assert.Equal(3, prefs.GetInt("Level"));
            Assert.Equal(5f, prefs.GetFloat("Speed"));
            Assert.Equal("Rex", prefs.GetString("Pet"));

            // A name that already has a file throws, with the name wrapped in colour markup, and
            // the loaded prefs stay current.
            Exception taken = Assert.Throws<Exception>(delegate { CharPrefs.Create("Steve"); });
            Assert.Equal("Character: [FF0000]Steve[-], already exists!", taken.Message);
            Assert.Same(prefs, CharPrefs.Current());
        }

        [Fact]
        public void OldPlayerPrefsMoveIntoTheSaveAndTheMinesKeepTheModeTheyWereEnteredFrom()
        {
            Play(WorldMode.Hardcore);
            // This id ends up in the character's data as "userId", as the last assertion checks
            // after a fresh Load.
            LDUtil.UserID = "u1";
            // A file holding an empty JSON object is enough for Load; CreateDirectory also
            // succeeds when the folder already exists.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dataDir, "characters")).FullName, "Alex.chr"), "{}");
            CharPrefs.Load("Alex");
            CharPrefs prefs = CharPrefs.Current();
            // A legacy key is the name plus the mode's suffix; the first read through the prefs
            // returns its value and removes the key from PlayerPrefs.
            PlayerPrefs.SetInt("Gold_hardcore", 7);
            Assert.Equal(7, prefs.GetInt("Gold"));
            Assert.False(PlayerPrefs.HasKey("Gold_hardcore"));

            // With the mines entered from Hardcore, Gold reads 7; entered from Survival, there is
            // no Gold, and the 2 written there is Survival's, as the read after Play shows.
            MysteriousMines_temp mines = Build(delegate { return new GameObject("Mines").AddComponent<MysteriousMines_temp>(); });
            mines.Initmode = WorldMode.Hardcore;
            Play(WorldMode.MysteriousMines);
            Assert.Equal(7, prefs.GetInt("Gold"));
            mines.Initmode = WorldMode.Survival;
            Assert.False(prefs.HasKey("Gold"));
            prefs.SetInt("Gold", 2);
            Play(WorldMode.Survival);
            Assert.Equal(2, prefs.GetInt("Gold"));
            // Reset clears only what the current mode sees: after reloading Alex, Hardcore still
            // yields the migrated 7 and the user id.
            prefs.Reset();
            Assert.False(prefs.HasKey("Gold"));

            CharPrefs.Load("Alex");
            Play(WorldMode.Hardcore);
            Assert.Equal(7, CharPrefs.Current().GetInt("Gold"));
            Assert.Equal("u1", CharPrefs.Current().GetString("userId"));
        }
    }
}
