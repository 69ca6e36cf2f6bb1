using UnityEngine;
using UnityEngine.UI;
#if UNITY_ANDROID || UNITY_IPHONE || UNITY_8_0 || UNITY_8_1 || UNITY_8_2 || UNITY_9_0
using UnityEngine.Analytics;
#endif
#if UNITY_IOS
using UnityEngine.iOS;
#endif
using UnityEngine.EventSystems;

public class GameManagement : MonoBehaviour {

	private bool pause = false;
	
	public GameObject world;
	public GameObject hud;
	public Camera camera;
    public GameObject landscape;
    public GameObject clouds;
    public GameObject clouds2;
	public LevelManagement levelmanagement =  new LevelManagement();
	
	public Material cloudsmaterial;
	
	public GameObject go_zoomin;
	public GameObject go_zoomout;
	
	public GameObject go_message;
	public GameObject go_warning;
	public GameObject go_eofleft;
	public GameObject go_eofright;
	public GameObject go_eoftop;
	public GameObject go_eofbottom;
	public GameObject go_achievement;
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
	public GameObject prefab_v2;
	
	public GameObject layer_explosions;
	public GameObject layer_planeexplosions;
	public GameObject layer_smoke;
	public GameObject layer_bullets;
	public GameObject layer_locator;
	public GameObject layer_rockets;
	public GameObject layer_v2;
	public GameObject layer_xb35;
	public GameObject prefab_xb35;
	public GameObject prefab_xb35_airstrip;
	public GameObject prefab_xb35_gun;
	public GameObject prefab_xb35_gun_kaput;
	public GameObject prefab_xb35_engine_hit;
	public GameObject prefab_xb35_engine_kaput;
	public GameObject prefab_xb35_propeller;
	public GameObject prefab_xb35_propeller2;


    public GameObject layer_zep;
    public GameObject prefab_zep;
    public GameObject prefab_zep_gun;
    public GameObject prefab_zep_gun_kaput;
    public GameObject prefab_zep_engine_hit;
    public GameObject prefab_zep_engine_kaput;
    public GameObject prefab_zep_propeller;
    public GameObject prefab_zep_propeller2;


	public GameObject prefab_ufo;
	public GameObject prefab_lighting;
	public GameObject prefab_electrocute;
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
	public Canvas cv_pausemenu;

	public Button btn_upgrade;
	public GameObject go_upgrades;
	public Button btn_upgrade_hull_strenght;
	public Button btn_upgrade_hull_regeneration;
	public Button btn_upgrade_boost_power;
	public Button btn_upgrade_gun_power;
	public Button btn_upgrade_gun_overheat;
	public Button btn_upgrade_missile_capacity;
	public Text txt_nrupgradepointsleft;

	public GameObject go_joystick; 
	public Texture2D mousepointer;
	public Texture2D mousehand;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;
	
	public static GameManagement Instance { get; private  set; }	

	MusicManagement musicmanagement;


	void Awake(){
		if (Instance != null && Instance != this) {
		}	
		
		Instance = this;
	}
	// Use this for initialization
	void Start () {
		Globals.Instance.comesfromgame = true;
		
		levelmanagement.Init(prefab_plane, 
		                     layer_planes, 
		                     layer_shadows, 
		                     layer_shadows_gr,
		                     layer_explosions, 
		                     layer_planeexplosions,
		                     layer_smoke,
		                     layer_crash,
		                     layer_bullets, 
		                     prefab_explosion, 
		                     prefab_smoke, 
		                     prefab_bullet,
		                     landscape, 
		                     clouds,
		                     clouds2,
		                     cloudsmaterial,
		                     prefab_locator,
		                     layer_locator,
		                     go_hud,
		                     go_time,
		                     go_london,
		                     go_message, 
		                     go_warning,
		                     go_eofleft,
		                     go_eofright,
		                     go_eoftop,
		                     go_eofbottom,
		                     go_achievement,
		                     go_interaction,
		                     layer_xb35,
		                     prefab_xb35,
		                      prefab_xb35_airstrip,
		                      prefab_xb35_gun,
		                      prefab_xb35_gun_kaput,
		                      prefab_xb35_engine_hit,
		                      prefab_xb35_engine_kaput,
		                      prefab_xb35_propeller,
		                      prefab_xb35_propeller2,
		                      layer_zep, 
		                      prefab_zep, 
		                      prefab_zep_gun, 
		                      prefab_zep_gun_kaput, 
		                      prefab_zep_engine_hit, 
		                      prefab_zep_engine_kaput, 
		                      prefab_zep_propeller, 
		                      prefab_zep_propeller2,
		                     prefab_ufo,
		                     prefab_lighting,
		                     prefab_electrocute,
		                     prefab_rockets,
		                     layer_rockets,
		                     prefab_v2,
		                     layer_v2,
		                     nr_hull,
		                     nr_time,
		                     nr_london,
		                     nr_boost,
		                     nr_overheat,
		                     nr_score,
		                     nr_enemies,
		                     nr_allies,
		                     nr_rockets,
		                     nr_fps,
		                     world,
		                     hud,camera);
		 
		levelmanagement.SetupLevel();		
		
		
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		
		setupTouchButtons();
		
		camera.orthographicSize = Globals.Instance.getCameraSize();
		LevelManagement.Instance.setFieldLimits();
		
		if(Globals.Instance.playinglevel==Globals.Instance.LEVEL_1_ONPATROL){
			MusicManagement.Instance.playHead();
		}else if(Globals.Instance.playinglevel==Globals.Instance.LEVEL_2_FIRSTGLIMPSE){
			MusicManagement.Instance.playMakeit();
		}else if(Globals.Instance.playinglevel==Globals.Instance.LEVEL_3_V2ATTACK){
			MusicManagement.Instance.playBreakTru();
		}else if(Globals.Instance.playinglevel==Globals.Instance.LEVEL_4_BIGOFFENSE){
			MusicManagement.Instance.playNumb();
		}else if(Globals.Instance.playinglevel==Globals.Instance.LEVEL_5_BLITZ){
			MusicManagement.Instance.playMakeit();
		}else if(Globals.Instance.playinglevel==Globals.Instance.LEVEL_6_MAINBATTLE){
			MusicManagement.Instance.playHead();
		}
		
		musicmanagement = MusicManagement.Instance;
		
		Globals.Instance.commitUpgradePoints();
		
		go_zoomin.SetActive(Globals.Instance.ismobile);
		go_zoomout.SetActive(Globals.Instance.ismobile);
	
	}
	
