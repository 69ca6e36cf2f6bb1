/*
 * Drives the tutorial scene as a Unity component. Start hands every scene reference to a
 * TutorialLevelManagement, sets up the level, chooses touch controls and sizes the camera. After
 * that, Update forwards each frame to the level and toggles pause on Escape. The set* methods pass
 * input flags straight to the level's InputManagement. Pausing keeps this component's flag and the
 * level's flag in step, and addCameraZoom clamps, saves and re-applies the camera zoom.
 */
using UnityEngine;

public class TutorialGameManagement : MonoBehaviour {

	/// <summary>
	/// Kept in step with the level's own flag through PauseGame; Escape toggles it.
	/// </summary>
	bool pause;

	public GameObject go_zoomin;
	public GameObject go_zoomout;
	public GameObject world;
	public GameObject hud;
	public Camera camera;

	public GameObject landscape;
	public GameObject clouds;
	public GameObject clouds2;
	public Material cloudsmaterial;
	public GameObject go_message;
	public GameObject go_warning;
	public GameObject go_eofleft;
	public GameObject go_eofright;
	public GameObject go_eoftop;
	public GameObject go_eofbottom;
	public GameObject go_interaction;
	public GameObject go_hud;
	public GameObject go_time;
	public GameObject go_london;
	public GameObject nr_hull;
	public GameObject nr_time;
	public GameObject nr_london;
	public GameObject nr_boost;
	public GameObject nr_overheat;
	public GameObject nr_score;
	public GameObject nr_enemies;
	public GameObject nr_allies;
	public GameObject nr_rockets;
	public GameObject nr_fps;
	public GameObject prefab_explosion;
	public GameObject prefab_smoke;
	public GameObject prefab_bullet;
	public GameObject prefab_locator;
	public GameObject prefab_rockets;
	public GameObject layer_explosions;
	public GameObject layer_planeexplosions;
	public GameObject layer_smoke;
	public GameObject layer_bullets;
	public GameObject layer_locator;
	public GameObject layer_rockets;
	public GameObject prefab_plane;
	public GameObject layer_planes;
	public GameObject layer_shadows;
	public GameObject layer_shadows_gr;
	public GameObject layer_crash;


	public GameObject go_touchinput;
	public GameObject go_touchinputMirror;
	public GameObject go_touchinputTablet;
	public GameObject go_touchinputMirrorTablet;
	public GameObject go_touchinputTablet9;
	public GameObject go_touchinputMirrorTablet9;
	public GameObject go_pausemenu;
	public Texture2D mousepointer;
	public Texture2D mousehand;
	public CursorMode cursorMode;
	public GameObject go_joystick;


	MusicManagement musicmanagement;
	public Vector2 hotSpot = Vector2.zero;


	/// <summary>
	/// Built along with this component, so its constructor sets TutorialLevelManagement.Instance
	/// before Awake or Start run, and addCameraZoom later relies on that static.
	/// </summary>
	public TutorialLevelManagement levelmanagement = new TutorialLevelManagement();

	public static TutorialGameManagement Instance { get; private set; }

	void Awake() {
		if( Instance != null && Instance != this) {

		}

		// Whichever component runs Awake last becomes Instance.
		Instance = this;
	}
	
	//Initalization
	void Start() {
		// Must run before SetupLevel, which relies on the managers this call initialises and on
		// the level width and height it sets.
		levelmanagement.Init(prefab_plane, layer_planes, layer_shadows, layer_shadows_gr, layer_explosions, layer_planeexplosions, layer_smoke, layer_crash, layer_bullets, prefab_explosion, prefab_smoke, prefab_bullet, landscape, clouds, clouds2, cloudsmaterial, prefab_locator, layer_locator, go_hud, go_time, go_london, go_message, go_warning, go_eofleft, go_eofright, go_eoftop, go_eofbottom, go_interaction, prefab_rockets, layer_rockets, nr_hull, nr_time, nr_london, nr_boost, nr_overheat, nr_score, nr_enemies, nr_allies, nr_rockets, nr_fps, world, hud, camera);

		levelmanagement.SetupLevel();

		// Restores the system cursor; PauseGame swaps in the custom pointer only while paused on
		// desktop.
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

		setupTouchButtons();

		Globals.Instance.storymode = true;
		Globals.Instance.firstencounter = false;
		// Camera size is set before CameraManagement.Instance.Init, the same order addCameraZoom
		// uses.
		camera.orthographicSize = Globals.Instance.getCameraSize();
		CameraManagement.Instance.Init();
		// Zoom buttons start hidden on every platform; only addCameraZoom or showZoomButtons turn
		// them on.
		go_zoomin.SetActive(false);
		go_zoomout.SetActive(false);
	}

