// The "PlayingMobile" scene's effects: music and sound sources, the quest journal, the die panel, the photo and
// its picture window, and the hand that holds the equipped item.
using System;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        /// <summary>The held items' models, registered with the scenes as the tools that load them are.</summary>
        public static void HeldItems()
        {
            Engine.RegisterPrefab("ToolsPrefab/Pickaxe", delegate { return Model("Pickaxe"); });
        }

        static void Fx(Inventory inventory, QuestManager quests, TerrainLoader terrain)
        {
            GameObject player = SceneKit.Path("Player");
            GameObject eye = SceneKit.Path("Player/Camera");

            // Music, on the player as the bosses send it "BossNear" and "NoBoss": a track for each biome.
            BackgroundSoundController music = player.AddComponent<BackgroundSoundController>();
            music.terrain = terrain;
            music.backgroundSoundsSource = Source("Player/Music", null);
            // Silent until the first track fades in.
            music.backgroundSoundsSource.volume = 0f;
            music.backgroundSoundsSource.loop = true;
            music.bossSounds = new AudioClip[] { Clip("Music/Boss") };
            string[] biomes = Enum.GetNames(typeof(Syravia.Terrain.Biome));
            music.biomes = new BackgroundSoundController.SoundSet[biomes.Length];
            for (int i = 0; i < biomes.Length; i++)
            {
                music.biomes[i] = new BackgroundSoundController.SoundSet();
                music.biomes[i].backgroundSounds = new AudioClip[] { Clip("Music/" + biomes[i]) };
            }

            // Steps at each bob of the camera, by the surface under the feet; water and jump sounds.
            PlayerSoundController sounds = player.AddComponent<PlayerSoundController>();
            sounds.terrain = terrain;
            sounds.motor = player.GetComponent<CharacterMotor>();
            sounds.cameraEffect = eye.AddComponent<CameraEffect>();
            sounds.jumpSound = Clip("Sounds/Jump");
            sounds.walkSoundsSource = Source("Player/Steps", null);
            sounds.waterSoundsSource = Source("Player/Underwater", "Sounds/Underwater").gameObject;
            sounds.waterSplashSoundSource = Source("Player/Splash", "Sounds/Splash").gameObject;
            PlayerSoundController.WalkSounds steps = new PlayerSoundController.WalkSounds();
            steps.grassStep = Clips("Grass");
            steps.dirtStep = Clips("Dirt");
            steps.stoneStep = Clips("Stone");
            steps.sandStep = Clips("Sand");
            steps.woodStep = Clips("Wood");
            steps.snowStep = Clips("Snow");
            steps.glassStep = Clips("Glass");
            steps.iceStep = Clips("Ice");
            steps.ironStep = Clips("Iron");
            steps.climbStep = Clips("Climb");
            sounds.walkSounds = steps;

            // The door click: the inventory opens and shuts like a door.
            Source("MasterDatabase/DoorSound", "Sounds/Door").gameObject.tag = "DoorSound";
            SceneKit.Add<DoorsSound>(UI + "/PlayerHUD/InventoryButton");
            SceneKit.Add<DoorsSound>(UI + "/Inventory/Close");

            // The journal in the quest window: an entry for each active quest, its lines typed out.
            SceneKit.Add<UITable>(Windows + "/Quests/Journal");
            UIDraggablePanel scroll = SceneKit.Add<UIDraggablePanel>(Windows + "/Quests/Journal");
            UIQuestsStorage journal = SceneKit.Add<UIQuestsStorage>(Windows + "/Quests/Journal");
            QuestEntry entry = SceneKit.Add<QuestEntry>(Windows + "/Quests/QuestEntry");
            entry.title = SceneKit.Label(Windows + "/Quests/QuestEntry/Title", "");
            entry.contents = SceneKit.Path(Windows + "/Quests/QuestEntry/Tween/Contents");
            entry.contents.AddComponent<UITable>();
            entry.gameObject.SetActive(false);
            journal.template = entry;
            quests.infoTemplate.font = SceneKit.Add<UIFont>(Windows + "/Quests/Font");
            quests.infoTemplate.lineWidth = 400;
            quests.infoTemplate.gameObject.AddComponent<Typewriter>().drag = scroll;

            // Death: the die panel, over which FadeDie darkens the screen; on a camera of its own, as the death turns the
            // HUD's off.
            inventory.dieGameObject = SceneKit.Path(UI + "/Die");
            SceneKit.Add<Camera>(UI + "/Die");
            SceneKit.Add<UICamera>(UI + "/Die");
            SceneKit.Label(UI + "/Die/Title", "You died");
            inventory.nonRewardedDiePanel = SceneKit.Button(UI + "/Die/Respawn", inventory.gameObject, "ExitToMenuWithoutSaving").gameObject;
            SceneKit.Label(UI + "/Die/Respawn/Label", "Respawn");
            inventory.rewardedDiePanel = SceneKit.Path(UI + "/Die/WatchAd");
            inventory.dieGameObject.SetActive(false);

            // The photo: the main camera's view with the logo and the QR code of the download page, kept in
            // the phone's picture folder (here under the data folder) and shown in the picture window.
            GameCommon.s_DCIM_Path = Application.persistentDataPath + "/DCIM";
            HiResScreenShots photo = inventory.gameObject.AddComponent<HiResScreenShots>();
            photo.mainCamera = eye;
            photo.takePictureSoundSourse = Source("Player/Shutter", "Sounds/Shutter").gameObject;
            photo.logo = new Texture2D(90, 30);
            photo.qrCodeWord = new Texture2D(200, 20);
            PictureWindow window = SceneKit.Add<PictureWindow>(UI + "/Picture");
            window.picture = SceneKit.Add<UITexture>(UI + "/Picture/Photo");
            window.pathLabel = SceneKit.Label(UI + "/Picture/Path", "");
            window.gameObject.AddComponent<SharePicture>().downloadURL = "http://" + URLs.host;
            window.gameObject.SetActive(false);
            photo.pictureWindow = window;
            inventory.screenShot = photo;
            inventory.pictureWindow = window.gameObject;

            // The hand: the held item rides under the camera, or hangs from the model's hand in third person.
            SceneKit.Path("Player/Camera/HandTools");
            SceneKit.Path("Player/Model/RightHand").tag = "RightPivot";
            SceneKit.Path("Player/Model/LeftHand").tag = "LeftPivot";
        }

        static AudioClip Clip(string path)
        {
            return Resources.Load<AudioClip>(path);
        }

        static AudioClip[] Clips(string surface)
        {
            return new AudioClip[] { Clip("Sounds/" + surface + "Step") };
        }

        static AudioSource Source(string path, string clip)
        {
            AudioSource source = SceneKit.Add<AudioSource>(path);
            source.playOnAwake = false;
            if (clip != null) source.clip = Clip(clip);
            return source;
        }

        /// <summary>In an item's tool, the object that loads the item's model.</summary>
        static GameObject HeldItem(GameObject holder, string model)
        {
            GameObject item = SceneKit.Child(holder, model);
            item.AddComponent<HandTools>();
            item.AddComponent<AutoLoadResource>().type = AutoLoadResource.ResourceType.ToolsPrefab;
            return holder;
        }

        /// <summary>A model: art is not here, so a blank mesh.</summary>
        static GameObject Model(string name)
        {
            GameObject model = new GameObject(name);
            model.AddComponent<MeshRenderer>();
            return model;
        }
    }
}
