/*
 * Applies settings values to the scene and engine: each private handler takes one int, float, bool
 * or string and writes it to cameras, shader LOD caps, quality settings, look controllers, touch
 * controls or static flags. No handler is called from inside the class, so they are reached by
 * name, for instance through SendMessage as FloatPreference sends its values. Awake records the
 * starting screen size once in static fields so the Native resolution can be restored later. The
 * three selector color handlers share stored channels and rebuild the color on each change.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{	
	// camera fov
	public Camera[] FOV_Camera;
	public CameraEffect cameraEffect;
	
	
	//shaders
	public Shader earthShader;
	public Shader transparentShader;
	public Shader waterShader;
	public Shader selectorShader;
	public Shader skyShader;	
	public Shader grassShader;
	public Shader modelWorldShader;
	public Shader modelWorldTransparentShader;
	
	public GameObject waterControl;
	public TextureScroll waterTextureScroll;
	//Save
	public PlayerStateSave saving;
	public TouchControl control;
	public PlayerHealth health;
	
	//other
	public GameObject fpsCounter;
	/// <summary>
	/// Static flags hold settings for code with no reference to this component, and they keep their
	/// values across scene loads.
	/// </summary>
	public static bool enableDigParticles = true;
	public static bool enableCreatures = true;

	public static bool backSoundsMute = false;
	public static bool enableSwordHitButton = false;
	public GameObject swordTools;
		
	public bool allowUnload;
	public WeatherController weather;
	public Thunder thunder;
	public MouseLook[] mouse;
	public MOGALook[] mogaLook;
	public ControllerLook[] controllerLook;
	
	//gui scale
	public Camera guiCamera;
	
	public DayTimeManager dayTimeManager;
	
	public AntialiasingAsPostEffect antialiasPostEffect;
	
	public RepairVoxelTerrainRT pixelCorrection;
	
	public IntPreference hozChunkDistance;
	public IntPreference verChunkDistance;
	
	
	public UISlicedSprite colorIndicator;
	public Material selectorMaterial;
	public Inventory settings;

	public static bool SplitTouchControls;


	void Awake ()
	{
		// Statics keep their values between scenes, so only the first Awake records the native
		// size; later ones see nonzero values and skip.
		if (defWidth == 0 && defHeight == 0) {
			defWidth = Screen.width;
			defHeight = Screen.height;
			defFullscreen = Screen.fullScreen;
		}
		// Zero means full-resolution textures.
		QualitySettings.masterTextureLimit = 0;
	}
	
	
	void ControlType(bool active) 
	{
		SplitTouchControls = active;
	}
	 
	void CameraFOV(int value) 
	{
		foreach (Camera fovCam in FOV_Camera)
		{
			fovCam.fieldOfView = value;
		} 
	}
	
	/// <summary>
	/// Caps terrain, model block and grass shaders together; water, selector and sky have their own
	/// setters.
	/// </summary>
	void SetShadersLOD(int lod)
	{
		earthShader.maximumLOD = lod;
		transparentShader.maximumLOD = lod;
		modelWorldShader.maximumLOD = lod;
		modelWorldTransparentShader.maximumLOD = lod;
		grassShader.maximumLOD = lod;
	}
	
	void SetTerrainLOD(int lod) 
	{
		earthShader.maximumLOD = lod;
		transparentShader.maximumLOD = lod;
	}
	
	void SetModelBlocksLOD(int lod) 
	{
		modelWorldShader.maximumLOD = lod;
		modelWorldTransparentShader.maximumLOD = lod;
	}
	
	void SetWaterLOD(int lod) 
	{
		waterShader.maximumLOD = lod;
		// Level 1 hides the water control object, and only level 3 scrolls the water texture;
		// level 2, for example, keeps the object but stops scrolling.
		if (waterControl != null) {
			waterControl.SetActive(lod != 1);
		}
		if (waterTextureScroll != null) {
			waterTextureScroll.enabled = lod == 3;
		}
	}
	
	void SetGrassLOD(int lod)
	{
		grassShader.maximumLOD = lod;
	}

	
	void SetWeather(float forecast) {
		weather.humidity = forecast;
	}
	void SetTimeOfDay(float time)
	{
		dayTimeManager.dayStart = time;
	}
	void SetVolume(float volume)
	{
		AudioListener.volume = volume;
	}
	void GUIScale(float size){
		guiCamera.orthographicSize = size;
	}
	
	void SetFog(float v)
	{
		RenderSettings.fogDensity = v;
		// Density at or below 0.0001, such as 0, switches fog off rather than rendering a
		// zero-density fog.
		RenderSettings.fog = RenderSettings.fogDensity > 0.0001f;
		if (dayTimeManager != null) {
			dayTimeManager.fogDensity = v;
		}
	}
	
	void AntiAliasing(int lod)
	{
		// Levels 0 to 3 map to 0, 2, 4 and 8 samples; any other value leaves the setting
		// unchanged.
		if (lod == 0) {
			QualitySettings.antiAliasing = 0;
		}
		if (lod == 1) {
			QualitySettings.antiAliasing = 2;
		}
		if (lod == 2) {
			QualitySettings.antiAliasing = 4;
		}
		if (lod == 3) {
			QualitySettings.antiAliasing = 8;
		}
	}
	
	void Anisotropic(bool isActive)	
	{
		if (isActive) {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
		}
		else {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		}
	}
	
	void WindowBlur(bool isActive)
	{
		// The flag is always stored, but it is applied at once only while a window is open.
		settings.allowWindowBlur = isActive;
		if (settings.isWindowOpen()) {
			settings.ToggleWindowBlur(isActive);
		}
	}
	
	void SetSelectorLOD(int lod)
	{
		selectorShader.maximumLOD = lod;
	}
	
	void SetSkyboxLOD(int lod)
	{
		skyShader.maximumLOD = lod;
	}
	
	void AutoSaveFrequensy(float seconds)
	{
		saving.saveEvery = seconds;
	}
	void UnloadAssets(bool isActive)
	{
		allowUnload = isActive;
	}
	void FPSCounterActive(bool isActive)
	{
		Debug.Log("SSSS=" + isActive);
		fpsCounter.GetComponent<HUDFPS>().isOpen = isActive;
	}
	void DigParticles(bool isActive)
	{
		enableDigParticles = isActive;
	}
	void Vibrate(bool isActive)
	{
		health.vibrateWhenHit = isActive;
	}
	void AutoSaveActive(bool isActive)
	{
		saving.autoSave = isActive;
	}
	
	// Gameplay
	
	void HandToolsTilt(bool isActive) 
	{
		control.enableToolsEffect = isActive;
		foreach (MouseLook look in mouse) {
			look.toolsEffect = isActive;
		}
		foreach (TouchLook look in touchLook) {
			look.toolsEffect = isActive;
		}
		foreach (MOGALook look in mogaLook) {
			look.toolsEffect = isActive;
		}	
	}
	
	void NoOp(int v)
	{
	}
	
	/// <summary>
	/// Toggles the joystick colliders and whether each joystick centres where pressed.
	/// </summary>
	void DinamicJoy(bool isActive)
	{
		foreach (BoxCollider collider in colliders) {
			collider.enabled = isActive;
		}
		foreach (UIJoystick joy in joysticks) {
			joy.centerOnPress = isActive;
		}
	}
	
	public void MoveControls(string type)
	{
		// Only Joy or Cross do anything; other strings leave both control sets as they are.
		if(type=="Joy"){
			touchControl.joyMove = true;
			moveJoy.SetActiveRecursively(true);
			moveCross.SetActiveRecursively(false);
			
		}else if(type=="Cross"){
			touchControl.joyMove = false;
			moveJoy.SetActiveRecursively(false);
			moveCross.SetActiveRecursively(true);
			
		}
	}
	
	void DragSensivity(float mStepValue)
	{
		// The one slider value becomes both horizontal and vertical sensitivity.
		Vector2 sens = new Vector2(mStepValue, mStepValue);
		foreach (TouchLook look in touchLook) {
			look.smoother.MouseSensitivity = sens;
		}	
	}
	void MOGASensivity(float mStepValue)
	{
		Vector2 sens = new Vector2(mStepValue, mStepValue);
		foreach (MOGALook look in mogaLook) {
			look.smoother.MouseSensitivity = sens;
		}	
	}
	
	void DragSmoothing(float mStepValue) 
	{
		foreach (TouchLook look in touchLook) {
			look.smoother.timeAverage = mStepValue;
		}
	}
	void MOGASmoothing(float mStepValue) 
	{
		foreach (MOGALook look in mogaLook) {
			look.smoother.timeAverage = mStepValue;
		}
	}
	
	void InvertY(bool invert)
	{
		// One sign shared by the mouse, touch, MOGA and controller look scripts: -1 inverts
		// vertical look.
		int yfactor = invert ? -1 : 1;
		foreach (MouseLook look in mouse) {
			look.yfactor = yfactor;
		}
		foreach (TouchLook look in touchLook) {
			look.yfactor = yfactor;
		}
		foreach (MOGALook look in mogaLook) {
			look.yfactor = yfactor;
		}
		foreach (ControllerLook look in controllerLook) {
			look.yfactor = yfactor;
		}
	}	

	void MouseSmoothing(float mStepValue)
	{
		foreach (MouseLook look in mouse) {
			look.smoother.timeAverage = mStepValue;
		}
	}
	
	void TiltSensivity(float mStepValue) 
	{
		touchControl.tilt.sensitivity = mStepValue;
	}
	
	void TiltSpeed(float mStepValue)
	{
		touchControl.tilt.tiltTurnSpeed = mStepValue;
	}
	
	void JoyRotSpeed(float mStepValue) 
	{
		touchControl.joystickRotation.joySensivity = mStepValue;
	}
	
	void AutoJump(bool isActive) 
	{
		motor.jumping.autojump = isActive;
	}
	
	void SwordHitButton(bool isActive) {
		enableSwordHitButton = isActive;
		// Only tools active in the hierarchy are toggled here; the static flag keeps the choice as
		// well.
		foreach (Transform tool in swordTools.transform) {
			if (tool.gameObject.activeInHierarchy) {
				tool.GetComponent<SwordAttack>().ToggleSwordButton(isActive);
			}
		}
	}
	
	void Mute(bool isActive) 
	{
		// The argument means sound on, so true clears the mute flag.
		NGUITools.mute = !isActive;
	}
	void BackSounds(bool isActive) 
	{
		backSoundsMute = (!isActive);
	}
	
	
	// Enhancements
	
	void Weather(bool isActive)
	{
		if (weather != null) {
			weather.enabled = isActive;
		}
	}
	void WeatherLOD(int lod)
	{
	}
	
	void Antialias(bool isActive)
	{
		antialiasPostEffect.enabled = isActive;
	}
	
	void PixelCorrection(bool isActive)
	{
		pixelCorrection.enabled = isActive;
	}
	
	void EnableBob(bool isActive){
		cameraEffect.enabled = isActive;
		// Enabling or disabling also resets the camera effect's local position to 0.8 above its
		// parent.
		cameraEffect.transform.localPosition = new Vector3(0.0f, 0.8f, 0.0f);
	}
	
	public HiResScreenShots hiResScreenShots;
	void CameraResolution(string resolution){
		// Expects WIDTHxHEIGHT such as 1920x1080; only the width, 1920, is used.
		string[] res = resolution.Split(new[] { 'x' });
        int width = int.Parse(res[0]);
        hiResScreenShots.resWidth = width;		
	}
	void ScreenResolution(string resolution){
		// Native restores the size recorded in Awake, calling SetResolution only if it differs;
		// otherwise 1280x720 sets 1280 by 720 in full screen, and text without a numeric width and
		// height throws in int.Parse or the index.
		if (resolution == "Native") {
			if (defWidth != Screen.width || defHeight != Screen.height) {
				Screen.SetResolution(defWidth, defHeight, defFullscreen);
			}
		} else {
			string[] res = resolution.Split(new[] { 'x' });
   		 	int width = int.Parse(res[0]);
    		int height = int.Parse(res[1]);
   		 	Screen.SetResolution(width, height, true);
		}
	}
	
	void Default(bool isActive){
	}
	
	/// <summary>
	/// Zero means not yet recorded; see Awake.
	/// </summary>
	static int defWidth = 0;
	static int defHeight = 0;
	static bool defFullscreen = false;
	
	void EnableCreatures(bool isActive){
		enableCreatures = isActive;
	}

	/// <summary>
	/// Last received channel values, combined by SetSelectorColor on each change.
	/// </summary>
	private int redColor;
	private int greenColor;
	private int blueColor;
	void RedColor(int color)
	{
		this.redColor = color;
		this.SetSelectorColor();
	}
	void GreenColor(int color)
	{
		this.greenColor = color;
		this.SetSelectorColor();
	}
	void BlueColor(int color)
	{
		this.blueColor = color;
		this.SetSelectorColor();
	}
	
	private void SetSelectorColor(){
		// Each channel is cast to byte unchecked, so 0 to 255 map directly and 256 wraps to 0;
		// channels not yet set are 0 and alpha is opaque.
		Color32 result = new Color32((byte)this.redColor, (byte)this.greenColor, (byte)this.blueColor, 255);
		if (this.colorIndicator != null){
			this.colorIndicator.color = (Color)result;
		}
		if (this.selectorMaterial != null){
			this.selectorMaterial.SetColor("_OutlineColor", result);
		}
	}
	
	public GameObject mapPanel;
	void MapActive(bool active)
	{
		mapPanel.SetActive(active);
	}
	
	[HideInInspector]
	public int currentLOD;
	public TouchControl touchControl;
	public CharacterMotor motor;
	public TouchLook[] touchLook;
	public BoxCollider[] colliders;
	public UIJoystick[] joysticks;
	public GameObject moveJoy;
	public GameObject moveCross;
}
