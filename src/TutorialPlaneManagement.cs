/*
 * Runs the single-player tutorial match. Init builds pooled sprite objects and binds the HUD
 * objects, and SetupPlanes creates the Plane objects and the per-side id tables. MUpdate is then
 * called each frame: it feeds input to the local plane, advances every active plane, redraws
 * planes, shadows, locators and rockets from the pools, and refreshes the HUD digits. Near its end
 * MUpdate calls doTutorial, a numbered segment state machine that shows instruction frames, waits
 * for input flags that MUpdate sets, and finally loads another scene. Init and SetupPlanes must
 * both have run before MUpdate.
 */
using UnityEngine;
using System;

public class TutorialPlaneManagement {

	/// <summary>
	/// Holds the most recently constructed instance, since each constructor call overwrites it.
	/// </summary>
	public static TutorialPlaneManagement Instance { get; private set; }
	
	/// <summary>
	/// One entry per human player, filled by SetupPlanes from its names and side arrays; side is
	/// compared against SIDE_ALLIES.
	/// </summary>
	private struct Player {
		public string name;
		public int side;
		public int planeID;
	};
	
	/// <summary>
	/// Sprite frame numbers for the tutorial panel. doTutorial looks up entries 0 to 11 by segment
	/// number, and entries 12 to 14 through the INTERACTION_TUTORIAL_* indices below for the
	/// good-job, try-again and well-done panels.
	/// </summary>
	private static int[] INTERACTION_TUTORIAL = {
		6,
		13,
		12,
		11,
		7,
		1,
		2,
		3,
		4,
		5,
		15,
		8,
		9,
		10,
		14,
		16
	};
	
	/// <summary>
	/// Highest segment the automatic advance in doNextTutorial and doTutorial will increment to;
	/// segments above it are only reached by direct assignment.
	/// </summary>
	private const int ATUTORIAL=12;
	/// <summary>
	/// These are indices into INTERACTION_TUTORIAL, not segment numbers.
	/// </summary>
	private const int INTERACTION_TUTORIAL_GOODJOB=12;
	private const int INTERACTION_TUTORIAL_TRYAGAIN=13;
	private const int INTERACTION_TUTORIAL_WELLDONE=14;
	
	/// <summary>
	/// Segment numbers handled by doTutorial's switch. Segment 12 sets GOODJOB or TRYAGAIN when the
	/// match is won or lost; once their panel times out they are redirected to BACKTOBASE and
	/// RESTART.
	/// </summary>
	private const int TUTORIAL_ATTACK=11;
	private const int TUTORIAL_TRYAGAIN=14;
	private const int TUTORIAL_GOODJOB=13;
	private const int TUTORIAL_BACKTOBASE=15;
	private const int TUTORIAL_RESTART=16;
	
	/// <summary>
	/// Current segment for doTutorial's switch; Init starts it at 0, or directly at TUTORIAL_ATTACK
	/// when startatbeginning is false.
	/// </summary>
	private int tutorial=0;
	/// <summary>
	/// Sprite frame the tutorial panel shows; 0 means the panel is hidden.
	/// </summary>
	private int showtutorial=0;
	/// <summary>
	/// Seconds since the current segment began; doTutorial does nothing until this passes
	/// TUTORIALSTART.
	/// </summary>
	private float tutorialstart=0;
	/// <summary>
	/// Set once a segment has run its setup, so the setup is not repeated every frame.
	/// </summary>
	private bool inittutorialsegment=false;
	/// <summary>
	/// While true the panel timer does not run, so the segment waits until the player performs the
	/// requested action.
	/// </summary>
	private bool nexttutorialsegmentconditional=false;
	/// <summary>
	/// Action flags: MUpdate sets them from input, and each conditional segment clears its own flag
	/// on setup and checks it every frame.
	/// </summary>
	private bool tutorial_haszoomed=false;
	private bool tutorial_hasboosted=false;
	private bool tutorial_hasevaded=false;
	private bool tutorial_hasdonelooping=false;
	private bool tutorial_hasdoneuturn=false;
	private bool tutorial_hasfired=false;
	private bool tutorial_hasfiredmissile=false;
	/// <summary>
	/// Win and loss flags set by MUpdate's game-over check after 2 seconds in story mode; segment
	/// 12 reads them to pick GOODJOB or TRYAGAIN.
	/// </summary>
	private bool tutorial_haskilled=false;
	private bool tutorial_iskilled=false;
	
	private const int SFX_INTERACTION_TUTORIAL1 = 1;
	private const int SFX_INTERACTION_TUTORIAL2 = 2;
	private const int PARTICLE_EXPLOSION = 0;
	private const int PARTICLE_PLANEEXPLOSION = 1;
	private const int PARTICLE_SMOKE = 2;
	private const int PARTICLE_BULLET = 3;
	private const int CONTROL_LOCAL = 0;
	private const int CONTROL_NETWORK = 1;
	private const int CONTROL_AI = 2;
	private const int SIDE_ALLIES = 0;
	private const int SIDE_AXIS = 1;
	private const int MSG_GAMEPAUSED = 2;
	private const int MSG_ALLIESWIN = 4;
	private const int MSG_AXISWIN = 6;
	private const int MSG_LOWHEALTH = 19;
	private const int MSG_NOBOOST = 21;
	private const int MSG_TAKINGOVER1 = 22;
	private const int MSG_TAKINGOVER2 = 23;
	private const int MSG_TAKINGOVER3 = 24;
	
	private const float INTERACTION_TIMER = 3f; 

	/// <summary>
	/// Start delay of the current segment. It is a field rather than a constant because each
	/// segment overwrites it; the initial 3 seconds only applies to the first segment.
	/// </summary>
	private float TUTORIALSTART=3f;
	
	private GameObject world;
	private GameObject hud;
	private Camera camera;
	
	private float camerarot=0;
	
	//for FPS counter
	private int frameCount = 0;
    private float dt = 0.0f;
    private float fps = 0.0f;
	private float updateRate = 4.0f;  // 4 updates per sec.
	
	/// <summary>
	/// Pool sizes: at most 11 planes with their shadows, 11 off-screen locators and 15 rockets are
	/// drawn per frame, and extra objects are skipped.
	/// </summary>
	private const int A_PLANES_POOL = 11;
	private const int A_LOCATOR_POOL = 11;
	private const int A_ROCKETS_POOL = 15;
	
	/// <summary>
	/// Next free plane pool slot in the current MUpdate frame; reset to 0 at the start of each
	/// frame.
	/// </summary>
	private int aplaneactive=0;
	
	private AnimationFramePicker afprockets;
	
	private int alocatoractive=0;
	
	private int aplanes=0;
	private int aplanesdown=0;
	private int lastaaxiscrashed=0;
	private int aallies=0;
	private int aaxis=0;
	
	/// <summary>
	/// When more than this many axis planes target the same ally in one frame, each further one
	/// drops the target.
	/// </summary>
	private const int ASENEMYLIMIT = 3;
	
	private Plane[] planes;
	/// <summary>
	/// Per-frame tally of axis planes targeting each allied index; cleared at the start of
	/// MUpdate's plane loop.
	/// </summary>
	private int[] asenemy;
	/// <summary>
	/// Map a per-side index to a plane id in planes; built by SetupPlanes.
	/// </summary>
	private int[] alliesPID;
	private int[] axisPID;
	/// <summary>
	/// Set by SetupPlanes from the local player's side; decides which side counts as enemies in
	/// MUpdate.
	/// </summary>
	private bool playerisaxis=false;
	
	private AnimationFramePicker afp = new AnimationFramePicker( "plane" );
	private AnimationFramePicker afpshadow = new AnimationFramePicker( "planeshadow" );
	private AnimationFramePicker afpshadowgr = new AnimationFramePicker( "planeshadowgr" );
	private AnimationFramePicker afplocator = new AnimationFramePicker( "enemylocator" );
	private AnimationFramePicker afphud = new AnimationFramePicker( "hud" );
	private AnimationFramePicker afptutorial = new AnimationFramePicker( "tutorial" );
	private AnimationFramePicker afpnumbers = new AnimationFramePicker( "numbers" );
	
