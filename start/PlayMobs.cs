// The play scene's mobs: the mob manager with its mob list, the day that lights the spawn check, the floating-number
// pool, and the mob prefabs the manager loads by name ("MobsPrefabs/<MOBTypes name>").
using Syravia.Terrain.chunk;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        const string LootPrefab = "Loot/";

        static void Mobs(MasterDatabase master, Transform player)
        {
            foreach (string name in System.Enum.GetNames(typeof(MOBTypes)))
            {
                string mob = name;
                Engine.RegisterPrefab(MOBManagement.ResourceType.MobsPrefabs + "/" + mob, delegate { return Mob(mob); });
            }
            Engine.RegisterPrefab("Effects/HitLabel", HitLabel);
            Engine.RegisterPrefab("Effects/SpeakBubble", SpeakBubble);
            Engine.RegisterPrefab("Effects/Summon", delegate { return new GameObject("Summon", typeof(EffectEnd)); });

            LabelObjPool labels = SceneKit.Add<LabelObjPool>("MasterDatabase/LabelObjPool");
            labels.normalLabel = Resources.Load<GameObject>("Effects/HitLabel");

            MOBManagement mobs = SceneKit.Add<MOBManagement>("MasterDatabase/Mobs");
            master.mobManager = mobs;
            mobs.terrainLoader = master.terrain;
            mobs.player = player;
            mobs.timeManager = SceneKit.Add<DayTimeManager>("MasterDatabase/DayTime");
            mobs.summonEffect = Resources.Load<GameObject>("Effects/Summon");
            // One entry a MOBTypes value, in its order: butterflies in daylight, spiders in the dark.
            Engine.RegisterPrefab(MOBManagement.ResourceType.PetPrefabs + "/Dragon", delegate { return Pet("Dragon", PetNames.Type.Dragon); });
            PetNames names = SceneKit.Add<PetNames>("MasterDatabase/PetNames");
            names.mobManager = mobs.gameObject;
            mobs.mobs = new MOBManagement.MobSpec[] { Spec(96, 255, 3), Spec(0, 80, 3), Spec(0, 80, 2), Spec(0, 255, 1) };
        }

        /// <summary>
        /// The pet's storage dialog (its bag, all rows open, and the button to the name dialog) and the name dialog,
        /// on the shop camera, which stays on while the GUI is shut; its OK button carries the pet's, the spawn
        /// point's and the coupon's messages, and the panel that opens it turns on only its own.
        /// </summary>
        static void PetDialogs(Inventory inventory, GameObject settings)
        {
            inventory.invPetInventory = Panel("PetInventory", "Pet");
            UIItemStorage grid = SceneKit.Add<UIItemStorage>(UI + "/Inventory/PetInventory/Storage");
            Grid(grid, null, 8, 2, 4);
            inventory.invPetStorage = grid.gameObject;
            ABTestingStorageExperiment rows = grid.gameObject.AddComponent<ABTestingStorageExperiment>();
            rows.variant = new ABTestingVariant[3];
            for (int i = 0; i < rows.variant.Length; i++)
            {
                GameObject row = SceneKit.Path(UI + "/Inventory/PetInventory/Row" + (i + 2));
                row.SetActive(false);
                rows.variant[i] = row.AddComponent<ABTestingVariant>();
                row.AddComponent<StorageRowPurchase>();
            }
            inventory.petLockedRows = SceneKit.Add<StorageLockedRows>(UI + "/Inventory/PetInventory/Rows");
            inventory.petLockedRows.storageRows = new StorageLockedRows.StorageRow[0];
            SceneKit.Button(UI + "/Inventory/PetInventory/Name", settings, "ShowPetNamePanel");
            SceneKit.Label(UI + "/Inventory/PetInventory/Name/Label", "Name");

            const string Dialog = Shop + "/PetName";
            inventory.petNameWindow2 = SceneKit.Path(Dialog);
            inventory.petNameTitle2 = SceneKit.Label(Dialog + "/Title", "");
            UIInput input = SceneKit.Add<UIInput>(Dialog + "/Name");
            input.label = SceneKit.Label(Dialog + "/Name/Label", "");
            inventory.petNameWindowLabel2 = input.label;
            GameObject.Find("MasterDatabase/PetNames").GetComponent<PetNames>().petInputLabel = input.label;
            inventory.petNameMessage = SceneKit.Button(Dialog + "/Ok", GameObject.Find("MasterDatabase/PetNames"), "OnChangePetName");
            inventory.bedNameMessage = SceneKit.Button(Dialog + "/Ok", GameObject.Find("MasterDatabase/TeleportTool"), "NameBed");
            inventory.couponMessage = SceneKit.Path(Dialog + "/Ok").AddComponent<UIButtonMessage>();
            inventory.bedNameMessage.enabled = inventory.couponMessage.enabled = false;
            SceneKit.Label(Dialog + "/Ok/Label", "OK");
            inventory.petNameWindow2.SetActive(false);
        }

        static MOBManagement.MobSpec Spec(byte minLight, byte maxLight, int maxCount)
        {
            MOBManagement.MobSpec spec = new MOBManagement.MobSpec();
            spec.MinLight = new Color32(minLight, minLight, minLight, 255);
            spec.MaxLight = new Color32(maxLight, maxLight, maxLight, 255);
            spec.maxCount = maxCount;
            return spec;
        }

        /// <summary>A mob as its prefab holds it: body, motor, health with name, hp text and bar, behaviour, level and bubbles.</summary>
        static GameObject Mob(string name)
        {
            GameObject mob = new GameObject(name);
            mob.AddComponent<AABBCharacterController>();
            mob.AddComponent<AICharacterMotor>();
            Health health = mob.AddComponent<Health>();
            health.maxHealth = 20f;
            health.curHealth = 20f;
            health.healthRecoverySpeed = 0.5f;
            health.allergies = new Allergy.Effect[0];
            health.meshRender = Child<MeshRenderer>(mob, "Mesh");
            GameObject canvas = SceneKit.Child(mob, "Canvas");
            health.nameLabel = Child<UnityEngine.UI.Text>(canvas, "Name");
            health.nameLabel.gameObject.AddComponent<NameColor>().angryNameColor = Color.red;
            health.hpLabel = Child<UnityEngine.UI.Text>(canvas, "HP");
            health.barObject = Child<UnityEngine.UI.Slider>(canvas, "Bar");
            Health.LootDrop drop = new Health.LootDrop();
            drop.prefab = Resources.Load<GameObject>(LootPrefab + "Dye");
            drop.count = 3;
            health.loot = new Health.LootDrop[] { drop };
            BehaviourController behaviour = mob.AddComponent<BehaviourController>();
            behaviour.experienceGain = 60;
            mob.AddComponent<MobLvl>();

            // Its call now and then, from its own source.
            mob.AddComponent<AudioSource>();
            mob.AddComponent<MobsSoundController>().sounds = new AudioClip[] { Clip("Sounds/" + name) };

            AISpeakBubbleControl bubbles = mob.AddComponent<AISpeakBubbleControl>();
            bubbles.speakBubble = Resources.Load<GameObject>("Effects/SpeakBubble");
            bubbles.speakBubbleOffset = 2f;
            SpeakBubbleControl speech = mob.AddComponent<SpeakBubbleControl>();
            speech.speakBubble = bubbles;
            speech.randomSpeak = new string[] { name + "_Random" };
            speech.attackSpeak = new string[] { name + "_Attack" };
            return mob;
        }

        /// <summary>A pet as its prefab holds it: a mob's parts, with its level, experience bar and hunger.</summary>
        static GameObject Pet(string name, PetNames.Type type)
        {
            GameObject pet = new GameObject(name);
            pet.AddComponent<AABBCharacterController>();
            pet.AddComponent<AICharacterMotor>();
            PetHealth health = pet.AddComponent<PetHealth>();
            health.petType = type;
            health.maxHealth = 100f;
            health.curHealth = 100f;
            health.allergies = new Allergy.Effect[0];
            health.meshRender = Child<MeshRenderer>(pet, "Mesh");
            GameObject canvas = SceneKit.Child(pet, "Canvas");
            health.nameLabel = Child<UnityEngine.UI.Text>(canvas, "Name");
            health.hpLabel = Child<UnityEngine.UI.Text>(canvas, "HP");
            health.barObject = Child<UnityEngine.UI.Slider>(canvas, "Bar");
            pet.AddComponent<BehaviourController>().experienceGain = 0;
            PetExperience experience = pet.AddComponent<PetExperience>();
            experience.expBar = Child<UnityEngine.UI.Slider>(canvas, "Exp");
            experience.label = Child<UnityEngine.UI.Text>(canvas, "Level");
            experience.levelUpEffect = Resources.Load<GameObject>("Effects/Summon");
            // The fire at its wings, grown with it.
            experience.rightParticle = Child<ParticleSystem>(pet, "RightFire");
            experience.leftParticle = Child<ParticleSystem>(pet, "LeftFire");
            Hunger hunger = pet.AddComponent<Hunger>();
            hunger.type = type;
            hunger.maxHunger = 20f;
            hunger.hungerPerSec = 0.05f;
            hunger.hungerBarObject = Child<UnityEngine.UI.Slider>(canvas, "Hunger");
            hunger.hungerBarIcon = Child<UnityEngine.UI.Image>(canvas, "HungerIcon");
            hunger.hitLable = Resources.Load<GameObject>("Effects/HitLabel");
            hunger.foodDesired = new System.Collections.Generic.List<string>();
            hunger.foodDesired.Add("Apple");
            // Its bag, which the storage dialog shows; the food put in it is eaten from there.
            InventoryStorage storage = Child<InventoryStorage>(pet, "Storage");
            storage.storageName = name;
            storage.size = 8;
            hunger.collector = pet.AddComponent<InventoryCollector>();
            hunger.collector.storage.Add(storage);
            return pet;
        }

        /// <summary>The floating number of a hit or a heal.</summary>
        static GameObject HitLabel()
        {
            GameObject label = new GameObject("HitLabel");
            HealthLable lable = label.AddComponent<HealthLable>();
            lable.upSpeed = 1f;
            lable.lable = Child<UnityEngine.UI.Text>(label, "Text");
            return label;
        }

        static GameObject SpeakBubble()
        {
            GameObject bubble = new GameObject("SpeakBubble");
            bubble.AddComponent<AISpeakBubble>().lable = Child<UnityEngine.UI.Text>(bubble, "Text");
            return bubble;
        }

        /// <summary>An item lying in the world, picked up as the player walks over it.</summary>
        static GameObject Loot(string item)
        {
            GameObject loot = new GameObject(item);
            loot.AddComponent<LootPickup>().itemName = item;
            return loot;
        }
    }

    /// <summary>A particle effect's art: it plays for a few seconds and is gone, as the engine ends a finished effect.</summary>
    public class EffectEnd : MonoBehaviour
    {
        public float seconds = 3f;

        void Start()
        {
            Destroy(gameObject, seconds);
        }
    }
}
