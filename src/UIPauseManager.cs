/*
 * Runs the pause and settings screen: it copies the settings held in Globals onto toggles, sliders
 * and on/off indicator lights, and writes user changes back. setupPauseScreen fills every control
 * while firstload is true, so any toggle handler called during that time returns without flipping
 * its setting again. Each toggle handler inverts one Globals flag, stores and saves it as a player
 * pref, plays a sound through the UIManagement on the same GameObject, applies the effect, and
 * refreshes the lights. The tutorial variants keep the tutorial controls and the main controls in
 * step by using the same firstload guard.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseManager : MonoBehaviour 
{
	public Toggle toggle_sfx;
	public Toggle toggle_music;
	public Toggle toggle_battery;
	public Toggle toggle_camrot;
	public Toggle toggle_touch;
	public Toggle toggle_accelero;
	public Toggle toggle_camrot_tut;
	public Toggle toggle_accelero_tut;
	public Slider slider_camerazoom_tut;
	public Slider slider_camerazoom;
	public Slider slider_graphicdetail;

	public Graphic light_sfx;
	public Graphic light_music;
	public Graphic light_battery;
	public Graphic light_camrot;
	public Graphic light_touch;
	public Graphic light_accelero;
	public Sprite light_on;
	public Sprite light_off;

	public GameObject go_reallyquit;
	public GameObject go_joystick;
	public GameObject go_warning;

	public Camera camera;

	public bool settingsscreen;

	/// <summary>
	/// While true, every toggle* handler returns at once; it is raised around code that sets
	/// control values so those changes do not flip settings.
	/// </summary>
	bool firstload = true;

	/// <summary>
	/// True only when the tutorial controls are assigned; it picks the tutorial managers and turns
	/// on the extra control syncing.
	/// </summary>
	bool istutorial;

	// Use this for initialization
	void Start () 
	{
		setupPauseScreen();

		// The quit confirmation is optional on this screen and starts hidden.
		if(go_reallyquit)
		{
			go_reallyquit.SetActive(false);
		}
	}

	public void setupPauseScreen()
	{
		firstload = true;

		go_warning.SetActive(false);

		istutorial = false;

		// An assigned tutorial camera toggle marks the tutorial layout; the tutorial accelerometer
		// toggle and zoom slider are then expected to be assigned too.
		if(toggle_camrot_tut)
		{
			toggle_camrot_tut.isOn =  Globals.Instance.camerarotate;
			toggle_accelero_tut.isOn = Globals.Instance.useaccelero;
			slider_camerazoom_tut.value = Globals.Instance.camerazoom;
			istutorial = true;
		}

		// Sound and music are stored as "off" flags, so their toggles show the inverse.
		toggle_sfx.isOn = !Globals.Instance.nosfx;
		toggle_music.isOn = !Globals.Instance.nomusic;
		toggle_battery.isOn = Globals.Instance.battery;

		// Without loaded music the toggle is hidden, and toggleMusicPause also ignores calls.
		toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);

		toggle_camrot.isOn =  Globals.Instance.camerarotate;
		toggle_touch.isOn =  Globals.Instance.touchbuttons;
		toggle_accelero.isOn = Globals.Instance.useaccelero;

		slider_camerazoom.value = Globals.Instance.camerazoom;
		slider_graphicdetail.value = Globals.Instance.graphicdetail;

		// Cleared only after every control holds its stored value, so handlers react to user input
		// from then on.
		firstload = false;

		setLights();
	}
		

	public void reallyQuit(bool v)
	{
		go_reallyquit.SetActive(v);
	}

	public void toggleSfxPause()
	{
		if(firstload)
			return;
		
		// Flips the stored flag rather than reading the toggle, so it must run exactly once per
		// real change.
		Globals.Instance.nosfx=!Globals.Instance.nosfx;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("NoSfx",Globals.Instance.nosfx);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.nosfx);
		setLights();
	}

	public void toggleMusicPause()
	{
		if(firstload)
			return;

		if(!Globals.Instance.musicloaded)
			return;

		Globals.Instance.nomusic=!Globals.Instance.nomusic;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("NoMusic",Globals.Instance.nomusic);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.nomusic);

		// Music pauses when nomusic becomes true and plays again when it becomes false.
		if(Globals.Instance.nomusic)
		{
			MusicManagement.Instance.pauseMusic();
		}
		else
		{
			MusicManagement.Instance.playMusic();
		}

		setLights();
	}
		
	public void toggleBatteryPause()
	{
		if(firstload)
			return;
	
		Globals.Instance.battery=!Globals.Instance.battery;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("Battery",Globals.Instance.battery);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.battery);

		//execute
		if(Globals.Instance.battery)
		{
			// Battery mode caps the frame rate at 30; otherwise it is 60.
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}

		setLights();
	}

	public void toggleCamRotPause()
	{
		if(firstload)
			return;
		
		Globals.Instance.camerarotate=!Globals.Instance.camerarotate;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("CameraRotate",Globals.Instance.camerarotate);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.camerarotate);

		setLights();

		// The camera setting changes the field limits, so they are recomputed in the level
		// manager, or else the tutorial one; if neither exists nothing happens.
		if(LevelManagement.Instance!=null)
			LevelManagement.Instance.setFieldLimits();
		else if(TutorialLevelManagement.Instance!=null)
			TutorialLevelManagement.Instance.setFieldLimits();

		
		// Shows the new value on the tutorial toggle with firstload raised, so a handler fired by
		// that change does not flip the setting back.
		if(istutorial)
		{
			firstload=true;
			toggle_camrot_tut.isOn =  Globals.Instance.camerarotate;
			firstload = false;
		}
	}


	/// <summary>
	/// Settings-screen variant: it only saves and relights, with no field limit update.
	/// </summary>
	public void toggleCamRotSettings()
	{
		if(firstload)
			return;

		Globals.Instance.camerarotate=!Globals.Instance.camerarotate;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("CameraRotate",Globals.Instance.camerarotate);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.camerarotate);

		setLights();
	}

	public void toggleCamRotTutorial()
	{
		if(firstload)
			return;
		
		Globals.Instance.camerarotate=!Globals.Instance.camerarotate;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("CameraRotate",Globals.Instance.camerarotate);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.camerarotate);

		// Rebuilds the whole screen from Globals so the main toggle matches; setupPauseScreen
		// raises firstload itself, which stops handlers from running again.
		setupPauseScreen();

		if(LevelManagement.Instance!=null)
			LevelManagement.Instance.setFieldLimits();
		else if(TutorialLevelManagement.Instance!=null)
			TutorialLevelManagement.Instance.setFieldLimits();
		
	}

	public void toggleTouchButtonsPause()
	{
		if(firstload)
			return;
	
		Globals.Instance.touchbuttons=!Globals.Instance.touchbuttons;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("Touch",Globals.Instance.touchbuttons);
		Globals.Instance.SavePlayerPrefs();

		//execute
		if(istutorial)
		{
			TutorialGameManagement.Instance.setupTouchButtons();
		}
		else
		{
			GameManagement.Instance.setupTouchButtons();		
		}

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.touchbuttons);

		setLights();
	}

	public void toggleTouchButtonsSettings()
	{
		if(firstload)
			return;
		
		Globals.Instance.touchbuttons=!Globals.Instance.touchbuttons;

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("Touch",Globals.Instance.touchbuttons);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.touchbuttons);

		setLights();
	}

	public void toggleAcceleroPause()
	{
		if(firstload)
			return;

		// Checked before the flip: the warning appears when the accelerometer is being turned off,
		// and it hides when the accelerometer is turned on.
		if(Globals.Instance.useaccelero)
		{
			go_warning.SetActive(true);
		}
		else
		{
			go_warning.SetActive(false);
		}
			
		Globals.Instance.useaccelero=!Globals.Instance.useaccelero;

		// Runs after the flip, so the touch buttons are rebuilt for the new accelerometer state.
		if(istutorial && TutorialGameManagement.Instance)
		{
			TutorialGameManagement.Instance.setupTouchButtons();
		}
		else if(GameManagement.Instance)
		{
			GameManagement.Instance.setupTouchButtons();		
		}

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("UseAccelero",Globals.Instance.useaccelero);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.useaccelero);

		setLights();



		if(istutorial)
		{
			firstload = true;
			toggle_accelero_tut.isOn = Globals.Instance.useaccelero;
			firstload = false;
		}
	}

	public void toggleAcceleroTutorial()
	{
		if(firstload)
			return;
			
		Globals.Instance.useaccelero=!Globals.Instance.useaccelero;

		// With the accelerometer on, the joystick uses dynamic positioning; either way it is reset
		// to take the change.
		UltimateJoystick ujoy = go_joystick.GetComponentInChildren<UltimateJoystick>();

		if(Globals.Instance.useaccelero)
		{
			ujoy.dynamicPositioning=true;
		}
		else
		{
			ujoy.dynamicPositioning=false;
		}

		ujoy.ResetJoystick();

		//Playerprefs
		Globals.Instance.SetPlayerPrefBool("UseAccelero",Globals.Instance.useaccelero);
		Globals.Instance.SavePlayerPrefs();

		//ui
		gameObject.GetComponent<UIManagement>().playFlip(Globals.Instance.useaccelero);

		setupPauseScreen();
	}

	/// <summary>
	/// Each light shows light_on when its feature is enabled; for example, nosfx false gives
	/// light_sfx the on sprite. Each Graphic needs an Image component on its object.
	/// </summary>
	public void setLights()
	{
		if(Globals.Instance.nosfx)
		{
			light_sfx.GetComponent<Image>().sprite = light_off;
		}
		else
		{
			light_sfx.GetComponent<Image>().sprite = light_on;
		}

		if(Globals.Instance.nomusic)
		{
			light_music.GetComponent<Image>().sprite = light_off;
		}
		else
		{
			light_music.GetComponent<Image>().sprite = light_on;
		}

		if(!Globals.Instance.battery)
		{
			light_battery.GetComponent<Image>().sprite = light_off;
		}
		else
		{
			light_battery.GetComponent<Image>().sprite = light_on;
		}

		if(!Globals.Instance.camerarotate)
		{
			light_camrot.GetComponent<Image>().sprite = light_off;
		}
		else
		{
			light_camrot.GetComponent<Image>().sprite = light_on;
		}

		if(!Globals.Instance.touchbuttons)
		{
			light_touch.GetComponent<Image>().sprite = light_off;
		}
		else
		{
			light_touch.GetComponent<Image>().sprite = light_on;
		}

		if(!Globals.Instance.useaccelero)
		{
			light_accelero.GetComponent<Image>().sprite = light_off;
		}
		else
		{
			light_accelero.GetComponent<Image>().sprite = light_on;
		}
	}

	/// <summary>
	/// There is no firstload check here, so a call made while controls are being set still stores
	/// and saves the value.
	/// </summary>
	public void setCameraZoom(float value)
	{
		Globals.Instance.camerazoom=value;

		//Playerprefs
		Globals.Instance.SetPlayerPrefFloat("CameraZoom",Globals.Instance.camerazoom);
		Globals.Instance.SavePlayerPrefs();

		gameObject.GetComponent<UIManagement>().playSlider();
		// Resized after camerazoom is stored, so getCameraSize uses the new zoom.
		camera.orthographicSize=Globals.Instance.getCameraSize();

		if(LevelManagement.Instance!=null)
			LevelManagement.Instance.setFieldLimits();
		else if(TutorialLevelManagement.Instance!=null)
			TutorialLevelManagement.Instance.setFieldLimits();



		// Copies the zoom to the tutorial slider under the firstload guard.
		if(istutorial)
		{
			firstload = true;
			slider_camerazoom_tut.value = Globals.Instance.camerazoom;
			firstload = false;
		}
	}

	/// <summary>
	/// Settings-screen variant: it stores the value and plays the slider sound without resizing the
	/// camera.
	/// </summary>
	public void setCameraZoomSettings(float value)
	{
		Globals.Instance.camerazoom=value;

		//Playerprefs
		Globals.Instance.SetPlayerPrefFloat("CameraZoom",Globals.Instance.camerazoom);
		Globals.Instance.SavePlayerPrefs();

		gameObject.GetComponent<UIManagement>().playSlider();
	}

	public void setCameraZoomTutorial(float value)
	{
		Globals.Instance.camerazoom=value;

		//Playerprefs
		Globals.Instance.SetPlayerPrefFloat("CameraZoom",Globals.Instance.camerazoom);
		Globals.Instance.SavePlayerPrefs();

		gameObject.GetComponent<UIManagement>().playSlider();
		camera.orthographicSize=Globals.Instance.getCameraSize();
		// After resizing, the camera manager is initialised again, and setupPauseScreen brings the
		// main slider in line.
		CameraManagement.Instance.Init();

		setupPauseScreen();
		if(LevelManagement.Instance!=null)
			LevelManagement.Instance.setFieldLimits();
		else if(TutorialLevelManagement.Instance!=null)
			TutorialLevelManagement.Instance.setFieldLimits();
	}

	public void setGraphicDetail(float value)
	{
		// Globals applies the value, and the stored graphicdetail is read back and saved rather
		// than the raw argument.
		Globals.Instance.setGraphicDetail(value);

		//Playerprefs
		Globals.Instance.SetPlayerPrefFloat("GraphicDetail",Globals.Instance.graphicdetail);
		Globals.Instance.SavePlayerPrefs();

		gameObject.GetComponent<UIManagement>().playSlider();
	}
}