	private SpriteRenderer sr;
	private Shader shaderSpritesWhite;
	private Shader shaderSpritesDefault;
	private Shader shaderClipSprite;
	
	public GameObject prefab_plane;
	
	//planes pool
	public GameObject layer_planes;
	public GameObject layer_shadows;
	public GameObject layer_shadows_gr;
	public GameObject layer_crash;
	/// <summary>
	/// Three parallel pools share one slot index: the plane sprite, its close shadow and its ground
	/// shadow belong to the same plane.
	/// </summary>
	private GameObject[] planepool=new GameObject[A_PLANES_POOL];
	private GameObject[] planeshadowpool=new GameObject[A_PLANES_POOL];
	private GameObject[] planeshadowgrpool=new GameObject[A_PLANES_POOL];
	/// <summary>
	/// Depths read from the layer transforms in Init and used as z when placing pooled objects, so
	/// moved sprites keep their layer order.
	/// </summary>
	private float planeposz;
	private float shadowposz;
	private float shadowgrposz;
	private float crashposz;
	
	//enemy locator indicators
	public GameObject prefab_locator;
	public GameObject layer_locator;
	private GameObject[] locatorpool=new GameObject[A_LOCATOR_POOL];
	private float locatorposz;
	
	public GameObject prefab_rockets;
	public GameObject layer_rockets;
	private GameObject[] rocketspool=new GameObject[A_ROCKETS_POOL];
	private float rocketsposz;
	/// <summary>
	/// Rockets collected from active planes this frame; each is drawn into the rocketspool slot
	/// with the same index.
	/// </summary>
	private Rocket[] rockets=new Rocket[A_ROCKETS_POOL];
	private int arocketsactive=0;
	
	//overlay hud and indicators
	public GameObject go_message;
	public GameObject go_warning;
	public GameObject go_eofleft;
	public GameObject go_eofright;
	public GameObject go_eoftop;
	public GameObject go_eofbottom;
	private float warningtimer=0;
	
	public GameObject go_hud;
	public GameObject go_time;
	private float playtime=0;
	public GameObject go_london;
	private Material mat_london;
	/// <summary>
	/// Starts at 0.99; MUpdate treats a value at or below 0 as a loss.
	/// </summary>
	private float london_life=0.99f;
	private float takingoverctr=0;
	private bool becomenewplayer=false;
	
	public GameObject go_interaction;
	private float interactiontimer=0;
	
	//number representations
	public GameObject[] nr_hull=new GameObject[5];
	public GameObject[] nr_time=new GameObject[6];
	public GameObject[] nr_london=new GameObject[5];
	public GameObject[] nr_boost=new GameObject[5];
	public GameObject[] nr_overheat=new GameObject[5];
	public GameObject[] nr_score=new GameObject[8];
	public GameObject[] nr_enemies=new GameObject[8];
	public GameObject[] nr_allies=new GameObject[8];
	public GameObject[] nr_rockets=new GameObject[3];
	public GameObject[] nr_fps=new GameObject[4];
	
	//all players
	private int aplayers;
	private Player[] players;
	/// <summary>
	/// Index of the local player in players, and also its plane id in planes, because SetupPlanes
	/// gives human players the first ids.
	/// </summary>
	public int iam;
	
	private float gameovertimer=0;
	private bool gameover=false;
	
	private DeviceOrientation screenorient = DeviceOrientation.Unknown;
	
	private float interactionoffset=0;
	
	private Globals globals;
	private GooglePlayServicesManagement gps;
	
	private int newplayerid=-1;
	
	//default constructor
	public TutorialPlaneManagement() {
		Instance = this;
	}
	
	/// <summary>
	/// Provides each plane's starting position in SetupPlanes, chosen per side and level size.
	/// </summary>
	private SpawnpointManagement spawnpointmanagement = new SpawnpointManagement();
	
	private static int[] ACHIEVEMENTS = {
		1,
		3,
		5,
	  	7,
	  	8,
	  	9,
	  	10,
		11,
		12,
	  	13,
	  	14,
	  	15,
		16,
		17,
		18
	};
	