	float randomNumber(float low=0,float high=1){
		return Random.Range(low, high);
		
	}
	
	public void Destroy(){
		levelmanagement.Destroy();
	
	}
	
	
	// Update is called once per frame
	void Update () {
		
		levelmanagement.MUpdate();
		if(musicmanagement!=null){
			musicmanagement.MUpdate();
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			PauseGame(!pause);
		}
	}

	public void setDoubleTap(bool v){
		levelmanagement.inputmanagement.setDoubleTap(v);	
	}
	
	
	public void setDoubleRight(bool v){
		levelmanagement.inputmanagement.setDoubleRight(v);	
	}

	public void setDoubleLeft(bool v){
		levelmanagement.inputmanagement.setDoubleLeft(v);	
	}
	
	public void setFire1(bool v){
		levelmanagement.inputmanagement.setFire1(v);	
	}
	
	public void setFire2(bool v){
		levelmanagement.inputmanagement.setFire2(v);	
	}
	
	public void setFire3(bool v){
		levelmanagement.inputmanagement.setFire3(v);	
	}
	public void setFire4(bool v){
		levelmanagement.inputmanagement.setFire4(v);	
	}
	
	public void setJump(bool v){
		levelmanagement.inputmanagement.setJump(v);	
	}
	
	public void PauseGame(bool val){
		pause = val;
		levelmanagement.PauseGame(pause);
		if(!pause){
			Debug.Log("Game UNPaused");
			go_pausemenu.SetActive(false);
			
			cv_pausemenu.gameObject.SetActive(false);
			cv_pausemenu.enabled=false;
			
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			levelmanagement.planemanagement.PlayPlaneEngine();
	
			setupTouchButtons();			

		}else{
			hideUpgradeTouchMenu(false);
			go_pausemenu.SetActive(true);
			cv_pausemenu.gameObject.SetActive(true);
			cv_pausemenu.enabled=true;
			levelmanagement.planemanagement.StopPlaneEngine();

			if(SystemInfo.deviceType == DeviceType.Desktop) {
				Cursor.SetCursor(mousepointer, hotSpot, cursorMode);
			}

			Debug.Log("Game Paused: saving state");
			if(PlaneManagement.Instance!=null){
				PlaneManagement.Instance.saveState();
			}

		}
		
		
	}
	
	public void QuitGame(){
		Application.LoadLevelAsync("MAINMENU");
		
		
	}


	public void activateUfo(){
		levelmanagement.activateUfo();
	
	}
	
	public void doGameOver(){
		
		
		levelmanagement.doGameOver();
		
	}


	void OnApplicationFocus(bool focusStatus) {
		Debug.Log("lost focus");

	}


	void OnApplicationPause(bool pauseStatus) {
		// Reaching this point does not mean anything about whether your application is any of:
		//   Not Focused
		//   Terminated
		// There may or may not have been focus events or quit/destruction events.
		Debug.Log("paused" + pauseStatus);

		if (pauseStatus && PlaneManagement.Instance != null)
		{
			PlaneManagement.Instance.saveState();
		}

	}