	public void Destroy() {
		levelmanagement.Destroy();
	}

	void Update() {

		// Runs every frame even while paused; the level skips most of its work itself when its
		// pause flag is set.
		levelmanagement.MUpdate();

		if (Input.GetKeyDown(KeyCode.Escape)) {
			PauseGame(!pause);
		}
	}

	/// <summary>
	/// Each set* method passes its flag unchanged to the level's InputManagement.
	/// </summary>
	public void setDoubleTap(bool v) {
		levelmanagement.inputmanagement.setDoubleTap(v);
	}

	public void setDoubleRight(bool v) {
		levelmanagement.inputmanagement.setDoubleRight(v);
	}

	public void setDoubleLeft(bool v) {
		levelmanagement.inputmanagement.setDoubleLeft(v);
	}


	public void setFire1(bool v) {
		levelmanagement.inputmanagement.setFire1(v);
	}

	public void setFire2(bool v) {
		levelmanagement.inputmanagement.setFire2(v);
	}

	public void setFire3(bool v) {
		levelmanagement.inputmanagement.setFire3(v);
	}

	public void setFire4(bool v) {
		levelmanagement.inputmanagement.setFire4(v);
	}

	public void setJump(bool v) {
		levelmanagement.inputmanagement.setJump(v);
	}



	/// <summary>
	/// Side effects repeat if the same value is passed twice, so pausing twice saves state twice.
	/// </summary>
	public void PauseGame(bool val) {

		pause = val;
		levelmanagement.PauseGame(pause);
		if (!pause) {
			Debug.Log("Game UNPaused");
			go_pausemenu.SetActive(false);

			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			levelmanagement.planemanagement.PlayPlaneEngine();
			// Unpausing rebuilds the touch layout and joystick settings from the current Globals
			// values.
			setupTouchButtons();
		} else {
			go_pausemenu.SetActive(true);
			levelmanagement.planemanagement.StopPlaneEngine();
			// The custom mouse pointer is applied only on desktop devices.
			if(SystemInfo.deviceType == DeviceType.Desktop) {
				Cursor.SetCursor(mousepointer, hotSpot, cursorMode);
			}

			Debug.Log("Game Paused: saving state");
			// Saving is skipped when no PlaneManagement instance exists.
			if(PlaneManagement.Instance != null) PlaneManagement.Instance.saveState();
		}

	}

	public void QuitGame() {

		// Loads the scene named "MAINMENU" asynchronously.
		Application.LoadLevelAsync("MAINMENU");

	}


	public void doNextTutorial() {
		levelmanagement.doNextTutorial();

	}