	/// <summary>
	/// Must be called once before the per-frame update. It resets the match and tutorial state,
	/// binds the HUD objects and hides those that start hidden, collects the digit children, and
	/// instantiates every pool object as inactive under its layer. globals is assigned first
	/// because setupInteractionSize reads globals.screensize.
	/// </summary>
	public void Init(GameObject prefab_planeval, GameObject layer_planesval, GameObject layer_shadowsval, GameObject layer_shadows_grval, GameObject layer_crashval,
					 GameObject prefab_locatorval, GameObject layer_locatorval,
					 GameObject go_hudval, GameObject go_timeval, GameObject go_londonval, GameObject go_messageval, GameObject go_warningval, GameObject go_eofleftval, GameObject go_eofrightval, GameObject go_eoftopval, GameObject go_eofbottomval,
					 GameObject go_interactionval,
	                 GameObject prefab_rocketsval, GameObject layer_rocketsval,
					 GameObject nr_hullval, GameObject nr_timeval, GameObject nr_londonval, GameObject nr_boostval, GameObject nr_overheattval, GameObject nr_scoreval, 
					 GameObject nr_enemiesval, GameObject nr_alliesval, GameObject nr_rocketsval, GameObject nr_fpsval,
					 GameObject worldval, GameObject hudval, Camera cameraval) {
		
		globals=Globals.Instance;
		
		gps = GooglePlayServicesManagement.Instance;
		
		gps.incrementEvent("YOUR_EVENT_ID_START");
		
		screenorient = Input.deviceOrientation;
		
		// When startatbeginning is false, the basic segments are skipped and the tutorial opens at
		// the attack briefing.
		if(Globals.Instance.startatbeginning == false) {
			tutorial = TUTORIAL_ATTACK;
		} else {
			tutorial=0;
		}
		inittutorialsegment=false;
		playtime=0;
		gameovertimer=0;
		gameover=false;
		london_life=0.99f;
		globals.firstencounter=false;
		becomenewplayer=false;
		
		world=worldval;
		hud=hudval;
		camera=cameraval;
		
		// MUpdate swaps the flash shader onto a plane sprite while that plane is being hit and the
		// default shader otherwise; the clip shader goes on the london bar's material.
		shaderSpritesWhite = Shader.Find("Custom/DefaultColorFlash");
		shaderSpritesDefault = Shader.Find("Sprites/Default");
		shaderClipSprite=Shader.Find("Custom/ClipSprite");
		
		//enemy locator messages
		go_hud=go_hudval;
		go_message=go_messageval;
		go_warning=go_warningval;
		go_eofleft=go_eofleftval;
		go_eofright=go_eofrightval;
		go_eoftop=go_eoftopval;
		go_eofbottom=go_eofbottomval;
		// The edge-of-field arrows start hidden; MUpdate shows them from showEndOfField.
		go_eofleft.SetActive(false);
		go_eofright.SetActive(false);
		go_eofbottom.SetActive(false);
		go_eoftop.SetActive(false);
		
		go_interaction=go_interactionval;
		setupInteractionSize();
		go_interaction.SetActive(false);
		
		go_time=go_timeval;
		go_london=go_londonval;
		// Reading material gives this renderer its own material instance, so the shader change
		// does not affect other sprites.
		mat_london=go_london.GetComponent<SpriteRenderer>().material;
		mat_london.shader=shaderClipSprite;
		go_london.SetActive(false);
		go_time.SetActive(false);
		
		// Direct children are stored in hierarchy order from slot 1 up, with the parent in slot 0,
		// so a parent may have at most the array length minus one children. For example, nr_hull
		// has 5 slots, so its parent may have up to 4 digit children.
		int i=0;
		nr_hull[0]=nr_hullval;
		foreach (Transform child in nr_hull[0].transform) {
			i++;
			nr_hull[i]=child.gameObject;
		}
		
		i=0;
		nr_time[0]=nr_timeval;
		foreach (Transform child in nr_time[0].transform) {
			i++;
			nr_time[i]=child.gameObject;
			nr_time[i].SetActive(false);
		}
		
		i=0;
		nr_london[0]=nr_londonval;
		foreach (Transform child in nr_london[0].transform) {
			i++;
			nr_london[i]=child.gameObject;
			nr_london[i].SetActive(false);
		}
		nr_london[0].SetActive(false);
		
		i=0;
		nr_boost[0]=nr_boostval;
		foreach (Transform child in nr_boost[0].transform) {
			i++;
			nr_boost[i]=child.gameObject;
		}
		
		i=0;
		nr_overheat[0]=nr_overheattval;
		foreach (Transform child in nr_overheat[0].transform) {
			i++;
			nr_overheat[i]=child.gameObject;
		}
		
		i=0;
		nr_score[0]=nr_scoreval;
		foreach (Transform child in nr_score[0].transform) {
			i++;
			nr_score[i]=child.gameObject;
		}
		nr_score[0].SetActive(false);
		
		i=0;
		nr_enemies[0]=nr_enemiesval;
		foreach (Transform child in nr_enemies[0].transform) {
			i++;
			nr_enemies[i]=child.gameObject;
		}
		
		i=0;
		nr_allies[0]=nr_alliesval;
		foreach (Transform child in nr_allies[0].transform) {
			i++;
			nr_allies[i]=child.gameObject;
		}
		
		i=0;
		nr_rockets[0]=nr_rocketsval;
		foreach (Transform child in nr_rockets[0].transform) {
			i++;
			nr_rockets[i]=child.gameObject;
		}
		
		i=0;
		nr_fps[0]=nr_fpsval;
		foreach (Transform child in nr_fps[0].transform) {
			i++;
			nr_fps[i]=child.gameObject;
		}
		
		this.prefab_plane=prefab_planeval;
		this.layer_planes=layer_planesval;
		this.layer_shadows=layer_shadowsval;
		this.layer_shadows_gr=layer_shadows_grval;
		this.layer_crash=layer_crashval;
		
		afphud.Init(true);
		afptutorial.Init(true);
		afpnumbers.Init(true);
		afp.Init(true);
		afpshadow.Init(true);
		afpshadowgr.Init(true);
		
		//create plane pool
		for(int id=0; id<A_PLANES_POOL; id++) {
			planepool[id]=(GameObject)UnityEngine.Object.Instantiate(prefab_plane, new Vector2(0,0),Quaternion.identity);
			planepool[id].transform.parent=layer_planes.transform;
			planepool[id].SetActive(false);
			
			planeshadowpool[id]=(GameObject)UnityEngine.Object.Instantiate(prefab_plane, new Vector2(0,0),Quaternion.identity);
			planeshadowpool[id].transform.parent=layer_shadows.transform;
			planeshadowpool[id].SetActive(false);
			
			planeshadowgrpool[id]=(GameObject)UnityEngine.Object.Instantiate(prefab_plane, new Vector2(0,0),Quaternion.identity);
			planeshadowgrpool[id].transform.parent=layer_shadows_gr.transform;
			planeshadowgrpool[id].transform.localScale=new Vector3(4,4,1);
			planeshadowgrpool[id].SetActive(false);
		}
		// Rockets draw with the particle manager's frame picker rather than one of their own.
		afprockets=ParticleManagement.Instance.getAFP();
		
		planeposz = layer_planes.transform.position.z;
		shadowposz = layer_shadows.transform.position.z;
		shadowgrposz = layer_shadows_gr.transform.position.z;
		crashposz= layer_crash.transform.position.z;
		
		//rockets
		this.prefab_rockets=prefab_rocketsval;
		this.layer_rockets=layer_rocketsval;
		for(int id=0; id<A_ROCKETS_POOL; id++) {
			rocketspool[id]=(GameObject)UnityEngine.Object.Instantiate(prefab_rockets, new Vector2(0,0),Quaternion.identity);
			rocketspool[id].transform.parent=layer_rockets.transform;
			rocketspool[id].SetActive(false);
		}
		rocketsposz=layer_rockets.transform.position.z;
		
		//enemy locator indicators
		this.prefab_locator=prefab_locatorval;
		this.layer_locator=layer_locatorval;
		afplocator.Init(true);
		for(int id=0; id<A_LOCATOR_POOL; id++) {
			locatorpool[id]=(GameObject)UnityEngine.Object.Instantiate(prefab_locator,new Vector2(0,0),Quaternion.identity);
			locatorpool[id].transform.parent=layer_locator.transform;
			locatorpool[id].SetActive(false);
		}
		locatorposz = layer_locator.transform.position.z;
	}
	
	/// <summary>
	/// Scales the tutorial panel and sets interactionoffset, the amount doTutorial subtracts from
	/// the bottom screen edge when placing the panel. Init calls it, and doTutorial calls it again
	/// whenever the device orientation changes.
	/// </summary>
	public void setupInteractionSize() {
		
		// Stored so that doTutorial can compare it with the current orientation and rerun this
		// method when it changes.
		screenorient = Input.deviceOrientation;
		
		// Screens with a size below 8 in portrait, or with unknown orientation, use a smaller
		// panel offset 1 unit down. Every other case uses a 1.25 scale with a 0.5 offset.
		if(globals.screensize < 8) {
			if(screenorient == DeviceOrientation.Portrait || screenorient == DeviceOrientation.PortraitUpsideDown || screenorient == DeviceOrientation.Unknown) {
				go_interaction.transform.localScale=new Vector3(1f,1f,1f);
				interactionoffset=1;
			} else {
				go_interaction.transform.localScale=new Vector3(1.25f,1.25f,1f);
				interactionoffset=0.5f;
			}
		} else {
			go_interaction.transform.localScale=new Vector3(1.25f,1.25f,1f);
			interactionoffset=0.5f;
		}
	}
	
	
	/// <summary>
	/// Creates one Plane per slot and the per-side tables. Human players take ids 0 to aplayers-1
	/// in the given order, then AI allies and then AI axis planes fill the rest. For example,
	/// players [ally, axis] with iam 1, alliesplanes 3 and aaxisplanes 2 give id 0 ally, id 1 axis
	/// (the local player), ids 2 and 3 AI allies and id 4 AI axis, so alliesPID is [0,2,3] and
	/// axisPID is [1,4].
	/// </summary>
	public void SetupPlanes(int alliesplanes, int aaxisplanes, int aplayersval, string[] names, int[] side, int iamval, int levelsize, int intellevel) {
		
		bool addplayerhere=false;
		int alliesplayers=0;
		int axisplayers=0;
		
		this.iam=iamval;
		this.aplayers=aplayersval;
		players=new Player[this.aplayers];
		
		// names and side must each have at least aplayersval entries.
		for(int i=0; i<aplayers; i++) {
			players[i].name=names[i];
			players[i].side=side[i];
			if(players[i].side == SIDE_ALLIES) {
				alliesplayers++;
			} else {
				if(i == iam) {
					addplayerhere=true;
				}
				axisplayers++;
			}
		}
		
		this.aallies=alliesplanes;
		this.aaxis=aaxisplanes;
		// A side never gets fewer planes than it has human players.
		if(this.aallies < alliesplayers) {
			this.aallies=alliesplayers;
		}
		if(this.aaxis < axisplayers) {
			this.aaxis=axisplayers;
		}
		this.aplanes=this.aallies+this.aaxis;
		planes=new Plane[this.aplanes];
		for(int i=0; i<aplanes; i++) {
			planes[i] = new Plane();
		}
		asenemy=new int[this.aallies];
		
		int id=0;
		alliesPID=new int[this.aallies];
		axisPID=new int[this.aaxis];
		
		int j=0;
		int k=0;
		for(int i=0; i<aplayers; i++) {
			// ix is the plane's index within its own side and is passed to Plane.Init.
			int ix=0;
			if(players[id].side == SIDE_ALLIES) {
				alliesPID[j]=id;
				ix=j;
				j++;
				if(id == iam) {
					playerisaxis=false;
				}
			} else {
				axisPID[k]=id;
				ix=k;
				k++;
				if(id == iam) {
					playerisaxis=true;
				}
			}
			
			// Passes whether this is the local player's plane and whether it is axis, and passes
			// true for human players where the AI loops below pass false.
			planes[id].Init(ix, id == iam, players[id].side == SIDE_AXIS, true, spawnpointmanagement.newSpawnPoint(players[id].side, levelsize),intellevel);
			
			id++;
		}
		
		// AI allies continue the per-side index j after the human allies, and AI axis planes
		// continue k.
		for(int i=0; i<aallies-alliesplayers; i++) {
			planes[id].Init(j, false, false, false, spawnpointmanagement.newSpawnPoint(SIDE_ALLIES, levelsize),intellevel);
			alliesPID[j]=id;
			j++;
			id++;
		}
		
		for(int i=0; i<aaxis-axisplayers; i++) {
			planes[id].Init(k, false, true, false, spawnpointmanagement.newSpawnPoint(SIDE_AXIS, levelsize),intellevel);
			axisPID[k]=id;
			k++;
			id++;
		}
		
		// axisconstant is 0, so a >= axisconstant holds for every axis plane and all of them start
		// inactive; segment 12 of doTutorial activates them when the attack begins.
		int a=0;
		for(int i=0; i<aplanes; i++) {
			if(planes[i].isAxis == true) {
				int axisconstant = 0;
				if(a >= axisconstant) {
					planes[i].setActive(false);
				} else {
					if(a>15) {
						planes[i].doIntelLevel(3);
					} else if(a>23) {
						planes[i].doIntelLevel(4);
					} else if(a>28) {
						planes[i].doIntelLevel(5);
					}
					a++;
				}
			}
		}
	}
	
