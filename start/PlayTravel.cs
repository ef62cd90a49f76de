// The play scene's ways through the worlds: the mines visit and the event worlds ("Mineral", "Farm") with their
// panel, hardcore mode, the hazard icons, the third-person view, the minimap, and the bed and world lists; the bed,
// the pet summoner and the vehicles that the items set down.
using System.IO;
using Syravia.Terrain.chunk;
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        /// <summary>The mines visit finds its HUD rows and the fuben panel from these roots.</summary>
        const string Root2D = "UI Root (2D)";
        const string Rows = Root2D + "/PlayerHUD/Panel2/Buttons/Transform/Tween";
        const string Fuben = "wQuestGUI/FubenCamera";

        /// <summary>An event world: the play scene over the world kept under the data folder in the scene's name.</summary>
        public static void BuildMineral()
        {
            EventWorld("Mineral", 1);
        }

        public static void BuildFarm()
        {
            EventWorld("Farm", 2);
        }

        static void EventWorld(string name, int index)
        {
            DirectoryInfo dir = new DirectoryInfo(Path.Combine(Application.persistentDataPath, name));
            TerrainLoader.GlobalPersistence = new FSWorldPersistence(dir, name);
            Build();
            SceneKit.Path("MasterDatabase/Fuben").GetComponent<LDBFubenManager>().sceneIndex = index;
        }

        /// <summary>The tools of the bed, the summoner and the vehicles, and what they set down.</summary>
        static void TravelPrefabs()
        {
            Engine.RegisterPrefab("Tools/Bed", delegate { return Tool("Bed", ItemUse.Action.Place); });
            Engine.RegisterPrefab("Tools/DragonSummoner", delegate { return HeldItem(SetDown("DragonSummoner", "PetPrefabs/Dragon"), "DragonSummoner"); });
            Engine.RegisterPrefab("ToolsPrefab/DragonSummoner", delegate { return Model("DragonSummoner"); });
            Engine.RegisterPrefab("Tools/Car", delegate { return HeldVehicle("Car"); });
            Engine.RegisterPrefab("Tools/Boat", delegate { return HeldVehicle("Boat"); });
            Engine.RegisterPrefab("VehiclePrefabs/Car", delegate
            {
                GameObject car = Vehicle("Car");
                CarMotor motor = car.AddComponent<CarMotor>();
                motor.car = car.AddComponent<Car>();
                motor.car.mountMotor = motor;
                return car;
            });
            Engine.RegisterPrefab("VehiclePrefabs/Boat", delegate
            {
                GameObject boat = Vehicle("Boat");
                BoatMotor motor = boat.AddComponent<BoatMotor>();
                motor.swimming.floats = true;
                motor.boat = boat.AddComponent<Boat>();
                motor.boat.mountMotor = motor;
                return boat;
            });
            foreach (string name in new string[] { "Car", "Boat" })
            {
                string model = name;
                Engine.RegisterPrefab(AutoLoadResource.ResourceType.Vehicles + "/" + model, delegate { return Model(model); });
            }
        }

        static GameObject SetDown(string name, string resource)
        {
            GameObject tool = Tool(name, ItemUse.Action.SetDown);
            tool.GetComponent<ItemUse>().resource = resource;
            return tool;
        }

        /// <summary>A vehicle item's tool: the hand holds the vehicle's model, from Vehicles/.</summary>
        static GameObject HeldVehicle(string name)
        {
            GameObject tool = HeldItem(SetDown(name, "VehiclePrefabs/" + name), name);
            tool.transform.GetChild(0).GetComponent<AutoLoadResource>().type = AutoLoadResource.ResourceType.Vehicles;
            return tool;
        }

        /// <summary>A vehicle as its prefab holds it: a body and its mesh.</summary>
        static GameObject Vehicle(string name)
        {
            GameObject vehicle = new GameObject(name);
            vehicle.AddComponent<AABBCharacterController>();
            Child<MeshRenderer>(vehicle, "Mesh");
            return vehicle;
        }

        static void Travel(Inventory inventory, GameObject settings, GameObject player)
        {
            Engine.RegisterPrefab("UI/LoadingBar", LoadingBar);
            Engine.RegisterPrefab("UI/BedItem", BedItem);
            Engine.RegisterPrefab("UI/WorldItem", WorldItem);

            // The mines visit lives on across its scenes, so a scene loaded later keeps the first one.
            if (MysteriousMines_temp._instence == null)
                SceneKit.Add<MysteriousMines_temp>("MysteriousMines").loadingbar = Resources.Load<GameObject>("UI/LoadingBar");
            // The server time is asked for when the game's util starts.
            LDUtil util = LDUtil.instance;
            SceneKit.Path(Rows + "/Table/XSkillsButton");
            SceneKit.Label(Rows + "/MinesTabel/shijian", "").gameObject.SetActive(false);

            // The fuben panel: enter or leave the mines, the two event worlds.
            LDBFubenManager fuben = SceneKit.Add<LDBFubenManager>("MasterDatabase/Fuben");
            fuben.inventory = inventory;
            fuben.hintPrefab = SceneKit.Path("MasterDatabase/Fuben/Hint");
            fuben.hintPrefab.SetActive(false);
            fuben.loadingScreen = SceneKit.Path(Root2D + "/LoadingScreen");
            fuben.loadingScreen.AddComponent<GUITexture>();
            fuben.loadingScreen.SetActive(false);
            fuben.fubenCamera = SceneKit.Path(Fuben);
            inventory.fubenGameobject = fuben.fubenCamera;
            SceneKit.Button(Fuben + "/Panel/EnterButton", settings, "JinRuFuBen");
            SceneKit.Label(Fuben + "/Panel/EnterButton/Label", "Mines");
            SceneKit.Button(Fuben + "/Panel/ExitBtn/Button", null, "ExitMnies");
            SceneKit.Label(Fuben + "/Panel/ExitBtn/Button/Label", "Leave the mines");
            SceneKit.Button(Fuben + "/Panel/Mineral", fuben.gameObject, "MineralWorld");
            SceneKit.Label(Fuben + "/Panel/Mineral/Label", "Mineral");
            SceneKit.Button(Fuben + "/Panel/Farm", fuben.gameObject, "FarmlWorld");
            SceneKit.Label(Fuben + "/Panel/Farm/Label", "Farm");
            fuben.fubenCamera.SetActive(false);
            HudButton("FubenButton", "Fuben", settings, "ShowFubenPanel");

            // Hardcore: the item of a new character, and the reset on the settings page.
            GameObject hardcore = SceneKit.Path("MasterDatabase/Hardcore");
            hardcore.AddComponent<HardcoreMode>();
            SceneKit.Button("UI Root (2D)/SettingsCamera/HardcoreReset", hardcore, "HardcoreReset");
            SceneKit.Label("UI Root (2D)/SettingsCamera/HardcoreReset/Label", "Reset");

            // Hazards: the blocks that hurt, and their icons on the HUD.
            Allergy allergy = SceneKit.Add<Allergy>("MasterDatabase/Allergy");
            allergy.allergies = new Allergy.Effect[] { Hurts(Allergy.Type.Lava, 10f), Hurts(Allergy.Type.Acid, 10f), Hurts(Allergy.Type.Cactus, 2f) };
            IfTouch icons = SceneKit.Add<IfTouch>(UI + "/PlayerHUD/Hazards");
            icons.controller = player.GetComponent<TerrainCharacterController>();
            icons.motor = player.AddComponent<TerrainNavigator>();
            icons.fire = SceneKit.Sprite(UI + "/PlayerHUD/Hazards/Fire", "fire").gameObject;
            icons.poison = SceneKit.Sprite(UI + "/PlayerHUD/Hazards/Poison", "poison").gameObject;
            icons.bubbles = SceneKit.Sprite(UI + "/PlayerHUD/Hazards/Bubbles", "bubbles").gameObject;
            icons.fire.SetActive(false);
            icons.poison.SetActive(false);
            icons.bubbles.SetActive(false);

            // The third-person camera behind the eye, its helper cameras, and the checkbox that switches to it;
            // its time is counted while the view is on.
            GameObject eye = SceneKit.Path("Player/Camera");
            if (eye.GetComponent<CameraEffect>() == null)
                eye.AddComponent<CameraEffect>();
            SceneKit.Path("Player/Camera/RayEnd").transform.localPosition = new Vector3(0f, 0f, -6f);
            GameObject third = SceneKit.Path("Player/Camera/ThirdView");
            third.AddComponent<Camera>();
            LDBthirdViewControl view = third.AddComponent<LDBthirdViewControl>();
            view.rayOrigin = eye.transform;
            view.rayEnd = SceneKit.Path("Player/Camera/RayEnd").transform;
            view.RadarPointsCamera = SceneKit.Add<Camera>("Player/Camera/RadarPoints").gameObject;
            view.HitLableCamera = SceneKit.Add<Camera>("Player/Camera/HitLable").gameObject;
            view.VehiclesCamera = SceneKit.Add<Camera>("Player/Camera/Vehicles").gameObject;
            view.HandToolsCamera = SceneKit.Add<Camera>("Player/Camera/HandTools").gameObject;
            GameObject thirdTime = SceneKit.Path("Player/Camera/ThirdView/Time");
            inventory.ThirdTime = thirdTime.AddComponent<LDThirdTime>();
            thirdTime.SetActive(false);
            UICheckbox viewBox = SceneKit.Add<UICheckbox>(UI + "/PlayerHUD/ThirdView");
            SceneKit.Label(UI + "/PlayerHUD/ThirdView/Label", "Third person");
            viewBox.eventReceiver = third;
            viewBox.functionName = "ChangeView";
            viewBox.onStateChange = delegate(bool on) { thirdTime.SetActive(on); };

            // The minimap: a camera above the player drawing into the HUD's map, which sits under the mode buttons.
            MapCamFellowPlayer map = SceneKit.Add<MapCamFellowPlayer>("MasterDatabase/MapCamera");
            map.gameObject.AddComponent<Camera>();
            map.tex = SceneKit.Add<UITexture>(UI + "/PlayerHUD/Map");
            map.p_forward = SceneKit.Sprite(UI + "/PlayerHUD/Map/Arrow", "arrow").transform;
            MapPanelPos place = SceneKit.Add<MapPanelPos>(UI + "/PlayerHUD/MapPlace");
            place.panel = SceneKit.Path(UI).GetComponent<UIPanel>();
            place.tf_1 = map.tex.transform;
            SceneKit.Fill(place);

            // Beds and worlds to teleport to, opened from the HUD.
            SceneKit.Add<TeleportTool>("MasterDatabase/TeleportTool").gameObject.tag = "TeleportTool";
            SceneKit.Add<WorldTeleportTool>("MasterDatabase/WorldTeleportTool").gameObject.tag = "WorldTeleportTool";
            // The lists have their own camera: opening them switches the HUD's off.
            const string Teleport = Root2D + "/Teleport";
            SceneKit.Add<Camera>(Teleport);
            SceneKit.Add<UICamera>(Teleport);
            inventory.teleportList = SceneKit.Path(Teleport);
            SceneKit.Label(Teleport + "/Title", "Teleport");
            SceneKit.Button(Teleport + "/Close", settings, "GameMode");
            SceneKit.Label(Teleport + "/Close/Label", "Close");
            SceneKit.Add<UITable>(Teleport + "/Beds");
            UIBedList beds = SceneKit.Add<UIBedList>(Teleport + "/Beds");
            beds.template = Resources.Load<UIBedItem>("UI/BedItem");
            beds.terrain = SceneKit.Path("MasterDatabase/Terrain").GetComponent<TerrainLoader>();
            beds.background = SceneKit.Sprite(Teleport + "/BedsBackground", "frame");
            inventory.bedList = beds.gameObject;
            SceneKit.Add<UITable>(Teleport + "/Worlds");
            UIWorldList worlds = SceneKit.Add<UIWorldList>(Teleport + "/Worlds");
            worlds.template = Resources.Load<UIWorldItem>("UI/WorldItem");
            worlds.worlds = SceneKit.Path("MasterDatabase/Terrain").GetComponent<JsonWorldManager>();
            inventory.worldList = worlds.gameObject;
            inventory.teleportList.SetActive(false);
            inventory.bedList.SetActive(false);
            inventory.worldList.SetActive(false);
            HudButton("BedsButton", "Beds", settings, "ShowBedList");
            HudButton("WorldsButton", "Worlds", settings, "ShowWorldList");
        }

        static Allergy.Effect Hurts(Allergy.Type type, float damage)
        {
            InvEffect hurt = new InvEffect();
            hurt.id = InvEffect.Identifier.AllergyDamage;
            hurt.amount = damage;
            Allergy.Effect effect = new Allergy.Effect();
            effect.type = type;
            effect.effects = new InvEffect[] { hurt };
            return effect;
        }

        static GameObject LoadingBar()
        {
            GameObject bar = new GameObject("LoadingBar");
            LoadWithProgress loading = bar.AddComponent<LoadWithProgress>();
            loading.slider = SceneKit.Child(bar, "slider").AddComponent<UISlider>();
            SceneKit.Fill(loading);
            return bar;
        }

        static GameObject BedItem()
        {
            GameObject row = new GameObject("Bed");
            row.AddComponent<BoxCollider>();
            SceneKit.Fill(row.AddComponent<UIBedItem>());
            return row;
        }

        static GameObject WorldItem()
        {
            GameObject row = new GameObject("World");
            row.AddComponent<BoxCollider>();
            SceneKit.Fill(row.AddComponent<UIWorldItem>());
            return row;
        }
    }
}