	public void setupTouchButtons(){
		if(Globals.Instance.ismobile){
			go_zoomin.SetActive(true);
			go_zoomout.SetActive(true);


			go_upgrades.SetActive(false);
			btn_upgrade.gameObject.SetActive(false);

			go_joystick.SetActive(true);
			UltimateJoystick joystick = go_joystick.GetComponentInChildren<UltimateJoystick>();
			if(Globals.Instance.touchbuttons){
				go_touchinputMirror.SetActive(false);
				go_touchinputMirrorTablet.SetActive(false);
				go_touchinputMirrorTablet9.SetActive(false);

				if(Globals.Instance.screensize>=9f){
					go_touchinputTablet9.SetActive(true);
				}else if(Globals.Instance.screensize>=6.5f){
					go_touchinputTablet.SetActive(true);
				}else{
					go_touchinput.SetActive(true);
				}

				joystick.anchor = UltimateJoystick.Anchor.Right;
			}else{
				go_touchinput.SetActive(false);
				go_touchinputTablet.SetActive(false);
				go_touchinputTablet9.SetActive(false);
				if(Globals.Instance.screensize>=9f){
					go_touchinputMirrorTablet9.SetActive(true);
				}else if(Globals.Instance.screensize>=6.5f){
					go_touchinputMirrorTablet.SetActive(true);
				}else{
					go_touchinputMirror.SetActive(true);
				}

				joystick.anchor = UltimateJoystick.Anchor.Left;
			}
			if(Globals.Instance.useaccelero){
				joystick.dynamicPositioning = true;
			}else{
				joystick.dynamicPositioning = false;
			}
			if(Globals.Instance.screensize>=9f){
				joystick.joystickSize = 1.8f;
				joystick.customSpacing_X = 8;
				joystick.customSpacing_Y = 15;
			}else if(Globals.Instance.screensize>=6.5f){
				joystick.joystickSize = 2.3f;
				joystick.customSpacing_X = 9;
				joystick.customSpacing_Y = 16;
			}else{
				joystick.joystickSize = 2.71f;
				joystick.customSpacing_X = 12.1f;
				joystick.customSpacing_Y = 21.8f;
			}
			joystick.ResetJoystick();
			joystick.UpdatePositioning();

		}else{
			hideTouchButtons();
		}
	}

	public void hideTouchButtons(){
		go_touchinput.SetActive(false);
		go_touchinputMirror.SetActive(false);
		go_touchinputTablet.SetActive(false);
		go_touchinputMirrorTablet.SetActive(false);
		go_touchinputTablet9.SetActive(false);
		go_touchinputMirrorTablet9.SetActive(false);
		go_joystick.SetActive(false);
	}

	public void showUpgradeTouchButton(bool v){
		btn_upgrade.gameObject.SetActive(v);
		if(PlaneManagement.Instance!=null){
			PlaneManagement.Instance.upgradebtnvisible=v;
		}

	}
	public void showUpgradeTouchMenu(){
		if(PlaneManagement.Instance!=null){
			PlaneManagement.Instance.upgrademenuvisible = true;
		}

		if(LevelManagement.Instance!=null){
			LevelManagement.Instance.pause = true;
		}

		hideTouchButtons();
		btn_upgrade.gameObject.SetActive(false);
		go_upgrades.SetActive(true);

		Globals g = Globals.Instance;
		int hs = g.upgrade_hullstrenght;
		int hr= g.upgrade_regenerationspeed;
		int bp= g.upgrade_boostpower;
		int gp= g.upgrade_gunpower;
		int go= g.upgrade_gunoverheat;
		int ml= g.upgrade_missilecapacity;
		bool diehard = g.diehardunlocked && g.diehardmode;
				
		if(diehard){
			hs = g.upgrade_hullstrenght_dh;
			hr= g.upgrade_regenerationspeed_dh;
			bp= g.upgrade_boostpower_dh;
			gp= g.upgrade_gunpower_dh;
			go= g.upgrade_gunoverheat_dh;
			ml= g.upgrade_missilecapacity_dh;
		}

		int pointsleft = getPointsLeft();

		txt_nrupgradepointsleft.text = pointsleft.ToString();

		if(hs<8){
			btn_upgrade_hull_strenght.gameObject.SetActive(true);
		}else{
			btn_upgrade_hull_strenght.gameObject.SetActive(false);
		}
		
		if(hr<8){
			btn_upgrade_hull_regeneration.gameObject.SetActive(true);
		}else{
			btn_upgrade_hull_regeneration.gameObject.SetActive(false);
		}		

		if(bp<8){
			btn_upgrade_boost_power.gameObject.SetActive(true);
		}else{
			btn_upgrade_boost_power.gameObject.SetActive(false);
		}		
		
		if(gp<8){
			btn_upgrade_gun_power.gameObject.SetActive(true);
		}else{
			btn_upgrade_gun_power.gameObject.SetActive(false);
		}
		
		if(go<8){
			btn_upgrade_gun_overheat.gameObject.SetActive(true);
		}else{
			btn_upgrade_gun_overheat.gameObject.SetActive(false);
		}
		
		if(ml<8){
			btn_upgrade_missile_capacity.gameObject.SetActive(true);
		}else{
			btn_upgrade_missile_capacity.gameObject.SetActive(false);
		}

	}