	/// <summary>
	/// Skipped while sound effects are off, whereas StopPlaneEngine always stops the engine.
	/// </summary>
	public void PlayPlaneEngine() {
		if(globals.nosfx==false) {
			AudioManagement.Instance.playEngine();
		}
	}
	
	public void StopPlaneEngine() {
		AudioManagement.Instance.stopEngine();
	}
	
	/// <summary>
	/// Returns null before SetupPlanes has run or after Destroy.
	/// </summary>
	public Plane getPlayer() {
		if(planes != null) {
			return (planes[iam]);
		} else {
			return(null);
		}
	}
	
	/// <summary>
	/// Drops the player and plane arrays; afterwards getPlayer returns null, and SetupPlanes must
	/// run again before MUpdate or copyFieldLimits.
	/// </summary>
	public void Destroy() {
		if(players!=null) {
			players=null;
		}
		if(planes!=null) {
			planes=null;
		}
	}
	
	private float randomNumber(float low=0, float high=1) {
		return UnityEngine.Random.Range(low, high);
	}
	
	/// <summary>
	/// Ends the current segment: it hides the panel, resets the timers and moves to the next
	/// segment, never past ATUTORIAL. Clearing inittutorialsegment and tutorialstart makes the next
	/// segment wait for its delay and then run its setup. It also resets the cursor to the system
	/// default.
	/// </summary>
	public void doNextTutorial() {
		interactiontimer = 0f;
		showtutorial=0;
		if(tutorial<ATUTORIAL) {
			tutorial++;
		}
		inittutorialsegment=false;
		tutorialstart=0;
		
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
	
	/// <summary>
	/// Sets the zoom flag checked by segment 1, the same flag MUpdate sets on zoom input.
	/// </summary>
	public void tutorialHasZoomed() {
		tutorial_haszoomed=true;
	}
	
	/// <summary>
	/// Called from MUpdate each frame with the bottom HUD edge. Nothing happens until tutorialstart
	/// exceeds the segment's delay; then the switch runs the segment's setup once and checks its
	/// completion flag, and the block below shows the panel and advances the segment after
	/// INTERACTION_TIMER seconds. For example, segment 0 shows its panel, then after 3 seconds
	/// tutorial becomes 1, tutorialstart resets, and segment 1 starts once the 1 second set by
	/// segment 0 has passed.
	/// </summary>
	public void doTutorial(float bottomscreen) {
		
		if(screenorient != Input.deviceOrientation) {
			setupInteractionSize();
		}
		
		if(tutorialstart > TUTORIALSTART) {
			
			//do special cases
			switch(tutorial) {
			// Welcome segment: it is unconditional, so its panel times out on its own.
			case 0:
				
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];//INTERACTION_WELCOMETUTORIAL
					nexttutorialsegmentconditional=false;
					TUTORIALSTART=1.0f;
					inittutorialsegment=true;
				}
				
				break;
			// Segments 2 and 3 show no panel. Each calls doNextTutorial once its delay has passed,
			// so the flow runs 2, 3, 4 with a delay before each step.
			case 3:
				if(inittutorialsegment== false) {
					doNextTutorial();
				}
				break;
			case 2:
				if(inittutorialsegment== false) {
					inittutorialsegment=true;
					doNextTutorial();
				}				
				break;
			// Zoom segment: it shows the zoom buttons and waits. Once the flag is set the panel
			// switches to the well-done frame and the timer starts, so the segment ends
			// INTERACTION_TIMER seconds after the action.
			case 1:
				if(inittutorialsegment== false) {
					
					TutorialGameManagement.Instance.showZoomButtons(true);
					
					showtutorial=INTERACTION_TUTORIAL[tutorial];//INTERACTION_TUTORIAL_ZOOM
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_haszoomed=false;
					interactiontimer=0;
				}
				if(tutorial_haszoomed==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			// Segments 5 to 10 follow the zoom pattern, each with its own flag: boost, looping,
			// U-turn, evade, gun fire and rocket fire.
			case 5:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_hasboosted=false;
					interactiontimer=0;
				}
				if(tutorial_hasboosted==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			case 6:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_hasdonelooping=false;
					interactiontimer=0;
				}
				if(tutorial_hasdonelooping==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			case 7:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_hasdoneuturn=false;
					interactiontimer=0;
				}
				if(tutorial_hasdoneuturn==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			case 8:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_hasevaded=false;
					interactiontimer=0;
				}
				if(tutorial_hasevaded==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			case 9:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_hasfired=false;
					interactiontimer=0;
				}
				if(tutorial_hasfired==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			case 10:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=true;
					TUTORIALSTART=1.5f;
					inittutorialsegment=true;
					tutorial_hasfiredmissile=false;
					interactiontimer=0;
					// The rocket segment gives the player 6 rockets to fire.
					planes[iam].setARockets(6);
				}
				if(tutorial_hasfiredmissile==true) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_WELLDONE];
					nexttutorialsegmentconditional=false;
				}
				break;
			// Attack briefing: it is unconditional, starts after only 0.5 seconds, and increments
			// to 12 on timeout.
			case TUTORIAL_ATTACK:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=false;
					TUTORIALSTART=0.5f;
					inittutorialsegment=true;
					interactiontimer=0;
				}
				break;
			// Attack segment. Setup activates every axis plane, offsets it with addPosition, sets
			// its intel level from startatbeginning, restarts it and shows the TUTORIAL_RESTART
			// frame. Resetting tutorialstart with a delay of INTERACTION_TIMER keeps doTutorial
			// idle for 3 seconds with that frame on screen; after that the frame is cleared and
			// the segment waits for MUpdate's win or loss flag.
			case 12:
				if(inittutorialsegment== false) {
					nexttutorialsegmentconditional=true;
					showtutorial=TUTORIAL_RESTART;
					tutorialstart=0;
					TUTORIALSTART=INTERACTION_TIMER;
					inittutorialsegment=true;
					tutorial_haskilled=false;
					tutorial_iskilled=false;
					interactiontimer=0;
					for(int i=0; i<aplanes; i++) {
						if(planes[i].isAxisPlane()) {
							planes[i].setActive(true);
							planes[i].addPosition(0,30);
							if(Globals.Instance.startatbeginning == false) {
								planes[i].doIntelLevel(1);
							} else {
								planes[i].doIntelLevel(0);
							}
							planes[i].restartTutorial();
							
						}
					}
				}
				if(showtutorial == TUTORIAL_RESTART) {
					if(tutorialstart > TUTORIALSTART) {
						showtutorial=0;
						TUTORIALSTART=INTERACTION_TIMER/2;
					}
				}
				// A win is checked before a loss, so if both flags are set in the same frame it
				// counts as a win. Neither branch resets tutorialstart, so the result segment can
				// start without another full delay.
				if(tutorial_haskilled==true) {
					tutorial=TUTORIAL_GOODJOB;
					inittutorialsegment=false;
				} else if(tutorial_iskilled==true) {
					tutorial=TUTORIAL_TRYAGAIN;
					inittutorialsegment=false;
				}
				break;
			// Shows the good-job panel and unlocks an achievement chosen by startatbeginning.
			// tutorial is already above ATUTORIAL, so the timeout below does not increment it and
			// redirects it to TUTORIAL_BACKTOBASE instead.
			case TUTORIAL_GOODJOB:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_GOODJOB];
					nexttutorialsegmentconditional=false;
					TUTORIALSTART=0.5f;
					inittutorialsegment=true;
					
					if(Globals.Instance.startatbeginning) {
						gps.unlockAchievement("YOUR_ACHIEVEMENT_ID_TUTORIALONE");
					} else {
						gps.unlockAchievement("YOUR_ACHIEVEMENT_ID_TWOMINUTES");
					}
				}
				break;
			// Same pattern as GOODJOB; its timeout redirects to TUTORIAL_RESTART.
			case TUTORIAL_TRYAGAIN:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[INTERACTION_TUTORIAL_TRYAGAIN];
					nexttutorialsegmentconditional=false;
					TUTORIALSTART=INTERACTION_TIMER/2;
					inittutorialsegment=true;
				}
				break;
			case TUTORIAL_BACKTOBASE:
				// Only this case loads a scene, once its delay has passed. The load is issued once;
				// inittutorialsegment keeps the frames until the scene changes from issuing it again.
				if(tutorialstart > TUTORIALSTART && inittutorialsegment==false) {
					inittutorialsegment=true;
					// Starting from the beginning leads to the new-player scene; otherwise the
					// tutorial returns to the main menu.
					if(Globals.Instance.startatbeginning) {
						Application.LoadLevelAsync( "NEWPLAYER" );
					} else {
						UnityEngine.Application.LoadLevelAsync("MAINMENU");
					}
				}
				break;
			// Sends the tutorial back to the attack briefing and restarts every plane. The kill
			// flag set here is cleared again when segment 12 runs its setup.
			case TUTORIAL_RESTART:
				if(inittutorialsegment==false) {
					tutorial=TUTORIAL_ATTACK;
					nexttutorialsegmentconditional=false;
					TUTORIALSTART=1f;
					tutorialstart=0;
					inittutorialsegment=false;
					for(int i=0; i<aplanes; i++) {
						planes[i].restartTutorial();
					}
					tutorial_haskilled=true;
					tutorial_iskilled=false;
				}
				break;
			// Reached only by segment 4 in the flow above. It shows INTERACTION_TUTORIAL at that
			// index and times out; inittutorialsegment is never set here, so this setup reruns
			// each frame and rewrites the same values.
			default:
				if(inittutorialsegment== false) {
					showtutorial=INTERACTION_TUTORIAL[tutorial];
					nexttutorialsegmentconditional=false;
					TUTORIALSTART=INTERACTION_TIMER/2;
				}
				break;
			}
			
			// The panel is reparented and placed again each frame so it follows the HUD, which
			// MUpdate may rotate with the camera. It sits at the bottom edge, raised by
			// interactionoffset, at a z 0.3 below the locator depth.
			if(showtutorial > 0) {
				go_interaction.SetActive(true);
				go_interaction.transform.parent=hud.transform;
				go_interaction.transform.position=hud.transform.position;
				go_interaction.transform.localPosition=new Vector3(0,bottomscreen-interactionoffset,locatorposz-0.3f);
				
				afptutorial.setSpriteRenderer(go_interaction.GetComponent<SpriteRenderer>());
				afptutorial.ChangeSprite(showtutorial);
				
				// Conditional segments freeze the timer until their action flag switches the
				// conditional off.
				if(nexttutorialsegmentconditional == false) {
					interactiontimer+=Time.deltaTime;
				}
				// On timeout the segment ends as in doNextTutorial, but the panel is also hidden
				// and the result segments are redirected: 13 goes to 15 and 14 goes to 16, since
				// neither is incremented past ATUTORIAL.
				if(interactiontimer>INTERACTION_TIMER) {
					interactiontimer=0;
					showtutorial=0;
					if(tutorial<ATUTORIAL) {
						tutorial++;
					}
					inittutorialsegment=false;
					tutorialstart=0;
					go_interaction.SetActive(false);
					if(tutorial == TUTORIAL_GOODJOB) {
						tutorial=TUTORIAL_BACKTOBASE;
					} else if(tutorial == TUTORIAL_TRYAGAIN) {
						tutorial=TUTORIAL_RESTART;
					}
				}
			} else {
				go_interaction.SetActive(false);
			}
		}
		// Runs even while the delay has not yet passed, which is how the delay is measured.
		tutorialstart+=Time.deltaTime;
	}
	
	/// <summary>
	/// Per-frame update. It hides every pooled object, then walks all active planes to apply input,
	/// advance them, count downed and enemy planes, draw visible ones into pool slots in order and
	/// place locators for off-screen ones. After that it draws rockets, sets camera rotation,
	/// warnings and edge arrows, runs doTutorial and writes the HUD digits.
	/// </summary>
	public void MUpdate(MInputState inputstate, ParticleManagement particlemanagement) {
		
		playtime+=Time.deltaTime;
		
		//hide every plane and indicators
		float timespeed=globals.timespeed;
		
		if(globals.nosfx == false) {
			AudioManagement.Instance.playEngine();
		}
		
		int messageno=-1;
		int warningmessage=-1;
		
		// Reset every frame and read after the plane loop to play the enemy fire and hit sounds.
		globals.enemyshooting = false;
		globals.enemygettinghit = false;
		
		// PLANE POOLING
		
		for(int id=0; id<A_PLANES_POOL;id++) {
			planepool[id].SetActive(false);
			planeshadowpool[id].SetActive(false);
			planeshadowgrpool[id].SetActive(false);
		}
		aplaneactive=0;
		
		// LOCATOR POOLING
		
		for(int id=0; id<A_LOCATOR_POOL;id++) {
			locatorpool[id].SetActive(false);
		}
		alocatoractive=0;
		
		// ROCKETS POOLING
		
		for(int id=0; id<A_ROCKETS_POOL;id++) {
			rocketspool[id].SetActive(false);
		}
		arocketsactive=0;
		
		// Becomes false once every plane slot is used; later planes on camera then get no sprite,
		// while off-camera ones can still get a locator.
		bool planeclearoffscreen=true;
		int planesdown=0;
		int axisdown=0;
		int enemiesactive=0;
		Vector2 currentplanepos=new Vector2();
		Vector2 currentplanevector=new Vector2();
		float currentlife=100;
		float currentboost=100;
		float currentplaneangle = 0;
		
		for(int i=0; i<this.aallies; i++) {
			asenemy[i]=0;
		}
		for(int id=0; id<aplanes; id++) {
			if(planes[id].isActive) {
				Plane plane=planes[id];
				
				// Each active plane adds at most one rocket per frame.
				if(plane.isRocketActive()) {
					rockets[arocketsactive]=plane.getRocket();
					arocketsactive++;
					if(arocketsactive>A_ROCKETS_POOL) {
						arocketsactive=A_ROCKETS_POOL;
					}
				}
				
				bool blockdraw=true;
				bool drawshadow=true;
				bool drawshadowgr=true;
				
				bool planeisaxis=plane.isAxisPlane();
				
				// Only the local plane reads input, and each action also sets the tutorial flag
				// its segment waits for: fire2 is the U-turn, fire3 the looping, fire4 a rocket at
				// the plane's current enemy and jump the boost.
				if(id == iam) {
					plane.MoveHorizontal(inputstate.horizontal);
					plane.MoveVertical(inputstate.vertical);
					
					if(inputstate.fire1) {
						plane.setFire(true);
						tutorial_hasfired=true;
					} else {
						plane.setFire(false);
					}
					if(inputstate.fire2) {
						plane.doTurn(false);
						tutorial_hasdoneuturn=true;
					}
					if(inputstate.fire3) {
						plane.doLooping();
						tutorial_hasdonelooping=true;
					}
					if(inputstate.fire4) {
						plane.launchRocket(playtime,plane.getAngle(),plane.getPos(),plane.getEnemy());
						tutorial_hasfiredmissile=true;
					} else {
						plane.rocketLaunchClear();
					}
					if(inputstate.jump) {
						tutorial_hasboosted=true;
						plane.setBoost(true);
					} else {
						plane.setBoost(false);
					}
					// Zoom input is scaled by 5 before it reaches the camera.
					if(inputstate.zoom != 0) {
						TutorialGameManagement.Instance.addCameraZoom(inputstate.zoom*5f);
						tutorial_haszoomed=true;
					}
					if(inputstate.doubleright) {
						plane.doEvasiveRight();
						tutorial_hasevaded=true;
					}
					if(inputstate.doubleleft) {
						tutorial_hasevaded=true;
						plane.doEvasiveLeft();
					}
					if(inputstate.doubleright) {
						plane.doEvasiveRight();
					}
					if(inputstate.doubleleft) {
						plane.doEvasiveLeft();
					}
				}
				
				// Read before the plane's update to decide whether to check bullets, and read
				// again after it because the update can change it.
				bool iscrashed=plane.isCrashed();
				
				// Axis planes are checked against allied bullets and allied planes against axis
				// bullets. A plane counts toward enemiesactive when it is on the side opposite the
				// local player, whether or not it has crashed.
				if(planeisaxis) {
					if(playerisaxis==false && drawshadowgr) enemiesactive++;
					if(blockdraw) {
						//plane playing trajectory
						plane.MUpdate(timespeed,playtime,planes,alliesPID,axisPID);
						if(!iscrashed) {
							particlemanagement.checkAlliesBullets(plane);
						}
					}
				} else {
					if(playerisaxis==true && drawshadowgr) {
						enemiesactive++;
					}
					if(blockdraw) {
						//plane playing trajectory
						plane.MUpdate(timespeed,playtime,planes,alliesPID,axisPID);
						if(!iscrashed) {
							particlemanagement.checkAxisBullets(plane);
						}
					}
				}
				
				float setz=planeposz;
				float setzshadow=shadowposz;
				
				iscrashed=plane.isCrashed();
				bool isexploded=plane.isExploded();
				bool islaunching=plane.isLaunching();
	
				//set up the angle of the drawing
				float rotateangle = plane.getAngle();
				
				
				
				// The local plane's state feeds the camera rotation, the global player position
				// and the HUD values below.
				if(id == iam) {
					currentplaneangle=rotateangle;
					camerarot=plane.getCameraRotation();
					currentplanepos=plane.getPos();
					globals.playerx=currentplanepos.x;
					globals.playery=currentplanepos.y;
					currentplanevector=new Vector2(plane.getVelocityX(),plane.getVelocityY());
					currentlife=plane.getLife();
					currentboost=plane.getBoostTank();
				}
				
				// Crashed planes are placed at the crash layer depth and counted as down per side;
				// once exploded, they are not drawn at all.
				if(iscrashed) {
					setz=crashposz;
					if(planeisaxis) {
						axisdown++;
					} else {
						planesdown++;
					}
					blockdraw=false;
					if(isexploded) {
						drawshadow=false;
					}
				} else if(planeisaxis) {
					//axis bombing ally list
					IKillable enemyplane=plane.getEnemy();
					// Counts how many axis planes chase each ally; ids at or above aallies are
					// logged and not counted. For example, when a fourth axis plane targets ally 2
					// in the same frame, asenemy[2] becomes 4, which exceeds ASENEMYLIMIT, so that
					// plane drops its target and makes a random move. A roll above 60 turns (40
					// percent); above 40 loops, above 20 evades left and otherwise evades right
					// (20 percent each).
					if(enemyplane != null) {
						int indexof=enemyplane.myId();
						if(indexof >= aallies) {
							Debug.LogError(indexof);
						} else {
							asenemy[indexof]++;
							//bug checking
							if(asenemy[indexof] > ASENEMYLIMIT) {
								//unlock and switch enemy
								plane.setEnemy(null);
								float aselect=randomNumber(0,100);
								
								if(aselect>60) {
									//switch target
									plane.doTurn(false);
								} else if(aselect>40) {
									plane.doLooping();
								} else if(aselect>20) {
									plane.doEvasiveLeft();
								} else {
									plane.doEvasiveRight();
								}
							}
						}
					}
				}
				
				
				bool isevading=plane.isEvading();
				
				
				
				if(drawshadow) {
					//check onscreen
					Vector2 planepos=plane.getPos();
					
					Vector2 relativepos=CameraManagement.Instance.getRelativePos(planepos, plane.getChrashing(), plane.getDiePos(), true);
					
					bool planedrawableoncam;
					bool planedrawableoncamrumble;
					// Two visibility tests are made: one on the position itself, and one on the
					// position scaled by 0.2, which also passes for planes farther out. The scaled
					// test alone is enough for the ground shadow, while the plane and its close
					// shadow need the first. With camera rotation on, a square bounds test is
					// used.
					if(globals.camerarotate) {
						planedrawableoncamrumble=CameraManagement.Instance.onSquareCamera(relativepos*0.2f,1f);
					} else {
						planedrawableoncamrumble=CameraManagement.Instance.onCamera(relativepos*0.2f,1f);
					}
					
					if(globals.camerarotate) {
						planedrawableoncam=CameraManagement.Instance.onSquareCamera(relativepos,1f);
					} else {
						planedrawableoncam=CameraManagement.Instance.onCamera(relativepos,1f);					
					}
					
					plane.setOnCamera(planedrawableoncam);
					
					if(planeclearoffscreen) {
						if(planedrawableoncam || planedrawableoncamrumble) {
							
							// Sprites are turned 180 degrees beyond the plane angle, except while
							// evading.
							float angleadd=180;
							if(isevading) {
								angleadd=0;
							}
							Quaternion quaternion_angle = Quaternion.Euler(new Vector3(0,0,rotateangle+angleadd));
							
							int iframe=plane.getAnimationFrame();
							
							if(planedrawableoncam) {
								planepool[aplaneactive].SetActive(true);
								planepool[aplaneactive].transform.position=new Vector3(relativepos.x, relativepos.y,setz);
								planepool[aplaneactive].transform.rotation=quaternion_angle;
								
								sr=planepool[aplaneactive].GetComponent<SpriteRenderer>();
								// The default shader is set explicitly because pool slots pass
								// between planes from frame to frame, and a slot may still carry
								// the flash shader.
								if(plane.beingHit()) {
									sr.material.shader=shaderSpritesWhite;
								} else {
									sr.material.shader=shaderSpritesDefault;
								}
								
								afp.setSpriteRenderer(sr);
								afp.ChangeSprite(iframe);
								
							}
							
								
							if(!iscrashed) {
								
								// The close shadow is offset by -0.2 in x and +0.25 in y; while
								// crashing it drifts by 0.075 and 0.05 per unit of isCrashing, so
								// isCrashing 2 moves it by 0.15 and 0.1.
								float iscrashingtrans=plane.isCrashing();
								float transvalx=0.2f;
								float transvaly=0.25f;
								float addvalx=0;
								float addvaly=0;
								
								//crashinganim
								if(iscrashingtrans>0) {
									addvalx=iscrashingtrans*0.075f;
									addvaly=iscrashingtrans*0.05f;
								}
								
								if(planedrawableoncam) {
									planeshadowpool[aplaneactive].SetActive(true);
									planeshadowpool[aplaneactive].transform.position=new Vector3(
										relativepos.x-transvalx+addvalx, 
										relativepos.y+transvaly+addvaly, 
										setzshadow);
									planeshadowpool[aplaneactive].transform.rotation=quaternion_angle;
								
									afpshadow.setSpriteRenderer(planeshadowpool[aplaneactive].GetComponent<SpriteRenderer>());
									afpshadow.ChangeSprite(iframe);	
								}
								
								// The ground shadow uses 0.2 times the relative position, shifted
								// by -1 and +0.9. For example, a plane at (5, 0) gets its ground
								// shadow at (0, 0.9) before crash drift.
								planeshadowgrpool[aplaneactive].SetActive(true);
								planeshadowgrpool[aplaneactive].transform.position=new Vector3(
										relativepos.x*transvalx-1f+addvalx, 
										relativepos.y*transvalx+0.9f+addvaly, 
										shadowgrposz);
								planeshadowgrpool[aplaneactive].transform.rotation=quaternion_angle;
								
								
								afpshadowgr.setSpriteRenderer(planeshadowgrpool[aplaneactive].GetComponent<SpriteRenderer>());
								afpshadowgr.ChangeSprite(iframe);
							}
							
							// The slot is consumed whenever either test passes, even if only the
							// ground shadow was drawn.
							aplaneactive++;
							if(aplaneactive>=A_PLANES_POOL) {
								planeclearoffscreen=false;
							}
						}
					}
					
					// Off-camera planes that have not crashed get a locator, up to the pool size.
					// getCirclePos sets the frame through its ref argument, and axis planes use
					// the frame after it.
					if(!planedrawableoncam && !iscrashed) {
						//Locator indicator
						if(alocatoractive<A_LOCATOR_POOL) {
							
							int locatorvfx=1;
						
							Vector2 locatorpos=CameraManagement.Instance.getCirclePos(relativepos,0f,0.25f,ref locatorvfx);
							
							if(plane.isAxisPlane()) {
								locatorvfx+=1;
							}
							
							locatorpool[alocatoractive].SetActive(true);
							locatorpool[alocatoractive].transform.position=new Vector3(locatorpos.x,locatorpos.y,locatorposz);
							afplocator.setSpriteRenderer(locatorpool[alocatoractive].GetComponent<SpriteRenderer>());
							afplocator.ChangeSprite(locatorvfx);
							
							alocatoractive++;
							
						}
					}
				}
			}
		}
		
		//draw rockets
		for(int id=0; id<arocketsactive; id++) {
			Rocket r=rockets[id];
			
			Vector2 rocketpos=r.getPos();
			
			Vector2 relativepos=CameraManagement.Instance.getRelativePos(rocketpos, 0f, Vector2.zero, true);
			
			bool planedrawableoncam;
			if(globals.camerarotate) {
				planedrawableoncam=CameraManagement.Instance.onSquareCamera(relativepos,1f);
			} else {
				planedrawableoncam=CameraManagement.Instance.onCamera(relativepos,1f);					
			}
			
			Debug.Log("arockets active"+arocketsactive);
			
			r.setOnCamera(planedrawableoncam);
			
			if(planedrawableoncam) {
				rocketspool[id].SetActive(true);
				Quaternion quaternion_angle = Quaternion.Euler(new Vector3(0,0,r.getAngle()+180));
				afprockets.setSpriteRenderer(rocketspool[id].GetComponent<SpriteRenderer>());
				afprockets.ChangeSprite(r.getAnimationFrame());
				rocketspool[id].transform.position=new Vector3(relativepos.x, relativepos.y,rocketsposz);
				rocketspool[id].transform.rotation=quaternion_angle;
				
			}
		}
		
		// Places frame 33 of the rocket sprites at the local plane, in the first slot after the
		// rockets, when showIndicator is true and a slot is free.
		if(planes[iam].showIndicator() && (arocketsactive < A_ROCKETS_POOL)) {
			rocketspool[arocketsactive].SetActive(true);
			afprockets.setSpriteRenderer(rocketspool[arocketsactive].GetComponent<SpriteRenderer>());
			afprockets.ChangeSprite(33);
			Vector2 currentPlanePos=planes[iam].getPos();
			Vector2 relativepos=CameraManagement.Instance.getRelativePos(currentPlanePos, 0f, Vector2.zero, true);
			rocketspool[arocketsactive].transform.position=new Vector3(relativepos.x, relativepos.y,rocketsposz);
			
		}
		
		//camera rumble effect
		CameraManagement.Instance.doRumble();
		
		if(globals.nosfx == false) {
			if(globals.enemyshooting == true) {
				AudioManagement.Instance.playFireEnemy();
			}
			if(globals.enemygettinghit == true) {
				AudioManagement.Instance.playHitEnemy();
			}
		}
		
		// axisdown counts the axis planes down, enemiesactive the planes of the player's enemy
		// side. When every one is down, the kill flag is set after 2 seconds in story mode. Losing
		// all own planes, or london_life reaching 0, sets the killed flag instead.
		if(axisdown >=  enemiesactive) {
			if(globals.storymode) {
				gameovertimer+=Time.deltaTime;
				if(gameovertimer>2f) {
					tutorial_haskilled=true;
				}
			}
			gameover=true;
		} else if(planesdown >= aallies || london_life <= 0) {
			if(globals.storymode) {
				gameovertimer+=Time.deltaTime;
				if(gameovertimer>2f) {
					tutorial_iskilled=true;
				}
			}
			gameover=true;
		}
		
		//camera rotate
		if(globals.camerarotate) {
			// Camera and HUD are rotated together by the plane's camera rotation minus 90, so the
			// HUD stays aligned with the view; for example, camerarot 90 gives a rotation of 0.
			float newcamerarot=camerarot-90;
			Quaternion cam_angle = Quaternion.Euler(new Vector3(0,0,newcamerarot));
			camera.transform.rotation=cam_angle;
			cam_angle = Quaternion.Euler(new Vector3(0,0,newcamerarot));
			hud.transform.rotation=cam_angle;
		} else {
			camera.transform.rotation=UnityEngine.Quaternion.identity;
			hud.transform.rotation=UnityEngine.Quaternion.identity;
		}
		
		//overlay messages
		float lefthudoffset=CameraManagement.Instance.leftSideOfScreen+2.56f;
		float righthudoffset=CameraManagement.Instance.rightSideOfScreen-2.56f;
		float bottomhudoffset=CameraManagement.Instance.bottomSideOfScreen+2.56f;
		float tophudoffset=CameraManagement.Instance.topSideOfScreen-1f;
		
		go_hud.transform.parent=hud.transform;
		go_hud.transform.position=hud.transform.position;
		go_hud.transform.localPosition=new Vector3(lefthudoffset+0.5f,tophudoffset-0.32f, locatorposz);
		
		if(messageno > 0) {
			go_message.SetActive(true);
			go_message.transform.parent=hud.transform;
			go_message.transform.position=hud.transform.position;
			afphud.setSpriteRenderer(go_message.GetComponent<SpriteRenderer>());
			afphud.ChangeSprite(messageno);
		} else {
			go_message.SetActive(false);
		}
		// Low health takes priority over the empty-boost warning.
		if(currentlife<=125 && currentlife>0) {
			warningmessage=MSG_LOWHEALTH;
		} else if(currentboost <= 1) {
			warningmessage=MSG_NOBOOST;
		}
		if(warningmessage > 0) {
			// The warning blinks on a 2.5 second cycle: hidden for the first 1.5 seconds and shown
			// for the last 1.
			if(warningtimer > 1.5f) {
				go_warning.SetActive(true);
				go_warning.transform.parent=hud.transform;
				go_warning.transform.position=hud.transform.position;
				go_warning.transform.localPosition=new Vector3(lefthudoffset+1,tophudoffset-2.5f,locatorposz-0.2f);
				afphud.setSpriteRenderer(go_warning.GetComponent<SpriteRenderer>());
				afphud.ChangeSprite(warningmessage);
			} else {
				go_warning.SetActive(false);
			}
			warningtimer+=Time.deltaTime;
			if(warningtimer>2.5f) {
				warningtimer=0;
			}
		} else {
			go_warning.SetActive(false);
		}
		
		// Codes 5 to 8 each light two arrows: 5 left and bottom, 6 right and bottom, 7 left and
		// top, 8 right and top.
		int eof=planes[iam].showEndOfField();
		if(eof > 0) {
			//showEndOfField
			if(eof == 1 || eof ==5 || eof==7) {//left
				go_eofleft.SetActive(true);
			}
			if(eof == 2 || eof ==6 || eof==8) {//right
				go_eofright.SetActive(true);
			}
			if(eof == 3 || eof ==5 || eof==6) {//bottom
				go_eofbottom.SetActive(true);
			}
			if(eof == 4 || eof ==7 || eof==8) {//top
				go_eoftop.SetActive(true);
			}
		} else {
			go_eofleft.SetActive(false);
			go_eofright.SetActive(false);
			go_eofbottom.SetActive(false);
			go_eoftop.SetActive(false);
		}
		
		// Runs after the game-over check, so a win or loss flag set in this frame can be seen by
		// segment 12 in the same frame.
		doTutorial(bottomhudoffset);
		
		//number readout
		
		Plane player=planes[iam];
		
		// Hull is shown as a truncated percentage of starting life; for example, life 75 of 150
		// gives 50, and negative values show as 0.
		int readout = (int)((player.getLife()/player.getLifestart())*100);
		if(readout<0) {
			readout=0;
		}
		fillDigits(readout,nr_hull,0,3);
		
		// Boost shows the tank divided by 10, so 356 shows as 35.
		readout = (int)player.getBoostTank()/10;
		if(readout<0) {
			readout=0;
		}
		fillDigits(readout,nr_boost,0,3);
		
		readout = (int)((player.getOverheat()/player.getOverheatStart())*100);
		if(readout<0) {
			readout=0;
		}
		fillDigits(readout,nr_overheat,0,3);
		
		// Scores beyond seven digits show as 0, since the score readout has seven digit slots.
		readout = player.getScore();
		if(readout > 9999999) {
			readout=0;
		}
		if(readout < 0) {
			readout=0;
		}
		fillDigits(readout,nr_score,0,7);
		
		readout=player.getRockets();
		if(readout > 99) {
			readout=10;
		}
		if(readout < 0) {
			readout=0;
		}
		fillDigits(readout,nr_rockets,0,2);
		
		// The enemy readout shows downed planes of the opposing side, then enemiesactive as the
		// total. Writing at start 4 fills slots 5 to 7 and leaves slot 4 untouched between the two
		// numbers.
		int playerenemies;
		int enemiestotal=enemiesactive;
		if(player.isAxis == false) {
			playerenemies=axisdown;
		} else {
			playerenemies=planesdown;
		}
		
		if(playerenemies < 0) {
			playerenemies=0;
		}
		if(enemiestotal < 0) {
			enemiestotal=0;
		}
		fillDigits(playerenemies,nr_enemies,0,3);
		fillDigits(enemiestotal,nr_enemies,4,3);
		
		// The allies readout puts downed allies in slots 1 to 2 and the allied plane count in
		// slots 4 to 5.
		int setallies=planesdown;
		int numberofallies=aallies;
		if(numberofallies < 0) {
			numberofallies=0;
		}
		if(setallies < 0) {
			setallies=0;
		}
		fillDigits(setallies,nr_allies,0,2);
		fillDigits(numberofallies,nr_allies,3,2);
		
		//set up hud
		nr_hull[0].transform.parent=hud.transform;
		nr_hull[0].transform.position=hud.transform.position;
		nr_hull[0].transform.localPosition=new Vector3(lefthudoffset+(-0.25f),tophudoffset+0.24f, locatorposz);
		
		nr_boost[0].transform.parent=hud.transform;
		nr_boost[0].transform.position=hud.transform.position;
		nr_boost[0].transform.localPosition=new Vector3(lefthudoffset+(-0.25f),tophudoffset-0.31f, locatorposz);
		
		nr_overheat[0].transform.parent=hud.transform;
		nr_overheat[0].transform.position=hud.transform.position;
		nr_overheat[0].transform.localPosition=new Vector3(lefthudoffset+(-0.25f),tophudoffset-0.9f, locatorposz);
		
		nr_rockets[0].transform.parent=hud.transform;
		nr_rockets[0].transform.position=hud.transform.position;
		nr_rockets[0].transform.localPosition=new Vector3(lefthudoffset+(3.45f),tophudoffset+0.24f, locatorposz);
		
		nr_enemies[0].transform.parent=hud.transform;
		nr_enemies[0].transform.position=hud.transform.position;
		nr_enemies[0].transform.localPosition=new Vector3(lefthudoffset+(3.45f),tophudoffset-0.31f, locatorposz);
		
		nr_allies[0].transform.parent=hud.transform;
		nr_allies[0].transform.position=hud.transform.position;
		nr_allies[0].transform.localPosition=new Vector3(lefthudoffset+(3.45f),tophudoffset-0.9f, locatorposz);
		
		nr_fps[0].transform.parent=hud.transform;
		nr_fps[0].transform.position=hud.transform.position;
		nr_fps[0].transform.localPosition=new Vector3(righthudoffset+1.5f,bottomhudoffset-1.6f, locatorposz);
		
		// Calculate FPS
        ++frameCount;
        // Frames are averaged over windows of 1/updateRate seconds; subtracting the window instead
        // of zeroing it carries the overshoot into the next window. For example, 15 frames in 0.26
        // seconds give about 57.7, shown as 57.
        dt += Time.deltaTime;
        if (dt > 1.0f / updateRate) {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
		
		readout = (int)fps;
		// Values of more than three digits show as 0.
		if(readout>999) {
			readout=0;
		}
		fillDigits(readout,nr_fps,0,3);
	}
	
	/// <summary>
	/// Writes value least significant digit first into go[start+digits] down to go[start+1], using
	/// sprite frame digit+1 so that digit 0 maps to frame 1. For example, 42 with start 0 and 3
	/// digits sets go[3] to frame 3, go[2] to frame 5 and go[1] to frame 1. Higher digits are
	/// dropped, and negative values give negative remainders, which is why the callers clamp to 0
	/// first.
	/// </summary>
	private void fillDigits(int value, GameObject[] go, int start, int digits) {
		while(digits>0) {
			int onedigit=value % 10;
			afpnumbers.setSpriteRenderer(go[start+digits].GetComponent<SpriteRenderer>());
			afpnumbers.ChangeSprite(onedigit+1);
			digits--;
			value=value/10;
		}
	}
	
	/// <summary>
	/// Calls setFieldLimits on every plane, so SetupPlanes must have created them.
	/// </summary>
	public void copyFieldLimits() {
		for(int i=0; i<aplanes; i++) {
			planes[i].setFieldLimits();
		}
	}
	
}
