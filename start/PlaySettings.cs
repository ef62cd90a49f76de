// The play scene's settings: the preference widgets of the settings page and the GameSettings they steer, the touch
// controls the control mode switches, the HUD widgets kept by world mode or controller, and the player's health bar
// with its floating numbers.
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        /// <summary>
        /// The same path as the settings camera built in Build, which starts inactive, so
        /// everything under it starts hidden.
        /// </summary>
        const string Page = "UI Root (2D)/SettingsCamera";
        /// <summary>
        /// Both prefab keys are registered in HealthStats before they are loaded for the label
        /// pool.
        /// </summary>
        const string HitLabelPrefab = "UI/PlayerHitLabel";
        const string HealLabelPrefab = "UI/PlayerHealLabel";

        /// <summary>Before the inventory's unset fields are filled: it takes the controls and the control page from here.</summary>
        static void Settings(GameObject settings, Inventory inventory)
        {
            // The player and its camera come from Build; the Camera component is fetched, not
            // added.
            GameObject player = SceneKit.Path("Player");
            Camera eye = SceneKit.Path("Player/Camera").GetComponent<Camera>();
            SceneKit.Add<ControllerCheck>("MasterDatabase/ControllerCheck");

            // The touch controls: moving by joystick or cross, turning by drag, the right joystick or tilt.
            TouchControl control = player.AddComponent<TouchControl>();
            control.motor = inventory.motor;
            control.head = eye.transform;
            // Two TouchLook components on one touch area: the first turns the player about X-axis
            // input, the second tilts the camera with Y-axis input, and Inventory gets them in
            // that order.
            TouchLook look = SceneKit.Add<TouchLook>(UI + "/TouchArea");
            look.target = player.transform;
            look.axes = LookRotation.RotationAxes.MouseX;
            TouchLook pitch = SceneKit.Add<TouchLook>(UI + "/TouchArea");
            pitch.target = eye.transform;
            pitch.axes = LookRotation.RotationAxes.MouseY;
            // The move stick sends SetMoveInput to the player, and the right stick sends
            // SetRotationInput.
            UIJoystick moveJoy = Stick(UI + "/PlayerHUD/MoveJoystick", player, "SetMoveInput");
            UIJoystick turnJoy = Stick(UI + "/RightJoystick", player, "SetRotationInput");
            // The right stick starts hidden.
            turnJoy.gameObject.SetActive(false);
            GameObject moveCross = SceneKit.Path(UI + "/PlayerHUD/MoveCross");
            // Each cross button carries a unit direction and the sprite "cross_" plus its
            // lowercased name, such as cross_forward.
            Cross(moveCross, control, "Forward", new Vector2(0f, 1f));
            Cross(moveCross, control, "Back", new Vector2(0f, -1f));
            Cross(moveCross, control, "Left", new Vector2(-1f, 0f));
            Cross(moveCross, control, "Right", new Vector2(1f, 0f));
            // The cross starts hidden while the move joystick shows; GameSettings gets both
            // objects to switch between.
            moveCross.SetActive(false);
            inventory.control = control;
            inventory.touchLook = new TouchLook[] { look, pitch };

            // Jump while held; Fly switches flying, and while flying the elevator's Up and Down lift and lower.
            SceneKit.Add<JumpActions>(UI + "/PlayerHUD/Jump").target = settings;
            inventory.JumpButton = SceneKit.Sprite(UI + "/PlayerHUD/Jump", "jump").gameObject;
            // The Fly button sends ToggleFly to the player, and its object is kept as FlyButton.
            inventory.FlyButton = SceneKit.Button(UI + "/PlayerHUD/Fly", player, "ToggleFly").gameObject;
            SceneKit.Sprite(UI + "/PlayerHUD/Fly", "fly");
            GameObject elevator = SceneKit.Path(UI + "/PlayerHUD/Elevator");
            // Only the Up button is stored in ElevatorButtons, while the flight controller gets
            // the shared elevator parent.
            inventory.ElevatorButtons = Elevator(elevator, inventory.motor, "Up", 1);
            Elevator(elevator, inventory.motor, "Down", -1);
            // The elevator starts hidden.
            elevator.SetActive(false);
            inventory.flight.elevatorButtons = elevator;
            inventory.leftJoystick = moveJoy.gameObject;
            inventory.rightJoystick = turnJoy.gameObject;

            GameSettings game = settings.AddComponent<GameSettings>();
            game.settings = inventory;
            game.FOV_Camera = new Camera[] { eye };
            game.earthShader = Shader.Find("Terrain");
            game.transparentShader = Shader.Find("Terrain Transparent");
            game.control = control;
            // control and touchControl are the same TouchControl.
            game.touchControl = control;
            game.touchLook = inventory.touchLook;
            game.joysticks = new UIJoystick[] { moveJoy, turnJoy };
            // An empty collider array, not null.
            game.colliders = new BoxCollider[0];
            game.moveJoy = moveJoy.gameObject;
            game.moveCross = moveCross;

            // The settings page: graphics, sound and controls.
            IntPreference fov = Slider<IntPreference>(Page + "/FOV", settings, "CameraFOV");
            fov.sliderlabel = "Field of view {0}";
            fov.min = 40;
            fov.max = 100;
            fov.DefaultValue = 60;
            IntPreference terrain = Slider<IntPreference>(Page + "/TerrainQuality", settings, "SetTerrainLOD");
            terrain.sliderlabel = "Terrain quality {0}";
            terrain.min = 100;
            terrain.max = 300;
            terrain.DefaultValue = 300;
            // The quality check's thresholds, 200 and 300, lie inside the slider's range of 100 to
            // 300.
            TerrainQualityCheck quality = terrain.gameObject.AddComponent<TerrainQualityCheck>();
            quality.terrainMat = new Material();
            quality.ifNormal = 200;
            quality.ifSpec = 300;
            FloatPreference fog = Slider<FloatPreference>(Page + "/Fog", settings, "SetFog");
            // Fog has a maximum of 0.05 and no minimum set here; as a .NET format, the default
            // 0.01 shows "Fog 0.010".
            fog.sliderlabel = "Fog {0:0.000}";
            fog.max = 0.05f;
            fog.DefaultValue = 0.01f;
            FloatPreference volume = Slider<FloatPreference>(Page + "/Volume", settings, "SetVolume");
            // With the percent format, the default volume of 1 shows "Volume 100%".
            volume.sliderlabel = "Volume {0:0%}";
            volume.DefaultValue = 1f;
            // Both checkboxes default to true, as Checkbox sets every one.
            Checkbox(Page + "/Sound", "Sound", settings, "Mute");
            Checkbox(Page + "/Music", "Music", settings, "BackSounds");
            // The first string after the receiver is the default, and the rest are the options:
            // here Joy is the default among Joy and Cross.
            Radios(Page + "/Move", "MoveControls", settings, "Joy", "Joy", "Cross");
            // The resolution choice also carries a ResolutionInitializer.
            Radios(Page + "/Resolution", "ScreenResolution", settings, "Native", "Native", "1280x720")
                .gameObject.AddComponent<ResolutionInitializer>();

            // The control page: the turning mode, the tilt's sensitivity and its calibration with the dot that shows it.
            GameObject controls = SceneKit.Path(Page + "/Controls");
            // Turning defaults to Drag, with Joy and Tilt as the other options.
            Radios(Page + "/Controls/Rotation", "Rotation", settings, "Drag", "Drag", "Joy", "Tilt");
            FloatPreference tilt = Slider<FloatPreference>(Page + "/Controls/TiltSensivity", settings, "TiltSensivity");
            tilt.sliderlabel = "Tilt sensitivity {0:0.0}";
            // Tilt sensitivity runs from 0.5 to 5 with a default of 2; for example, 2 shows "Tilt
            // sensitivity 2.0".
            tilt.min = 0.5f;
            tilt.max = 5f;
            tilt.DefaultValue = 2f;
            SceneKit.Button(Page + "/Controls/Calibrate", settings, "CalibrateTilt");
            SceneKit.Label(Page + "/Controls/Calibrate/Label", "Calibrate");
            SceneKit.Sprite(Page + "/Controls/TiltPad", "tilt_pad");
            // The calibration dot reads the same TouchControl the player uses.
            TiltCalibration dot = SceneKit.Add<TiltCalibration>(Page + "/Controls/TiltPad/Dot");
            dot.control = control;
            SceneKit.Sprite(Page + "/Controls/TiltPad/Dot", "tilt_dot");
            inventory.controlPage = controls;
            inventory.tiltDot = dot.gameObject;

            // Widgets of one world mode or of a controller.
            SceneKit.Button(UI + "/PlayerHUD/CreativeBook", settings, "ShowCreativeBook").gameObject.AddComponent<IfCreative>();
            SceneKit.Label(UI + "/PlayerHUD/CreativeBook/Label", "Creative Book");
            SceneKit.Label(UI + "/PlayerHUD/ControllerHint", "Controller connected").gameObject.AddComponent<IfController>();

            // The health display is built last, from objects that already exist.
            HealthStats(player);
        }

        /// <summary>The health bar on its background (survival only), the mark shown while hurt, and the floating numbers.</summary>
        static void HealthStats(GameObject player)
        {
            // The health attribute is the one Build created and is fetched, not added.
            CharacterAttributeScaled health = SceneKit.Path("Player/Attributes/Health").GetComponent<CharacterAttributeScaled>();
            // Only the bar's background carries IfNotCreative.
            SceneKit.Sprite(UI + "/PlayerHUD/Health", "bar_back").gameObject.AddComponent<IfNotCreative>();
            SceneKit.Add<StatMaxValueDisplay>(UI + "/PlayerHUD/Health").stat = health;
            SceneKit.Sprite(UI + "/PlayerHUD/Health/Bar", "bar_health");
            // The bar and the maximum display both read the same health attribute.
            StatValueDisplay bar = SceneKit.Add<StatValueDisplay>(UI + "/PlayerHUD/Health/Bar");
            bar.stat = health;
            bar.redFlash = SceneKit.Add<UnityEngine.UI.Image>(UI + "/PlayerHUD/Health/RedFlash");
            // The red flash starts off.
            bar.redFlash.gameObject.SetActive(false);
            SceneKit.Sprite(UI + "/PlayerHUD/Health/Hurt", "heart_half");
            // The half-heart carries IfNotFull and reads the same health.
            SceneKit.Add<IfNotFull>(UI + "/PlayerHUD/Health/Hurt").stat = health;

            // The two label factories are registered before the Resources.Load calls below read
            // the same paths.
            Engine.RegisterPrefab(HitLabelPrefab, delegate { return FloatingLabel("PlayerHit"); });
            Engine.RegisterPrefab(HealLabelPrefab, delegate { return FloatingLabel("PlayerHeal"); });
            // The pool the mobs' labels come from also floats the player's.
            LabelObjPool pool = SceneKit.Path("MasterDatabase/LabelObjPool").GetComponent<LabelObjPool>();
            pool.playerHitLabel = Resources.Load<GameObject>(HitLabelPrefab);
            pool.playerHealLabel = Resources.Load<GameObject>(HealLabelPrefab);
            HealthChangeDisplay change = player.AddComponent<HealthChangeDisplay>();
            change.stat = health;
            change.hitLablePos = SceneKit.Path("Player/HitLablePos").transform;
            // Hit labels appear 2 units above the player's origin.
            change.hitLablePos.localPosition = new Vector3(0f, 2f, 0f);
        }

        /// <summary>
        /// A floating label is an object with a HealthLable that drives its own Text and rises at
        /// speed 1.
        /// </summary>
        static GameObject FloatingLabel(string name)
        {
            GameObject go = new GameObject(name);
            HealthLable lable = go.AddComponent<HealthLable>();
            lable.lable = go.AddComponent<UnityEngine.UI.Text>();
            lable.upSpeed = 1f;
            return go;
        }

        /// <summary>An on-screen stick that sends its tilt to the touch controls on the player.</summary>
        static UIJoystick Stick(string path, GameObject player, string functionName)
        {
            UIJoystick stick = SceneKit.Add<UIJoystick>(path);
            stick.target = player;
            stick.functionName = functionName;
            SceneKit.Sprite(path, "joystick");
            return stick;
        }

        /// <summary>
        /// A cross button is a child of the cross, with the control and a direction set on it.
        /// </summary>
        static void Cross(GameObject cross, TouchControl control, string name, Vector2 direction)
        {
            CrossButton button = SceneKit.Child(cross, name).AddComponent<CrossButton>();
            button.control = control;
            button.direction = direction;
            button.gameObject.AddComponent<UISprite>().spriteName = "cross_" + name.ToLowerInvariant();
        }

        /// <summary>
        /// An elevator button is a child of the elevator, with direction +1 for Up and -1 for Down,
        /// and the sprite "fly_" plus its lowercased name.
        /// </summary>
        static ElevatorActions Elevator(GameObject elevator, CharacterMotor motor, string name, int direction)
        {
            ElevatorActions button = SceneKit.Child(elevator, name).AddComponent<ElevatorActions>();
            button.motor = motor;
            button.direction = direction;
            button.gameObject.AddComponent<UISprite>().spriteName = "fly_" + name.ToLowerInvariant();
            return button;
        }

        /// <summary>A slider preference (FloatPreference or IntPreference) with its slider and value label.</summary>
        static T Slider<T>(string path, GameObject receiver, string functionName) where T : Component
        {
            // Both preference kinds are wired below; any other T gets only the slider and the
            // label.
            T pref = SceneKit.Add<T>(path);
            UISlider slider = pref.gameObject.AddComponent<UISlider>();
            // The bar a touch sets the value along; the value label sits just past its end.
            slider.foreground = SceneKit.Sprite(path + "/Foreground", "slider").transform;
            // The bar is 200 wide and 20 high, and the label at x 220 sits 20 past its end.
            slider.fullSize = new Vector2(200f, 20f);
            UILabel label = SceneKit.Label(path + "/Label", "");
            label.transform.localPosition = new Vector3(220f, 0f, 0f);
            // The saved key is the object's name.
            string key = pref.name;
            FloatPreference f = pref as FloatPreference;
            if (f != null)
            {
                f.slider = slider;
                f.label = label;
                f.Key = key;
                f.eventReceiver = receiver;
                f.functionName = functionName;
            }
            IntPreference i = pref as IntPreference;
            if (i != null)
            {
                i.slider = slider;
                i.label = label;
                i.Key = key;
                i.eventReceiver = receiver;
                i.functionName = functionName;
            }
            return pref;
        }

        static void Checkbox(string path, string text, GameObject receiver, string functionName)
        {
            UICheckboxSave save = SceneKit.Add<UICheckboxSave>(path);
            // The save key is the object's name, and every checkbox defaults to on.
            save.key = save.name;
            save.defaultValue = true;
            // UICheckbox is read with GetComponent, not added here.
            UICheckbox box = save.GetComponent<UICheckbox>();
            box.eventReceiver = receiver;
            box.functionName = functionName;
            SceneKit.Label(path + "/Label", text);
        }

        /// <summary>A radio preference: one checkbox option a value, named and labelled by it.</summary>
        static RadiosPreference Radios(string path, string functionName, GameObject receiver, string defaultValue, params string[] values)
        {
            // The key is the object's name, and defaultValue is set apart from the options.
            RadiosPreference pref = SceneKit.Add<RadiosPreference>(path);
            pref.list = pref.gameObject.AddComponent<UIRadios>();
            pref.Key = pref.name;
            pref.DefaultValue = defaultValue;
            pref.eventReceiver = receiver;
            pref.functionName = functionName;
            // Each value becomes a child checkbox named and labelled by it; for example, "Drag",
            // "Joy", "Tilt" give three children.
            foreach (string value in values)
            {
                SceneKit.Add<UICheckbox>(path + "/" + value);
                SceneKit.Label(path + "/" + value + "/Label", value);
            }
            return pref;
        }
    }
}
