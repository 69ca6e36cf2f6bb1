/*
 * Keeps one game-wide settings and progress object that survives scene loads and is reached
 * through Instance. Awake keeps a single copy and calls doSetup, which fills the fields from
 * PlayerPrefs through the typed Get/Set helpers, choosing mobile fallbacks once ismobile is known.
 * Upgrade values and level scores are each stored next to an MD5 of a fixed concatenation of their
 * values. The load methods rebuild that string and reset the values when the stored hash is
 * missing or differs, so every change must end with the matching save method. saveGlobalVars and
 * loadGlobalVars write and read in-game state on a binary stream in a fixed order, with their own
 * hash.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// A MonoBehaviour so Unity drives Awake and can keep the object across scenes; all state is public
/// fields that other scripts read and write directly.
/// </summary>
public class Globals : MonoBehaviour 
{
	/// <summary>
	/// Sizes every per-level array and bounds every loop over them; the LEVEL_ properties index 0
	/// through 5 inside it.
	/// </summary>
	const int ALEVELS = 6;
	public bool comesfromgame;
	public bool donesetup;
	public bool firsttime;
	public bool connect2gameservices;
	public bool connect2gameservicesasked;
	public string nextscene;
	public int interstitial_id;
	public int rewarded_id;
	public int cta; 
	public int facebookshared;
	public bool doloadgame;
	public bool gamesaved;
	public bool gamesaveddiehard;
	
	public bool googleplayauthenticated;	       
	public bool gamepaused;
	public float timespeed = 1.0f;
	public float fastcameralerp;
	public bool rateapp;
	public bool rateappdefeatasked;
	public bool rateappvictoryasked;
	public bool apprated;
	public bool startgameafterrating;
	public bool ratefrommainmenu;
		
	public bool removeads;
	
	public bool diehardmode;
	public bool diehardunlocked;
	public int nextunlockedupgradegoal = 25;
	
	/// <summary>
	/// Falls back to 3 when nothing valid is stored; grantBuyAll sets this and the die-hard
	/// counterpart to 24.
	/// </summary>
	public int unlockedupgradepoint;
	public int unlockedupgradepointdiehardmode;
	
	public int aunlockedupgradekills;

	public float graphicdetail;
	public int graphicdetaillevel;
	public float camerazoom;
	public bool camerarotate;	
	public bool touchbuttons;
	public bool useaccelero;

	public bool ismobile;
	
	
	public bool newplayer;
	public bool istutorial;

	public bool sideallies;

	public bool singleplayer;

	public bool storymode;
	public bool startatbeginning = true;

	public int showinteraction;

	public int lastaxisinteraction;
	public bool firstencounter;

	public int aallies;
	public int aaxis;
	public float aidifficulty;
	public float fieldsize;	
	
	public bool nosfx;
	public bool nomusic;
	public bool musicloaded;	
	public bool battery;

	public bool enemyshooting;
	public bool enemycanon;

	public bool enemygettinghit;

	public float playerx;
	public float playery;
	public IKillable playerenemy = null;

	public float xb35x;
	public float xb35y;
    public float xb35angle;

	public float xb352x;
	public float xb352y;
    public float xb352angle;
    
	public float xb35cameraradius = 8.0f;
	public float xb35exploderadius = 6.0f;
	public float zepcameraradius = 8.0f;
	public float zepexploderadius = 6.0f;
	/// <summary>
	/// One entry per level, sized by ALEVELS like the score arrays.
	/// </summary>
	public Vector2[] zeppos = new Vector2[ALEVELS];
	
	public int protectcounter;
	
	public float screensize;

	public int bulletsshot;
	public int bulletshit;
	public int rocketkills;
	public bool victory;
	public float playtime;
	

	public int[] levelscore = new int[ALEVELS];
	public int[] levelscore_diehard = new int[ALEVELS];
		
	public int playerscore;
		
	public int cr32down;
	
	public int zepdown;
	public int zepgundown;
	public int zepenginedown;

	public int xb35down;
	public int xb35gundown;
	public int xb35enginedown;
		
	public int londonlife;
	public int playerdied;
	
	/// <summary>
	/// Index of the highest playable level, 0 to 5; saveLevelScore raises it by one only when that
	/// exact level is won and it is still below LEVEL_6_MAINBATTLE.
	/// </summary>
	public int levelunlocked;
	public int levelunlocked_diehard;
	public int playinglevel;

	public int upgrade_hullstrenght;
	public int upgrade_regenerationspeed;
	public int upgrade_boostpower;
	public int upgrade_gunpower;
	public int upgrade_gunoverheat;
	public int upgrade_missilecapacity;

	public int upgrade_hullstrenght_dh;
	public int upgrade_regenerationspeed_dh;
	public int upgrade_boostpower_dh;
	public int upgrade_gunpower_dh;
	public int upgrade_gunoverheat_dh;
	public int upgrade_missilecapacity_dh;


	/// <summary>
	/// Copies of the upgrade values taken by commitUpgradePoints, stored under the U…b keys and
	/// part of the upgrade hash.
	/// </summary>
	public int bu_upgrade_hullstrenght;
	public int bu_upgrade_regenerationspeed;
	public int bu_upgrade_boostpower;
	public int bu_upgrade_gunpower;
	public int bu_upgrade_gunoverheat;
	public int bu_upgrade_missilecapacity;

	public int bu_upgrade_hullstrenght_dh;
	public int bu_upgrade_regenerationspeed_dh;
	public int bu_upgrade_boostpower_dh;
	public int bu_upgrade_gunpower_dh;
	public int bu_upgrade_gunoverheat_dh;
	public int bu_upgrade_missilecapacity_dh;

	public GameObject clouds;
    public float lastadtime = -1.0f;
    
	/// <summary>
	/// Set by the first Awake to run; any later copy destroys itself, so this keeps pointing at the
	/// surviving object.
	/// </summary>
	public static Globals Instance { get; private set; }
	
	/// <summary>
	/// Fixed level indexes used to address the score arrays in the hash strings; their order
	/// matches array slots 0 to 5.
	/// </summary>
	public int LEVEL_1_ONPATROL {
		get {
			return 0;
		}
	}
	
	public int LEVEL_2_FIRSTGLIMPSE {
		get {
			return 1;
		}
	}

	public int LEVEL_3_V2ATTACK {
		get {
			return 2;
		}
	}

	public int LEVEL_4_BIGOFFENSE {
		get {
			return 3;
		}
	}

	public int LEVEL_5_BLITZ {
		get {
			return 4;
		}
	}

	public int LEVEL_6_MAINBATTLE {
		get {
			return 5;
		}
	}


	// Use this for initialization
	void Awake () 
	{
        // if the singleton has already been initialized by another object
		if (Instance != null && Instance != this) 
		{
			// The whole duplicate GameObject goes, and the return skips doSetup so the duplicate
			// never overwrites the live state.
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
		// Keeps this object, and every value it holds, alive when scenes change.
		DontDestroyOnLoad (gameObject);
		doSetup ();
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Fills every field from stored prefs or hard defaults; several steps below depend on fields
	/// set earlier in this method.
	/// </summary>
	public void doSetup()
	{
	
		// setup runs once per instance. Later calls return without rereading prefs, unless
		// resetPlayerPrefs has cleared donesetup.
		if (donesetup)
		{
			return;
		}
		
		donesetup = true;
		comesfromgame = false;
		
		// Keeps the device screen from dimming or sleeping while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		playerenemy = null;
				
		cta = 0;
		
		nextscene = "MAINMENU";
		
		firsttime = GetPlayerPrefBool ("firsttime", true);


		lastadtime = -1.0f;
		
		// Game ID rules
		string defstring = "nope";
		
		string gameid = GetPlayerPrefString("GameID", defstring );
		
		
		int ID = 156;
		// Built with the same template as setFacebookShared, so a hash stored there matches here;
		// the two templates must stay identical.
		string GOGC = "wiener"+ID+"shnitzel"+ID+"sausage"+ID;
		string GCMD5 = UtilityFunctions.Md5Sum(GOGC);
		
		int facebookwienerid = 181;
		string facebookwiener = "wiener"+facebookwienerid+"shnitzel"+facebookwienerid+"sausage"+facebookwienerid;
		string facebookwienermd5 = UtilityFunctions.Md5Sum(facebookwiener);
		
		// A missing GameID (read as "nope") or the hash built from 156 both give facebookshared
		// 156, and that branch rewrites the key; the hash built from 181 gives 181; any other
		// stored value gives 145 and leaves the key as it is.
		if ( ( string.Compare( gameid, defstring ) == 0) || (string.Compare (gameid, GCMD5) == 0) )
		{
			facebookshared = 156;
			setFacebookShared(facebookshared);
		} else if (string.Compare (gameid, facebookwienermd5) == 0) 
		{
			facebookshared = 181;
		} else 
		{
			facebookshared = 145;
		}
		
		doloadgame = false;	
		gamesaved = GetPlayerPrefBool("GameSaved", false);
		gamesaveddiehard = GetPlayerPrefBool("GameSavedDieHard", false);
		// Written by setGameSaved, so this restores the level that was current when the game was
		// saved; 0 if never written.
		playinglevel = GetPlayerPrefInt("LevelSaved", 0);
			
		timespeed = 1.0f;
		fastcameralerp = 0.0f;
	
		rateapp = false;
		apprated = GetPlayerPrefBool ("AppRated", false);
		rateappdefeatasked = GetPlayerPrefBool ("AskedRateAppDefeat", false);
		rateappvictoryasked = GetPlayerPrefBool ("AskedRateAppVictory", false);
		ratefrommainmenu = false;
		
		diehardunlocked = GetPlayerPrefBool ("DieHardUnlocked", false);		
		diehardmode = false;
		istutorial = false;
		
		ismobile = false;
		// ismobile must be set before the three-argument Get calls below, which pick their
		// fallback from it; any device type other than desktop counts as mobile.
		if (SystemInfo.deviceType != DeviceType.Desktop) {
			ismobile = true;
		}

		
		newplayer = GetPlayerPrefBool ("NewPlayer", true);
		
		musicloaded = true;

		camerarotate = GetPlayerPrefBool ("CameraRotate", true, true);
		
		// screensize must be set before getDefaultCameraZoom, because that method reads the field rather
		// than taking a parameter.
		screensize = screenInch();
		float cameradefault = getDefaultCameraZoom();
		// Desktop falls back to 500, which getCameraSize turns into 11; mobile falls back to the
		// size-based default, so a 5.0-inch screen gives 100 and a camera size of 7.
		camerazoom = GetPlayerPrefFloat("CameraZoom", 500.0f, cameradefault);
		
		graphicdetail = GetPlayerPrefFloat ("GraphicDetail", 500.0f);
		// The default 500 maps to detail level 5; the clouds object is only toggled here if a
		// reference is already held.
		setGraphicDetail(graphicdetail);

		// These key strings must stay spelled exactly as they are; any change reads a different
		// key and the stored choice falls back to false.
		connect2gameservices = GetPlayerPrefBool ("CoonnectGameServices", false);
		connect2gameservicesasked = GetPlayerPrefBool ("CoonnectGameServicesAsked", false);
						
		showinteraction = 0;
		
		touchbuttons = GetPlayerPrefBool ("Touch", false, true);
		useaccelero = GetPlayerPrefBool ("UseAccelero", false, true);

		// This order matters: a failed upgrade check writes 0 to LSCL and LSCLDH, which
		// loadLevelScores then reads, so the unlocked levels reset too.
		loadUpgradePoints();				
		
		loadLevelScores();
		

		nosfx = GetPlayerPrefBool("NoSfx", false);		
		nomusic = GetPlayerPrefBool ("NoMusic", false);

		battery = GetPlayerPrefBool ("Battery", true);


		QualitySettings.antiAliasing = 2;
		// With vSyncCount at 0 the targetFrameRate below takes effect: 30 fps in battery mode,
		// otherwise 60.
		QualitySettings.vSyncCount = 0;

		if (battery) 
		{
			Application.targetFrameRate = 30;
		} 
		else 
		{
			Application.targetFrameRate = 60;
		}
		

		singleplayer = true;
		
		sideallies = true;

		storymode = true;

		// Hard defaults, not read from prefs, and applied again on each run of doSetup.
		aallies = 5;
		aaxis = 15;
		aidifficulty = 250.0f;
		fieldsize = 149;
				
		interstitial_id = GetPlayerPrefInt ("INTERSTITITALID", 0);
		rewarded_id = GetPlayerPrefInt ("REWARDEDID", 0);

	}

	/// <summary>
	/// Mobile default zoom, picked by the first threshold screensize exceeds: over 8.5 gives 450,
	/// over 7.5 gives 350, over 7 gives 300, over 5.5 gives 200, over 4.5 gives 100, else 0. It
	/// reads the field, so it returns 0 while screensize is still unset.
	/// </summary>
	public float getDefaultCameraZoom()
	{
		float defCS;
		
		// smarthphones/tablets 8.5
		if (screensize > 8.5) 
		{
			defCS = 450.0f;
		} else if (screensize > 7.5) 
		{
			// tablets 7.7
			defCS = 350.0f;
		} else if (screensize > 7) 
		{
			// iPad3 7.1
			defCS = 300.0f;
		} else if (screensize > 5.5) 
		{
			defCS = 200.0f;
		} else if (screensize > 4.5) 
		{
			defCS = 100.0f;
		} else 
		{
			defCS = 0.0f;
		}
		
		return defCS;
	}
	
	public float getCameraSize()
	{

		// Maps the zoom setting to a camera size: 0 gives 6, 200 gives 8, 500 gives 11. It reads
		// through Instance, not this object.
		return Globals.Instance.camerazoom / 100 + 6;
	}
	
	public float screenInch()
	{
		float widthsquared;
		float heightsquared;		
        float resarealpixel;
        float screenInch;
                
		float dpi;
		
		dpi = Screen.dpi;
		// Screen.dpi can report 0 when unknown; any value outside 25 to 1000 becomes 150, so a
		// 1920x1080 screen then measures about 2203 / 150 ≈ 14.7 inches.
		if ( (dpi < 25) || (dpi > 1000) )
		{
			dpi = 150;
		}
                        
        // The diagonal in pixels divided by dpi gives inches. For example, 1920x1080 at 440 dpi:
        // sqrt(3686400 + 1166400) ≈ 2203 pixels, and 2203 / 440 ≈ 5.0 inches.
        widthsquared = Screen.width * Screen.width;
        heightsquared = Screen.height * Screen.height;
        resarealpixel = widthsquared + heightsquared;
        resarealpixel = Mathf.Sqrt(resarealpixel);
        screenInch = resarealpixel / dpi;
        

        return screenInch;
	}

	public void SetPlayerPrefInt(string name, int intValue)
	{
		PlayerPrefs.SetInt (name, intValue);
	}

	public int GetPlayerPrefInt(string name)
	{
		// A missing key returns 0 rather than throwing.
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( PlayerPrefs.GetInt(name) ); 
		} else 
		{
			return (0);
		}		
	}
	
	public int GetPlayerPrefInt(string name, int defaultValue)
	{
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( GetPlayerPrefInt(name) ); 
		} else 
		{
			return (defaultValue);
		}		
	}

	public void SetPlayerPrefBool(string name, bool booleanValue)
	{
		PlayerPrefs.SetInt (name, booleanValue ? 1 : 0 );
	}

	public bool GetPlayerPrefBool(string name)
	{
		// Only a stored 1 reads as true; a missing key or any other integer reads as false.
		return PlayerPrefs.GetInt(name) == 1 ? true : false;
	}

	public bool GetPlayerPrefBool(string name, bool defaultValue)
	{
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( GetPlayerPrefBool(name) ); 
		} else 
		{
			return (defaultValue);
		}		
	}
	
	/// <summary>
	/// A missing key falls back by platform, so the result is only right after ismobile has been
	/// set.
	/// </summary>
	public bool GetPlayerPrefBool(string name, bool defaultValue, bool defaultValueMobile)
	{
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( GetPlayerPrefBool(name) ); 
		} else 
		{
			if (ismobile)
			{
				return (defaultValueMobile);
			} else
			{
				return (defaultValue);
			}
		}		
	}
	
	public string GetPlayerPrefString(string name)
	{
		return PlayerPrefs.GetString(name);
	}
	
	public void SetPlayerPrefString(string name, string value)
	{
		PlayerPrefs.SetString (name, value );
	}
	
	public string GetPlayerPrefString(string name, string defaultValue)
	{
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( GetPlayerPrefString(name) ); 
		} else 
		{
			return (defaultValue);
		}		
	}

	public void SetPlayerPrefFloat(string name, float value)
	{
		PlayerPrefs.SetFloat(name, value);
	}
	
	public float GetPlayerPrefFloat(string name, float defaultValue)
	{
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( PlayerPrefs.GetFloat(name) ); 
		} else 
		{
			return (defaultValue);
		}		
	}

	/// <summary>
	/// Same platform-dependent fallback as the bool version, with the same need for ismobile to be
	/// set first.
	/// </summary>
	public float GetPlayerPrefFloat(string name, float defaultValue, float defaultValueMobile)
	{
		if (PlayerPrefs.HasKey (name)) 
		{
			return ( PlayerPrefs.GetFloat(name) ); 
		} else 
		{
			if (ismobile)
			{
				return (defaultValueMobile);
			} else
			{
				return (defaultValue);
			}
		}		
	}
	
	
	public void SavePlayerPrefs()
	{
		// The Set helpers change the prefs in memory; this writes them to disk, as does Unity's
		// own save when the application quits.
		PlayerPrefs.Save ();
	}

	public void resetPlayerPrefs()
	{
		// Erases every stored key, then clears donesetup so doSetup runs again and refills the
		// fields from defaults; Instance and the clouds reference are kept.
		PlayerPrefs.DeleteAll ();
		donesetup = false;
		doSetup();
	}
	
	public void setFirstTime(bool v)
	{
		firsttime = v;
		SetPlayerPrefBool("firsttime", firsttime);
	}
	
	/// <summary>
	/// Buckets of 100: under 100 gives level 1 and hides the clouds, 100–199 gives 2, 250 gives 3,
	/// 300–399 gives 4, and 400 or more gives 5; every level from 2 up shows the clouds.
	/// </summary>
	public void setGraphicDetail(float value)
	{
		graphicdetail = value;
		
		if (graphicdetail < 100)
		{
			graphicdetaillevel = 1;
			if (clouds)
			{
				clouds.SetActive(false);
			}
		} else 
		{
			if (clouds)
			{
				clouds.SetActive(true);
			}
			if (graphicdetail < 200)
			{
				graphicdetaillevel = 2;
			} else if (graphicdetail < 300)
			{
				graphicdetaillevel = 3;
			} else if (graphicdetail < 400)
			{
				graphicdetaillevel = 4;
			} else 
			{
				graphicdetaillevel = 5;
			}
		}
	}

	/// <summary>
	/// Only stores the reference; the next setGraphicDetail call shows or hides it.
	/// </summary>
	public void setClouds(GameObject value)
	{
		clouds = value;
	}
	
	
	public void loadUpgradePoints()
	{
		removeads = GetPlayerPrefBool("RA", false);
		
		unlockedupgradepoint = GetPlayerPrefInt("UUP", 3);
		unlockedupgradepointdiehardmode = GetPlayerPrefInt("UUPDH", 0);
		aunlockedupgradekills = GetPlayerPrefInt("UUPK", 0);
		upgrade_hullstrenght = GetPlayerPrefInt("U1", 0);
		upgrade_regenerationspeed = GetPlayerPrefInt("U2", 0);
		upgrade_boostpower = GetPlayerPrefInt("U3", 0);
		upgrade_gunpower = GetPlayerPrefInt("U4", 0);
		upgrade_gunoverheat = GetPlayerPrefInt("U5", 0);
		upgrade_missilecapacity = GetPlayerPrefInt("U6", 0);
		
		bu_upgrade_hullstrenght = GetPlayerPrefInt("U1b", 0);
		bu_upgrade_regenerationspeed = GetPlayerPrefInt("U2b", 0);
		bu_upgrade_boostpower = GetPlayerPrefInt("U3b", 0);
		bu_upgrade_gunpower = GetPlayerPrefInt("U4b", 0);
		bu_upgrade_gunoverheat = GetPlayerPrefInt("U5b", 0);
		bu_upgrade_missilecapacity = GetPlayerPrefInt("U6b", 0);
		
		upgrade_hullstrenght_dh = GetPlayerPrefInt("U1DH", 0);
		upgrade_regenerationspeed_dh = GetPlayerPrefInt("U2DH", 0);
		upgrade_boostpower_dh = GetPlayerPrefInt("U3DH", 0);
		upgrade_gunpower_dh = GetPlayerPrefInt("U4DH", 0);
		upgrade_gunoverheat_dh = GetPlayerPrefInt("U5DH", 0);
		upgrade_missilecapacity_dh = GetPlayerPrefInt("U6DH", 0);

		bu_upgrade_hullstrenght_dh = GetPlayerPrefInt("U1bDH", 0);
		bu_upgrade_regenerationspeed_dh = GetPlayerPrefInt("U2bDH", 0);
		bu_upgrade_boostpower_dh = GetPlayerPrefInt("U3bDH", 0);
		bu_upgrade_gunpower_dh = GetPlayerPrefInt("U4bDH", 0);
		bu_upgrade_gunoverheat_dh = GetPlayerPrefInt("U5bDH", 0);
		bu_upgrade_missilecapacity_dh = GetPlayerPrefInt("U6bDH", 0);
		
		string def = "nope";
		string scoresstring = GetPlayerPrefString("Score", def );
		string svalues = "protect";
		// Every stored upgrade field plus removeads, which concatenates as True or False, joined
		// by fixed separators. saveUpgradePoints builds the identical string, and any change to
		// the order or content in one place only makes every existing save fail the check.
		svalues = svalues + unlockedupgradepoint + 
			"nziez" + unlockedupgradepointdiehardmode + 
			"m" + upgrade_hullstrenght + 
			"ot" + upgrade_regenerationspeed + 
			"he" + upgrade_boostpower + 
			"r" + upgrade_boostpower +
			"sh" + upgrade_gunpower + 
			"ip" + upgrade_gunoverheat + 
			"ye" + upgrade_missilecapacity + 
			"ah" + aunlockedupgradekills +
			"m" + bu_upgrade_hullstrenght + 
			"ot"+ bu_upgrade_regenerationspeed + 
			"he" + bu_upgrade_boostpower + 
			"sh" + bu_upgrade_gunpower + 
			"ip" + bu_upgrade_gunoverheat + 
			"ye" + bu_upgrade_missilecapacity + 
			"ah" + upgrade_hullstrenght_dh + 
			"ot" + upgrade_regenerationspeed_dh + 
			"he" + upgrade_boostpower_dh + 
			"r" + upgrade_boostpower_dh +
			"sh" + upgrade_gunpower_dh + 
			"ip" + upgrade_gunoverheat + 
			"ye" + upgrade_missilecapacity_dh + 
			"ah" + bu_upgrade_hullstrenght_dh + 
			"ot" + bu_upgrade_regenerationspeed_dh + 
			"he" + bu_upgrade_boostpower_dh + 
			"sh" + bu_upgrade_gunpower_dh + 
			"ip" + bu_upgrade_gunoverheat + 
			"ye" + bu_upgrade_missilecapacity_dh + 
			"ah" + removeads + 
			"klkik";
		
		string hashstring = UtilityFunctions.Md5Sum(svalues);
		
		// A missing Score key or a different hash resets to starting values: both unlock indexes
		// are zeroed and written back at once, upgrades are zeroed in memory with 3 free points,
		// and removeads keeps its loaded value.
		if ( ( string.Compare( scoresstring, def ) == 0) || (string.Compare (scoresstring, hashstring) != 0) )
		{
			levelunlocked = 0;			
			levelunlocked_diehard = 0;
			SetPlayerPrefInt("LSCL", levelunlocked);
			SetPlayerPrefInt("LSCLDH", levelunlocked_diehard);
			
			unlockedupgradepoint = 3;
			unlockedupgradepointdiehardmode = 0;			
			aunlockedupgradekills = 0;
			upgrade_hullstrenght = 0;
			upgrade_regenerationspeed = 0;
			upgrade_boostpower = 0;
			upgrade_gunpower = 0;
			upgrade_gunoverheat = 0;
			upgrade_missilecapacity = 0;
			
			bu_upgrade_hullstrenght = 0;
			bu_upgrade_regenerationspeed = 0;
			bu_upgrade_boostpower = 0;
			bu_upgrade_gunpower = 0;
			bu_upgrade_gunoverheat = 0;
			bu_upgrade_missilecapacity = 0;

			upgrade_hullstrenght_dh = 0;
			upgrade_regenerationspeed_dh = 0;
			upgrade_boostpower_dh = 0;
			upgrade_gunpower_dh = 0;
			upgrade_gunoverheat_dh = 0;
			upgrade_missilecapacity_dh = 0;
			
			bu_upgrade_hullstrenght_dh = 0;
			bu_upgrade_regenerationspeed_dh = 0;
			bu_upgrade_boostpower_dh = 0;
			bu_upgrade_gunpower_dh = 0;
			bu_upgrade_gunoverheat_dh = 0;
			bu_upgrade_missilecapacity_dh = 0;
            
		}
				
	}	
	
	/// <summary>
	/// Writes every upgrade field and removeads, then stores the hash of the same string
	/// loadUpgradePoints rebuilds. Code that changes these fields must end with this call, or the
	/// next launch resets them.
	/// </summary>
	public void saveUpgradePoints(bool planeupgradeschanged)
	{
		SetPlayerPrefBool("RA", removeads);

		SetPlayerPrefInt("UUP", unlockedupgradepoint);
		SetPlayerPrefInt("UUPDH", unlockedupgradepointdiehardmode);
		SetPlayerPrefInt("UUPK", aunlockedupgradekills);
		SetPlayerPrefInt("U1", upgrade_hullstrenght);
		SetPlayerPrefInt("U2", upgrade_regenerationspeed);
		SetPlayerPrefInt("U3", upgrade_boostpower);
		SetPlayerPrefInt("U4", upgrade_gunpower);
		SetPlayerPrefInt("U5", upgrade_gunoverheat);
		SetPlayerPrefInt("U6", upgrade_missilecapacity);
		
		SetPlayerPrefInt("U1b", bu_upgrade_hullstrenght);
		SetPlayerPrefInt("U2b", bu_upgrade_regenerationspeed);
		SetPlayerPrefInt("U3b", bu_upgrade_boostpower);
		SetPlayerPrefInt("U4b", bu_upgrade_gunpower);
		SetPlayerPrefInt("U5b", bu_upgrade_gunoverheat);
		SetPlayerPrefInt("U6b", bu_upgrade_missilecapacity);
		
		SetPlayerPrefInt("U1DH", upgrade_hullstrenght_dh);
		SetPlayerPrefInt("U2DH", upgrade_regenerationspeed_dh);
		SetPlayerPrefInt("U3DH", upgrade_boostpower_dh);
		SetPlayerPrefInt("U4DH", upgrade_gunpower_dh);
		SetPlayerPrefInt("U5DH", upgrade_gunoverheat_dh);
		SetPlayerPrefInt("U6DH", upgrade_missilecapacity_dh);
		
		SetPlayerPrefInt("U1bDH", bu_upgrade_hullstrenght_dh);
		SetPlayerPrefInt("U2bDH", bu_upgrade_regenerationspeed_dh);
		SetPlayerPrefInt("U3bDH", bu_upgrade_boostpower_dh);
		SetPlayerPrefInt("U4bDH", bu_upgrade_gunpower_dh);
		SetPlayerPrefInt("U5bDH", bu_upgrade_gunoverheat_dh);
		SetPlayerPrefInt("U6bDH", bu_upgrade_missilecapacity_dh);
				
		string svalues = "protect";
		svalues = svalues + unlockedupgradepoint + 
			"nziez" + unlockedupgradepointdiehardmode + 
			"m" + upgrade_hullstrenght + 
			"ot" + upgrade_regenerationspeed + 
			"he" + upgrade_boostpower + 
			"r" + upgrade_boostpower +
			"sh" + upgrade_gunpower + 
			"ip" + upgrade_gunoverheat + 
			"ye" + upgrade_missilecapacity + 
			"ah" + aunlockedupgradekills +
			"m" + bu_upgrade_hullstrenght + 
			"ot"+ bu_upgrade_regenerationspeed + 
			"he" + bu_upgrade_boostpower + 
			"sh" + bu_upgrade_gunpower + 
			"ip" + bu_upgrade_gunoverheat + 
			"ye" + bu_upgrade_missilecapacity + 
			"ah" + upgrade_hullstrenght_dh + 
			"ot" + upgrade_regenerationspeed_dh + 
			"he" + upgrade_boostpower_dh + 
			"r" + upgrade_boostpower_dh +
			"sh" + upgrade_gunpower_dh + 
			"ip" + upgrade_gunoverheat + 
			"ye" + upgrade_missilecapacity_dh + 
			"ah" + bu_upgrade_hullstrenght_dh + 
			"ot" + bu_upgrade_regenerationspeed_dh + 
			"he" + bu_upgrade_boostpower_dh + 
			"sh" + bu_upgrade_gunpower_dh + 
			"ip" + bu_upgrade_gunoverheat + 
			"ye" + bu_upgrade_missilecapacity_dh + 
			"ah" + removeads + 
			"klkik";
		
		string hashstring = UtilityFunctions.Md5Sum(svalues);
		SetPlayerPrefString("Score", hashstring);
	}
	
	public void commitUpgradePoints()
	{
		// Copies the current upgrades into the bu_ fields, then saves so the copies and the new
		// hash are stored together.
		bu_upgrade_hullstrenght = upgrade_hullstrenght;
		bu_upgrade_regenerationspeed = upgrade_regenerationspeed;
		bu_upgrade_boostpower = upgrade_boostpower;
		bu_upgrade_gunpower = upgrade_gunpower;
		bu_upgrade_gunoverheat = upgrade_gunoverheat;
		bu_upgrade_missilecapacity = upgrade_missilecapacity;
		
		bu_upgrade_hullstrenght_dh = upgrade_hullstrenght_dh;
		bu_upgrade_regenerationspeed_dh = upgrade_regenerationspeed_dh;
		bu_upgrade_boostpower_dh = upgrade_boostpower_dh;
		bu_upgrade_gunpower_dh = upgrade_gunpower_dh;
		bu_upgrade_gunoverheat_dh = upgrade_gunoverheat_dh;
		bu_upgrade_missilecapacity_dh = upgrade_missilecapacity_dh;
		
		saveUpgradePoints(true);
	}
	
	public void loadLevelScores()
	{
		// Reads the unlock indexes after loadUpgradePoints, which may just have reset them to 0.
		levelunlocked = GetPlayerPrefInt("LSCL", 0);
		levelunlocked_diehard = GetPlayerPrefInt("LSCLDH", 0);
		
		string svalues = "protect";
		
		for (int n = 0; n < ALEVELS; n++)
		{
			levelscore[n] = GetPlayerPrefInt("LS" + n, 0);
			levelscore_diehard[n] = GetPlayerPrefInt("LSDH" + n, 0);
		}
		
		string def = "nope";
		
		string scoresstring = GetPlayerPrefString("LSCS", def );
		
		// The unlock indexes followed by all twelve scores; saveLevelScores must build exactly the
		// same string for the check to pass.
		svalues = svalues + "nziez" + 
			"mothership" + 
			levelunlocked + "kkl" + levelunlocked_diehard +
			"gg" +
			levelscore[LEVEL_1_ONPATROL] + "d" +
			levelscore[LEVEL_2_FIRSTGLIMPSE] + "d" +
			levelscore[LEVEL_3_V2ATTACK] + "d" +
			levelscore[LEVEL_4_BIGOFFENSE] + "d" +
			levelscore[LEVEL_5_BLITZ] + "d" +
			levelscore[LEVEL_6_MAINBATTLE] +
			levelscore_diehard[LEVEL_1_ONPATROL] + "d" + 
			levelscore_diehard[LEVEL_2_FIRSTGLIMPSE] + "d" +
			levelscore_diehard[LEVEL_3_V2ATTACK] + "d" +
			levelscore_diehard[LEVEL_4_BIGOFFENSE] + "d" +
			levelscore_diehard[LEVEL_5_BLITZ] + "d" +
			levelscore_diehard[LEVEL_6_MAINBATTLE]
			;
		
		string hashstring = UtilityFunctions.Md5Sum(svalues);
		
		// On a missing or different LSCS hash only the twelve scores are zeroed; the unlock
		// indexes read above are kept.
		if ( ( string.Compare( scoresstring, def ) == 0) || (string.Compare (scoresstring, hashstring) != 0) )
		{
			for (int n = 0; n < ALEVELS; n++)
			{
				levelscore[n] = 0;
				levelscore_diehard[n] = 0;
			}
		}
	}	
	
	/// <summary>
	/// l must be 0 to 5, or the array access throws before anything is saved.
	/// </summary>
	public void saveLevelScore(int l, int s, bool victory)
	{
		// Die-hard arrays are used only when die-hard is both unlocked and active; otherwise the
		// normal arrays, even if diehardmode is set.
		if ( (diehardunlocked) && (diehardmode) )
		{
			// Keeps the best score; a lower or equal score leaves the entry unchanged.
			if (s > levelscore_diehard[l]  )
			{
				levelscore_diehard[l]  = s;		
			}
			if ( (victory) && (l == levelunlocked_diehard) && (levelunlocked_diehard < LEVEL_6_MAINBATTLE) )
			{			
				levelunlocked_diehard++;
			}
		} else 
		{
			if (s > levelscore[l]  )
			{
				levelscore[l]  = s;		
			}
			// Unlocks only from the frontier: with levelunlocked 2, winning level 2 gives 3, while
			// winning level 1 keeps 2; at 5 it stops.
			if ( (victory) && (l == levelunlocked)  && (levelunlocked < LEVEL_6_MAINBATTLE) )
			{			
				levelunlocked++;
			}
			
		}
					
		// playinglevel follows the normal unlock index in both modes, so after a frontier win the
		// next level becomes current.
		playinglevel = levelunlocked;
		saveLevelScores();
	}
		
	/// <summary>
	/// Same rules as the overload above, applied to playinglevel, which this overload leaves
	/// unchanged.
	/// </summary>
	public void saveLevelScore(int s, bool victory)
	{
		if ( (diehardunlocked) && (diehardmode) )
		{
			if (s > levelscore_diehard[playinglevel]  )
			{
				levelscore_diehard[playinglevel]  = s;		
			}
			if ( (victory) && (playinglevel == levelunlocked_diehard) && (levelunlocked_diehard < LEVEL_6_MAINBATTLE) )
			{			
				levelunlocked_diehard++;
			}
		} else 
		{
			if (s > levelscore[playinglevel]  )
			{
				levelscore[playinglevel]  = s;		
			}
			if ( (victory) && (playinglevel == levelunlocked) && (levelunlocked < LEVEL_6_MAINBATTLE) )
			{			
				levelunlocked++;
			}
			
		}
				
		saveLevelScores();
	}
	
	/// <summary>
	/// Sums the six scores of whichever mode saveLevelScore would write to.
	/// </summary>
	public int getLevelScoresTotal()
	{
		int score = 0;
		
		if ( (diehardunlocked) && (diehardmode) )
		{
			for (int n = 0; n < ALEVELS; n++)
			{
				score = score + levelscore_diehard[n];
			}
		}
		else
		{
			for (int n = 0; n < ALEVELS; n++)
			{
				score = score + levelscore[n];
			}
		}
		return score;
	}

	/// <summary>
	/// Writes the unlock indexes, all twelve scores and then their hash, so the stored values and
	/// LSCS always match after this call.
	/// </summary>
	public void saveLevelScores()
	{
		SetPlayerPrefInt("LSCL", levelunlocked);
		SetPlayerPrefInt("LSCLDH", levelunlocked_diehard);
		
		string svalues = "protect";

		for (int n = 0; n < ALEVELS; n++)
		{
			SetPlayerPrefInt("LS" + n, levelscore[n]);
			SetPlayerPrefInt("LSDH" + n, levelscore_diehard[n]);
		}
		
		svalues = svalues + "nziez" + 
			"mothership" + 
			levelunlocked + "kkl" + levelunlocked_diehard +
			"gg" +
			levelscore[LEVEL_1_ONPATROL] + "d" +
			levelscore[LEVEL_2_FIRSTGLIMPSE] + "d" +
			levelscore[LEVEL_3_V2ATTACK] + "d" +
			levelscore[LEVEL_4_BIGOFFENSE] + "d" +
			levelscore[LEVEL_5_BLITZ] + "d" +
			levelscore[LEVEL_6_MAINBATTLE] +
			levelscore_diehard[LEVEL_1_ONPATROL] + "d" + 
			levelscore_diehard[LEVEL_2_FIRSTGLIMPSE] + "d" +
			levelscore_diehard[LEVEL_3_V2ATTACK] + "d" +
			levelscore_diehard[LEVEL_4_BIGOFFENSE] + "d" +
			levelscore_diehard[LEVEL_5_BLITZ] + "d" +
			levelscore_diehard[LEVEL_6_MAINBATTLE]
			;
		
		string hashstring = UtilityFunctions.Md5Sum(svalues);
		SetPlayerPrefString("LSCS", hashstring);
	}	

	/// <summary>
	/// Only the flag for the current mode changes, but LevelSaved gets playinglevel either way.
	/// </summary>
	public void setGameSaved(bool v)
	{
		if (diehardmode)
		{
		    gamesaveddiehard = v;
		    SetPlayerPrefBool("GameSavedDieHard", gamesaveddiehard);			
		} else 
		{
		    gamesaved = v;
		    SetPlayerPrefBool("GameSaved", gamesaved);
		}
		
		SetPlayerPrefInt("LevelSaved", playinglevel);
	}
	
	/// <summary>
	/// Reports the flag for the current mode, matching the one setGameSaved writes.
	/// </summary>
	public bool getGameSaved()
	{
		if (diehardmode)
		{
			return gamesaveddiehard;
		} else 
		{
			return gamesaved;
		}
	}
	
	
	/// <summary>
	/// Clears the saved-game flag for the current mode, then loads the SAVEFILECORRUPT scene
	/// asynchronously.
	/// </summary>
	public void SaveFileCorrupt()
	{
		setGameSaved(false);
		Application.LoadLevelAsync("SAVEFILECORRUPT");
	}
	
	/// <summary>
	/// The field order here must match loadGlobalVars exactly, because the reader takes values by
	/// position; a new field goes at the same spot in both.
	/// </summary>
	public void saveGlobalVars(BinaryWriter bw)
	{
		//player
		bw.Write (aunlockedupgradekills);
		
		//globalvars
		bw.Write (gamepaused);
		bw.Write (timespeed);
		bw.Write (fastcameralerp);
		bw.Write (diehardmode);
		bw.Write (showinteraction);
		bw.Write (firstencounter);
		bw.Write (bulletsshot);		
		bw.Write (bulletshit);
		bw.Write (rocketkills);
		bw.Write (upgrade_gunoverheat);
		bw.Write (upgrade_hullstrenght);
		bw.Write (upgrade_boostpower);
		bw.Write (upgrade_regenerationspeed);
		bw.Write (upgrade_gunpower);
		bw.Write (upgrade_missilecapacity);
		
		// savegame md5 hash string
		string mystring;
		
		// Covers only the six upgrades and diehardmode, which appends as True or False; the other
		// fields written above are not part of the check.
		mystring = "protect" + 
			upgrade_gunoverheat + 
		"nziez" + 
				upgrade_hullstrenght + 
			"mother" + 
				upgrade_boostpower + 
			"ship" + 
				upgrade_regenerationspeed + 
			"yetzt" + 
				upgrade_gunpower + 
			"ecle" + 
				upgrade_missilecapacity + 
			"heil" + 
				diehardmode
			;
		
		string hashstring = UtilityFunctions.Md5Sum(mystring);
		// Written last as a length-prefixed string, so it must be read last as well.
		bw.Write (hashstring);
		
	}

	/// <summary>
	/// Expects the stream at the start of a record from saveGlobalVars; a short stream makes
	/// BinaryReader throw EndOfStreamException.
	/// </summary>
	public void loadGlobalVars(BinaryReader br)
	{
		//player
		aunlockedupgradekills = br.ReadInt32();
		
		//globalvars
		gamepaused = br.ReadBoolean();
		timespeed = br.ReadSingle();
		fastcameralerp = br.ReadSingle();
		diehardmode = br.ReadBoolean();
		showinteraction = br.ReadInt32();
		firstencounter = br.ReadBoolean();		
		bulletsshot = br.ReadInt32();
		bulletshit = br.ReadInt32();
		rocketkills = br.ReadInt32();
		upgrade_gunoverheat = br.ReadInt32();
		upgrade_hullstrenght = br.ReadInt32();
		upgrade_boostpower = br.ReadInt32();
		upgrade_regenerationspeed = br.ReadInt32();
		upgrade_gunpower = br.ReadInt32();
		upgrade_missilecapacity = br.ReadInt32();
		// savegame md5 hash string
		
		string loadhashstring = br.ReadString();
		
		string mystring;
		
		mystring = "protect" + 
			upgrade_gunoverheat + 
				"nziez" + 
				upgrade_hullstrenght + 
				"mother" + 
				upgrade_boostpower + 
				"ship" + 
				upgrade_regenerationspeed + 
				"yetzt" + 
				upgrade_gunpower + 
				"ecle" + 
				upgrade_missilecapacity + 
				"heil" + 
				diehardmode
				;
		
		string hashstring = UtilityFunctions.Md5Sum(mystring);
		
		// On a mismatch the loaded values stay in the fields; SaveFileCorrupt clears the saved
		// flag and switches scene.
		if (string.Compare (loadhashstring, hashstring) != 0)
		{
			SaveFileCorrupt();
		}
		
	}
	
	/// <summary>
	/// Stores only the MD5 of the templated string, which doSetup later compares against hashes of
	/// 156 and 181.
	/// </summary>
	public void setFacebookShared(int v)
	{
		facebookshared = v;
		string ss = "wiener" + facebookshared + "shnitzel" + facebookshared + "sausage" + facebookshared;
		string gsmd5 = UtilityFunctions.Md5Sum(ss);
		SetPlayerPrefString("GameID", gsmd5);
	}
	
	public bool timeForAnAd()
	{
		return false;
	}
	
	
	public void RewardPlayer()
	{		
	}
	
	
	public void grantRemoveAds()
	{
		// Saving at once keeps the upgrade hash in step with removeads, which the hash includes.
		removeads = true;
		saveUpgradePoints(true);
	}
	
	public void grantBuyAll()
	{
		removeads = true;
		// Sets both point pools to 24 and saves with a fresh hash, so the next loadUpgradePoints
		// accepts them.
		unlockedupgradepoint = 24;
		unlockedupgradepointdiehardmode = 24;
		saveUpgradePoints(true);
	}

}