	/// <summary>
	/// On mobile, screensize picks one of three layouts: 9 or more, then 6.5 or more, then anything
	/// smaller. For example, 7.0 gives the tablet layout, joystick size 2.3 and spacing 9 by 16.
	/// touchbuttons picks the plain layouts with the joystick on the right, or the mirror layouts
	/// with it on the left.
	/// </summary>
	public void setupTouchButtons() {
		if(Globals.Instance.ismobile) {

			go_zoomin.SetActive(false);
			go_zoomout.SetActive(false);

			go_joystick.SetActive(true);
			UltimateJoystick joystick = go_joystick.GetComponentInChildren<UltimateJoystick>();
			if(Globals.Instance.touchbuttons) {
				// Only the other family's layouts are switched off here, and one layout of the
				// chosen family is switched on.
				go_touchinputMirror.SetActive(false);
				go_touchinputMirrorTablet.SetActive(false);
				go_touchinputMirrorTablet9.SetActive(false);
				if(Globals.Instance.screensize >= 9f) {
					go_touchinputTablet9.SetActive(true);
				}
				else if(Globals.Instance.screensize >= 6.5f) {
					go_touchinputTablet.SetActive(true);
				}
				else {
					go_touchinput.SetActive(true);
				}
				joystick.anchor = UltimateJoystick.Anchor.Right;
			}
			else {
				go_touchinput.SetActive(false);
				go_touchinputTablet.SetActive(false);
				go_touchinputTablet9.SetActive(false);
				if(Globals.Instance.screensize >= 9f) {
					go_touchinputMirrorTablet9.SetActive(true);
				}
				else if(Globals.Instance.screensize >= 6.5f) {
					go_touchinputMirrorTablet.SetActive(true);
				}
				else {
					go_touchinputMirror.SetActive(true);
				}
				joystick.anchor = UltimateJoystick.Anchor.Left;
			}

			// The joystick repositions itself dynamically only when the accelerometer option is
			// on.
			if(Globals.Instance.useaccelero) {
				joystick.dynamicPositioning = true;
			}
			else {
				joystick.dynamicPositioning = false;
			}

			if(Globals.Instance.screensize >= 9f) {
				joystick.joystickSize = 1.8f;
				joystick.customSpacing_X = 8;
				joystick.customSpacing_Y = 15;
			}
			else if(Globals.Instance.screensize >= 6.5f) {
				joystick.joystickSize = 2.3f;
				joystick.customSpacing_X = 9;
				joystick.customSpacing_Y = 16;
			}
			else {
				joystick.joystickSize = 2.71f;
				joystick.customSpacing_X = 12.1f;
				joystick.customSpacing_Y = 21.8f;
			}
			// Called after anchor, size and spacing are all set.
			joystick.ResetJoystick();
			joystick.UpdatePositioning();
		}
		else {
			hideTouchButtons();
		}
	}

	/// <summary>
	/// Used on non-mobile devices to hide the touch layouts, the joystick and the zoom buttons.
	/// </summary>
	public void hideTouchButtons() {
		go_touchinput.SetActive(false);
		go_touchinputMirror.SetActive(false);
		go_touchinputTablet.SetActive(false);
		go_touchinputMirrorTablet.SetActive(false);
		go_joystick.SetActive(false);

		go_zoomin.SetActive(false);
		go_zoomout.SetActive(false);
	}

	/// <summary>
	/// Clamps the accumulated zoom to the range 0 to 500. For example, 480 + 40 gives 520, which is
	/// stored as 500, and on mobile go_zoomin is hidden and go_zoomout shown. A value landing
	/// exactly on 0 or 500 is not clamped, so both buttons stay visible.
	/// </summary>
	public void addCameraZoom(float value) {
		Globals.Instance.camerazoom += value;
		if(Globals.Instance.camerazoom > 500) {
			Globals.Instance.camerazoom = 500;
			if(Globals.Instance.ismobile) {
				go_zoomin.SetActive(false);
				go_zoomout.SetActive(true);
			}
		}
		else if(Globals.Instance.camerazoom < 0) {
			Globals.Instance.camerazoom = 0;
			if(Globals.Instance.ismobile) {
				go_zoomin.SetActive(true);
				go_zoomout.SetActive(false);
			}
		}
		else {
			if(Globals.Instance.ismobile) {
				go_zoomin.SetActive(true);
				go_zoomout.SetActive(true);
			}
		}
		// The clamped value is saved under "CameraZoom" before the camera is resized.
		Globals.Instance.SetPlayerPrefFloat("CameraZoom", Globals.Instance.camerazoom);
		Globals.Instance.SavePlayerPrefs();
		// The camera size is recomputed before CameraManagement and the field limits are
		// re-initialised, because both follow the new zoom.
		camera.orthographicSize = Globals.Instance.getCameraSize();
		CameraManagement.Instance.Init();
		TutorialLevelManagement.Instance.setFieldLimits();
		// Reaches the level and planes through their static Instance properties and not through
		// levelmanagement.
		TutorialPlaneManagement.Instance.tutorialHasZoomed();
	}

	public void showZoomButtons(bool b) {
		go_zoomin.SetActive(b);
		go_zoomout.SetActive(b);
	}

}
