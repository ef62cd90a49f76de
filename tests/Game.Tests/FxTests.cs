/*
 * Runs the game's PlayingMobile scene end to end. EnterWorldAs resets saved state, creates a
 * character with chosen prefs and loads the scene. Each test then drives the scene with keys,
 * clicks, waits and direct world edits, checking the on-screen text, the clips in
 * AudioSource.played, and the state of quests, health, equipment and files. Walk and Flood reshape
 * the blocks around the player for the sound checks. ReadPng and BigEndian unpack the screenshot
 * so its QR code can be decoded.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Start;
using Syravia.MathLib;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FxTests : GameTest
    {
        /// <summary>
        /// Scene paths used for the screen listing and for clicks; Entry is the journal line
        /// created for a quest.
        /// </summary>
        const string UI = "UI Root (2D)/Camera";
        const string Window = "UI Root (2D)/ShopCamera/Quests";
        const string Entry = Window + "/Journal/QuestEntry(Clone)";

        static void EnterWorldAs(string name, params string[] prefs)
        {
            // Persistence, user prefs and diamond prefs are reset so nothing carries over from the
            // previous scene. Prefs arrive as key/value pairs, so an odd count throws at prefs[i +
            // 1].
            TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            CharPrefs.Create(name);
            for (int i = 0; i < prefs.Length; i += 2) CharPrefs.Current().SetString(prefs[i], prefs[i + 1]);
            // Everything is written before LoadScene, so the scene starts with this character as
            // the default; the test acts only after a three-second wait.
            PlayerPrefs.SetString("DefaultCharacter", name);
            AudioSource.played.Clear();
            Engine.LoadScene("PlayingMobile");
            Player.Wait(3f);
        }

        [Fact]
        public void TheJournalListsTheActiveQuestAndTypesItsLineOut()
        {
            EnterWorldAs("Hero");
            Player.Key("quests");
            Player.Wait(0.1f);
            string screen = Player.Screen();
            Assert.Contains(Entry + "/Title: Tutorial", screen);
            // After 0.1 seconds the title is listed but the step line is not yet complete; a
            // second later it is fully typed.
            Assert.DoesNotContain(Entry + "/Tween/Contents/QuestLabelInfo(Clone): Walk to the arrow", screen);
            Player.Wait(1f);
            Assert.Contains(Entry + "/Tween/Contents/QuestLabelInfo(Clone): Walk to the arrow", Player.Screen());
            Assert.Equal("Tutorial", LDGameState.Quest1);

            // The goal met, the journal opened again lists the step that follows.
            Player.Key("quests");
            // Carried to the arrow and back, not dropped into the water there.
            GameObject player = GameObject.FindWithTag("Player");
            Vector3 home = player.transform.position;
            // The motor is switched off so it does not move the player while the position is set
            // by hand. The player stays at the arrow for 1.5 seconds before being put back.
            player.GetComponent<CharacterMotor>().enabled = false;
            player.transform.position = new Vector3(16.5f, 4f, 12.5f);
            Player.Wait(1.5f);
            player.transform.position = home;
            player.GetComponent<CharacterMotor>().enabled = true;
            Player.Key("quests");
            Player.Wait(4f);
            screen = Player.Screen();
            Assert.Contains(Entry + "/Tween/Contents/QuestLabelInfo(Clone): Break the tree at the arrow to get bark", screen);
            Assert.DoesNotContain("Walk to the arrow", screen);
        }

        [Fact]
        public void AnAnswerTappedInTheQuestWindowMovesItsQuestOn()
        {
            // The pair marks the tutorial quest with #end before the world loads, so the window
            // opens on a question whose Yes moves Dragon Master to ask_dark3.
            EnterWorldAs("Hero", "Quest: Tutorial", "#end");
            Player.Key("quests");
            Assert.Contains(Window + "/Options/Option1/Label: Yes", Player.Screen());
            Assert.True(Player.Click(Window + "/Options/Option1"));
            Assert.Equal("ask_dark3", QuestManager.instance.FindQuest("Dragon Master").StepID);
            Assert.Contains(Window + "/Infos/QuestLabelInfo(Clone): Go to the dark cave at the arrow", Player.Screen());
        }

        [Fact]
        public void ADailyQuestDoneYesterdayIsOfferedAgainButNotOneDoneToday()
        {
            // ToShortDateString uses the current culture, the same format as the Daily pref. The
            // quest done yesterday is active again, while the second character, whose pref holds
            // today's date, has it complete and inactive.
            string yesterday = DateTime.Now.Date.AddDays(-1).ToShortDateString();
            EnterWorldAs("Hero", "Quest: Tutorial", "#end", "Quest: Dragon Master", "#end", "Quest: Mining Master", "#end",
                "Quest: Daily Coal", "#end", "Daily: Daily Coal", yesterday);
            Quest daily = QuestManager.instance.FindQuest("Daily Coal");
            Assert.True(daily.isActive);
            Assert.False(daily.IsComplete());

            EnterWorldAs("Miner", "Quest: Tutorial", "#end", "Quest: Dragon Master", "#end", "Quest: Mining Master", "#end",
                "Quest: Daily Coal", "#end", "Daily: Daily Coal", DateTime.Now.Date.ToShortDateString());
            daily = QuestManager.instance.FindQuest("Daily Coal");
            Assert.True(daily.IsComplete());
            Assert.False(daily.isActive);
        }

        [Fact]
        public void ThePlayerAtZeroHealthSeesTheFadeAndTheDiePanel()
        {
            EnterWorldAs("Hero");
            // Half a second in, the die panel has replaced the HUD and the fade alpha is partway,
            // between 0.1 and 0.9. Two seconds later it has reached 1.
            PlayerHealth.instance.Attacked(-1000f, null, null);
            Player.Wait(0.5f);
            string screen = Player.Screen();
            Assert.Contains(UI + "/Die/Title: You died", screen);
            Assert.Contains(UI + "/Die/Respawn/Label: Respawn", screen);
            Assert.DoesNotContain(UI + "/PlayerHUD/", screen);
            float half = FadeDie.fade.GetComponent<GUITexture>().color.a;
            Assert.InRange(half, 0.1f, 0.9f);
            Player.Wait(2f);
            Assert.Equal(1f, FadeDie.fade.GetComponent<GUITexture>().color.a);
            Assert.Equal(Color.black, FadeDie.fade.GetComponent<GUITexture>().texture is Texture2D
                ? ((Texture2D)FadeDie.fade.GetComponent<GUITexture>().texture).GetPixel(0, 0) : Color.clear);
        }

        [Fact]
        public void TheScreenshotButtonWritesAPngWhoseQrCodeHoldsTheSharedLink()
        {
            EnterWorldAs("Hero");
            // Clips played while the scene loaded are dropped, so the list holds only this
            // screenshot's sounds.
            AudioSource.played.Clear();
            Player.Key("screenshot");
            Player.Wait(0.2f);

            string[] shots = Directory.GetFiles(Path.Combine(dataDir, "DCIM"), "*.png");
            Assert.Single(shots);
            // The file name has no colon, a character Windows does not allow in file names.
            Assert.DoesNotContain(":", Path.GetFileName(shots[0]));
            Assert.Contains("Shutter", AudioSource.played);
            Assert.Contains(UI + "/Picture/Path: Picture saved to " + shots[0], Player.Screen());
            int width, height;
            byte[] rgba = ReadPng(File.ReadAllBytes(shots[0]), out width, out height);
            Assert.Equal(1024, width);
            Assert.Equal(576, height);
            // The saved picture is 1024 by 576 and carries a QR code. ZXing, set to try harder,
            // must read back exactly the link SharePicture builds.
            ZXing.BarcodeReaderGeneric reader = new ZXing.BarcodeReaderGeneric();
            reader.Options.TryHarder = true;
            ZXing.Result result = reader.Decode(new ZXing.RGBLuminanceSource(rgba, width, height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32));
            Assert.NotNull(result);
            string shared = GameObject.Find("UI Root (2D)").transform.Find("Camera/Picture").GetComponent<SharePicture>().GetURLByQD();
            Assert.Equal(shared, result.Text);
            Assert.StartsWith("http://", shared);

            // A phone whose dates are written without slashes keeps its photo too.
            File.Delete(shots[0]);
            Player.Key("exit");
            Player.Wait(0.2f);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes short dates with dots. The culture is restored in finally, so later
            // tests use the old one even if the screenshot throws.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Player.Key("screenshot");
                Player.Wait(0.2f);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Single(Directory.GetFiles(Path.Combine(dataDir, "DCIM"), "*.png"));
        }

        [Fact]
        public void TheEquippedPickaxeLoadsInTheHandAndHangsFromThePivotInThirdPerson()
        {
            EnterWorldAs("Hero");
            GameObject carried = GameObject.FindWithTag("Inventory");
            InvEquipment equipment = carried.GetComponent<InvEquipment>();
            ItemSlot slot = carried.GetComponent<InventoryCollector>().storage[0][0];
            slot.item = InvDatabase.CreateItem("Iron Dig", 0, 1);
            Assert.True(equipment.Equip(slot));
            Player.Wait(0.2f);
            // In first person, the pick model is loaded under the camera's HandTools holder and
            // has a renderer.
            GameObject model = Player.Find("Player/Camera/HandTools/Pick(Clone)/Pickaxe/Pickaxe(Clone)");
            Assert.NotNull(model.GetComponent<MeshRenderer>());

            // In third person the holder leaves the camera for the model's right hand.
            LDBthirdViewControl third = LDBthirdViewControl.instance;
            // After unequipping, one frame removes the camera holder. Equipping again puts the
            // holder in the model's right hand, with HandTools disabled and the pivot at a fixed
            // offset.
            third.first = false;
            equipment.Unequip(InvBaseItem.Slot.Weapon);
            Engine.Frame();
            Assert.Null(Player.Find("Player/Camera/HandTools/Pick(Clone)"));
            Assert.True(equipment.Equip(slot));
            Player.Wait(0.2f);
            GameObject held = Player.Find("Player/Model/RightHand/Pick(Clone)/Pickaxe");
            Assert.NotNull(held.transform.Find("Pickaxe(Clone)"));
            Assert.False(held.GetComponent<HandTools>().enabled);
            Assert.Equal(new Vector3(0.157f, -0.137f, 0.030f), held.transform.parent.localPosition);
            // The view is kept in a static, as in the game; later tests start in first person.
            third.first = true;
        }

        [Fact]
        public void MusicStepsByTheGroundWaterAndTheDoorPlayTheirSounds()
        {
            EnterWorldAs("Hero");
            // The music of the biome the player starts in.
            Assert.Contains(AudioSource.played, delegate(string clip) { return Enum.IsDefined(typeof(Syravia.Terrain.Biome), clip); });
            // Walking zero distance plays nothing. Three blocks on rock play stone steps, and on
            // sand only sand steps play.
            Assert.Equal(new string[0], Walk(BlockTypes.Rock, 0));
            Assert.Contains("StoneStep", Walk(BlockTypes.Rock, 3));
            string[] onSand = Walk(BlockTypes.Sand, 3);
            Assert.Contains("SandStep", onSand);
            Assert.DoesNotContain("StoneStep", onSand);

            // Into water over the head: the splash, then the sound under water; out again, both stop.
            Transform player = GameObject.FindWithTag("Player").transform;
            AudioSource.played.Clear();
            // Water at feet and head plays Splash and then Underwater, in that order; clearing
            // both blocks stops the underwater source.
            Flood(player, BlockTypes.Water);
            Player.Wait(0.2f);
            Assert.Equal(new string[] { "Splash", "Underwater" }, AudioSource.played.ToArray());
            Flood(player, BlockTypes.None);
            Player.Wait(0.2f);
            Assert.False(Player.Find("Player/Underwater").GetComponent<AudioSource>().isPlaying);

            AudioSource.played.Clear();
            Assert.True(Player.Click(UI + "/PlayerHUD/InventoryButton"));
            Assert.Equal(new string[] { "Door" }, AudioSource.played.ToArray());

            // A boss near the player: its track takes over from the biome's.
            Player.Click(UI + "/Inventory/Close");
            AudioSource.played.Clear();
            // A boss placed 30 units away brings in its track within six seconds. Moved 200 units
            // away, it lets the biome music play again.
            BossSoundCheck near = Build(delegate
            {
                GameObject boss = new GameObject("Boss");
                boss.transform.position = player.position + new Vector3(30f, 0f, 0f);
                return boss.AddComponent<BossSoundCheck>();
            });
            Player.Wait(6f);
            Assert.Contains("Boss", AudioSource.played);
            // Gone far off, the boss leaves the player in the same biome: its music comes back.
            AudioSource.played.Clear();
            near.transform.position = player.position + new Vector3(200f, 0f, 0f);
            Player.Wait(6f);
            Assert.Contains(AudioSource.played, delegate(string clip) { return Enum.IsDefined(typeof(Syravia.Terrain.Biome), clip); });

            // A mob calls from its own source within its first seconds.
            AudioSource.played.Clear();
            // A butterfly spawned three units ahead must play its own call within six seconds.
            Build(delegate { return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MobsPrefabs/Butterfly"), player.position + Vector3.forward * 3f, Quaternion.identity); });
            Player.Wait(6f);
            Assert.Contains("Butterfly", AudioSource.played);
        }

        /// <summary>Lays the ground under a straight walk and walks it; the clips played on the way.</summary>
        static string[] Walk(BlockType ground, float distance)
        {
            // The ground row runs along x from one block behind the feet to five ahead, with feet
            // and head cells cleared, so a walk of up to about five blocks stays on that ground.
            Transform player = GameObject.FindWithTag("Player").transform;
            IWorld world = MasterDatabase.instance.terrain.world;
            Vector3i feet = Vector3i.Floor(player.position);
            for (int x = -1; x <= 5; x++)
            {
                world[new Vector3i(feet.X + x, feet.Y - 1, feet.Z)] = new Block(ground);
                world[new Vector3i(feet.X + x, feet.Y, feet.Z)] = new Block(BlockTypes.None);
                world[new Vector3i(feet.X + x, feet.Y + 1, feet.Z)] = new Block(BlockTypes.None);
            }
            Player.Wait(0.5f);
            // The list is cleared after a half-second wait, so it holds only the clips played
            // during the walk.
            AudioSource.played.Clear();
            Vector3 start = player.position;
            // The player moves 0.1 along x each frame, so a distance of 3 takes about thirty
            // frames and 0 takes none. The clips are copied before the player is put back at the
            // start.
            for (float walked = 0f; walked < distance; walked += 0.1f)
            {
                player.position = start + new Vector3(walked, 0f, 0f);
                Engine.Frame();
            }
            string[] played = AudioSource.played.ToArray();
            player.position = start;
            Player.Wait(0.5f);
            return played;
        }

        static void Flood(Transform player, BlockType with)
        {
            // Both the feet cell and the cell above it are set, so the head is covered too;
            // BlockTypes.None clears both.
            Vector3i feet = Vector3i.Floor(player.position);
            IWorld world = MasterDatabase.instance.terrain.world;
            world[feet] = new Block(with);
            world[new Vector3i(feet.X, feet.Y + 1, feet.Z)] = new Block(with);
        }

        /// <summary>The pixels of a PNG as the engine stand-in writes it (8-bit RGBA, no row filters), top row first.</summary>
        static byte[] ReadPng(byte[] png, out int width, out int height)
        {
            // The eight-byte PNG signature comes first, then the IHDR chunk's length and type take
            // eight more bytes, so width and height sit at bytes 16 and 20.
            width = BigEndian(png, 16);
            height = BigEndian(png, 20);
            MemoryStream packed = new MemoryStream();
            // Each chunk is a 4-byte length, a 4-byte type, its data and a 4-byte CRC, hence 12 +
            // length to reach the next. IDAT data is joined in order into one zlib stream.
            for (int at = 8; at < png.Length; )
            {
                int length = BigEndian(png, at);
                if (System.Text.Encoding.ASCII.GetString(png, at + 4, 4) == "IDAT") packed.Write(png, at + 8, length);
                at += 12 + length;
            }
            packed.Position = 0;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] rows = raw.ToArray();
            byte[] rgba = new byte[width * height * 4];
            // Each decoded row starts with a filter byte, so a row is width*4 + 1 bytes long. For
            // width 1024, row y starts at y*4097 and its pixels are copied from one byte later.
            for (int y = 0; y < height; y++) Array.Copy(rows, y * (width * 4 + 1) + 1, rgba, y * width * 4, width * 4);
            return rgba;
        }

        static int BigEndian(byte[] b, int at)
        {
            // Bytes are combined most significant first, as PNG stores them: 00 00 04 00 gives
            // 1024.
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