	public void hideUpgradeTouchMenu(bool unpause=true){
		

		go_upgrades.SetActive(false);

		if(PlaneManagement.Instance!=null){
			showUpgradeTouchButton(false);
			go_zoomin.SetActive(false);
			go_zoomout.SetActive(false);
			PlaneManagement.Instance.upgrademenuvisible = false;
			PlaneManagement.Instance.upgradebtnvisible = false;
			PlaneManagement.Instance.doPlayerUpgrades();
		}

		
		if(unpause){
			setupTouchButtons();
		}else{
			hideTouchButtons();
		}

		if(LevelManagement.Instance!=null && unpause){
			LevelManagement.Instance.pause = false;
		}
	}

	public void doUpgrade(int u){
		Globals g = Globals.Instance;
		bool diehard = g.diehardunlocked && g.diehardmode;
		switch(u){
			case 0: 
				if(!diehard){
					g.upgrade_hullstrenght ++;
				}else{
					g.upgrade_hullstrenght_dh++;
				}
				break;
			case 1: 
				if(!diehard){
					g.upgrade_regenerationspeed ++;
				}else{
					g.upgrade_regenerationspeed_dh++;
				}

				break;
			case 2: 
				if(!diehard){
					g.upgrade_boostpower ++;
				}else{
					g.upgrade_boostpower_dh++;
				}

				break;
			case 3: 
				if(!diehard){
					g.upgrade_gunpower ++;
				}else{
					g.upgrade_gunpower_dh++;
				}

				break;
			case 4: 
				if(!diehard){
					g.upgrade_gunoverheat ++;
				}else{
					g.upgrade_gunoverheat_dh++;
				}
				break;
			case 5: 
				if(!diehard){
					g.upgrade_missilecapacity ++;
				}else{
					g.upgrade_missilecapacity_dh++;
				}
				break;
			default: break;
		}
		int l = getPointsLeft();
		PlaneManagement.Instance.upgradepointsleft = l;
		PlaneManagement.Instance.upgradeAllies();

		if(l>0){
			showUpgradeTouchMenu();
		}else{
			hideUpgradeTouchMenu(true);
			showUpgradeTouchButton(false);
		}
		
		
		
	}
	
	public int getPointsLeft(){
	

		int point = Globals.Instance.unlockedupgradepoint;
		int pointsleft = point - Globals.Instance.upgrade_gunoverheat -Globals.Instance.upgrade_hullstrenght -Globals.Instance.upgrade_boostpower-Globals.Instance.upgrade_regenerationspeed-Globals.Instance.upgrade_gunpower-Globals.Instance.upgrade_missilecapacity;

		if(Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			point = Globals.Instance.unlockedupgradepoint + Globals.Instance.unlockedupgradepointdiehardmode;
			pointsleft = point - Globals.Instance.upgrade_gunoverheat_dh -Globals.Instance.upgrade_hullstrenght_dh -Globals.Instance.upgrade_boostpower_dh-Globals.Instance.upgrade_regenerationspeed_dh-Globals.Instance.upgrade_gunpower_dh-Globals.Instance.upgrade_missilecapacity_dh;
		}
		
		return pointsleft;
	
	}
	

	
	public void addCameraZoom(float value){
		Globals.Instance.camerazoom+=value;
		if(Globals.Instance.camerazoom>500){
			Globals.Instance.camerazoom=500;
			if(Globals.Instance.ismobile){
				go_zoomin.SetActive(false);
				go_zoomout.SetActive(true);
			}
		}else if(Globals.Instance.camerazoom<0){
			Globals.Instance.camerazoom=0;
			if(Globals.Instance.ismobile){
				go_zoomin.SetActive(true);
				go_zoomout.SetActive(false);
			}
		}else {
			if(Globals.Instance.ismobile){
				go_zoomin.SetActive(true);
				go_zoomout.SetActive(true);
			}
		}
		
		Globals.Instance.SetPlayerPrefFloat("CameraZoom",Globals.Instance.camerazoom);
		Globals.Instance.SavePlayerPrefs();
		camera.orthographicSize = Globals.Instance.getCameraSize();
		CameraManagement.Instance.Init();
		LevelManagement.Instance.setFieldLimits();
	}

	
}
