using System.Collections.Generic;
using Start;
using Syravia.MathLib;
using Syravia.Terrain.chunk;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MobsTests : ServerTest
    {
        const string Mobs = "MasterDatabase/Mobs";
        const string UI = "UI Root (2D)/Camera";
        const string Shop = "UI Root (2D)/ShopCamera";

        Transform player;
        MOBManagement manager;

        /// <summary>A new character's world entered from the menu, as PlayTests does; the run repeats by its seed.</summary>
        void EnterWorld()
        {
            Random.seed = 7;
            Syravia.Terrain.chunk.TerrainLoader.GlobalPersistence = null;
            UserDataPrefs.ReleaseInstance();
            DiamondDataPrefs.Reload();
            CharPrefs.Create("Hero");
            string world = System.IO.Path.Combine(dataDir, "worlds", "Hero");
            System.IO.Directory.CreateDirectory(world);
            System.IO.File.WriteAllText(System.IO.Path.Combine(world, "world.json"), "{\"seed\":\"mobs\"}");
            System.IO.File.WriteAllLines(System.IO.Path.Combine(world, "world.txt"), new string[] { "mobs", "Survival" });
            PlayerPrefs.SetString("DefaultCharacter", "Hero");
            Engine.LoadScene("PlayingMobile");
            Player.Wait(3f);
            player = GameObject.FindWithTag("Player").transform;
            manager = MasterDatabase.instance.mobManager;
        }

        /// <summary>Night falls and the player goes down into the caves under the start, in the cave among the spider webs.</summary>
        void GoDownAtNight()
        {
            manager.timeManager.dayStart = 0f;
            player.position = Ground(27, -12, 18);
        }

        /// <summary>Where the player stands on the ground at or below a block, as the world places it at the start.</summary>
        static Vector3 Ground(int x, int y, int z)
        {
            Syravia.Terrain.chunk.IWorld world = MasterDatabase.instance.terrain.world;
            while (!world[x, y - 1, z].IsSolid || world[x, y, z].IsSolid || world[x, y + 1, z].IsSolid) y--;
            return new Vector3(x + 0.5f, y + 1f, z + 0.5f);
        }

        List<Health> Living()
        {
            List<Health> mobs = new List<Health>();
            foreach (Transform child in manager.transform)
            {
                Health health = child.GetComponent<Health>();
                if (health != null && !health.IsDead() && !(health is PetHealth)) mobs.Add(health);
            }
            return mobs;
        }

        Health FirstMob()
        {
            for (int i = 0; i < 10 && Living().Count == 0; i++) Player.Wait(1f);
            Health mob = Living()[0];
            player.LookAt(mob.transform);
            Player.Wait(0.1f);
            return mob;
        }

        [Fact]
        public void MobsAppearAroundThePlayerInTheDarkEachNamedWithItsLevel()
        {
            EnterWorld();
            GoDownAtNight();
            Player.Wait(9f);

            List<Health> mobs = Living();
            Assert.Equal(manager.mobs[(int)Syravia.Terrain.chunk.MOBTypes.SpiderWeb].maxCount, mobs.Count);
            string screen = Player.Screen();
            foreach (Health mob in mobs)
            {
                // Within the spawn band around a spawner, which lies itself within spawnerDistance of the mob.
                float distance = Vector3.Distance(mob.transform.position, player.position);
                Assert.InRange(distance, manager.minSpawnDistance - 8f, manager.maxSpawnDistance + 8f);
                // The world is a Survival one: every mob is of the top level, red against a level-1 player.
                Assert.Equal("Spider\n<color=#FF0000>lv 50</color>", mob.nameLabel.text);
                Assert.Equal("59/59", mob.hpLabel.text);
            }
            Assert.Contains(Mobs + "/SpiderWeb(Clone)/Canvas/Name: Spider", screen);
        }

        [Fact]
        public void NoMobComesInDaylightNearTheStartAndFarMobsAreCulled()
        {
            EnterWorld();
            // By day in the caves the spiders' light check fails.
            player.position = Ground(27, -12, 18);
            Player.Wait(9f);
            Assert.Empty(Living());

            // At night on the surface by the start the manager keeps the area free.
            manager.timeManager.dayStart = 0f;
            player.position = Ground(0, 10, 0);
            Player.Wait(9f);
            Assert.Empty(Living());

            GoDownAtNight();
            Player.Wait(9f);
            Assert.NotEmpty(Living());
            // Walking off more than 60 blocks leaves them behind.
            player.position = new Vector3(120.5f, 20f, 0.5f);
            Player.Wait(4f);
            Assert.Empty(Living());
        }

        [Fact]
        public void HitsWithTheHeldItemKillTheMobWhichDropsItsLootAndGivesExperience()
        {
            LDUtil.UserID = server.state.NewAccount().userId;
            EnterWorld();
            Hold("SWORD001", "sj", "Stone Sword");
            GoDownAtNight();
            Health mob = FirstMob();
            Experience experience = player.GetComponent<Experience>();
            InvBaseItem axe = InvDatabase.FindByName("Iron Axe");

            // The held sword: a mob before the view behind a block is not hit; in the open it is.
            Transform eye = SceneKit.AtPath("Player/Camera/Tools").transform;
            mob.transform.position = eye.position + eye.forward * 3f + Vector3.down * 0.5f;
            Vector3i between = Vector3i.Floor(eye.position + eye.forward * 1.5f);
            MasterDatabase.instance.terrain.world[between] = new Block(BlockTypes.Rock);
            Player.Key("use");
            Assert.Equal("59/59", mob.hpLabel.text);
            MasterDatabase.instance.terrain.world[between] = new Block(BlockTypes.None);
            Player.Key("use");
            Assert.Equal("54/59", mob.hpLabel.text);
            Assert.True(mob.angry);
            Assert.Contains(Mobs + "/SpiderWeb(Clone)/HitLabel(Clone)/Text: -5", Player.Screen());

            for (int i = 0; i < 20 && !mob.IsDead(); i++) axe.ApplyEffects(player.gameObject, mob.gameObject);
            Assert.True(mob.IsDead());
            Assert.Equal("0/59", mob.hpLabel.text);
            // 60 experience a kill, scaled by the top level to 40 percent; the player did all the damage.
            Assert.Equal(24, experience.curExp);
            GameObject loot = GameObject.Find("Dye(Clone)");
            Assert.NotNull(loot);
            Assert.True(Vector3.Distance(loot.transform.position, mob.transform.position) < 1f);
            Assert.Equal(1, CharPrefs.Current().GetInt("Kills 1", 0));

            // The body goes; the loot is picked up by walking over it.
            player.position = loot.transform.position;
            Player.Wait(4f);
            Assert.True(mob == null);
            Assert.InRange(GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>().Count("Dye", 0), 1, 2);
        }

        [Fact]
        public void AMobNearAndInViewShowsItsTranslatedBubble()
        {
            EnterWorld();
            GoDownAtNight();
            Health mob = FirstMob();
            // The first line comes while the mob is not yet seen; the next one, 35 seconds on, is shown.
            Player.Wait(36f);
            player.LookAt(mob.transform);
            Player.Wait(4f);
            Assert.Contains(Mobs + "/SpiderWeb(Clone)/SpeakBubble(Clone)/Text: Who walks into my web?", Player.Screen());
        }

        /// <summary>The item of a gift code (its short name), tapped in the quick-slot bar: the hand holds it.</summary>
        void Hold(string code, string shortName, string item)
        {
            MaterialsTests.Redeem(server, code, shortName, 1);
            InventoryStorage quick = SceneKit.AtPath("Player/Inventory/QuickSlots").GetComponent<InventoryStorage>();
            for (int i = 0; i < quick.size; i++)
                if (quick[i].item != null && quick[i].item.name == item)
                    Assert.True(Player.Click(UI + "/QuickSlots/Slot" + i));
        }

        /// <summary>The Dragon's summoner from a gift code, held and used: the Dragon comes out.</summary>
        GameObject Summon(string code)
        {
            Hold(code, "lzhq", "Dragon Summoner");
            Player.Key("use");
            PetHealth dragon = Object.FindObjectOfType<PetHealth>();
            Assert.Equal(PetNames.Type.Dragon, dragon.petType);
            return dragon.gameObject;
        }

        /// <summary>The Use button on the pet set before the view: its storage dialog opens.</summary>
        void UsePet(GameObject pet)
        {
            Transform eye = SceneKit.AtPath("Player/Camera/Tools").transform;
            pet.transform.position = eye.position + eye.forward * 2f;
            Player.Key("use");
            Assert.Contains(UI + "/Inventory/PetInventory/Title: Pet", Player.Screen());
        }

        void Rename(GameObject pet, string name)
        {
            UsePet(pet);
            Assert.True(Player.Click(UI + "/Inventory/PetInventory/Name"));
            Assert.Contains(Shop + "/PetName/Name/Label: " + PetNames.GetPetName(PetNames.Type.Dragon), Player.Screen());
            Assert.True(Player.Type(Shop + "/PetName/Name " + name));
            Assert.True(Player.Click(Shop + "/PetName/Ok"));
        }

        [Fact]
        public void APetLevelsFromItsShareOfAKillIsFedAndKeepsTheNameGivenIt()
        {
            LDUtil.UserID = server.state.NewAccount().userId;
            EnterWorld();
            GameObject pet = Summon("DRAGON01");
            GoDownAtNight();
            Health mob = FirstMob();
            PetExperience experience = pet.GetComponent<PetExperience>();
            Hunger hunger = pet.GetComponent<Hunger>();
            Player.Wait(0.1f);
            Assert.Equal("Lv 1", experience.label.text);

            // The pet's kill: its share of the mob's experience is the part of the mob's full health it took (the
            // mob may have been hurt landing).
            PetHealth petHealth = pet.GetComponent<PetHealth>();
            float share = mob.curHealth / mob.maxHealth;
            for (int i = 0; i < 10 && !mob.IsDead(); i++) mob.Attacked(-10f, petHealth, null);
            Assert.True(mob.IsDead());
            Assert.Equal((int)(share * mob.GetComponent<BehaviourController>().experienceGain), experience.curExp);
            Player.Wait(20f);
            Assert.True(hunger.curHunger < 20f);
            experience.AddjustCurrentExperience(100);
            Assert.Equal("Lv 2", experience.label.text);
            Assert.Equal(120f, petHealth.maxHealth);

            // Used, the pet opens its storage; hungry, it eats the apple it likes put there, its hunger rising.
            hunger.AddjustCurrentHunger(-5f);
            float before = hunger.curHunger;
            GameObject.FindWithTag("Inventory").GetComponent<InventoryCollector>().storage[1][0].item = InvDatabase.CreateItem("Apple", 0, 1);
            UsePet(pet);
            Assert.True(Player.Drag(UI + "/Inventory/Bag/Slot(Clone) " + UI + "/Inventory/PetInventory/Storage/Slot(Clone)"));
            Player.Wait(1.5f);
            Assert.InRange(hunger.curHunger, before + 3.8f, before + 4f);
            Assert.Equal(0, hunger.collector.Count("Apple", 0));

            // Renamed through the name dialog: a name with punctuation is refused with the filter's message.
            Rename(pet, "Sm@ug!");
            Player.Wait(0.1f);
            Assert.Equal("Dragon", PetNames.GetPetName(PetNames.Type.Dragon));
            string notice = GameObject.Find(UI + "/Notify/Label").GetComponent<UILabel>().text;
            Assert.NotEqual("", notice);
            Assert.Contains(UI + "/Notify/Label: " + notice, Player.Screen());
            Rename(pet, "Smaug");
            Assert.Equal("Smaug", PetNames.GetPetName(PetNames.Type.Dragon));
            Assert.Contains(Mobs + "/Dragon(Clone)/Canvas/Name: Smaug", Player.Screen());

            // Saved, the name comes back with the character: a Dragon summoned then is called so too.
            Assert.True(Player.Click(UI + "/PlayerHUD/SettingsButton"));
            Assert.True(Player.Click("UI Root (2D)/SettingsCamera/SaveExit"));
            Player.Wait(6f);
            MenuTests.OpenCharacterPanel();
            Assert.True(Player.Click(MenuScene.Menu + "/Characters/List/Profile(Clone)"));
            Player.Wait(3f);
            PetExperience again = Summon("DRAGON02").GetComponent<PetExperience>();
            Player.Wait(0.1f);
            Assert.Contains(Mobs + "/Dragon(Clone)/Canvas/Name: Smaug", Player.Screen());

            // Back at its level, it grows at the next, and its wings' fire with it.
            again.AddjustCurrentExperience(again.maxExp + 1);
            Assert.Equal("Lv 3", again.label.text);
            Assert.Equal(again.transform.localScale.x, again.rightParticle.startSize, 4);
        }
    }
}
