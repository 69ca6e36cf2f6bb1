/*
 * Runs one level of a plane battle. Init reads the level from globals, decides which special craft
 * it has and creates every pooled sprite object as inactive. SetupPlanes then builds the planes
 * list, and both must run before the first MUpdate. MUpdate runs once per frame: it hides all
 * pooled objects, updates fighters, V2 rockets, bombers, zeppelins and the UFO, and shows again
 * only what is near the camera. It then runs the scripted events, the win and loss checks,
 * achievements and the HUD on the counts it rebuilt. The planes array, alliesPID, axisPID and iam
 * are shared by every step, and saveState and loadState write and read the same fields in one
 * fixed order.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;

public class PlaneManagement
{
	/// <summary>
	/// Interaction ids are stored in globals.showinteraction. While that value is non-zero it is
	/// used directly as the hud sprite frame of the radio panel, as the display step near the end
	/// of MUpdate shows; a value of 0 means no panel is up.
	/// </summary>
	private const int    INTERACTION_ALLIES1 = 29;
	private const int    INTERACTION_ALLIES2 = 32;
	private const int    INTERACTION_ALLIES3 = 33;
	private const int    INTERACTION_ALLIES4 = 43;
	private const int    INTERACTION_ALLIES5 = 44;
	private const int    INTERACTION_ALLIES6 = 45;
	private const int    INTERACTION_LAUNCHSEQUENCE1 = 27;
	private const int    INTERACTION_LAUNCHSEQUENCE2 = 30;
	private const int    INTERACTION_V2_NEINNEINNEIN = 53;
	private const int    INTERACTION_V2_LAUNCHED = 52;
	private const int    INTERACTION_UFO1 = 46;
	private const int    INTERACTION_UFO2 = 50;
	private const int    INTERACTION_UFO3 = 47;
	private const int    INTERACTION_UFO4 = 51;
	private const int    INTERACTION_UFO5 = 48;
	private const int    INTERACTION_UFO6 = 49;
	private const int    UFO_INTERACTION = 6;
	/// <summary>
	/// Clip indices passed to AudioManagement.playInteraction. The radio chatter does not use
	/// these; it picks a random clip from 6 to 10 instead.
	/// </summary>
	private const int    SFX_INTERACTION_2Wearelozinzebattlestartzelaunchsequense = 1;
	private const int    SFX_INTERACTION_UFO = 0;
	/// <summary>
	/// Particle type ids handed to ParticleManagement.newParticle: bombing runs use the explosion
	/// id and the ambient effect uses the smoke id.
	/// </summary>
	private const int    PARTICLE_EXPLOSION = 0;
	private const int    PARTICLE_PLANEEXPLOSION = 1;
	private const int    PARTICLE_SMOKE = 2;
	private const int    PARTICLE_BULLET = 3;
	/// <summary>
	/// Bombing timing in seconds of scaled play time: a run starts after BOMBING seconds and drops
	/// a bomb every BOMBSPACE seconds. With ABOMBS at 5 a run has seven bomb ticks, bombsid 1 to 6
	/// plus a final tick on which bombsid is reset to 0, before the BOMBING wait starts again.
	/// </summary>
	private const float  BOMBING = 3f;
	private const float  BOMBSPACE = 0.25f;
	private const int    ABOMBS = 5;
	/// <summary>
	/// Part kinds passed to isShipPartAlive and isShipPartBeingHit on bombers and zeppelins; the
	/// second argument is then the gun or engine number.
	/// </summary>
	private const int    SHIPPART_GUN = 1;
	private const int    SHIPPART_ENGINE = 2;
	private const int    CONTROL_LOCAL = 0;
	private const int    CONTROL_NETWORK = 1;
	private const int    CONTROL_AI = 2;
	/// <summary>
	/// Values expected in the side array given to SetupPlanes.
	/// </summary>
	private const int    SIDE_ALLIES = 0;
	private const int    SIDE_AXIS = 1;
	
	/// <summary>
	/// Seconds a level achievement panel (index 15 and up) stays on screen before another can be
	/// chosen.
	/// </summary>
	private const float  ACHIEVEMENT_TIMER = 1.5f;
	/// <summary>
	/// Hud sprite frames for the centre message and the blinking warning. MSG_TAKINGOVER1 to 3 are
	/// shown in turn during the takeover countdown.
	/// </summary>
	private const int    MSG_EXTRAROCKETS = 22;
	private const int    MSG_ALLIESWIN = 4;
	private const int    MSG_AXISWIN = 6;
	private const int    MSG_LOWHEALTH = 19;
	private const int    MSG_NOBOOST = 21;
	private const int    MSG_TAKINGOVER1 = 22;
	private const int    MSG_TAKINGOVER2 = 23;
	private const int    MSG_TAKINGOVER3 = 24;
 
	/// <summary>
	/// Pool sizes cap how many objects of each kind are drawn per frame. Objects beyond the cap are
	/// still updated but not shown.
	/// </summary>
	private const int    A_PLANES_POOL = 60;
	private const int    A_LOCATOR_POOL = 20;
	private const int    A_V2_POOL = 8;
	/// <summary>
	/// Offset added to a V2 animation frame to get its ground shadow frame; frame 3, for example,
	/// draws shadow frame 25.
	/// </summary>
	private const int    v2shadowoffset = 22;
	/// <summary>
	/// Number of small V2 waves, the length of launchv2. Its entries add up to 24, so the waves use
	/// rockets 0 to 23 and leave the last A_V2_POOL rockets, 24 to 31, for the finale.
	/// </summary>
	private const int    AV2LITTLEWAVES = 12;
	/// <summary>
	/// Per-craft part counts fix the pool slot of each part: a drawn bomber's guns use slot
	/// bomber*2+gun and its engines slot bomber*6+engine. Two drawn bombers therefore fill the 4
	/// gun slots and the 12 engine slots.
	/// </summary>
	private const int    A_XB35 = 2;
	private const int    A_XB35_GUNS = 2;
	private const int    A_XB35_ENGINES = 6;
	private const int    A_XB35_POOL = 2;
	private const int    A_XB35ENGINE_POOL = 12;
	private const int    A_XB35GUN_POOL = 4;
	private const int    A_XB35AIRSTRIP_POOL = 2;
	/// <summary>
	/// Zeppelin parts use slots found the same way, zeppelin slot*3+gun and zeppelin slot*4+engine,
	/// with the zeppelin slot wrapping at A_ZEP_POOL.
	/// </summary>
	private const int    A_ZEP = 6;
	private const int    A_ZEP_GUNS = 3;
	private const int    A_ZEP_ENGINES = 4;
	private const int    A_ZEP_POOL = 3;
	private const int    A_ZEPENGINE_POOL = 72;
	private const int    A_ZEPGUN_POOL = 54;
	private const int    A_ZEPAIRSTRIP_POOL = 3;
	private const int    hudnrufo = 43;
	/// <summary>
	/// Sprite frame of the UFO body. UFO_LIGHTING_FRAME and UFO_ELECTROCUTE_FRAME are the lengths
	/// of the frame lists below and are used to wrap their counters.
	/// </summary>
	private const int    ufo_frame = 9;
	private const int    UFO_LIGHTING_FRAME = 4;
	private const int    UFO_ELECTROCUTE_FRAME = 9;
	/// <summary>
	/// One rocket slot is used per rocket collected this frame, plus one for the player's
	/// indicator.
	/// </summary>
	private const int    A_ROCKETS_POOL = 15;
	/// <summary>
	/// Maps showachievement to a hud sprite frame: index 15 gives frame 35 and index 22 gives frame
	/// 2. Indices below 15 come from the player's plane; indices 15 to 22 are set by this class.
	/// </summary>
	static readonly int[]   ACHIEVEMENTS = {1,3,5,7,8,9,10,11,12,13,14,15,16,17,18,35,36,37,38,39,40,41,2,56};
	/// <summary>
	/// Rockets launched per small V2 wave, in order. Wave k launches launchv2[k] rockets, starting
	/// at rocket nextv2.
	/// </summary>
	static readonly int[]   launchv2 = {1,2,3,2,1,4,2,3,1,2,1,2};
	/// <summary>
	/// Frame lists for the UFO lightning and electrocution sprites. Counters step through them one
	/// entry per frame and wrap.
	/// </summary>
	static readonly int[]   ufo_lighting_frame = {10,11,12,13};
	static readonly int[]   ufo_electrocute_frame = {14,15,16,17,18,19,20,21,22};
	
	/// <summary>
	/// Length in seconds of each UFO sequence stage. Stages 2, 3 and 5 run one second longer than
	/// this.
	/// </summary>
	private float UFO_INTERACTION_TIME = 4f;
	private bool doufosfx = true;
	/// <summary>
	/// While the UFO is still inactive in the level checked for it, it is switched on once more
	/// than 8 axis craft are down or play time passes this many seconds.
	/// </summary>
	private int UFO_SHOW_PLAYTIME = 120;
	private int UFO_SHOW_ENEMYACTIVE = 50;
	
	/// <summary>
	/// Unspent upgrade points. When this is above zero, MUpdate shows the upgrade touch button
	/// once; giveUpgradePoint adds to it.
	/// </summary>
	public  int                upgradepointsleft;
	public bool                upgradebtnvisible;
	public bool                upgrademenuvisible;
	
    /// <summary>
    /// Grayscale image effect on the camera. A full shockwave sets its intensity to 1, and it then
    /// fades by 0.05 per frame.
    /// </summary>
    private Grayscale          grayscaleeffectAndroid;
    private bool               introeffectdone = false;
    /// <summary>
    /// True while the grayscale intensity still has to fade back to 0.
    /// </summary>
    private bool               checkeffects;
	private float              shockwave;
	
    /// <summary>
    /// Guards that make saveState and loadState return false if they are called again while already
    /// running.
    /// </summary>
    bool                       savingstate = false;
    bool                       loadingstate = false;
	
	/// <summary>
	/// Which special craft this level has. Init sets these from the level, and every later step
	/// uses them to skip the bombers, zeppelins, V2s or UFO, whose objects and arrays are not
	/// created otherwise.
	/// </summary>
	bool                       levelhasv2s = false;
	bool                       levelhasxbs = false;
	bool                       levelhaszeps = false;
	bool                       levelhasufo = false;
	/// <summary>
	/// Level id saved by Init. It is passed to Zeppelin.MUpdate and compared in the check that
	/// turns the UFO on.
	/// </summary>
	int                        currentlevel;
	
	/// <summary>
	/// Progress through the scripted allied radio messages. Each message moves it forward, so each
	/// plays at most once.
	/// </summary>
	int                        alliesinteraction = 0;
	/// <summary>
	/// Stage of the UFO sequence, from 0 (not started) to 7 (done). ufo_interaction_timer measures
	/// the time spent in the current stage.
	/// </summary>
	int                        ufo_interaction = 0;
	float                      ufo_interaction_timer = 0f;
	GameObject			       world;
	GameObject			       hud;
	Camera                     camera;
	float                      camerarot = 0f;
	private CameraManagement   cameramanagement;
	/// <summary>
	/// Ambient effect timer: environtmentcntr counts up to doenvironment, which is redrawn at
	/// random between 0 and 5 s after each effect.
	/// </summary>
	private float              environtmentcntr = 0f;
	private float              doenvironment = 5f;
	/// <summary>
	/// How many bombers a bombing run scans; it is set at the start of each run.
	/// </summary>
	private int                ABOMBERS = 8;
	/// <summary>
	/// bombingcntr counts the wait between runs and bombspacecntr the gap between bombs. bombsid
	/// counts the bombs of the current run.
	/// </summary>
	private float              bombingcntr = 0f;
	private float              bombspacecntr = 0f;
    /// <summary>
    /// Position and velocity of the last alive, on-camera bomber found when a run started, plus the
    /// screen-centre world offset. Bombs are drawn only when bombervisible is set.
    /// </summary>
    private Vector2            bomberpos = Vector2.zero;
    private Vector2            bomberdiepos = Vector2.zero;
    private Vector2            bombervel = Vector2.zero;
	private int                bomberid = 0;
	private int                bombsid = 0;
	private bool               bomberalive = false;
	private bool               bombervisible = false;
	/// <summary>
	/// Make sure each of the two late-battle AI boosts is applied only once.
	/// </summary>
	bool                       boostedtolevel4 = false;
	bool                       boostedtolevel5 = false;
	private int                frameCount = 0;
    private float			   dt = 0f;
    private float			   fps = 0f;
    private float			   updateRate = 4f;
    /// <summary>
    /// One frame picker per sprite sheet. Each is pointed at a SpriteRenderer with
    /// setSpriteRenderer before ChangeSprite, so one picker serves every pooled object of that
    /// sheet.
    /// </summary>
    AnimationFramePicker       afp = new AnimationFramePicker("plane");
    AnimationFramePicker       afpshadow = new AnimationFramePicker("planeshadow");
    AnimationFramePicker       afpshadowgr = new AnimationFramePicker("planeshadowgr");
    AnimationFramePicker       afplocator = new AnimationFramePicker("enemylocator");
    AnimationFramePicker       afphud = new AnimationFramePicker("hud");
    AnimationFramePicker       afpufo = new AnimationFramePicker("ufo");
	/// <summary>
	/// Rocket sprite picker, taken from ParticleManagement in Init.
	/// </summary>
	AnimationFramePicker       afprockets;
	AnimationFramePicker       afpnumbers = new AnimationFramePicker("numbers");
    SpriteRenderer 		       sr;
    /// <summary>
    /// The hit-flash shader is put on a craft's material while it reports beingHit, and the normal
    /// sprite shader is put back otherwise. The clip shader is used for the London bar.
    /// </summary>
    Shader 			           shaderSpritesWhite;
    Shader 			           shaderSpritesDefault;
    Shader 			           shaderClipSprite;
    /// <summary>
    /// Play time at which the UFO sequence ended. The 9999 start value keeps the follow-up radio
    /// message, due 2 s later, from firing before that happens.
    /// </summary>
    float				       timeplayergotupgraded = 9999f;
    /// <summary>
    /// Digit objects for each HUD number. Element 0 is the parent given to Init, and elements 1
    /// onward are its children in transform order; fillDigits writes into elements start+1 to
    /// start+digits.
    /// </summary>
    public GameObject[]		   nr_hull = new GameObject[5];
    public GameObject[]		   nr_time = new GameObject[6];
    public GameObject[]		   nr_london = new GameObject[5];
    public GameObject[]		   nr_boost = new GameObject[5];
    public GameObject[]		   nr_overheat = new GameObject[5];
    public GameObject[]		   nr_score = new GameObject[8];
    public GameObject[]		   nr_enemies = new GameObject[8];
    public GameObject[]		   nr_allies = new GameObject[8];
    public GameObject[]		   nr_rockets = new GameObject[3];
    public GameObject[]		   nr_fps = new GameObject[4];
	public GameObject          go_message;
	public GameObject          go_warning;
    /// <summary>
    /// Drives the warning blink over a 2.5 s cycle.
    /// </summary>
    private float              warningtimer = 0f;
	public GameObject          go_eofleft;
	public GameObject          go_eofright;
	public GameObject          go_eoftop;
	public GameObject          go_eofbottom;
	public GameObject          go_achievement;
	/// <summary>
	/// Index into ACHIEVEMENTS of the panel on screen, or -1 for none. achievement_timer times how
	/// long a level panel has been shown.
	/// </summary>
	private float              achievement_timer = 1.5f;
	int					       showachievement = -1;
	public GameObject          go_hud;
	/// <summary>
	/// Scaled play time in seconds; every timer and schedule in MUpdate is compared against it.
	/// </summary>
	private float		       playtime = 0f;
	public GameObject          go_time;
	public GameObject          go_london;
	/// <summary>
	/// Health of the London target, from 0 up to its start value of 0.99. Each alive bomber lowers
	/// it by 0.0005 per bombing run, and it drives both the London bar and its clip shader.
	/// </summary>
	float                      london_life = 0.99f;
	SpawnpointManagement       spawnpointmanagement = new SpawnpointManagement();
	Material                   mat_london;
	Globals                    globals;
	GooglePlayServicesManagement gps;
	SpriteRenderer             sr_go_achievement;
	SpriteRenderer             sr_go_message;
	SpriteRenderer             sr_go_warning;
	SpriteRenderer             sr_go_interaction;
	/// <summary>
	/// One-shot flags so each level achievement or event is sent only once; they are saved with the
	/// game.
	/// </summary>
	private bool               achievement_hindenburgdown = false;
	private bool               event_2hindenburgsdown = false;
	private bool               achievement_3hindenburgsdown = false;
	private bool               event_4hindenburgsdown = false;
	private bool               event_5hindenburgsdown = false;
	private bool               achievement_allhindenburgsdown = false;
	private bool               achievement_bomberdown = false;
	private bool               achievement_allbombersdown = false;
	private bool               achievement_only10alliesleft = false;
	private bool               achievement_only5alliesleft = false;
	private bool               achievement_lastmanstanding = false;
	/// <summary>
	/// Counts of destroyed bombers and zeppelins, recounted from zero on every MUpdate.
	/// </summary>
	private int axb35dead = 0;
	private int azepdead = 0;
	/// <summary>
	/// State for the takeover after the player's plane is lost: takingoverctr times the countdown,
	/// newplayerid is the AI plane chosen to become the player, and becomenewplayer marks that one
	/// was found.
	/// </summary>
	private float              takingoverctr = 0f;
	private bool               becomenewplayer = false;
	private int                newplayerid = -1;
	public GameObject          go_interaction;
	/// <summary>
	/// Time the current radio panel has been shown. The panel closes once this exceeds
	/// INTERACTION_TIMER, which each message sets to its own length.
	/// </summary>
	float                      interactiontimer = 0f;
	float                      INTERACTION_TIMER = 5f;
    /// <summary>
    /// Name and side of a listed player, filled in by SetupPlanes.
    /// </summary>
    private struct Player
    {
       public string      name;
       public int         side;
       public int         planeID;
    }
	/// <summary>
	/// Next free slot in the pool being filled. It is reset for planes and again for V2s within the
	/// same frame.
	/// </summary>
	private int                aplaneactive = 0;
    /// <summary>
    /// Locator arrows kept free for bombers, zeppelins and flying V2s. It is computed at the end of
    /// MUpdate and limits the ordinary plane arrows in the next frame.
    /// </summary>
    private int                reservedlocators = 0;
    /// <summary>
    /// Locator arrows used so far this frame.
    /// </summary>
    private int                alocatoractive = 0;
    /// <summary>
    /// Each plane that is drawn takes the same slot in all three pools: the plane itself, its near
    /// shadow and its ground shadow.
    /// </summary>
    private GameObject[]       planepool = new GameObject[A_PLANES_POOL];
	private GameObject[]       planeshadowpool = new GameObject[A_PLANES_POOL];
	private GameObject[]       planeshadowgrpool = new GameObject[A_PLANES_POOL];
	/// <summary>
	/// aplanes equals aallies + aaxis, the length of planes.
	/// </summary>
	private int aplanes = 0;
	/// <summary>
	/// Count used by the bomber launch sequence to trigger one launch per further axis loss.
	/// </summary>
	private int lastaaxiscrashed = 0;
	private int aallies;
	private int aaxis;
	/// <summary>
	/// All planes: listed players first, in list order, then allied AI, then axis AI. alliesPID and
	/// axisPID map an index within each side to the index in planes.
	/// </summary>
	private Plane[]            planes;
	/// <summary>
	/// The most axis planes allowed to chase one target at a time; set per level in Init.
	/// </summary>
	private int ASENEMYLIMIT = 8;
	/// <summary>
	/// For each target id, how many axis planes chose that target this frame. It is reset at the
	/// start of MUpdate and has aallies entries.
	/// </summary>
	private int[]              asenemy;
	private int[]              alliesPID;
	private int[]              axisPID;
	/// <summary>
	/// True when the local player's plane is on the axis side; this flips which side counts as the
	/// enemy.
	/// </summary>
	private bool               playerisaxis = false;
 	private SpriteRenderer[]   sr_planepool = new SpriteRenderer[A_PLANES_POOL];
	private SpriteRenderer[]   sr_planeshadowpool = new SpriteRenderer[A_PLANES_POOL];
	private SpriteRenderer[]   sr_planeshadowgrpool = new SpriteRenderer[A_PLANES_POOL];
	public GameObject          prefab_plane;
	public GameObject          layer_planes;
	public GameObject          layer_shadows;
	public GameObject          layer_shadows_gr;
	public GameObject          layer_crash;
    GameObject[]               locatorpool = new GameObject[A_LOCATOR_POOL];
	private SpriteRenderer[]   sr_locatorpool = new SpriteRenderer[A_LOCATOR_POOL];
	public GameObject          prefab_locator;
	public GameObject          layer_locator;
	/// <summary>
	/// Z depths read from the layer objects in Init; pooled sprites are placed at these depths.
	/// </summary>
	private float planeposz = 0;
	private float shadowposz = 0;
	private float shadowgrposz = 0;
	private float crashposz = 0;
	private float locatorposz = 0;
    private GameObject[]       rocketspool = new GameObject[A_ROCKETS_POOL];
    /// <summary>
    /// Rocket objects gathered this frame from the player's plane. They are passed to the V2s,
    /// bombers, zeppelins and UFO in their updates.
    /// </summary>
    private Rocket[]           rockets = new Rocket[A_ROCKETS_POOL];
	private int                arocketsactive = 0;
	private SpriteRenderer[]   sr_rocketspool = new SpriteRenderer[A_ROCKETS_POOL];
	public GameObject          prefab_rockets;
	public GameObject          layer_rockets;
	private float              rocketsposz = 0;
    private GameObject[]       v2pool = new GameObject[A_V2_POOL];
    private GameObject[]       v2shadowgrpool = new GameObject[A_V2_POOL];
    /// <summary>
    /// The av2s V2 rockets of the level; only A_V2_POOL of them can be drawn per frame.
    /// </summary>
    private V2rocket[]         v2rockets;
	private int aplayers;
	Player[]                   players;
	/// <summary>
	/// av2s is the number of V2s, nextv2launch the play time of the next small wave, nextv2 the
	/// first rocket of that wave, and v2littlewave the number of waves already sent.
	/// </summary>
	private int av2s = 32;
	private float nextv2launch = 120f;
	private int nextv2 = 0;
	private int v2littlewave = 0;
	/// <summary>
	/// V2 script state: -1 for the frame a small wave launched, 0 idle, 1 finale launched, 2 finale
	/// message shown, 3 finale achievement sent.
	/// </summary>
	private int v2interaction = 0;
	private SpriteRenderer[]   sr_v2pool = new SpriteRenderer[A_V2_POOL];
	private SpriteRenderer[]   sr_v2shadowgrpool = new SpriteRenderer[A_V2_POOL];
	public GameObject          prefab_v2;
	public GameObject          layer_v2;
	private float              v2posz = 0;
	/// <summary>
	/// Number of bombers and zeppelins actually in this level; Init sets them to 0 and then raises
	/// them per level.
	/// </summary>
	private int A_XB35_INLEVEL = A_XB35;
	private Xb35[]             xb35;
    private GameObject[]       xb35pool;
    private GameObject[]       xb35_enginehitpool;
    private GameObject[]       xb35_enginekaputpool;
    private GameObject[]       xb35_gunpool;
    private GameObject[]       xb35_gunkaputpool;
    private GameObject[]       xb35_airstrippool;
    private GameObject[]       xb35_propellerpool;
    private GameObject[]       xb35_propeller2pool;
    private SpriteRenderer[]   sr_xb35pool;
    private SpriteRenderer[]   sr_xb35_gunpool;
	/// <summary>
	/// Seconds between bomber launches once the sequence runs. A launch fires when the timer passes
	/// either entry, so the smaller value decides.
	/// </summary>
	public float[] launchsequencedelay = {30f, 30f};
    /// <summary>
    /// Propeller animation step from 0 to 4: the first propeller sprite shows at step 1, the second
    /// at step 3, and none at the other steps.
    /// </summary>
    private int propeller = 0;
    public GameObject          layer_xb35;
    public GameObject          prefab_xb35;
    public GameObject          prefab_xb35_airstrip;
    public GameObject          prefab_xb35_gun;
    public GameObject          prefab_xb35_gun_kaput;
    public GameObject          prefab_xb35_engine_hit;
    public GameObject          prefab_xb35_engine_kaput;
    public GameObject          prefab_xb35_propeller;
    public GameObject          prefab_xb35_propeller2;
    private float              xb35posz = 0;
	private float              xb35underposz = 0;
	private float              xb35overposz = 0;
	private bool               launchsequencestarted = false;
	/// <summary>
	/// Which bomber, 0 or 1, launches next; it alternates after each launch.
	/// </summary>
	private int                xb35launchid = 0;
	/// <summary>
	/// Number of downed axis craft that starts the launch sequence; 0 means the sequence runs on
	/// the timer from the start.
	/// </summary>
	public float               launchsequencetimer = 0f;
	public int                 launchsequencestart = 25;
	private int A_ZEP_INLEVEL = A_ZEP;
    private Zeppelin[]         zep;
    private GameObject[]       zeppool;
    private GameObject[]       zep_enginehitpool;
    private GameObject[]       zep_enginekaputpool;
    private GameObject[]       zep_gunpool;
    private GameObject[]       zep_gunkaputpool;
    private GameObject[]       zep_propellerpool;
    private GameObject[]       zep_propeller2pool;
    private SpriteRenderer[]   sr_zeppool;
    private SpriteRenderer[]   sr_zep_gunpool;
    public GameObject          layer_zep;
    public GameObject          prefab_zep;
    public GameObject          prefab_zep_gun;
    public GameObject          prefab_zep_gun_kaput;
    public GameObject          prefab_zep_engine_hit;
    public GameObject          prefab_zep_engine_kaput;
    public GameObject          prefab_zep_propeller;
    public GameObject          prefab_zep_propeller2;
    private float              zepposz = 0;
	private float              zepunderposz = 0;
	private float              zepoverposz = 0;
	/// <summary>
	/// Round-robin cursor into planes for callForProtection. It is kept between calls, so
	/// successive requests go to different planes.
	/// </summary>
	private int                callforrrotectionctr = 0;
	private GameObject         go_ufo;
	private GameObject         go_ufo_lighting;
	private GameObject         go_ufo_electrocute_ufo;
	private GameObject         go_ufo_electrocute_player;
	public GameObject          prefab_ufo;
	public GameObject          prefab_lighting;
	public GameObject          prefab_electrocute;
	private bool               ufoactive = false;
	/// <summary>
	/// Scripted shock on the player: 0 off, 1 scheduled between the start and end times, 2 running.
	/// </summary>
	private int                doelectrocuteplayer = 0;
	private float		       doelectrocuteplayerstart = 0f;
	private float		       doelectrocuteplayerend = 0f;
	/// <summary>
	/// Frame counters for the lightning and the two electrocution sprites. The player's counter
	/// starts at 3, so it runs out of step with the UFO's.
	/// </summary>
	private int                ufo_lighting_framectr = 0;
	private int                ufo_electrocute_framectr = 0;
	private int                ufo_electrocute_framectr2 = 3;
	private SpriteRenderer 	   sr_go_ufo;
	private Ufo                ufo;
	Vector2                    lightningpos;
    private float              lightningangle;
    private float              lightningscale;
    private bool               ufoupgradedplayer = false;
    /// <summary>
    /// End-of-level state: gameovertimer delays the debrief. gameovercheck becomes 1 after the win
    /// achievements are sent and 3 once the debrief scene was requested, so neither step repeats.
    /// </summary>
    private bool               gameover = false;
    private float              gameovertimer = 0f;
	/// <summary>
	/// Set from outside. forcevictory makes the next MUpdate take the win branch. cannotwin blocks
	/// the normal win, and in V2 levels without bombers it turns two crashed V2s into a loss.
	/// </summary>
	private bool               forcevictory = false;
	private bool               cannotwin = false;
	private int                gameovercheck = 0;
	/// <summary>
	/// Player kill count at the last rocket reward; the next reward needs 10 more kills.
	/// </summary>
	private int                playerkills = 0;
	/// <summary>
	/// How many times control passed to another plane. It sets the next scripted shock time and is
	/// copied to globals for the debrief.
	/// </summary>
	private int                playerdied = 0;
	/// <summary>
	/// Index in planes of the local player's plane; it changes on takeover.
	/// </summary>
	public int                 iam;
	/// <summary>
	/// Set by the constructor, so the most recently created manager is the one other code reaches.
	/// </summary>
	public static PlaneManagement Instance { get; private set; }
	public PlaneManagement()
    {
        Instance = this;
    }

	/// <summary>
	/// Must run before SetupPlanes. It fixes the level flags and craft counts, resets the per-level
	/// state, and creates every pool as inactive objects parented to their layers. Bomber,
	/// zeppelin, UFO and V2 objects and arrays are created only when the level flags call for them
	/// (bombers and zeppelins also need story mode), and later code touching them is guarded by the
	/// same flags.
	/// </summary>
	public void Init(
		GameObject prefab_planeval, 
		GameObject layer_planesval, 
		GameObject layer_shadowsval,
		GameObject layer_shadows_grval,
		GameObject layer_crashval,
		GameObject prefab_locatorval, 
		GameObject layer_locatorval,
		GameObject go_hudval, 
		GameObject go_timeval, 
		GameObject go_londonval, 
		GameObject go_messageval, 
		GameObject go_warningval, 
		GameObject go_eofleftval, 
		GameObject go_eofrightval, 
		GameObject go_eoftopval, 
		GameObject go_eofbottomval, 
		GameObject go_achievementval,
		GameObject go_interactionval,
		GameObject layer_xb35val,
		GameObject prefab_xb35val,
		GameObject prefab_xb35_airstripval, 
		GameObject prefab_xb35_gunval, 
		GameObject prefab_xb35_gunkaputval, 
		GameObject prefab_xb35_engine_hitval, 
		GameObject prefab_xb35_engine_kaputval, 
		GameObject prefab_xb35_propellerval, 
		GameObject prefab_xb35_propeller2val,
		GameObject layer_zepval,
		GameObject prefab_zepval, 
		GameObject prefab_zep_gunval, 
		GameObject prefab_zep_gunkaputval, 
		GameObject prefab_zep_engine_hitval, 
		GameObject prefab_zep_engine_kaputval, 
		GameObject prefab_zep_propellerval, 
		GameObject prefab_zep_propeller2val,
		GameObject prefab_ufoval,
		GameObject prefab_lightingval,
		GameObject prefab_electrocuteval,
		GameObject prefab_rocketsval,
		GameObject layer_rocketsval,
		GameObject prefab_v2val,
		GameObject layer_v2val,
		GameObject nr_hullval,
		GameObject nr_timeval,
		GameObject nr_londonval,
		GameObject nr_boostval,
		GameObject nr_overheattval,
		GameObject nr_scoreval,
		GameObject nr_enemiesval,
		GameObject nr_alliesval,
		GameObject nr_rocketsval,
		GameObject nr_fpsval,
		GameObject worldval, 
		GameObject hudval,
		Camera cameraval)
    {        
        globals = Globals.Instance;
		gps = GooglePlayServicesManagement.Instance;
        
        // Upgrade points are saved and read back first, so the level starts from the stored value
        // with the touch button and menu hidden.
        globals.saveUpgradePoints(true);
        upgradepointsleft = GameManagement.Instance.getPointsLeft();
        GameManagement.Instance.showUpgradeTouchButton(false);
        GameManagement.Instance.hideUpgradeTouchMenu(true);
        upgradebtnvisible = false;
        upgrademenuvisible = false;
        
        // Defaults for levels without a case below: no bombers, zeppelins, V2s or UFO, and at most
        // 3 chasers per target.
        A_ZEP_INLEVEL = 0;
        A_XB35_INLEVEL = 0;
        levelhasv2s = false;
        levelhasxbs = false;
        levelhasv2s = false;
        levelhasufo = false;
        ASENEMYLIMIT = 3;
        if(globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)	{
            A_ZEP_INLEVEL = 1;
            levelhaszeps = true;
            ASENEMYLIMIT = 2;
        } else if(globals.playinglevel == globals.LEVEL_3_V2ATTACK)	{
            // The V2 levels also set when the first wave may launch: 15 s in, or 240 s for the
            // level with bombers.
            nextv2launch = 15f;
            levelhasv2s = true;
            ASENEMYLIMIT = 3;
        } else if(globals.playinglevel == globals.LEVEL_4_BIGOFFENSE)	{
            A_ZEP_INLEVEL = 3;
            levelhaszeps = true;
            ASENEMYLIMIT = 4;
        } else if(globals.playinglevel == globals.LEVEL_5_BLITZ)	{
            levelhasufo = true;
            ASENEMYLIMIT = 5;
		} else if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
            nextv2launch = 240f;
            A_ZEP_INLEVEL = 6;
            A_XB35_INLEVEL = 2;
            levelhasxbs = true;
            levelhasv2s = true;
            levelhaszeps = true;
            ASENEMYLIMIT = 4;
        }
        currentlevel = globals.playinglevel;
        trackLevelStartEvent(currentlevel);
        
        // Reset the per-run counters so a replayed level starts clean.
        globals.showinteraction = 0;
        playtime = 0f;
        timeplayergotupgraded = 9999f;
        globals.bulletsshot = 0;
        globals.bulletshit = 0;
        playerkills = 0;
        gameovertimer = 0f;
        gameovercheck = 0;
        gameover = false;
        forcevictory = false;
		cannotwin = false;
		london_life = 0.99f;
		globals.firstencounter = false;
		becomenewplayer = false;
        
        world = worldval;
        hud = hudval;
        
        camera = cameraval;
        
        cameramanagement = CameraManagement.Instance;
        
        // Shaders are looked up once here and then put on the pooled sprites' materials each
        // frame.
        shaderSpritesWhite = Shader.Find("Custom/DefaultColorFlash");
        shaderSpritesDefault = Shader.Find("Sprites/Default");
        shaderClipSprite = Shader.Find ("Custom/ClipSprite");
        // The camera must carry a Grayscale component. It is enabled here, and MUpdate drives its
        // intensity from shockwaves.
        grayscaleeffectAndroid = camera.GetComponent<Grayscale>();
        
        shockwave = 0f;
        grayscaleeffectAndroid.enabled = true;

        go_hud = go_hudval;

		go_message = go_messageval;
        go_warning = go_warningval;
        
        go_eofleft = go_eofleftval;
        go_eofright = go_eofrightval;
        go_eoftop = go_eoftopval;
        go_eofbottom = go_eofbottomval;
        // Edge-of-field arrows start hidden; MUpdate shows them from showEndOfField.
        go_eofleft.SetActive(false);
        go_eofright.SetActive(false);
        go_eofbottom.SetActive(false);
        go_eoftop.SetActive(false);
        
        go_achievement = go_achievementval;
        go_interaction = go_interactionval;
        go_time = go_timeval;
        go_london = go_londonval;
		// Reading .material gives this renderer its own material instance, so the clip value set
		// during bombing affects only the London bar.
		mat_london = go_london.GetComponent<SpriteRenderer>().material;
		mat_london.shader = shaderClipSprite;
        
        sr_go_achievement = go_achievement.GetComponent<SpriteRenderer>();
        sr_go_message = go_message.GetComponent<SpriteRenderer>();
        sr_go_warning = go_warning.GetComponent<SpriteRenderer>();
        sr_go_interaction = go_interaction.GetComponent<SpriteRenderer>();
        
		// Collect each HUD number's digit children into its array, from slot 1 onward. The array
		// length caps the child count: nr_hull's 5 slots hold at most 4 children.
		int ctr = 0;
        nr_hull[0] = nr_hullval;
		foreach (Transform child in nr_hull[0].transform) {
			ctr++;
			nr_hull[ctr] = child.gameObject;
		}
		ctr = 0;
        nr_time[0] = nr_timeval;
		foreach (Transform child in nr_time[0].transform) {
			ctr++;
			nr_time[ctr] = child.gameObject;
		}
		ctr = 0;
        nr_london[0] = nr_londonval;
		foreach (Transform child in nr_london[0].transform) {
			ctr++;
			nr_london[ctr] = child.gameObject;
		}
        nr_boost[0] = nr_boostval;
		ctr = 0;
		foreach (Transform child in nr_boost[0].transform) {
			ctr++;
			nr_boost[ctr] = child.gameObject;
		}
        nr_overheat[0] = nr_overheattval;
		ctr = 0;
		foreach (Transform child in nr_overheat[0].transform) {
			ctr++;
			nr_overheat[ctr] = child.gameObject;
		}
        nr_score[0] = nr_scoreval;
		ctr = 0;
		foreach (Transform child in nr_score[0].transform) {
			ctr++;
			nr_score[ctr] = child.gameObject;
		}
        nr_enemies[0] = nr_enemiesval;
		ctr = 0;
		foreach (Transform child in nr_enemies[0].transform) {
			ctr++;
			nr_enemies[ctr] = child.gameObject;
		}
        nr_allies[0] = nr_alliesval;
		ctr = 0;
		foreach (Transform child in nr_allies[0].transform) {
			ctr++;
			nr_allies[ctr] = child.gameObject;
		}
        nr_rockets[0] = nr_rocketsval;
		ctr = 0;
		foreach (Transform child in nr_rockets[0].transform) {
			ctr++;
			nr_rockets[ctr] = child.gameObject;
		}
        nr_fps[0] = nr_fpsval;
		ctr = 0;
		foreach (Transform child in nr_fps[0].transform) {
			ctr++;
			nr_fps[ctr] = child.gameObject;
		}
		nr_fps[0].SetActive(false);

		prefab_plane = prefab_planeval;
		layer_planes = layer_planesval;
		layer_shadows = layer_shadowsval;
		layer_shadows_gr = layer_shadows_grval;
		layer_crash = layer_crashval;
		
		// The ufo sheet also holds the V2, lightning and electrocution sprites, so it is loaded
		// for both V2 and UFO levels.
		if(levelhasv2s || levelhasufo)	{
			afpufo.Init(true);
		}
        afphud.Init(true);
        afpnumbers.Init(true);
        afp.Init(true);
        afpshadow.Init(true);
        afpshadowgr.Init(true);
		// Three instances of the plane prefab are made per slot: the plane, its near shadow, and a
		// 2.5× ground shadow on its own layer. All start inactive.
		for(int ctr2 = 0 ; ctr2 < A_PLANES_POOL ; ctr2++)	{
			planepool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
				prefab_plane, 
				new Vector2(0, 0), 
				Quaternion.identity);
			planepool[ctr2].transform.parent = layer_planes.transform;
			planepool[ctr2].SetActive(false);
			sr_planepool[ctr2] = planepool[ctr2].GetComponent<SpriteRenderer>();
			
			planeshadowpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
				prefab_plane, 
				new Vector2(0, 0), 
				Quaternion.identity);
			planeshadowpool[ctr2].transform.parent = layer_shadows.transform;
			planeshadowpool[ctr2].SetActive(false);
			sr_planeshadowpool[ctr2] = planeshadowpool[ctr2].GetComponent<SpriteRenderer>();
			
			planeshadowgrpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
				prefab_plane, 
				new Vector2(0, 0), 
				Quaternion.identity);
			planeshadowgrpool[ctr2].transform.parent = layer_shadows_gr.transform;
			planeshadowgrpool[ctr2].transform.localScale = new Vector3(2.5f, 2.5f, 1f);
			planeshadowgrpool[ctr2].SetActive(false);
			sr_planeshadowgrpool[ctr2] = planeshadowgrpool[ctr2].GetComponent<SpriteRenderer>();
        }
        // Rockets share ParticleManagement's frame picker and sprite sheet.
        afprockets = ParticleManagement.Instance.getAFP();
        planeposz = layer_planes.transform.position.z;
		shadowposz = layer_shadows.transform.position.z;
		shadowgrposz = layer_shadows_gr.transform.position.z;
		crashposz = layer_crash.transform.position.z;
        prefab_rockets = prefab_rocketsval;
        layer_rockets = layer_rocketsval;
        for(int ctr2 = 0 ; ctr2 < A_ROCKETS_POOL ; ctr2++)	{
			rocketspool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
				prefab_rockets, 
				new Vector2(0, 0), 
				Quaternion.identity);
			rocketspool[ctr2].transform.parent = layer_rockets.transform;
			rocketspool[ctr2].SetActive(false);
			sr_rocketspool[ctr2] = rocketspool[ctr2].GetComponent<SpriteRenderer>();
		}
		rocketsposz = layer_rockets.transform.position.z;

		prefab_locator = prefab_locatorval;
		layer_locator = layer_locatorval;
        afplocator.Init(true);
		for(int ctr2 = 0 ; ctr2 < A_LOCATOR_POOL ; ctr2++)	{
			locatorpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
				prefab_locator, 
				new Vector2(0, 0), 
				Quaternion.identity);
			locatorpool[ctr2].transform.parent = layer_locator.transform;
			locatorpool[ctr2].SetActive(false);
			sr_locatorpool[ctr2] = locatorpool[ctr2].GetComponent<SpriteRenderer>();
        }
		locatorposz = layer_locator.transform.position.z;

        // Bombers and their part pools exist only in story mode: A_XB35_INLEVEL logical bombers
        // and A_XB35_POOL drawable ones.
        if(levelhasxbs)	{
	        layer_xb35 = layer_xb35val;
			prefab_xb35 = prefab_xb35val;
			prefab_xb35_airstrip = prefab_xb35_airstripval;
			prefab_xb35_gun = prefab_xb35_gunval;
			prefab_xb35_gun_kaput = prefab_xb35_gunkaputval;
			prefab_xb35_engine_hit = prefab_xb35_engine_hitval;
			prefab_xb35_engine_kaput = prefab_xb35_engine_kaputval;
			prefab_xb35_propeller = prefab_xb35_propellerval;
			prefab_xb35_propeller2 = prefab_xb35_propeller2val;
			if(globals.storymode)	{
				xb35 = new Xb35[A_XB35_INLEVEL];
				for(int xbctr = 0 ; xbctr < A_XB35_INLEVEL ; xbctr++)	{
					xb35[xbctr] = new Xb35();
				}
				xb35pool = new GameObject[A_XB35_POOL];
				sr_xb35pool = new SpriteRenderer[A_XB35_POOL];
				for(int ctr2 = 0 ; ctr2 < A_XB35_POOL ; ctr2++)	{
					xb35pool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35pool[ctr2].transform.parent = layer_xb35.transform;
					xb35pool[ctr2].SetActive(false);
					sr_xb35pool[ctr2] = xb35pool[ctr2].GetComponent<SpriteRenderer>();
				}
				// Hit and destroyed overlays for each engine slot are created without a parent.
				// MUpdate parents them to the bomber object when they are drawn.
				xb35_enginehitpool = new GameObject[A_XB35ENGINE_POOL];
				xb35_enginekaputpool = new GameObject[A_XB35ENGINE_POOL];
				for(int ctr2 = 0 ; ctr2 < A_XB35ENGINE_POOL ; ctr2++)	{
					xb35_enginehitpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_engine_hit, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_enginehitpool[ctr2].SetActive(false);
					xb35_enginekaputpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_engine_kaput, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_enginekaputpool[ctr2].SetActive(false);
				}
				xb35_gunpool = new GameObject[A_XB35GUN_POOL];
				sr_xb35_gunpool = new SpriteRenderer[A_XB35GUN_POOL];
				for(int ctr2 = 0 ; ctr2 < A_XB35GUN_POOL ; ctr2++)	{
					xb35_gunpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_gun, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_gunpool[ctr2].SetActive(false);
					sr_xb35_gunpool[ctr2] = new SpriteRenderer();
					sr_xb35_gunpool[ctr2] = xb35_gunpool[ctr2].GetComponent<SpriteRenderer>();
				}
				xb35_gunkaputpool = new GameObject[A_XB35GUN_POOL];
				for(int ctr2 = 0 ; ctr2 < A_XB35GUN_POOL ; ctr2++)	{
					xb35_gunkaputpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_gun_kaput, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_gunkaputpool[ctr2].SetActive(false);
				}
				xb35_airstrippool = new GameObject[A_XB35AIRSTRIP_POOL];
				for(int ctr2 = 0 ; ctr2 < A_XB35AIRSTRIP_POOL ; ctr2++)	{
					xb35_airstrippool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_airstrip, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_airstrippool[ctr2].SetActive(false);
				}
				xb35_propellerpool = new GameObject[A_XB35ENGINE_POOL];
				xb35_propeller2pool = new GameObject[A_XB35ENGINE_POOL];
				for(int ctr2 = 0 ; ctr2 < A_XB35ENGINE_POOL ; ctr2++)	{
					xb35_propellerpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_propeller, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_propellerpool[ctr2].SetActive(false);
					xb35_propeller2pool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_xb35_propeller2, 
						new Vector2(0, 0), 
						Quaternion.identity);
					xb35_propeller2pool[ctr2].SetActive(false);
				}
				xb35posz = layer_xb35.transform.position.z;
			}
		}
        // Zeppelins follow the same pattern as the bombers, again only in story mode.
        if(levelhaszeps)	{
			layer_zep = layer_zepval;
	        prefab_zep = prefab_zepval;
			prefab_zep_gun = prefab_zep_gunval;
			prefab_zep_gun_kaput = prefab_zep_gunkaputval;
			prefab_zep_engine_hit = prefab_zep_engine_hitval;
			prefab_zep_engine_kaput = prefab_zep_engine_kaputval;
			prefab_zep_propeller = prefab_zep_propellerval;
			prefab_zep_propeller2 = prefab_zep_propeller2val;
			if(globals.storymode && levelhaszeps)	{
				zep = new Zeppelin[A_ZEP_INLEVEL];
				for(int zepctr = 0 ; zepctr < A_ZEP_INLEVEL ; zepctr++)	{
					zep[zepctr] = new Zeppelin();
				}
				zeppool = new GameObject[A_ZEP_POOL];
				sr_zeppool = new SpriteRenderer[A_ZEP_POOL];
				for(int ctr2 = 0 ; ctr2 < A_ZEP_POOL ; ctr2++)	{
					zeppool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zeppool[ctr2].transform.parent = layer_zep.transform;
					zeppool[ctr2].SetActive(false);
					sr_zeppool[ctr2] = zeppool[ctr2].GetComponent<SpriteRenderer>();
				}
				zep_enginehitpool = new GameObject[A_ZEPENGINE_POOL];
				zep_enginekaputpool = new GameObject[A_ZEPENGINE_POOL];
				for(int ctr2 = 0 ; ctr2 < A_ZEPENGINE_POOL ; ctr2++)	{
					zep_enginehitpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep_engine_hit, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zep_enginehitpool[ctr2].SetActive(false);
					zep_enginekaputpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep_engine_kaput, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zep_enginekaputpool[ctr2].SetActive(false);
				}
				zep_gunpool = new GameObject[A_ZEPGUN_POOL];
				sr_zep_gunpool = new SpriteRenderer[A_ZEPGUN_POOL];
				for(int ctr2 = 0 ; ctr2 < A_ZEPGUN_POOL ; ctr2++)	{
					zep_gunpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep_gun, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zep_gunpool[ctr2].SetActive(false);
					sr_zep_gunpool[ctr2] = zep_gunpool[ctr2].GetComponent<SpriteRenderer>();
				}
				zep_gunkaputpool = new GameObject[A_ZEPGUN_POOL];
				for(int ctr2 = 0 ; ctr2 < A_ZEPGUN_POOL ; ctr2++)	{
					zep_gunkaputpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep_gun_kaput, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zep_gunkaputpool[ctr2].SetActive(false);
				}
				zep_propellerpool = new GameObject[A_ZEPENGINE_POOL];
				zep_propeller2pool = new GameObject[A_ZEPENGINE_POOL];
				for(int ctr2 = 0 ; ctr2 < A_ZEPENGINE_POOL ; ctr2++)	{
					zep_propellerpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep_propeller, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zep_propellerpool[ctr2].SetActive(false);
					zep_propeller2pool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
						prefab_zep_propeller2, 
						new Vector2(0, 0), 
						Quaternion.identity);
					zep_propeller2pool[ctr2].SetActive(false);
				}
				zepposz = layer_zep.transform.position.z;
			}
		}
		// The player's electrocution sprite is needed both for the UFO sequence and for the
		// scripted shock in bomber levels. The UFO, its lightning and the UFO's own electrocution
		// exist only in UFO levels, the last drawn 1.15 times larger.
		if(levelhasufo || levelhasxbs)	{
				prefab_electrocute = prefab_electrocuteval;
			if(levelhasufo)	{
				prefab_ufo = prefab_ufoval;
				prefab_lighting = prefab_lightingval;
				go_ufo = (GameObject)UnityEngine.Object.Instantiate(
					prefab_ufo,
					new Vector2(0,0),
					Quaternion.identity);
				go_ufo.SetActive(false);
				sr_go_ufo = go_ufo.GetComponent<SpriteRenderer>();
				go_ufo_lighting = (GameObject)UnityEngine.Object.Instantiate(
					prefab_lighting,
					new Vector2(0,0),
					Quaternion.identity);
				go_ufo_lighting.SetActive(false);
				go_ufo_electrocute_ufo = (GameObject)UnityEngine.Object.Instantiate(
					prefab_electrocute,
					new Vector2(0,0),
					Quaternion.identity);
				go_ufo_electrocute_ufo.gameObject.transform.localScale = new Vector3(1.15f, 1.15f, 1f);
				go_ufo_electrocute_ufo.SetActive(false);
			}
			go_ufo_electrocute_player = (GameObject)UnityEngine.Object.Instantiate(
				prefab_electrocute,
				new Vector2(0,0),
				Quaternion.identity);
			go_ufo_electrocute_player.SetActive(false);
			ufoupgradedplayer = false;
		}
        // V2 levels get 8 drawable slots, each with a ground shadow, and av2s rockets. Each rocket
        // is initialised with its index modulo the pool size; rocket 13, for example, gets 5.
        if(levelhasv2s)	{
            v2interaction = 0;
            nextv2 = 0;
            v2littlewave = 0;
            prefab_v2 = prefab_v2val;
            layer_v2 = layer_v2val;
            for(int ctr2 = 0 ; ctr2 < A_V2_POOL ; ctr2++)	{
                v2pool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
                    prefab_v2, 
                    new Vector2(0, 0), 
                    Quaternion.identity);
                v2pool[ctr2].transform.parent = layer_v2.transform;
                v2pool[ctr2].SetActive(false);
                sr_v2pool[ctr2] = v2pool[ctr2].GetComponent<SpriteRenderer>();
                
                v2shadowgrpool[ctr2] = (GameObject)UnityEngine.Object.Instantiate(
                    prefab_v2, 
                    new Vector2(0, 0), 
                    Quaternion.identity);
                v2shadowgrpool[ctr2].transform.parent = layer_shadows_gr.transform;
                v2shadowgrpool[ctr2].SetActive(false);
                sr_v2shadowgrpool[ctr2] = v2shadowgrpool[ctr2].GetComponent<SpriteRenderer>();
            }
            v2posz = layer_v2.transform.position.z;
            v2rockets = new V2rocket[av2s];
        	for(int ctr2 = 0 ; ctr2 < av2s ; ctr2++)	{
        		v2rockets[ctr2] = new V2rocket();
				v2rockets[ctr2].Init(ctr2%A_V2_POOL);
        	}
        }
        
        playerdied = 0;
    }
    
	/// <summary>
	/// Builds the planes array. names and side must have aplayersval entries, and iamval is the
	/// local player's index. Side sizes and AI level come from the level table, and each side is
	/// raised to at least its number of listed players. Example: level 1 with one allied player
	/// gives 2 allies and 7 axis, so planes[0] is the player, planes[1] allied AI and planes[2..8]
	/// axis AI, with alliesPID {0,1} and axisPID {2..8}.
	/// </summary>
	public void SetupPlanes(int alliesplanes, int aaxisplanes, int aplayersval, string[] names, int[] side, int iamval, int levelsize, int intellevel)
    {
		bool playerfound = false;
        int listalliesplanes = 0;
        int listaaxisplanes = 0;
		iam = iamval;
		aplayers = aplayersval;
		players = new Player[aplayers];

		for(int ctr = 0 ; ctr < aplayers ; ctr++)	{
			players[ctr].name = names[ctr];
			players[ctr].side = side[ctr];
			if(players[ctr].side == SIDE_ALLIES)	{
                listalliesplanes++;
			} else {
				// Marks that the local player is on the axis side; nothing reads playerfound. The
				// assignment loop below sets playerisaxis for the local player.
				if(ctr == iam)	{
					playerfound = true;
				}
                listaaxisplanes++;
			}
		}

		if(globals.playinglevel == globals.LEVEL_1_ONPATROL)	{
			intellevel = 2;
			aallies = 2;
			aaxis = 7;
		} else if(globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)	{
			intellevel = 1;
			aallies = 8;
			aaxis = 14;
		} else if(globals.playinglevel == globals.LEVEL_3_V2ATTACK)	{
			intellevel = 2;
			aallies = 2;
			aaxis = 5;
		} else if(globals.playinglevel == globals.LEVEL_4_BIGOFFENSE)	{
			intellevel = 2;
			aallies = 8;
			aaxis = 29;
		} else if(globals.playinglevel == globals.LEVEL_5_BLITZ)	{
			intellevel = 6;
			aallies = 6;
			aaxis = 14;
		} else if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
			intellevel = 1;
			aallies = 14;
			aaxis = 130;
		}
		// A side never has fewer slots than listed players; 3 allied players in level 1, for
		// example, raise aallies from 2 to 3.
		if(aallies < listalliesplanes)	{
			aallies = listalliesplanes;
		}
		if(aaxis < listaaxisplanes)	{
			aaxis = listaaxisplanes;
		}
		aplanes = aallies + aaxis;
		
		planes = new Plane[aplanes];
		for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
			planes[ctr] = new Plane();
		}
		asenemy = new int[aallies];
		int ctr1 = 0;
		alliesPID = new int[aallies];
		axisPID = new int[aaxis];
		int ctr2 = 0;
		int ctr3 = 0;
		
		// Listed players take the first slots. ctr1 advances once per pass, so it equals ctr, and
		// playerid is the plane's index within its side.
		for(int ctr = 0 ; ctr < aplayers ; ctr++)	{
			int playerid = 0;
			if(players[ctr1].side == SIDE_ALLIES)	{
				alliesPID[ctr2] = ctr1;
				playerid = ctr2;
                ctr2++;
				if(ctr1 == iam)	{
					playerisaxis = false;
				}
			} else {
                axisPID[ctr3] = ctr1;
                playerid = ctr3;
                ctr3++;
				if(ctr1 == iam)	{
					playerisaxis = true;
				}
			}
	        // The fourth argument is true for listed players and false for the AI fill below; the
	        // spawn point is drawn per side.
	        planes[ctr1].Init(playerid, (ctr1 == iam), (players[ctr1].side == SIDE_AXIS), true, spawnpointmanagement.newSpawnPoint(players[ctr1].side, levelsize), intellevel);

			ctr1++;
        }
	
		// Allied AI fills the remaining allied slots. The first 16 of them get waypoint offsets 0
		// to 15, one each.
		for(int ctr = 0 ; ctr < (aallies-listalliesplanes) ; ctr++)	{
	        planes[ctr1].Init(ctr2, false, false, false, spawnpointmanagement.newSpawnPoint(SIDE_ALLIES, levelsize), intellevel);
	        if(ctr < 16)	{
				planes[ctr1].setWaypointoffset(ctr);
			}
	        alliesPID[ctr2] = ctr1;
	        ctr2++;
			ctr1++;
        }
		// Axis AI takes the remaining slots up to aplanes.
		for(int ctr = 0 ; ctr < (aaxis-listaaxisplanes) ; ctr++)	{
	        planes[ctr1].Init(ctr3, false, true, false, spawnpointmanagement.newSpawnPoint(SIDE_AXIS, levelsize), intellevel);
	        axisPID[ctr3] = ctr1;
	        ctr3++;
			ctr1++;
        }
        
        if(globals.storymode)	{
			int aaxisctr = 0;
			// In story mode only the first 30 axis fighters are active; the rest are switched off.
			// AI level rises with position in the axis order.
			for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
				if(planes[ctr].isAxis)	{
					if(aaxisctr >= 30)	{
						planes[ctr].setActive(false);
					} else {
						// Tiers follow axis order. In die-hard mode, level 6 uses 3 up to index
						// 15, 5 from 16 to 23 and 6 above. In normal mode, level 4 keeps the table
						// value up to 15, uses 2 from 16 to 22 and 3 from 23. Listed axis players
						// are counted in this order too, and normal-mode level 5 keeps the table
						// value for every plane.
						if(globals.diehardunlocked && globals.diehardmode)	{
							if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
								if(aaxisctr > 23)	{
									planes[ctr].doIntelLevel(6);
								} else if(aaxisctr > 15)	{
									planes[ctr].doIntelLevel(5);
								} else {
									planes[ctr].doIntelLevel(3);
								}
							} else if(globals.playinglevel == globals.LEVEL_5_BLITZ)	{
								planes[ctr].doIntelLevel(7);
							} else if(globals.playinglevel == globals.LEVEL_4_BIGOFFENSE)	{
								if(aaxisctr > 22)	{
									planes[ctr].doIntelLevel(5);
								} else if(aaxisctr > 15)	{
									planes[ctr].doIntelLevel(4);
								} else {
									planes[ctr].doIntelLevel(3);
								}
							} else if(globals.playinglevel == globals.LEVEL_3_V2ATTACK)	{
								if(aaxisctr > 3)	{
									planes[ctr].doIntelLevel(5);
								} else if(aaxisctr > 2)	{
									planes[ctr].doIntelLevel(4);
								} else {
									planes[ctr].doIntelLevel(3);
								}
							} else if(globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)	{
								if(aaxisctr > 13)	{
									planes[ctr].doIntelLevel(5);
								} else if(aaxisctr > 7)	{
									planes[ctr].doIntelLevel(4);
								} else {
									planes[ctr].doIntelLevel(3);
								}
							} else if(globals.playinglevel == globals.LEVEL_1_ONPATROL)	{
								if(aaxisctr > 4)	{
									planes[ctr].doIntelLevel(4);
								}
							}
						} else {
							if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
								if(aaxisctr > 20)	{
									planes[ctr].doIntelLevel(2);
								}
							} else if(globals.playinglevel == globals.LEVEL_4_BIGOFFENSE)	{
								if(aaxisctr > 22)	{
									planes[ctr].doIntelLevel(3);
								} else if(aaxisctr > 15)	{
									planes[ctr].doIntelLevel(2);
								}
							} else if(globals.playinglevel == globals.LEVEL_3_V2ATTACK)	{
								if(aaxisctr > 3)	{
									planes[ctr].doIntelLevel(4);
								} else if(aaxisctr > 2)	{
									planes[ctr].doIntelLevel(3);
								}
							} else if(globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)	{
								if(aaxisctr > 13)	{
									planes[ctr].doIntelLevel(3);
								} else if(aaxisctr > 7)	{
									planes[ctr].doIntelLevel(2);
								}
							} else if(globals.playinglevel == globals.LEVEL_1_ONPATROL)	{
								if(aaxisctr > 4)	{
									planes[ctr].doIntelLevel(2);
								}
							}
						}
						aaxisctr++;
					}
				}
			}
						
			// Fixed start positions per level. The arrays were sized in Init, so the indices used
			// here must stay below A_ZEP_INLEVEL and A_XB35_INLEVEL for that level.
			if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
		        xb35[0].Init(0, new Vector2(0f, 50f), 0);
		        xb35[1].Init(1, new Vector2(40f, 80f), 0);
				zep[0].Init(0, new Vector2(-50, 100f), 0);
		        zep[1].Init(1, new Vector2(-25, 125f), 0);
		        zep[2].Init(2, new Vector2(0, 105f), 0);
		        zep[3].Init(3, new Vector2(25, 135f), 0);
		        zep[4].Init(4, new Vector2(50, 175f), 0);
		        zep[5].Init(5, new Vector2(75f, 90f), 0);
	        } else if(globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)	{
				zep[0].Init(0, new Vector2(-7f, 20f), 0);
	        } else if(globals.playinglevel == globals.LEVEL_4_BIGOFFENSE)	{
				zep[0].Init(0, new Vector2(-5f, 25f), 0);
				zep[1].Init(1, new Vector2(17, 35f), 0);
				zep[2].Init(2, new Vector2(9, 28f), 0);
	        }
			// The UFO exists only for this level and starts inactive at (0, 250). activateUfo or
			// the timed check in MUpdate turns it on.
			if(globals.playinglevel == globals.LEVEL_5_BLITZ)	{
		        ufo_interaction = 0;
		        ufo_interaction_timer = 0f;
		        ufo = new Ufo();
				ufo.Init(0, false, true, false, new Vector2(0f, 250f), 5);
				ufo.setActive(false);
	        }
        }
		// Level 6 schedules a 3 s shock on the player at a random time 10 to 30 s into the level;
		// MUpdate carries it out.
		if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
			doelectrocuteplayerstart = randomNumber(10f, 30f);
			doelectrocuteplayerend = doelectrocuteplayerstart + 3f;
			doelectrocuteplayer = 1;
		}
    }
    
    /// <summary>
    /// Starts the engine loop unless sound effects are off. MUpdate also calls playEngine every
    /// frame under the same check.
    /// </summary>
    public void PlayPlaneEngine()
    {
		if(!globals.nosfx)	{
			AudioManagement.Instance.playEngine();
		}
    }

    public void StopPlaneEngine()
    {
        AudioManagement.Instance.stopEngine();
    }
    
	/// <summary>
	/// Returns null until SetupPlanes has built planes.
	/// </summary>
	public Plane getPlayer()
	{
		if(planes != null)	{
			return planes[iam];
		}
		return null;
	}
	
	/// <summary>
	/// Drops the player and plane lists; getPlayer then returns null.
	/// </summary>
	public void Destroy()
	{
		if(players != null)	{
			players = null;
		}
		if(planes != null)	{
			planes = null;
		}
	}
	
	/// <summary>
	/// UnityEngine.Random.Range with floats can return either bound.
	/// </summary>
	private float randomNumber(float low = 0, float high = 1)
	{
		return UnityEngine.Random.Range(low,high);
	}
	
	/// <summary>
	/// Upgrades the planes at indices below aallies. With the SetupPlanes order, these are the
	/// allied planes only when no listed player is on the axis side.
	/// </summary>
	public void upgradeAllies()
	{
		for(int ctr = 0 ; ctr < aallies ; ctr++)	{
			planes[ctr].doUpgrades(false);
		}
	}
	
	/// <summary>
	/// Runs one frame of the level, and the order matters. All pools are hidden first. Planes, V2s,
	/// bombers, zeppelins and the UFO are then updated and drawn into the next free pool slots,
	/// while the dead and enemy counts are rebuilt from zero. The scripted events, win and loss
	/// checks, achievements and HUD run last, on those counts.
	/// </summary>
	public void MUpdate(MInputState inputstate, ParticleManagement particlemanagement)
    {
        if(upgradepointsleft > 0 && !upgradebtnvisible)	{
            upgradebtnvisible = true;
            GameManagement.Instance.showUpgradeTouchButton(true);
        }
        
        bool                       needcamerachange = false;
        int                        message = -1;
        int                        warning = -1;
        int                        graphics = globals.graphicdetaillevel;
        float                      timefactor = globals.timespeed;
        // Step time is deltaTime scaled by the time speed. Example: deltaTime 0.02 with timespeed
        // 0.5 gives 0.01 s of play time.
        float                      refreshtime = Time.deltaTime * timefactor;
        playtime = playtime + refreshtime;
        
		if(!globals.nosfx)	{
			AudioManagement.Instance.playEngine();
		}
        
        // Sound flags are cleared here, set by the craft updates below, and played once at the
        // end, so many shooters make one sound per frame.
        globals.enemyshooting = false;
        globals.enemycanon = false;
        globals.enemygettinghit = false;
        
        // Every pooled object is hidden and its counter zeroed; anything not shown again below
        // stays hidden this frame.
        for(int ctr = 0 ; ctr < A_PLANES_POOL ; ctr++)	{
			planepool[ctr].SetActive(false);
			planeshadowpool[ctr].SetActive(false);
			planeshadowgrpool[ctr].SetActive(false);
		}
		aplaneactive = 0;

        for(int ctr = 0 ; ctr < A_LOCATOR_POOL ; ctr++)	{
			locatorpool[ctr].SetActive(false);
		}
		alocatoractive = 0;
        for(int ctr = 0 ; ctr < A_ROCKETS_POOL ; ctr++)	{
			rocketspool[ctr].SetActive(false);
		}
		arocketsactive = 0;

        // onstage turns false once the plane or V2 pool is full. Later craft are still updated but
        // not drawn.
        bool onstage = true;
        int deadallies = 0;
        int deadaxis = 0;
        int enemiesinlevel = 0;
        Vector2 playerpos = new Vector2();
        Vector2 vel = new Vector2();
        
        // Fallbacks in case the player's plane is inactive: full life and boost, so no warning
        // shows.
        float life = 100f;
        float boosttank = 100f;
        float stabilizeangle = 0f;
        bool gotrocket = false;
        
		for(int ctr = 0 ; ctr < aallies ; ctr++)	{
        	asenemy[ctr] = 0;
        }
        
		if(levelhasufo)	{
			go_ufo.SetActive(false);
			go_ufo_lighting.SetActive(false);
			go_ufo_electrocute_ufo.SetActive(false);
	        go_ufo_electrocute_player.SetActive(false);
			
			ufoactive = ufo.isActive;
		}

        for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
			if(planes[ctr].isActive)	{
				Plane upd = planes[ctr];
				bool enemy = true;
				bool crashed = upd.isCrashed();
				bool doRender = upd.stillRender(playtime);
				bool isaxisplane = upd.isAxisPlane();
				// Input goes to the local player's plane only. fire2 and fire3 are cleared after
				// use, so a turn or loop runs once per press; fire1, jump and fire4 act while
				// held.
				if(ctr == iam)	{
                    gotrocket = upd.isRocketActive();
                    // While the player's rocket flies, it is handed to the other craft through
                    // rockets. Once it is gone, time speed returns to 1.
                    if(gotrocket)	{
                        rockets[arocketsactive] = upd.getRocket();
                        arocketsactive++;
                        if(arocketsactive > A_ROCKETS_POOL)	{
                            arocketsactive = A_ROCKETS_POOL;
                        }
                    } else {
                        globals.timespeed = 1f;
                    }
                    upd.MoveHorizontal(inputstate.horizontal);
                    upd.MoveVertical(inputstate.vertical);

					if(inputstate.fire1)	{
                        upd.setFire(true);
                    } else {
                        upd.setFire(false);
                    }
                    
                    if(inputstate.fire2)	{
                        upd.doTurn(false);
                        inputstate.fire2 = false;
                    }

                    if(inputstate.fire3)	{
                        upd.doLooping();
                        inputstate.fire3 = false;
                    }

                    if(inputstate.jump)	{
                        upd.setBoost(true);
                    } else {
                        upd.setBoost(false);
                    }

                    if(inputstate.fire4)	{
                        upd.launchRocket(playtime, upd.getAngle(), upd.getPos(), upd.getEnemy());
                    } else {
                        upd.rocketLaunchClear();
                    }
                    
                    if(inputstate.doubleright)	{
                        upd.doEvasiveRight();
                    }
                    if(inputstate.doubleleft)	{
                        upd.doEvasiveLeft();
                    }
                    if(inputstate.zoom!=0f)	{
						GameManagement.Instance.addCameraZoom(inputstate.zoom*5f);
                    }
                }
				// An active plane on the other side counts toward enemiesinlevel even after it
				// crashes, so the total stays fixed while deadaxis or deadallies grows. Axis
				// planes are checked against allied bullets only while not crashed; allied planes
				// are always checked against axis bullets.
				if(isaxisplane)	{
					if(!playerisaxis && enemy)	{
						enemiesinlevel++;
					}
					if(doRender)	{
			            upd.MUpdate(timefactor, playtime, planes, alliesPID, axisPID);
			            if(!crashed)	{
							particlemanagement.checkAlliesBullets(upd);
						}
					}
				} else {
					if(playerisaxis && enemy)	{
						enemiesinlevel++;
					}
					if(doRender)	{
			            upd.MUpdate(timefactor, playtime, planes, alliesPID, axisPID);
						particlemanagement.checkAxisBullets(upd);
					}
				}
				float planez = planeposz;
				float shadowz = shadowposz;
				
				bool exploded = upd.isExploded();
				bool launched = upd.isLaunching();
				float angle = upd.getAngle();
				if(ctr == iam)	{
					stabilizeangle = angle;

					camerarot = upd.getCameraRotation();

					playerpos = upd.getPos();
					globals.playerx = playerpos.x;
					globals.playery = playerpos.y;
					vel = new Vector2(upd.getVelocityX(), upd.getVelocityY());
					life = upd.getLife();
					boosttank = upd.getBoostTank();

					// When the player's plane is lost, the first active, alive AI plane on the
					// same side is chosen once. It is made immortal and given the player's score,
					// rank, achievements 1 to 9 and kills.
					if(crashed || life <= 0f)	{
						if(!gameover)	{
							if(!becomenewplayer)	{
								bool newenemy = false;
								if(upd.isAxisPlane())	{
									newenemy = true;
								}
								for(int ctr2b = 0 ; ctr2b < aplanes ; ctr2b++)	{
									if(planes[ctr2b].isActive && planes[ctr2b].isAlive() && planes[ctr2b].isAxisPlane()==newenemy && !planes[ctr2b].isHuman)	{
										newplayerid = ctr2b;
										becomenewplayer = true;
										planes[ctr2b].setImmortal();
										planes[ctr2b].setScore(upd.getScore());
										planes[ctr2b].setRank(upd.getRank());
										for(int hitctr = 1 ; hitctr <= 9 ; hitctr++)	{
											planes[ctr2b].copyAchievement(hitctr, upd.getAchievement(hitctr));
										}
										planes[ctr2b].setKills(upd.getKills());
										break;
									}
								}
							}
							// Timeline after death: nothing for 3 s, then
							// TAKINGOVER1/2/3 for 1 s each; at 6 s control switches. Example: at
							// 4.5 s the second message shows. If no candidate was found, the
							// counter keeps running but nothing switches.
							float starttime = 3f;
							float duration = 1f;
							takingoverctr = takingoverctr + refreshtime;
							if(becomenewplayer && takingoverctr > starttime)	{
					            if(takingoverctr < starttime+duration)	{
									message = MSG_TAKINGOVER1;
								} else if(takingoverctr < starttime+duration+duration)	{
									message = MSG_TAKINGOVER2;
								} else if(takingoverctr < starttime+duration+duration+duration)	{
									message = MSG_TAKINGOVER3;
				        		} else {
									takingoverctr = 0f;
									message = 0;
									if(becomenewplayer)	{
										planes[iam].stopBeingPlayer();
										iam = newplayerid;
										planes[iam].becomePlayer();
										planes[iam].setMortal();
										becomenewplayer = false;
										playerdied++;
										changeGameDifficulty(false);

										// Level 6 reschedules the scripted shock: 5 s after the
										// first takeover, 10 s after the second, then 10 to 30 s
										// at random.
										if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
											if(playerdied==1)	{
												doelectrocuteplayerstart = playtime+5f;
											} else if(playerdied==2)	{
												doelectrocuteplayerstart = playtime+10f;
											} else {
												doelectrocuteplayerstart = playtime+randomNumber(10f, 30f);
											}
											doelectrocuteplayerend = doelectrocuteplayerstart + 3f;
											doelectrocuteplayer = 1;
										}
									}
								}
							}
						}
					}
				}
				// Crashed craft are drawn on the crash layer and counted as dead every frame, so
				// deadaxis and deadallies are running totals.
				if(crashed)	{
					planez = crashposz;
					if(isaxisplane)	{
						deadaxis++;
					} else {
						deadallies++;
					}
				} else {
					// Limits chasers. Each alive axis plane with a target adds one to asenemy for
					// that target. If the count exceeds ASENEMYLIMIT, or the target is the player
					// while the UFO is on camera, the plane drops the target and picks a manoeuvre
					// by a 0–100 draw split into four equal bands. With limit 3, the fourth chaser
					// in plane order breaks off, and a draw of 60 makes it loop. Chasers within
					// the limit that target the player get waypoint offsets 0, 1 and 2.
					if(isaxisplane)	{
						IKillable enemy2 = upd.getEnemy();
						if(enemy2!=null)	{
							int enemyid = enemy2.myId();
							bool othersarewatching = false;
							if(ufoactive && enemyid == iam && ufo.getOnCamera())	{
								othersarewatching = true;
							}
							asenemy[enemyid]++;
							if(asenemy[enemyid] > ASENEMYLIMIT || othersarewatching)	{
								upd.setEnemy(null);
								float rand = randomNumber(0f, 100f);
								if(rand > 75f)	{
									upd.doTurn(false);
								} else if(rand > 50f)	{
									upd.doLooping();
								} else if(rand > 25f)	{
									upd.doEvasiveLeft();
								} else {
									upd.doEvasiveRight();
								}
							} else {
								if(enemy2.isThePlayer())	{
									upd.setWaypointoffset(asenemy[enemyid]-1);
								}
							}
						}
					}
				}
				// A fighter still launching from a bomber is drawn just above that bomber's layer.
				// enemy is cleared only after the count above, so it is still counted as an enemy.
				if(launched)	{
					planez = xb35posz+upd.getXb35id()+0.1f;
					shadowz = planez+0.1f;
					enemy = false;
				}
				bool evading = upd.isEvading();
				// Two camera tests are made: relcamera on the position itself, and relcamerashort
				// on the position times 0.2, which is where the ground shadow is drawn. Either one
				// takes a pool slot, so a plane that is off screen can still show its ground
				// shadow.
				if(doRender)	{
					Vector2 pos = upd.getPos();
                    Vector2 newpos = cameramanagement.getRelativePos(pos, upd.getChrashing(), upd.getDiePos(), true);
                    bool relcamera;
                    bool relcamerashort;

                    if(globals.camerarotate)	{
                        relcamerashort = cameramanagement.onSquareCamera(newpos*0.2f, 1f);
                    } else {
                        relcamerashort = cameramanagement.onCamera(newpos*0.2f, 1f);
                    }

                    if(globals.camerarotate)	{
                        relcamera = cameramanagement.onSquareCamera(newpos, 1f);
                    } else {
                        relcamera = cameramanagement.onCamera(newpos, 1f);
                    }

                    upd.setOnCamera(relcamera);

					if(onstage)	{
						if(relcamera || relcamerashort)	{
							if(isaxisplane)	{
								needcamerachange = true;
							}
							// Sprites face the other way, so 180° is added, except while evading.
							float flip = 180f;
							if(evading)	{
								flip = 0f;
							}
							Quaternion look = Quaternion.Euler (0f, 0f, angle+flip);
							int picframe = upd.getAnimationFrame();
							if(relcamera)	{
								planepool[aplaneactive].SetActive(true);
								planepool[aplaneactive].transform.position = new Vector3(newpos.x, newpos.y, planez);
								planepool[aplaneactive].transform.rotation = look;
								sr = sr_planepool[aplaneactive];
								// The material's shader is set every frame, so the hit flash lasts
								// exactly as long as beingHit returns true.
								if(upd.beingHit())	{
									sr.material.shader = shaderSpritesWhite;
								} else {
									sr.material.shader = shaderSpritesDefault;
								}
								afp.setSpriteRenderer(sr);
								afp.ChangeSprite(picframe);
							}
							// Shadows need graphic detail above 3, and the near shadow also needs
							// detail 5 and the plane on camera. While crashing, the shadows slide
							// by 0.075 and 0.05 per unit of crashing; a value of 2, for example,
							// gives +0.15 and +0.1.
							if(!crashed && graphics > 3)	{
                                float crashing = upd.isCrashing();
                                float crashwobbx = 0f;
                                float crashwobby = 0f;
                                if(crashing > 0f)	{
                                    crashwobbx = crashing*0.075f;
                                    crashwobby = crashing*0.05f;
                                }
                                if(relcamera && graphics == 5)	{
                                    planeshadowpool[aplaneactive].SetActive(true);
                                    planeshadowpool[aplaneactive].transform.position = new Vector3(newpos.x-0.2f+crashwobbx, newpos.y+0.25f+crashwobby, shadowz);
                                    planeshadowpool[aplaneactive].transform.rotation = look;
                                    afpshadow.setSpriteRenderer(sr_planeshadowpool[aplaneactive]);
                                    afpshadow.ChangeSprite(picframe);
    					    	}
								planeshadowgrpool[aplaneactive].SetActive(true);
								// The ground shadow sits at one fifth of the plane's screen
								// position, shifted by (-1, 0.9).
								planeshadowgrpool[aplaneactive].transform.position = new Vector3(newpos.x*0.2f-1f+crashwobbx, newpos.y*0.2f+0.9f+crashwobby, shadowgrposz);
								planeshadowgrpool[aplaneactive].transform.rotation = look;
								afpshadowgr.setSpriteRenderer(sr_planeshadowgrpool[aplaneactive]);
								afpshadowgr.ChangeSprite(picframe);
							}
							aplaneactive++;
							if(aplaneactive >= A_PLANES_POOL)	{
								Debug.LogError("Not enough plane prefabs available");
								onstage = false;
							}
						}
					}
					// Locator arrows for axis planes that are not on screen. onscreen uses a
					// tighter test than relcamera. A plane inside relcamera but off screen counts
					// as at the edge and uses arrow frames 4 higher.
					if(isaxisplane)	{
						int hudplusframe = 0;
						bool onscreen = false;
						bool atedge = false;
						if(relcamera)	{
							if(globals.camerarotate)	{
								onscreen = cameramanagement.onSquareCameraShort(newpos, 0f);
							} else {
								onscreen = cameramanagement.onCamera(newpos, -2f);
							}
							if(!onscreen && isaxisplane)	{
								atedge = true;
								hudplusframe = 4;
							}
						}
						if(!onscreen && !crashed)	{
	                        // Ordinary arrows stop 7 slots before the reserved ones; edge arrows
	                        // may use everything up to the reserved ones. Example: with 3
	                        // reserved, ordinary arrows stop at 10 in use and edge arrows at 17.
	                        if(alocatoractive < (A_LOCATOR_POOL-reservedlocators-7) || (atedge && alocatoractive < (A_LOCATOR_POOL-reservedlocators)))	{
							    int framenr = 1+hudplusframe;
							    // getCirclePos returns the arrow position and updates framenr
							    // through ref; 1 is then added for axis planes.
							    Vector2 locatorpos = cameramanagement.getCirclePos(newpos, 0f, 0.25f, ref framenr);
								if(upd.isAxisPlane())	{
									framenr++;
								}
							    locatorpool[alocatoractive].SetActive(true);
							    locatorpool[alocatoractive].transform.position = new Vector3(locatorpos.x, locatorpos.y, locatorposz);
							    afplocator.setSpriteRenderer(sr_locatorpool[alocatoractive]);
							    afplocator.ChangeSprite(framenr);
							    alocatoractive++;
							}
						}
					}
				}
			}
		}
		
        // Rocket slot i shows rockets[i] when it is on camera, turned to its angle plus 180°.
        for(int ctr2 = 0 ; ctr2 < arocketsactive ; ctr2++)	{
            Rocket rocket = rockets[ctr2];
            Vector2 rocketpos = rocket.getPos();
            Vector2 newrocketpos = cameramanagement.getRelativePos(rocketpos, 0f, Vector2.zero, true);
            bool onCamera; 
            if(globals.camerarotate)	{
                onCamera = cameramanagement.onSquareCamera(newrocketpos, 1f);
            } else {
                onCamera = cameramanagement.onCamera(newrocketpos, 1f);
            }
            rocket.setOnCamera(onCamera);
            if(onCamera)	{
				rocketspool[ctr2].SetActive(true);
				Quaternion look = Quaternion.Euler (0f, 0f, rocket.getAngle()+180f);
				afprockets.setSpriteRenderer(sr_rocketspool[ctr2]);
	            afprockets.ChangeSprite(rocket.getAnimationFrame());
				rocketspool[ctr2].transform.position = new Vector3(newrocketpos.x, newrocketpos.y, rocketsposz);
				rocketspool[ctr2].transform.rotation = look;
			}
        }
        // The player's indicator uses the next free rocket slot, with frame 33 at the player's
        // position.
        if(planes[iam].showIndicator() && arocketsactive < A_ROCKETS_POOL)	{
			rocketspool[arocketsactive].SetActive(true);
			afprockets.setSpriteRenderer(sr_rocketspool[arocketsactive]);
            afprockets.ChangeSprite(33);
            Vector2 rocketpos = planes[iam].getPos();
            Vector2 newrocketpos = cameramanagement.getRelativePos(rocketpos, 0f, Vector2.zero, true);
			rocketspool[arocketsactive].transform.position = new Vector3(newrocketpos.x, newrocketpos.y, rocketsposz);
        }
		
		// V2 pass: every active V2 counts as an enemy whichever side the player is on, its crashes
		// count in deadaxis, and aplaneactive restarts at 0 as the V2 slot index.
		if(levelhasv2s)	{
			for(int ctr2 = 0 ; ctr2 < A_V2_POOL ; ctr2++)	{
				v2pool[ctr2].SetActive(false);
				v2shadowgrpool[ctr2].SetActive(false);
			}
			aplaneactive = 0;
			for(int rocketsctr = 0 ; rocketsctr < av2s ; rocketsctr++)	{
				if(v2rockets[rocketsctr].isActive)	{
					V2rocket upd = v2rockets[rocketsctr];
					bool enemy = true;
					bool crashed = upd.isCrashed();
					bool doRender = upd.stillRender(playtime);
					if(enemy)	{
						enemiesinlevel++;
					}
					if(doRender)	{
						upd.MUpdate(timefactor, playtime, planes, alliesPID, axisPID, arocketsactive, rockets);
						if(!crashed)	{
							particlemanagement.checkAlliesBullets(upd);
						}
					}
					float planez = v2posz;

					bool exploded = upd.isExploded();
					bool launched = upd.isLaunching();
					float angle = upd.getAngle();
					if(crashed)	{
						planez = crashposz;
						deadaxis++;
					}
					if(doRender)	{
						Vector2 pos = upd.getPos();
						Vector2 newpos = cameramanagement.getRelativePos(pos, upd.getChrashing(), upd.getDiePos(), true);
						bool relcamerashort;
						bool relcamera;
						if(globals.camerarotate)	{
							relcamerashort = cameramanagement.onSquareCamera(newpos*0.2f, 1f);
						} else {
							relcamerashort = cameramanagement.onCamera(newpos*0.2f, 1f);
						}
						if(globals.camerarotate)	{
							relcamera = cameramanagement.onSquareCamera(newpos, 1f);
						} else {
							relcamera = cameramanagement.onCamera(newpos, 1f);
						}
						upd.setOnCamera(relcamera);
						if(onstage)	{
							if(relcamera || relcamerashort)	{
								needcamerachange = true;
								// V2 sprites point along the flight angle minus 90°.
								float flip = -90f;
								Quaternion look = Quaternion.Euler (0f, 0f, angle+flip);
								int picframe = upd.getAnimationFrame();
								float scale = upd.getScale();
								if(relcamera)	{
									v2pool[aplaneactive].SetActive(true);
									v2pool[aplaneactive].transform.position = new Vector3(newpos.x, newpos.y, planez);
									v2pool[aplaneactive].transform.rotation = look;
									v2pool[aplaneactive].transform.localScale = new Vector3(scale, scale, 0f);
									sr = sr_v2pool[aplaneactive];
									if(upd.beingHit())	{
										sr.material.shader = shaderSpritesWhite;
									} else {
										sr.material.shader = shaderSpritesDefault;
									}
									afpufo.setSpriteRenderer(sr);
									afpufo.ChangeSprite(picframe);
								}
								
								// Ground shadow only for frames below 8. Its distance from the
								// centre grows as the V2 shrinks: distance = 5 - 4*scale, so scale
								// 1 gives the plane factor of 0.2 and scale 0.5 gives 0.6.
								if(picframe < 8 && !crashed && graphics > 3)	{
                                    float distance = 0f;
                                    distance = 5f-4f*scale;
									v2shadowgrpool[aplaneactive].SetActive(true);
									v2shadowgrpool[aplaneactive].transform.position = new Vector3(newpos.x*(0.2f*distance)-1f, newpos.y*(0.2f*distance)+0.9f, shadowgrposz);
									v2shadowgrpool[aplaneactive].transform.rotation = look;
									v2shadowgrpool[aplaneactive].transform.localScale = new Vector3(scale, scale, 0f);
									afpufo.setSpriteRenderer(sr_v2shadowgrpool[aplaneactive]);
									afpufo.ChangeSprite(picframe+v2shadowoffset);
								}
								aplaneactive++;
								if(aplaneactive >= A_V2_POOL)	{
									Debug.LogError("Not enough v2 prefabs available");
									onstage = false;
								}
							}
						}
						// As for planes, a tighter on-screen test decides whether an arrow is
						// needed. V2 arrows stop at 12 in use and use frames 4 above the base.
						if(relcamera)	{
							if(globals.camerarotate)	{
								relcamera = cameramanagement.onSquareCameraShort(newpos, 0f);
							} else {
								relcamera = cameramanagement.onCamera(newpos, -2f);
							}
						}
						if(!relcamera && !crashed && alocatoractive < 12)	{
							int framenr = 1;
							Vector2 locatorpos = cameramanagement.getCirclePos(newpos, 0f, 0.25f, ref framenr);
							framenr += 4;
							locatorpool[alocatoractive].SetActive(true);
							locatorpool[alocatoractive].transform.position = new Vector3(locatorpos.x, locatorpos.y, locatorposz);
							afplocator.setSpriteRenderer(sr_locatorpool[alocatoractive]);
							afplocator.ChangeSprite(framenr);
							alocatoractive++;
						}
					}
				}
			}
		}
		
		// englinesplusminus records whether any bomber or zeppelin is on camera; it is passed to
		// engineFull.
		bool englinesplusminus = false;
		bool xb35ingame = false;
		// Bomber pass: the pools are hidden, and each bomber is updated with the player's rockets.
		// It counts as an enemy when the player is allied, and once crashed it counts in deadaxis
		// and axb35dead.
		if(levelhasxbs)	{
			for(int ctr2 = 0 ; ctr2 < A_XB35_POOL ; ctr2++)	{
				xb35pool[ctr2].SetActive(false);
			}
			for(int ctr2 = 0 ; ctr2 < A_XB35AIRSTRIP_POOL ; ctr2++)	{
				xb35_airstrippool[ctr2].SetActive(false);
			}
			for(int ctr2 = 0 ; ctr2 < A_XB35GUN_POOL ; ctr2++)	{
				xb35_gunpool[ctr2].SetActive(false);
				xb35_gunkaputpool[ctr2].SetActive(false);
			}
			for(int ctr2 = 0 ; ctr2 < A_XB35ENGINE_POOL ; ctr2++)	{
				xb35_enginehitpool[ctr2].SetActive(false);
				xb35_enginekaputpool[ctr2].SetActive(false);
				xb35_propellerpool[ctr2].SetActive(false);
				xb35_propeller2pool[ctr2].SetActive(false);
			}
			aplaneactive = 0;
			int xb35launchctr = 0;
			axb35dead = 0;
			for(int ctrxb35 = 0 ; ctrxb35 < A_XB35_INLEVEL ; ctrxb35++)	{
				Xb35 xb35upd = xb35[ctrxb35];
				xb35upd.MUpdate(timefactor, planes, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets);
				bool crashed = xb35upd.isCrashed();
				if(!playerisaxis)	{
					enemiesinlevel++;
				}
				if(!crashed)	{
					xb35ingame = true;
				} else {
					deadaxis++;
					axb35dead++;
				}
				if(!crashed && xb35upd.doRender())	{
					Vector2 pos = xb35upd.getPos();
					Vector2 newpos = cameramanagement.getRelativePos(pos, xb35upd.getChrashing(), xb35upd.getDiePos(), true);
					bool relcameravis;
					if(globals.camerarotate)	{
						relcameravis = cameramanagement.onSquareCamera(newpos*0.2f, 1f);
					} else {
						relcameravis = cameramanagement.onCamera(newpos*0.2f, 1f);
					}
					bool relcamera;
					// Bombers use a camera margin taken from globals instead of the 1 used for
					// planes.
					if(globals.camerarotate)	{
						relcamera = cameramanagement.onSquareCamera(newpos, globals.xb35cameraradius);
					} else {
						relcamera = cameramanagement.onCamera(newpos, globals.xb35cameraradius);
					}
					xb35upd.setOnCamera(relcamera);
					if(relcamera)	{
						englinesplusminus = true;
					}
					if(relcamera || relcameravis)	{
						needcamerachange = true;
						// Parts are parented to the bomber object, so they follow its position,
						// rotation and scale; only their local offsets are set here.
						if(relcamera)	{
							xb35pool[xb35launchctr].SetActive(true);
							xb35_airstrippool[xb35launchctr].SetActive(true);
							xb35_airstrippool[xb35launchctr].transform.parent = xb35pool[xb35launchctr].transform;
							xb35_airstrippool[xb35launchctr].transform.localPosition = new Vector3(0f, -4.25f, 0.25f);
							int ctr2 = xb35launchctr*2;
							for(int Gun = 0 ; Gun < A_XB35_GUNS ; Gun++)	{
								// Guns sit at x ±2.2. A live gun is pushed along its own y axis by
								// the recoil; a destroyed one shows the wreck with no recoil.
								float gunpos = 2.2f;
								if(Gun == 1)	{
									gunpos = -gunpos;
								}
								if(xb35upd.isShipPartAlive(SHIPPART_GUN, Gun))	{
									xb35_gunpool[ctr2+Gun].SetActive(true);
									sr = sr_xb35_gunpool[ctr2+Gun];
									if(xb35upd.isShipPartBeingHit(SHIPPART_GUN, Gun))	{
										sr.material.shader = shaderSpritesWhite;
									} else {
										sr.material.shader = shaderSpritesDefault;
									}
									xb35_gunpool[ctr2+Gun].transform.parent = xb35pool[xb35launchctr].transform;
									xb35_gunpool[ctr2+Gun].transform.localPosition = new Vector3(gunpos, 2.75f, -0.25f);
									Quaternion gunlook = Quaternion.Euler (0f, 0f, xb35upd.getGunAngle(Gun));
									xb35_gunpool[ctr2+Gun].transform.localRotation = gunlook;
									xb35_gunpool[ctr2+Gun].transform.Translate(0f, xb35upd.getGunRecoil(Gun), 0f);
								} else {
									xb35_gunkaputpool[ctr2+Gun].SetActive(true);
									xb35_gunkaputpool[ctr2+Gun].transform.parent = xb35pool[xb35launchctr].transform;
									xb35_gunkaputpool[ctr2+Gun].transform.localPosition = new Vector3(gunpos, 2.75f, -0.25f);
									Quaternion gunlook = Quaternion.Euler (0f, 0f, xb35upd.getGunAngle(Gun));
									xb35_gunkaputpool[ctr2+Gun].transform.localRotation = gunlook;
								}
							}
							// Engine offsets: engines 0 to 2 sit on one wing at x 2.85, 4.8 and
							// 6.8; engines 3 to 5 mirror them and move 0.1 further out, so engine
							// 4 is at (-4.9, -2.5). Propellers sit 1.4 below their engine.
							int ctr3 = xb35launchctr*A_XB35_ENGINES;
							for(int Engine = 0 ; Engine < A_XB35_ENGINES ; Engine++)	{
								float enginex = 0f;
								float enginey = 0f;
								switch(Engine)	{
								case 0:
								case 3:
									enginex = 2.85f;
									enginey = -2.35f;
									break;
								case 1:
								case 4:
									enginex = 4.8f;
									enginey = -2.5f;
									break;
								case 2:
								case 5:
									enginex = 6.8f;
									enginey = -2.5f;
									break;
								}
								if(Engine>=3)	{
									enginex = -enginex;
									enginex = enginex - 0.1f;
								}
								if(xb35upd.isShipPartAlive(SHIPPART_ENGINE, Engine))	{
									if(xb35upd.isShipPartBeingHit(SHIPPART_ENGINE, Engine))	{
										xb35_enginehitpool[ctr3+Engine].SetActive(true);
										xb35_enginehitpool[ctr3+Engine].transform.parent = xb35pool[xb35launchctr].transform;
										xb35_enginehitpool[ctr3+Engine].transform.rotation = xb35pool[xb35launchctr].transform.rotation;
										xb35_enginehitpool[ctr3+Engine].transform.localPosition = new Vector3(enginex, enginey, -0.25f);
									}
									if(propeller == 1)	{
										xb35_propellerpool[ctr3+Engine].SetActive(true);
										xb35_propellerpool[ctr3+Engine].transform.parent = xb35pool[xb35launchctr].transform;
										xb35_propellerpool[ctr3+Engine].transform.rotation = xb35pool[xb35launchctr].transform.rotation;
										xb35_propellerpool[ctr3+Engine].transform.localPosition = new Vector3(enginex, enginey-1.4f, -0.25f);
									} else if(propeller == 3)	{
										xb35_propeller2pool[ctr3+Engine].SetActive(true);
										xb35_propeller2pool[ctr3+Engine].transform.parent = xb35pool[xb35launchctr].transform;
										xb35_propeller2pool[ctr3+Engine].transform.rotation = xb35pool[xb35launchctr].transform.rotation;
										xb35_propeller2pool[ctr3+Engine].transform.localPosition = new Vector3(enginex, enginey-1.4f, -0.25f);
									}
								} else {
									xb35_enginekaputpool[ctr3+Engine].SetActive(true);
									xb35_enginekaputpool[ctr3+Engine].transform.parent = xb35pool[xb35launchctr].transform;
									xb35_enginekaputpool[ctr3+Engine].transform.rotation = xb35pool[xb35launchctr].transform.rotation;
									xb35_enginekaputpool[ctr3+Engine].transform.localPosition = new Vector3(enginex, enginey, -0.25f);
								}
							}
							Quaternion look = Quaternion.Euler (0f, 0f, xb35upd.getAngle()-90f);						
                            if(xb35upd.doScale())	{
                                float scale = xb35upd.getScale();
							    xb35pool[xb35launchctr].transform.localScale = new Vector3(scale, scale, 1f);
                            } else {
							    xb35pool[xb35launchctr].transform.localScale = Vector3.one;
                            }
							// Each bomber gets its own depth, xb35posz plus its index; fighters
							// launching from it are drawn at that depth plus 0.1.
							xb35pool[xb35launchctr].transform.position = new Vector3(newpos.x, newpos.y, xb35posz+ctrxb35);
							xb35pool[xb35launchctr].transform.rotation = look;
							xb35launchctr++;
							// The slot index wraps, so a third drawn bomber would reuse slot 0.
							if(xb35launchctr>=A_XB35_POOL)	{
								xb35launchctr = 0;
							}
						}
					}
					int hudplusframe = 0;
					bool onscreen = false;
					if(relcamera)	{
						if(globals.camerarotate)	{
							onscreen = cameramanagement.onSquareCameraShort(newpos, 0f);
						} else {
							onscreen = cameramanagement.onCamera(newpos, -2f);
						}
						if(!onscreen)	{
							hudplusframe = 4;
						}
					}
					// Bomber arrows use the base frame plus 2 and sit 0.2 in front of plane
					// arrows.
					if(!onscreen && !crashed && alocatoractive < A_LOCATOR_POOL)	{
						int framenr = 1+hudplusframe;
						Vector2 locatorpos = cameramanagement.getCirclePos(newpos, 0f, 0.25f, ref framenr);
						framenr += 2;
						locatorpool[alocatoractive].SetActive(true);
						locatorpool[alocatoractive].transform.position = new Vector3(locatorpos.x, locatorpos.y, locatorposz-0.2f);
						afplocator.setSpriteRenderer(sr_locatorpool[alocatoractive]);
						afplocator.ChangeSprite(framenr);
						alocatoractive++;
					}
				}
			}
		}

		// Zeppelin pass, with the same steps as the bombers but its own camera margin, part layout
		// and arrows.
		bool zeppelinsingame = false;
		if(levelhaszeps)	{
			for(int ctr2 = 0 ; ctr2 < A_ZEP_POOL ; ctr2++)	{
				zeppool[ctr2].SetActive(false);
			}
			for(int ctr2 = 0 ; ctr2 < A_ZEPGUN_POOL ; ctr2++)	{
				zep_gunpool[ctr2].SetActive(false);
				zep_gunkaputpool[ctr2].SetActive(false);
			}
			for(int ctr2 = 0 ; ctr2 < A_ZEPENGINE_POOL ; ctr2++)	{
				zep_enginehitpool[ctr2].SetActive(false);
				zep_enginekaputpool[ctr2].SetActive(false);
				zep_propellerpool[ctr2].SetActive(false);
				zep_propeller2pool[ctr2].SetActive(false);
			}
			int zeplaunchctr = 0;
			azepdead = 0;
			for(int ctrzep = 0 ; ctrzep < A_ZEP_INLEVEL ; ctrzep++)	{
				Zeppelin zepupd = zep[ctrzep];
				zepupd.MUpdate(timefactor, planes, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets, currentlevel);
				bool crashed = zepupd.isCrashed();
				if(!playerisaxis)	{
					enemiesinlevel++;
				}
				if(!crashed)	{
					zeppelinsingame = true;
				} else {
					deadaxis++;
					azepdead++;
				}
				if(!crashed && zepupd.doRender())	{
					Vector2 pos = zepupd.getPos();
					Vector2 newpos = cameramanagement.getRelativePos(pos, zepupd.getChrashing(), zepupd.getDiePos(), true);
					bool relcameravis;
					if(globals.camerarotate)	{
						relcameravis = cameramanagement.onSquareCamera(newpos*0.2f, 1f);
					} else {
						relcameravis = cameramanagement.onCamera(newpos*0.2f, 1f);
					}
					bool relcamera;
					if(globals.camerarotate)	{
						relcamera = cameramanagement.onSquareCamera(newpos, globals.zepcameraradius);
					} else {
						relcamera = cameramanagement.onCamera(newpos, globals.zepcameraradius);
					}
					zepupd.setOnCamera(relcamera);
					if(relcamera)	{
						englinesplusminus = true;
					}
					if(relcamera || relcameravis)	{
						needcamerachange = true;
						if(relcamera)	{
							zeppool[zeplaunchctr].SetActive(true);
							int ctr2 = zeplaunchctr*A_ZEP_GUNS;
							for(int Gun = 0 ; Gun < A_ZEP_GUNS ; Gun++)	{
								// Gun x offsets along the hull: -1.85, 1.03 and 3.6.
								float gunpos = -1.85f;
								if(Gun == 1)	{
									gunpos = 1.03f;
								} else if(Gun == 2)	{
									gunpos = 3.6f;
								}
								if(zepupd.isShipPartAlive(SHIPPART_GUN, Gun))	{
									zep_gunpool[ctr2+Gun].SetActive(true);
									sr = sr_zep_gunpool[ctr2+Gun];
									if(zepupd.isShipPartBeingHit(SHIPPART_GUN, Gun))	{
										sr.material.shader = shaderSpritesWhite;
									} else {
										sr.material.shader = shaderSpritesDefault;
									}
									zep_gunpool[ctr2+Gun].transform.parent = zeppool[zeplaunchctr].transform;
									zep_gunpool[ctr2+Gun].transform.localPosition = new Vector3(gunpos, 0.17f, -0.25f);
									Quaternion gunlook = Quaternion.Euler (0f, 0f, zepupd.getGunAngle(Gun));
									zep_gunpool[ctr2+Gun].transform.localRotation = gunlook;
									zep_gunpool[ctr2+Gun].transform.Translate(0f, zepupd.getGunRecoil(Gun), 0f);
								} else {
									zep_gunkaputpool[ctr2+Gun].SetActive(true);
									zep_gunkaputpool[ctr2+Gun].transform.parent = zeppool[zeplaunchctr].transform;
									zep_gunkaputpool[ctr2+Gun].transform.localPosition = new Vector3(gunpos, 0.17f, -0.25f);
									Quaternion gunlook = Quaternion.Euler (0f, 0f, zepupd.getGunAngle(Gun));
									zep_gunkaputpool[ctr2+Gun].transform.localRotation = gunlook;
								}
							}
							int ctr3 = zeplaunchctr*A_ZEP_ENGINES;
							for(int Engine = 0 ; Engine < A_ZEP_ENGINES ; Engine++)	{
                                float enginex = 0f;
                                float enginey = 0f;
			            		// Engines 0 and 1 sit on one side at y of about 1.6 to 1.7,
			            		// engines 2 and 3 on the other at about -1.7. Hit and destroyed
			            		// overlays sit 0.5 further along x, and propellers are turned 90°
			            		// locally.
			            		switch(Engine)	{
								case 2:
									enginex = -4.25f;
									enginey = -1.65f;
									break;
								case 3:
									enginex = -2.52f;
									enginey = -1.75f;
									break;
								case 0:
									enginex = -4.25f;
									enginey = 1.6f;
									break;
								case 1:
									enginex = -2.52f;
									enginey = 1.69f;
									break;
								}
								if(zepupd.isShipPartAlive(SHIPPART_ENGINE, Engine))	{
									if(zepupd.isShipPartBeingHit(SHIPPART_ENGINE, Engine))	{
										zep_enginehitpool[ctr3+Engine].SetActive(true);
										zep_enginehitpool[ctr3+Engine].transform.parent = zeppool[zeplaunchctr].transform;
										zep_enginehitpool[ctr3+Engine].transform.rotation = zeppool[zeplaunchctr].transform.rotation;
										zep_enginehitpool[ctr3+Engine].transform.localPosition = new Vector3(enginex+0.5f, enginey, -0.25f);
									}
									if(propeller == 1)	{
										zep_propellerpool[ctr3+Engine].SetActive(true);
										zep_propellerpool[ctr3+Engine].transform.parent = zeppool[zeplaunchctr].transform;
										zep_propellerpool[ctr3+Engine].transform.rotation = zeppool[zeplaunchctr].transform.rotation;
										zep_propellerpool[ctr3+Engine].transform.localRotation = Quaternion.Euler (0f, 0f, 90f);
										zep_propellerpool[ctr3+Engine].transform.localPosition = new Vector3(enginex, enginey, -0.25f);
									} else if(propeller == 3)	{
										zep_propeller2pool[ctr3+Engine].SetActive(true);
										zep_propeller2pool[ctr3+Engine].transform.parent = zeppool[zeplaunchctr].transform;
										zep_propeller2pool[ctr3+Engine].transform.rotation = zeppool[zeplaunchctr].transform.rotation;
										zep_propeller2pool[ctr3+Engine].transform.localRotation = Quaternion.Euler (0f, 0f, 90f);
										zep_propeller2pool[ctr3+Engine].transform.localPosition = new Vector3(enginex, enginey, -0.25f);
									}
								} else {
									zep_enginekaputpool[ctr3+Engine].SetActive(true);
									zep_enginekaputpool[ctr3+Engine].transform.parent = zeppool[zeplaunchctr].transform;
									zep_enginekaputpool[ctr3+Engine].transform.rotation = zeppool[zeplaunchctr].transform.rotation;
									zep_enginekaputpool[ctr3+Engine].transform.localPosition = new Vector3(enginex+0.5f, enginey, -0.25f);
								}
							}
							Quaternion look = Quaternion.Euler (0f, 0f, zepupd.getAngle());						
                            if(zepupd.doScale())	{
                                float scale = zepupd.getScale();
							    zeppool[zeplaunchctr].transform.localScale = new Vector3(scale, scale, 1f);
                            } else {
							    zeppool[zeplaunchctr].transform.localScale = Vector3.one;
                            }
							zeppool[zeplaunchctr].transform.position = new Vector3(newpos.x, newpos.y, zepposz+zeplaunchctr);
							zeppool[zeplaunchctr].transform.rotation = look;
							zeplaunchctr++;
							if(zeplaunchctr>=A_ZEP_POOL)	{
								zeplaunchctr = 0;
							}
						}
					}
					int hudplusframe = 0;
					bool onscreen = false;
					if(relcamera)	{
						if(globals.camerarotate)	{
							onscreen = cameramanagement.onSquareCameraShort(newpos, 0f);
						} else {
							onscreen = cameramanagement.onCamera(newpos, -2f);
						}
						if(!onscreen)	{
							hudplusframe = 4;
						}
					}
					// Zeppelin arrows use the base frame plus 3 and sit 0.1 in front of plane
					// arrows.
					if(!onscreen && !crashed && alocatoractive < A_LOCATOR_POOL)	{
						int framenr = 1+hudplusframe;
						Vector2 locatorpos = cameramanagement.getCirclePos(newpos, 0f, 0.25f, ref framenr);
						framenr += 3;
						locatorpool[alocatoractive].SetActive(true);
						locatorpool[alocatoractive].transform.position = new Vector3(locatorpos.x, locatorpos.y, locatorposz-0.1f);
						afplocator.setSpriteRenderer(sr_locatorpool[alocatoractive]);
						afplocator.ChangeSprite(framenr);
						alocatoractive++;
					}
				}
			}
		}
		
		// Propellers animate and the engine sound plays only while a bomber or zeppelin is still
		// flying.
		if(zeppelinsingame || xb35ingame)	{
			propeller++;
			if(propeller>4)	{
				propeller = 0;
			}
			
			AudioManagement.Instance.engineFull(englinesplusminus);
		} 
		
		// Ambient smoke, rumble and sound appear at a random spot within half a screen of the
		// player every 0 to 5 s. This happens in bomber levels, or whenever an axis plane, V2,
		// bomber or zeppelin is near the camera, and only with graphic detail above 2.
		if(levelhasxbs || needcamerachange)	{

			if(graphics > 2)	{
				if(environtmentcntr > doenvironment)	{
					Vector2 envpos = new Vector2(playerpos.x + randomNumber(cameramanagement.leftSideOfScreen*0.5f,cameramanagement.rightSideOfScreen*0.5f), playerpos.y + randomNumber(cameramanagement.topSideOfScreen*0.5f,cameramanagement.bottomSideOfScreen*0.5f));
					doenvironment = randomNumber(0f, 5f);
					float duration = randomNumber(2f, 4f);
					environtmentcntr = 0f;
					ParticleManagement.Instance.newParticle(PARTICLE_SMOKE, null, PARTICLE_SMOKE, envpos, new Vector2(), duration, 0f, 1, duration+3f);
					cameramanagement.setRumble(1, 0);
					if(!globals.nosfx)	{
						AudioManagement.Instance.playEnvironment();
					}
				} else {
					environtmentcntr += refreshtime;
				}
			}

		}
		
        // Bombing runs in zeppelin levels. On the first bomb tick of a run all bombers are
        // scanned: the last alive one on camera sets the bomb origin, and each alive one costs
        // London 0.0005. Three alive zeppelins, for example, take 0.0015 per run.
        if(levelhaszeps && bombingcntr > BOMBING)	{
			if(bombspacecntr > BOMBSPACE)	{
				bombspacecntr = 0f;

                IKillable zepupd = null;
				if(bombsid == 0)	{
					bombervisible = false;
					// With bombers present, the scan covers six zeppelin indices and two more, 6
					// and 7, which read xb35[0] and xb35[1].
					if(levelhasxbs)	{
						ABOMBERS = A_ZEP + A_XB35;
					} else {
						ABOMBERS = A_ZEP_INLEVEL;
					}
					for(int ctr2 = 0 ; ctr2 < ABOMBERS ; ctr2++)	{
						switch(ctr2)	{
						case 6:
							zepupd = xb35[ctr2-6];
							break;
						case 7:
							zepupd = xb35[ctr2-6];
							break;
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
							zepupd = zep[ctr2];
							break;
						default:
							zepupd = zep[0];
							break;
						}
		        		bomberalive = zepupd.isAlive();
				        if(bomberalive)	{
							if(zepupd.getOnCamera())	{
			        			bomberpos = zepupd.getPos();
                    			bombervel = new Vector2(zepupd.getVelocityX(), zepupd.getVelocityY());
			        			// The negated screen position of the world origin.
			        			bomberdiepos = -cameramanagement.getRelativePos(Vector2.zero, 0f, Vector2.zero, true);
			        			bombervisible = true;
							}
                            london_life = london_life - 0.0005f;
                            if(london_life<0f)	{
                                london_life = 0f;
                            }
					    }
					}
					// The London sprite is clipped to 0.125 times its life; a life of 0.8, for
					// example, gives 0.1.
					float goneforever = 0.125f*london_life;
					mat_london.SetFloat("ben", goneforever);
				}
                if(bombsid > ABOMBS)	{
					bombingcntr = 0f;
					bombsid = 0;
					bomberid++;
                } else {
					bombsid++;
				}
                if(graphics > 2 && bombervisible)	{
					// Bombs land where the visible bomber was 1.5 s earlier (position minus
					// velocity * 1.5), with up to ±0.5 of random spread around the
					// screen centre.
					Vector2 bombpos = bomberpos - bombervel* 1.5f;
					Vector2 checkpos = new Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f)) + bomberdiepos;
					Bombing bombing = new Bombing(bombpos, checkpos);
					ParticleManagement.Instance.newParticle(PARTICLE_EXPLOSION, bombing, PARTICLE_EXPLOSION, bombpos, new Vector2(), 1f, 1f, 1, 2f);
					if(!globals.nosfx)	{
						// The third bomb of a run plays a full explosion; the others play the
						// ambient sound.
						if(bombsid == 3)	{
							AudioManagement.Instance.playExplosion();
						} else {
							AudioManagement.Instance.playEnvironment();
						}
					}
                }
                if(bomberid > ABOMBERS)	{
					bomberid = 0;
                }
            } else {
				bombspacecntr += refreshtime;
            }
        } else {
            bombingcntr += refreshtime;
        }
	 	
		// UFO pass while it is active. It is given the player's plane through
		// respondToProtectionCall each frame, counts as an enemy when the player is allied, and is
		// drawn with a camera margin of 8.
		if(levelhasufo && ufoactive)	{
			Ufo upd = ufo;
			upd.respondToProtectionCall(planes[iam]);
			bool enemy = true;
			bool crashed = upd.isCrashed();
			bool doRender = upd.stillRender(playtime);
			bool isaxisplane = true;
			if(!playerisaxis && enemy)	{
				enemiesinlevel++;
			}
			if(doRender)	{
				upd.MUpdate(timefactor, playtime, planes, alliesPID, axisPID, arocketsactive, rockets);
				if(!crashed)	{
					particlemanagement.checkAlliesBullets(upd);
		        }
			}
			if(upd.beingHit())	{
				sr_go_ufo.material.shader = shaderSpritesWhite;
			} else {
				sr_go_ufo.material.shader = shaderSpritesDefault;
			}
			float planez = planeposz;
			float shadowz = shadowposz;
			
			bool exploded = upd.isExploded();
			bool launched = upd.isLaunching();
			float angle = upd.getAngle();
			if(crashed)	{
				planez = crashposz;
				if(isaxisplane)	{
					deadaxis++;
				} else {
					deadallies++;
				}
			}
			if(doRender)	{
				Vector2 pos = upd.getPos();
                Vector2 newpos = cameramanagement.getRelativePos(pos, upd.getChrashing(), upd.getDiePos(), true);
                bool relcamera;

                if(globals.camerarotate)	{
                    relcamera = cameramanagement.onSquareCamera(newpos, 8f);
                } else {
                    relcamera = cameramanagement.onCamera(newpos, 8f);
                }

                upd.setOnCamera(relcamera);

				if(relcamera)	{
					float flip = 180f;
					Quaternion look = Quaternion.Euler (0f, 0f, angle+flip);
					int picframe = ufo_frame;
					if(relcamera)	{
						go_ufo.SetActive(true);
						go_ufo.transform.position = new Vector3(newpos.x, newpos.y, planez);
						go_ufo.transform.rotation = look;
						sr = go_ufo.GetComponent<SpriteRenderer>();
						if(upd.beingHit())	{
							sr.material.shader = shaderSpritesWhite;
						} else {
							sr.material.shader = shaderSpritesDefault;
						}
						afpufo.setSpriteRenderer(sr);
						afpufo.ChangeSprite(picframe);
						// Effects follow the sequence stage: lightning is shown on stages 2 and 4,
						// the player's electrocution sprite is positioned and stepped on stages 2
						// to 4, and the UFO's own electrocution is shown on stage 4. Each effect
						// steps one frame per update through its list.
						if(ufo.getLockedOnEnemy())	{
							if(ufo_interaction > 1 && ufo_interaction < 6)	{
								if(ufo_interaction == 2 || ufo_interaction == 4)	{
									go_ufo_lighting.SetActive(true);
									lightningpos = ufo.getLightningPos();
									lightningpos = cameramanagement.getRelativePos(lightningpos, 0f, Vector2.zero, true);
									lightningangle = ufo.getLightningAngle();
									lightningscale = ufo.getLightningScale();
									look = Quaternion.Euler (0f, 0f, lightningangle+90);
									go_ufo_lighting.transform.position = new Vector3(lightningpos.x, lightningpos.y, planez-0.25f);
									go_ufo_lighting.transform.rotation = look;
									go_ufo_lighting.transform.localScale = new Vector3(1f, lightningscale, 1f);
									sr = go_ufo_lighting.GetComponent<SpriteRenderer>();
									afpufo.setSpriteRenderer(sr);
									afpufo.ChangeSprite(ufo_lighting_frame[ufo_lighting_framectr]);
									ufo_lighting_framectr++;
									if(ufo_lighting_framectr >= UFO_LIGHTING_FRAME)	{
										ufo_lighting_framectr = 0;
									}
								}
								if(ufo_interaction > 1 && ufo_interaction < 5)	{
									Vector2 electropos = planes[iam].getPos();
									electropos = cameramanagement.getRelativePos(electropos, 0f, Vector2.zero, false);
									go_ufo_electrocute_player.transform.position = new Vector3(electropos.x, electropos.y, planez-0.25f);
									sr = go_ufo_electrocute_player.GetComponent<SpriteRenderer>();
									afpufo.setSpriteRenderer(sr);
									afpufo.ChangeSprite(ufo_electrocute_frame[ufo_electrocute_framectr2]);
									ufo_electrocute_framectr2++;
									if(ufo_electrocute_framectr2 >= UFO_ELECTROCUTE_FRAME)	{
										ufo_electrocute_framectr2 = 0;
									}
								}
								if(ufo_interaction == 4)	{
									go_ufo_electrocute_ufo.SetActive(true);
									go_ufo_electrocute_ufo.transform.position = new Vector3(newpos.x, newpos.y, planez-0.25f);
									sr = go_ufo_electrocute_ufo.GetComponent<SpriteRenderer>();
									afpufo.setSpriteRenderer(sr);
									afpufo.ChangeSprite(ufo_electrocute_frame[ufo_electrocute_framectr]);
									ufo_electrocute_framectr++;
									if(ufo_electrocute_framectr >= UFO_ELECTROCUTE_FRAME)	{
										ufo_electrocute_framectr = 0;
									}
								}
							}
						}
					}
				}
			}
		} else {
			// While the UFO is inactive in this level, more than 8 axis losses or
			// UFO_SHOW_PLAYTIME seconds turn it on.
			if(currentlevel == 4)	{
		        if(deadaxis > 8 || playtime > UFO_SHOW_PLAYTIME)	{
		        	ufo.setActive(true);
		        }
	        }
		}
		
		// Scripted shock in bomber levels between the scheduled start and end times. The first
		// frame plays the sound and shocks the player once; after that the sprite follows the
		// player until the end time. If the player is crashing or has crashed, the shock is
		// cancelled.
		if(levelhasxbs && doelectrocuteplayer>0 && playtime > doelectrocuteplayerstart)	{
			if(!planes[iam].isCrashed() && planes[iam].isCrashing()==0f)	{
				if(doelectrocuteplayer==1)	{
					doelectrocuteplayer = 2;
					if(!globals.nosfx && !globals.istutorial)	{
						AudioManagement.Instance.playElectrocute();
					}
					planes[iam].doElectricShock();
				}
				if(playtime > doelectrocuteplayerend)	{
					AudioManagement.Instance.stopElectrocute();
					go_ufo_electrocute_player.SetActive(false);
					doelectrocuteplayer = 0;
				} else {
					Vector2 electropos = planes[iam].getPos();
					electropos = cameramanagement.getRelativePos(electropos, 0f, Vector2.zero, false);
					go_ufo_electrocute_player.SetActive(true);
					go_ufo_electrocute_player.transform.position = new Vector3(electropos.x, electropos.y, planeposz-0.25f);
					sr = go_ufo_electrocute_player.GetComponent<SpriteRenderer>();
					afpufo.setSpriteRenderer(sr);
					afpufo.ChangeSprite(ufo_electrocute_frame[ufo_electrocute_framectr2]);
					ufo_electrocute_framectr2++;
					if(ufo_electrocute_framectr2 >= UFO_ELECTROCUTE_FRAME)	{
						ufo_electrocute_framectr2 = 0;
					}
				}
			} else {
				go_ufo_electrocute_player.SetActive(false);
				doelectrocuteplayer = 0;
			}
		}
		// A rumble with a full shockwave at top detail turns the screen gray. After the rumble
		// ends, the gray fades by 0.05 per frame, taking 20 frames to go from 1 to 0.
		if(cameramanagement.doRumble() && graphics == 5)	{
			shockwave = cameramanagement.getSchockWave();
			if(shockwave==1f)	{
				grayscaleeffectAndroid.intensity = 1f;
			}
			checkeffects = true;
		} else if(checkeffects)	{
			checkeffects = false;
			if(grayscaleeffectAndroid.intensity>0f)	{
				grayscaleeffectAndroid.intensity -= 0.05f;
				if(grayscaleeffectAndroid.intensity<0f)	{
					grayscaleeffectAndroid.intensity = 0f;
				}
				checkeffects = true;
			}
		}
		
		// One sound per kind per frame, from the flags set during the updates.
		if(!globals.nosfx)	{
			if(globals.enemyshooting)	{
				AudioManagement.Instance.playFireEnemy();
			}
			if(globals.enemygettinghit)	{
				AudioManagement.Instance.playHitEnemy();
			}
			if(globals.enemycanon)	{
				AudioManagement.Instance.playCanon();
			}
		}
		
        // V2 script for level 6. Once no bomber flies and all six zeppelins are down, the finale
        // launches rockets 24 to 31 with one message, then shows a second message after the first
        // panel has closed. Before that, a small wave goes out every 120 s from 240 s on: 1
        // rocket, then 2, then 3, following launchv2.
        if(levelhasv2s)	{
	        if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
				if(!xb35ingame && azepdead >= A_ZEP)	{
					if(v2interaction < 2)	{
						if(v2interaction <= 0 && globals.showinteraction == 0)	{
							v2interaction = 1;
							globals.showinteraction = INTERACTION_V2_NEINNEINNEIN;
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(0);
							}
							INTERACTION_TIMER = 5f;
							interactiontimer = 0f;
				        	for(int ctr2 = av2s-A_V2_POOL ; ctr2 < av2s ; ctr2++)	{
								v2rockets[ctr2].launch();
							}
						} else if(v2interaction == 1 && globals.showinteraction == 0)	{
							v2interaction = 2;
							globals.showinteraction = INTERACTION_V2_LAUNCHED;
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(0);
							}
							interactiontimer = 0f;
						}
					}
				} else {
		        	if(v2interaction == 0)	{
		        		if(globals.showinteraction==0 && v2littlewave < AV2LITTLEWAVES && playtime > nextv2launch)	{
							globals.showinteraction = INTERACTION_V2_LAUNCHED;
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(0);
							}
							INTERACTION_TIMER = 6f;
							interactiontimer = 0f;
							// -1 marks the launch frame; the next frame sets it back to 0.
							v2interaction = -1;	
							int nrl = launchv2[v2littlewave];
							for(int ctr2 = nextv2 ; ctr2 < nextv2+nrl ; ctr2++)	{
								v2rockets[ctr2].launch();
							}
							nextv2 = nextv2 + nrl;
							v2littlewave++;
							nextv2launch = nextv2launch + 120f;
		        		}
		        	} else {
						v2interaction = 0;
		        	}
				}
				int nrofv2crashed = 0;
				if(v2interaction==2)	{
					// The finale achievement requires all 8 finale V2s (indices 24..31) exploded;
					// only those are counted, so earlier waves' explosions do not count.
					for(int ctr2 = av2s-A_V2_POOL ; ctr2 < av2s ; ctr2++)	{
						if(v2rockets[ctr2].isExploded())	{
							nrofv2crashed++;
						}
					}
					if(nrofv2crashed == A_V2_POOL)	{
						v2interaction = 3;
						if(globals.diehardmode)	{
							gps.doAchievementAndEvent("ACHIEVEMENT_ID_01", "EVENT_ID_01");
						} else {
							gps.doAchievementAndEvent("ACHIEVEMENT_ID_02", "EVENT_ID_02");
						}
					}
				}
	        } else if(globals.playinglevel == globals.LEVEL_3_V2ATTACK && globals.showinteraction==0 && v2littlewave == 0 && v2interaction == 0)	{
				if(playtime > nextv2launch || deadaxis >= 2)	{
					globals.showinteraction = INTERACTION_V2_LAUNCHED;
					if(!globals.nosfx)	{
						AudioManagement.Instance.playInteraction(0);
					}
					INTERACTION_TIMER = 6f;
					interactiontimer = 0f;
					v2interaction = -1;	
					int nrl = 2;
					for(int ctr2 = nextv2 ; ctr2 < nextv2+nrl ; ctr2++)	{
						v2rockets[ctr2].launch();
					}
					v2littlewave++;
				}
	        }
        }
		// Arrows to keep free next frame: one per remaining bomber, zeppelin and flying V2. With 1
		// bomber, 2 zeppelins and 1 V2 left, for example, 4 are reserved.
		reservedlocators = A_XB35_INLEVEL - axb35dead + (A_ZEP_INLEVEL - azepdead) + aV2Flying();
		// The level is won when it is not blocked and all of these hold: no last-wave V2 is alive,
		// or 2 V2s exploded in a level without bombers; no bomber is flying; all zeppelins are
		// down; and either the level has bombers or every enemy is down. In a level without
		// special craft only the last part matters, so level 1 is won once all 7 axis planes are
		// down. forcevictory wins directly.
		if((!cannotwin && ((getV2LastWaveAlive() == 0 || (getV2Exploded() >= 2 && !levelhasxbs)) && !xb35ingame && azepdead == A_ZEP_INLEVEL && (levelhasxbs || deadaxis >= enemiesinlevel))) || forcevictory)	{
			if(globals.storymode)	{
				gameovertimer = gameovertimer + refreshtime;
				// Five seconds after the result, the scene changes once to the debrief;
				// gameovercheck 3 stops this from repeating.
				if(gameovertimer > 5f && gameovercheck < 2)	{
					// Winning level 6 outside die-hard mode unlocks die-hard mode and stores that.
					if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE && !globals.diehardmode)	{
						globals.SetPlayerPrefBool("DieHardUnlocked", true);
						globals.diehardunlocked = true;
					}
					gameovercheck = 3;
					setScoreParameters(true);
					if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
						Application.LoadLevelAsync("DEBRIEF");
					} else {
						Application.LoadLevelAsync("LEVELDEBRIEF");
					}
				}
				// Win achievements are sent once, in the first win frame, for an allied player in
				// level 6.
				if(!playerisaxis && gameovercheck < 1)	{
					gameovercheck = 1;
					if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
						planes[iam].setAchievement8();
						if(globals.diehardmode)	{
							gps.doAchievementAndEvent("ACHIEVEMENT_ID_03", "EVENT_ID_03");
						} else {
							gps.doAchievementAndEvent("ACHIEVEMENT_ID_04", "EVENT_ID_04");
						}
						if(!achievement_allhindenburgsdown && azepdead == A_ZEP)	{
							achievement_allhindenburgsdown = true;
							if(globals.diehardmode)	{
								gps.doAchievementAndEvent("ACHIEVEMENT_ID_05", "EVENT_ID_05");
							} else {
								gps.doAchievementAndEvent("ACHIEVEMENT_ID_06", "EVENT_ID_06");
							}
						}
						if(!achievement_allbombersdown && axb35dead == A_XB35)	{
							achievement_allbombersdown = true;
							if(globals.diehardmode)	{
								gps.doAchievementAndEvent("ACHIEVEMENT_ID_07", "EVENT_ID_07");
							} else {
								gps.doAchievementAndEvent("ACHIEVEMENT_ID_08", "EVENT_ID_08");
							}
						}
					}
				}
			}
			message = MSG_ALLIESWIN;
			// The first game-over frame marks the game as not saved, and saveState also refuses
			// after game over.
			if(!gameover)	{
				globals.setGameSaved(false);
			}
			gameover = true;
		} else if(deadallies >= aallies || (cannotwin && levelhasv2s && !levelhasxbs && getV2Crashed() >= 2))	{
			if(globals.storymode)	{
				gameovertimer = gameovertimer + refreshtime;
				if(gameovertimer > 5f && gameovercheck < 2)	{
					gameovercheck = 3;
					setScoreParameters(false);
					if(globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
						Application.LoadLevelAsync("DEBRIEF");
					} else {
						Application.LoadLevelAsync("LEVELDEBRIEF");
					}
					if(globals.diehardmode)	{
						gps.incrementEvent("EVENT_ID_09");
					} else {
						gps.incrementEvent("EVENT_ID_10");
					}
				}
			}
			message = MSG_AXISWIN;
			if(!gameover)	{
				globals.setGameSaved(false);
			}
			gameover = true;
		}
		// Once no bomber can launch any more, the axis AI is raised to level 4 when exactly 10
		// axis craft remain and to level 5 at exactly 5; each boost happens only once.
		if(levelhasxbs)	{
			if(axb35dead == A_XB35 || (!xb35[0].canLaunch() && !xb35[1].canLaunch()))	{
	            int enemies = aaxis - deadaxis;
	            if(enemies==10 && !boostedtolevel4)	{
	                boostedtolevel4 = true;
	                for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
	                    if(planes[ctr].isAxis)	{
	                        planes[ctr].doIntelLevel(4);
	                    }
	                }
	            } else if(enemies==5 && !boostedtolevel5)	{
	                boostedtolevel5 = true;
	                for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
	                    if(planes[ctr].isAxis)	{
	                        planes[ctr].doIntelLevel(5);
	                    }
	                }
	            }
			}
			
            // Bomber launch sequence, in story mode while at least one bomber flies. A launch
            // happens when the sequence is running and its timer passes a delay, or when the start
            // count is reached and a new axis loss arrived since the last crash launch. The
            // launching bomber is swapped if it has crashed; a successful launch alternates the
            // bombers and restarts the timer.
            bool totalcrashed = (deadaxis > lastaaxiscrashed);
            if(globals.storymode)	{
				if(!xb35[0].isCrashed() || !xb35[1].isCrashed())	{
					if(((launchsequencestart==0 || launchsequencestarted) && (launchsequencetimer>launchsequencedelay[0] || launchsequencetimer>launchsequencedelay[1])) 
						|| (launchsequencestart!=0 && deadaxis>=launchsequencestart && totalcrashed))	{
						if(xb35[xb35launchid].isCrashed())	{
							xb35launchid = 1 - xb35launchid;
						}
						if(xb35[xb35launchid].launchPlane())	{
							// lastaaxiscrashed follows deadaxis by one step per launch, so each
							// axis loss past the start count gives one extra launch.
							if(totalcrashed)	{
								lastaaxiscrashed++;
							}
							xb35launchid = 1 - xb35launchid;
							launchsequencetimer = 0f;
						}
			            // The first time the start count is reached, the sequence starts, the
			            // timer restarts, and the launch message is shown with its sound.
			            if(!launchsequencestarted && deadaxis >= launchsequencestart)	{
			                launchsequencestarted = true;
			                launchsequencetimer = 0f;
			                globals.showinteraction = INTERACTION_LAUNCHSEQUENCE1;
			    			interactiontimer = 0f;
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(SFX_INTERACTION_2Wearelozinzebattlestartzelaunchsequense);
							}
			            }
					} else {
			            launchsequencetimer = launchsequencetimer + refreshtime;
			        }
		        }
	    	}
		}
		// With camera rotation on, both the camera and the HUD turn to the player's camera angle
		// minus 90°, so the HUD stays aligned with the screen.
		if(globals.camerarotate)	{
			float angle = camerarot-90f;
			Quaternion look = Quaternion.Euler (0f, 0f, angle);						
			camera.transform.rotation = look;
			look = Quaternion.Euler (0f, 0f, angle);
			hud.transform.rotation = look;
		} else {
			camera.transform.rotation = Quaternion.identity;
			hud.transform.rotation = Quaternion.identity;
		}
		// HUD anchors: the left, right and bottom screen edges moved in by 2.56, and the top edge
		// by 1.
		float onleft = cameramanagement.leftSideOfScreen+2.56f;
		float onright = cameramanagement.rightSideOfScreen-2.56f;
		float onbottom = cameramanagement.bottomSideOfScreen+2.56f;
		float ontop = cameramanagement.topSideOfScreen-1f;
		// An achievement queued by the player's plane always takes over. Otherwise, with nothing
		// shown, the level checks run in order and at most one fires per frame; the last branch
		// asks the plane to move on to its next queued achievement.
		int indicator = planes[iam].showAchievement();
		if(indicator != -1)	{
			showachievement = indicator;
		} else if(showachievement == -1)	{
			int alliesalive = aallies - deadallies;
			if(!achievement_hindenburgdown && azepdead >=1)	{
				showachievement = 15;
				achievement_timer = 0f;
				achievement_hindenburgdown = true;
				if(globals.diehardmode)	{
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_09", "EVENT_ID_11");
				} else {
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_10", "EVENT_ID_12");
				}
			} else if(!event_2hindenburgsdown && azepdead >= 2)	{
				event_2hindenburgsdown = true;
				if(globals.diehardmode)	{
					gps.incrementEvent("EVENT_ID_13");
				} else {
					gps.incrementEvent("EVENT_ID_14");
				}
			} else if(!achievement_3hindenburgsdown && azepdead >= 3)	{
				// The third zeppelin down gives an upgrade point when 10 to 14 points are
				// unlocked; all zeppelins down gives one when 15 to 19 are unlocked.
				if(Globals.Instance.unlockedupgradepoint >= 10 && Globals.Instance.unlockedupgradepoint < 15)	{
					Instance.giveUpgradePoint();
				}
				showachievement = 16;
				achievement_timer = 0f;
				achievement_3hindenburgsdown = true;
				if(globals.diehardmode)	{
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_11", "EVENT_ID_15");
				} else {
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_12", "EVENT_ID_16");
				}
			} else if(!event_4hindenburgsdown && azepdead >= 4)	{
				event_4hindenburgsdown = true;
				if(globals.diehardmode)	{
					gps.incrementEvent("EVENT_ID_17");
				} else {
					gps.incrementEvent("EVENT_ID_18");
				}
			} else if(!event_5hindenburgsdown && azepdead >= 5)	{
				event_5hindenburgsdown = true;
				if(globals.diehardmode)	{
					gps.incrementEvent("EVENT_ID_19");
				} else {
					gps.incrementEvent("EVENT_ID_20");
				}
			} else if(!achievement_allhindenburgsdown && azepdead == A_ZEP)	{
				if(Globals.Instance.unlockedupgradepoint >= 15 && Globals.Instance.unlockedupgradepoint < 20)	{
					Instance.giveUpgradePoint();
				}
				showachievement = 17;
				achievement_timer = 0f;
				achievement_allhindenburgsdown = true;
				if(globals.diehardmode)	{
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_05", "EVENT_ID_05");
				} else {
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_06", "EVENT_ID_06");
				}
			} else if(!achievement_bomberdown && axb35dead == 1)	{
				showachievement = 9;
				achievement_timer = 0f;
				achievement_bomberdown = true;
				if(globals.diehardmode)	{
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_13", "EVENT_ID_21");
				} else {
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_14", "EVENT_ID_22");
				}
			} else if(!achievement_allbombersdown && axb35dead == A_XB35)	{
				showachievement = 18;
				achievement_timer = 0f;
				achievement_allbombersdown = true;
				if(globals.diehardmode)	{
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_07", "EVENT_ID_07");
				} else {
					gps.doAchievementAndEvent("ACHIEVEMENT_ID_08", "EVENT_ID_08");
				}
			} else if(!achievement_only10alliesleft && alliesalive == 10 && aallies > 10)	{
				showachievement = 19;
				achievement_timer = 0f;
				achievement_only10alliesleft = true;
				if(globals.diehardmode)	{
					gps.incrementEvent("EVENT_ID_23");
				} else {
					gps.incrementEvent("EVENT_ID_24");
				}
			} else if(!achievement_only5alliesleft && alliesalive == 5 && aallies > 5)	{
				showachievement = 20;
				achievement_timer = 0f;
				achievement_only5alliesleft = true;
				if(globals.diehardmode)	{
					gps.incrementEvent("EVENT_ID_25");
				} else {
					gps.incrementEvent("EVENT_ID_26");
				}
			} else if(!achievement_lastmanstanding && alliesalive == 1 && aallies > 1)	{
				showachievement = 21;
				achievement_timer = 0f;
				achievement_lastmanstanding = true;
				if(globals.diehardmode)	{
					gps.incrementEvent("EVENT_ID_27");
				} else {
					gps.incrementEvent("EVENT_ID_28");
				}
			} else if(planes[iam].getKills() >= playerkills+10) {
				playerkills = planes[iam].getKills();
				bool additem = planes[iam].addRockets(2);
				if(additem)	{
					showachievement = 22;
					achievement_timer = 0f;
				}
			} else {
				planes[iam].getNextAchievement();
			}
		} else if(showachievement >= 15)	{
			achievement_timer = achievement_timer + refreshtime;
			if(achievement_timer > ACHIEVEMENT_TIMER)	{
				showachievement = -1;
			}
		} else {
			showachievement = -1;
		}
		if(showachievement >= 0)	{
			go_achievement.SetActive(true);
			go_achievement.transform.parent = hud.transform;
			go_achievement.transform.position = hud.transform.position;
			go_achievement.transform.localPosition = new Vector3(onleft+2.5f, ontop-5f, locatorposz-0.1f);
			afphud.setSpriteRenderer(sr_go_achievement);
			// Example: showachievement 16 shows hud frame 36.
			afphud.ChangeSprite(ACHIEVEMENTS[showachievement]);
		} else {
			go_achievement.SetActive(false);
		}
		
		// HUD items are reparented and placed every frame, relative to the current screen edges.
		go_hud.transform.parent = hud.transform;
		go_hud.transform.position = hud.transform.position;
		go_hud.transform.localPosition = new Vector3(onleft+0.5f, ontop-0.32f, locatorposz);
		
		// message stays -1 unless the takeover or a result sets it; the value 0 set at the control
		// switch hides the panel.
		if(message > 0)	{
			go_message.SetActive(true);
			go_message.transform.parent = hud.transform;
			go_message.transform.position = hud.transform.position;
			afphud.setSpriteRenderer(sr_go_message);
			afphud.ChangeSprite(message);
		} else {
			go_message.SetActive(false);
		}

        // A low boost tank (10 or less) takes priority over low hull (75 or less, but still above
        // 0).
        if(boosttank <= 10f)	{
			warning = MSG_NOBOOST;
		} else if(life <= 75f && life > 0f)	{
			warning = MSG_LOWHEALTH;
		}
		if(warning > 0)	{
		    // The warning blinks on a 2.5 s cycle: hidden for the first 1.5 s, then shown for 1 s.
		    // At a timer of 1.6 it is shown, and past 2.5 the timer resets.
		    if(warningtimer > 1.5f)	{
				go_warning.SetActive(true);
				go_warning.transform.parent = hud.transform;
				go_warning.transform.position = hud.transform.position;
				go_warning.transform.localPosition = new Vector3(onleft+1f, ontop-2.5f, locatorposz-0.2f);
				afphud.setSpriteRenderer(sr_go_warning);
				afphud.ChangeSprite(warning);
			} else {
				go_warning.SetActive(false);
			}
			warningtimer += refreshtime;
			if(warningtimer > 2.5f)	{
				warningtimer = 0f;
			}
		} else {
			go_warning.SetActive(false);
		}
        
        // UFO sequence. Stage 0 places the UFO 50 units left of the player. Stage 1 runs only
        // while the UFO is on camera: the first message is refreshed for 3 s, and the stage ends
        // at 4 s with a rumble. Each stage plays its sound once through doufosfx, which every
        // stage change resets.
        if(levelhasufo)	{
			if(ufoactive && ufo_interaction < 2)	{
				if(ufo_interaction == 0)	{
					ufo_interaction = 1;
					Vector2 enemypos = planes[iam].getPos();
	            	ufo.activateUfo(new Vector2(enemypos.x-50f, enemypos.y), playtime);
	            }
				if(ufo.getOnCamera())	{
					if(ufo_interaction_timer < UFO_INTERACTION_TIME)	{
						if(ufo_interaction_timer < UFO_INTERACTION_TIME-1)	{
							if(doufosfx)	{
								if(!globals.nosfx)	{
									AudioManagement.Instance.playInteraction(SFX_INTERACTION_UFO);
								}
								doufosfx = false;
							}
							globals.showinteraction = INTERACTION_UFO1;
							interactiontimer = 0f;
							INTERACTION_TIMER = 5f;
						}
						ufo_interaction_timer = ufo_interaction_timer + refreshtime;
					} else {
						ufo_interaction = 2;
			            ufo_interaction_timer = 0f;
            			globals.showinteraction = 0;
						doufosfx = true;
						cameramanagement.setRumble(2, 0);
		            }
	            }
			}
			// Stages 2 and 3 need the UFO locked on the player. They last 5 s, keep the player
			// immortal, and show their message for the first 4 s.
			if(ufoactive && ufo.getLockedOnEnemy() && ufo_interaction == 2)	{
				if(ufo_interaction_timer < UFO_INTERACTION_TIME+1f)	{
					if(ufo_interaction_timer < UFO_INTERACTION_TIME)	{
						if(doufosfx)	{
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(SFX_INTERACTION_UFO);
							}
							doufosfx = false;
							if(!globals.nosfx)	{
								AudioManagement.Instance.playElectrocute();
							}
						}
						planes[iam].setImmortal();
						globals.showinteraction = INTERACTION_UFO2;
						interactiontimer = 0f;
					}
					ufo_interaction_timer = ufo_interaction_timer + refreshtime;
					planes[iam].setImmortal();
				} else {
					ufo_interaction = 3;
		            ufo_interaction_timer = 0f;
		            globals.showinteraction = 0;
					doufosfx = true;
					cameramanagement.setRumble(2, 0);
	            }
			}
			if(ufoactive && ufo.getLockedOnEnemy() && ufo_interaction == 3)	{
				if(ufo_interaction_timer < UFO_INTERACTION_TIME+1f)	{
					if(ufo_interaction_timer < UFO_INTERACTION_TIME)	{
						if(doufosfx)	{
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(SFX_INTERACTION_UFO);
							}
							doufosfx = false;
						}
						planes[iam].setImmortal();
						globals.showinteraction = INTERACTION_UFO3;
						interactiontimer = 0f;
					}
					ufo_interaction_timer = ufo_interaction_timer + refreshtime;
					planes[iam].setImmortal();
				} else {
					ufo_interaction = 4;
		            ufo_interaction_timer = 0f;
		            globals.showinteraction = 0;
					doufosfx = true;
					cameramanagement.setRumble(2, 0);
	            }
			}
			// Stage 4 lasts 4 s. On every frame of it the player is shocked, the mission is marked
			// done and the achievement is sent. At the end the UFO crashes and the electrocution
			// sound stops.
			if(ufoactive && ufo.getLockedOnEnemy() && ufo_interaction == 4)	{
				if(ufo_interaction_timer < UFO_INTERACTION_TIME)	{
					if(ufo_interaction_timer < UFO_INTERACTION_TIME)	{
						if(doufosfx)	{
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(SFX_INTERACTION_UFO);
							}
							doufosfx = false;
						}
						planes[iam].doElectricShock();
						ufo.setMissionAccomplished(true);
						if(globals.diehardmode)	{
							gps.doAchievementAndEvent("ACHIEVEMENT_ID_15", "EVENT_ID_29");
						} else {
							gps.doAchievementAndEvent("ACHIEVEMENT_ID_16", "EVENT_ID_30");
						}
						planes[iam].setImmortal();
						globals.showinteraction = INTERACTION_UFO4;
						interactiontimer = 0f;
						planes[iam].setImmortal();
					}
					ufo_interaction_timer = ufo_interaction_timer + refreshtime;
				} else {
					ufo_interaction = 5;
		            ufo_interaction_timer = 0f;
		            ufo.doCrash(playtime);
            		globals.showinteraction = 0;
					doufosfx = true;
					cameramanagement.setRumble(2, 0);
					AudioManagement.Instance.stopElectrocute();
	            }
			}
			// Stage 5 runs for 5 s, with its message between 1 and 3 s. Stage 6 runs for 4 s; then
			// the UFO is switched off and the upgrade time is recorded for the allied reply 2 s
			// later.
			if(ufoactive && ufo_interaction == 5)	{
				if(ufo_interaction_timer < UFO_INTERACTION_TIME+1f)	{
					if(ufo_interaction_timer > 1f && ufo_interaction_timer < UFO_INTERACTION_TIME-1)	{
						if(doufosfx)	{
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(SFX_INTERACTION_UFO);
							}
							doufosfx = false;
						}
						globals.showinteraction = INTERACTION_UFO5;
						interactiontimer = 0f;
					}
					ufo_interaction_timer = ufo_interaction_timer + refreshtime;
				} else {
					ufo_interaction = 6;
		            ufo_interaction_timer = 0f;
            		globals.showinteraction = 0;
					doufosfx = true;
				}
			}
			if(ufoactive && ufo_interaction == 6)	{
				if(ufo_interaction_timer < UFO_INTERACTION_TIME)	{
					if(ufo_interaction_timer < UFO_INTERACTION_TIME-1)	{
						if(doufosfx)	{
							if(!globals.nosfx)	{
								AudioManagement.Instance.playInteraction(SFX_INTERACTION_UFO);
							}
							doufosfx = false;
						}
						globals.showinteraction = INTERACTION_UFO6;
						interactiontimer = 0f;
					}
					ufo_interaction_timer = ufo_interaction_timer + refreshtime;
				} else {
					ufo_interaction = 7;
		            ufo_interaction_timer = 0f;
		            ufo.setActive(false);
		            ufoupgradedplayer = true;
            		globals.showinteraction = 0;
					doufosfx = true;
					timeplayergotupgraded = playtime;
	            }
			}
		}
		
		// Once three zeppelins and one bomber are down, bomber levels call an axis plane against
		// the player every frame.
		if(levelhasxbs)	{
        	if(achievement_3hindenburgsdown && achievement_bomberdown)	{
	        	callForProtection(planes[iam], Vector2.zero);
        	}
        }
		
        // Radio chatter, only while no panel is up. Level 5: the final message once axis losses
        // pass aaxis, or the reply 2 s after the UFO upgrade. Level 6, while at least two allies
        // are alive: at 13 s, at 40 s, and after 110 s if two or more axis remain. Level 2: after
        // BOMBING*0.6 = 1.8 s, and after 110 s.
        if(globals.showinteraction == 0 && alliesinteraction < 6)	{
            bool doplaysfx = false;
			if(globals.playinglevel == globals.LEVEL_5_BLITZ)	{
	            if(deadaxis > aaxis)	{
	                globals.showinteraction = INTERACTION_ALLIES3;
	                INTERACTION_TIMER = 5f;
	                interactiontimer = 0f;
	                alliesinteraction = 6;
	                doplaysfx = true;
	            } else if(playtime > timeplayergotupgraded + 2f && alliesinteraction < 5)	{
	                globals.showinteraction = INTERACTION_ALLIES2;
	                INTERACTION_TIMER = 5f;
	                interactiontimer = 0f;
	                alliesinteraction = 5;
	                globals.rateapp = true;
	                doplaysfx = true;
	            }
			} else if(deadallies < aallies-1 && alliesinteraction < 3 && globals.playinglevel == globals.LEVEL_6_MAINBATTLE)	{
				if(alliesinteraction == 2 && playtime > 110 && deadaxis < aaxis-1)	{
	                globals.showinteraction = INTERACTION_ALLIES6;
	                INTERACTION_TIMER = 5f;
                    interactiontimer = 0f;
	                alliesinteraction = 3;
                    doplaysfx = true;
				} else if(alliesinteraction == 1 && playtime > 40)	{
	                globals.showinteraction = INTERACTION_ALLIES5;
	                INTERACTION_TIMER = 5f;
                    interactiontimer = 0f;
	                alliesinteraction = 2;
                    doplaysfx = true;
				} else if(alliesinteraction == 0 && playtime > 13f)	{
                    globals.showinteraction = INTERACTION_ALLIES4;
                    INTERACTION_TIMER = 5f;
                    interactiontimer = 0f;
                    alliesinteraction = 1;
                    doplaysfx = true;
                }
			} else if(alliesinteraction < 2 && globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)	{
			
				if(alliesinteraction == 1 && playtime > 110 && deadaxis < aaxis-1)	{
		            globals.showinteraction = INTERACTION_ALLIES6;
		            INTERACTION_TIMER = 5f;
                    interactiontimer = 0f;
		            alliesinteraction = 2;
                    doplaysfx = true;
				} else if(alliesinteraction == 0 && playtime > BOMBING*0.6f)	{
                    globals.showinteraction = INTERACTION_ALLIES1;
	                INTERACTION_TIMER = 4f;
                    interactiontimer = 0f;
                    alliesinteraction = 1;
                    doplaysfx = true;
                }
            }
		    if(doplaysfx && !globals.nosfx)	{
                // (int) of a float in [6,10] picks clip 6..9, or 10 when exactly 10 is drawn.
                int randinteraction = (int)randomNumber(6f, 10f);
		        AudioManagement.Instance.playInteraction(randinteraction);
		    }
		}
		// The panel shows sprite frame showinteraction and closes itself after INTERACTION_TIMER
		// seconds, which lets the next scripted message start.
		if(globals.showinteraction > 0)	{
            go_interaction.SetActive(true);
            go_interaction.transform.parent = hud.transform;
            go_interaction.transform.position = hud.transform.position;
            go_interaction.transform.localPosition = new Vector3(0, onbottom-1.25f, locatorposz-0.3f);
            afphud.setSpriteRenderer(sr_go_interaction);
            afphud.ChangeSprite(globals.showinteraction);
            interactiontimer = interactiontimer + refreshtime;
            if(interactiontimer > INTERACTION_TIMER)	{
                interactiontimer = 0f;
                globals.showinteraction = 0;
            }
		} else {
            go_interaction.SetActive(false);
		}

        go_time.transform.parent = hud.transform;
        go_time.transform.position = hud.transform.position;
        go_time.transform.localPosition = new Vector3(onright-4.5f, ontop-0.6f, locatorposz);
        go_london.transform.parent = hud.transform;
        go_london.transform.position = hud.transform.position;
        go_london.transform.localPosition = new Vector3(onright-4.5f, ontop+0.2f, locatorposz);
        
		// Edge arrows by code: 1 left, 2 right, 3 bottom, 4 top, 5 left and bottom, 6 right and
		// bottom, 7 left and top, 8 right and top; 0 hides all four.
		int outofarena = planes[iam].showEndOfField();
		if(outofarena > 0)	{
            if(outofarena == 1 || outofarena == 5 || outofarena == 7)	{
                go_eofleft.SetActive(true);
            }
            if(outofarena == 2 || outofarena == 6 || outofarena == 8)	{
                go_eofright.SetActive(true);
            }
            if(outofarena == 3 || outofarena == 5 || outofarena == 6)	{
                go_eofbottom.SetActive(true);
            }
            if(outofarena == 4 || outofarena == 7 || outofarena == 8)	{
                go_eoftop.SetActive(true);
            }
		} else {
            go_eofleft.SetActive(false);
            go_eofright.SetActive(false);
            go_eofbottom.SetActive(false);
            go_eoftop.SetActive(false);
		}

        Plane pu = planes[iam];

        // Hull as a whole percentage of the start life, floored at 0.
        int hull100 = (int)((pu.getLife() / pu.getLifestart())*100f);
        if(hull100 < 0)	{
        	hull100 = 0;
        }
        fillDigits(hull100, nr_hull, 0, 3);

        // Example: a playtime of 125.7 gives 2 minutes and 5 seconds. Minutes fill slots 1–2 and
        // seconds fill slots 4–5; slot 3 is not written.
        int playingtime = (int)(playtime / 60f);
        int playingsecs = (int)playtime - playingtime*60;
        if(playingtime < 0)	{
        	playingtime = 0;
        }
        if(playingsecs < 0)	{
        	playingsecs = 0;
        }
        fillDigits(playingtime, nr_time, 0, 2);
        fillDigits(playingsecs, nr_time, 3, 2);
        
        // London life as a percentage, so 0.99 shows as 99.
        hull100 = (int)(london_life * 100f);
        if(hull100 < 0)	{
        	hull100 = 0;
        }
        fillDigits(hull100, nr_london, 0, 2);
        
        int boost = (int)((pu.getBoostTank() / pu.getBoostTankStart())*100f);
        if(boost < 0)	{
        	boost = 0;
        }
        fillDigits(boost, nr_boost, 0, 3);
        int overheat = (int)((pu.getOverheat() / pu.getOverheatStart())*100f);
        if(overheat < 0)	{
        	overheat = 0;
        }
        fillDigits(overheat, nr_overheat, 0, 3);
        
        int score = pu.getScore();
        // Scores above seven digits show as 0.
        if(score > 9999999)	{
        	score = 0;
        }
        if(score < 0)	{
        	score = 0;
        }
        fillDigits(score, nr_score, 0, 7);
        
        int rocketsleft = pu.getRockets();
        // More than 99 rockets shows as 10.
        if(rocketsleft > 99)	{
        	rocketsleft = 10;
        }
        if(rocketsleft < 0)	{
        	rocketsleft = 0;
        }
        fillDigits(rocketsleft, nr_rockets, 0, 2);
        
        // Enemies down and the enemy total. Which side's losses count as enemies down depends on
        // the side of the current player plane.
        int enemiesdown;
        int enemiestotal = enemiesinlevel;
        if(!pu.isAxis)	{
            enemiesdown = deadaxis;
        } else {
            enemiesdown = deadallies;
        }
        if(enemiesdown < 0)	{
        	enemiesdown = 0;
        }
        if(enemiestotal < 0)	{
        	enemiestotal = 0;
        }
        fillDigits(enemiesdown, nr_enemies, 0, 3);
        fillDigits(enemiestotal, nr_enemies, 4, 3);
        
        int alliesleft = aallies-deadallies;
        int numberofallies = aallies;
        if(numberofallies < 0)	{
        	numberofallies = 0;
        }
        if(alliesleft < 0)	{
        	alliesleft = 0;
        }
        fillDigits(alliesleft, nr_allies, 0, 2);
        fillDigits(numberofallies, nr_allies, 3, 2);
        nr_hull[0].transform.parent = hud.transform;
        nr_hull[0].transform.position = hud.transform.position;
        nr_hull[0].transform.localPosition = new Vector3(onleft+-0.25f, ontop+0.24f, locatorposz);

        nr_time[0].transform.parent = hud.transform;
        nr_time[0].transform.position = hud.transform.position;
        nr_time[0].transform.localPosition = new Vector3(onright+-3f, ontop-0.6f, locatorposz+0.1f);
        
        nr_london[0].transform.parent = hud.transform;
        nr_london[0].transform.position = hud.transform.position;
        // The London number slides with the bar: x = onright - 4.3 + 5.6*life, so a life of 0.5
        // puts it at onright - 1.5.
        nr_london[0].transform.localPosition = new Vector3(onright+-4.3f+5.6f*london_life, ontop, locatorposz+0.1f);

        nr_boost[0].transform.parent = hud.transform;
        nr_boost[0].transform.position = hud.transform.position;
        nr_boost[0].transform.localPosition = new Vector3(onleft+-0.25f, ontop-0.31f, locatorposz);
        nr_overheat[0].transform.parent = hud.transform;
        nr_overheat[0].transform.position = hud.transform.position;
        nr_overheat[0].transform.localPosition = new Vector3(onleft+-0.25f, ontop-0.9f, locatorposz);

        nr_score[0].transform.parent = hud.transform;
        nr_score[0].transform.position = hud.transform.position;
        nr_score[0].transform.localPosition = new Vector3(onright+0.25f, ontop-0.6f, locatorposz+0.1f);
        
        nr_rockets[0].transform.parent = hud.transform;
        nr_rockets[0].transform.position = hud.transform.position;
        nr_rockets[0].transform.localPosition = new Vector3(onleft+3.45f, ontop+0.24f, locatorposz);
        
        nr_enemies[0].transform.parent = hud.transform;
        nr_enemies[0].transform.position = hud.transform.position;
        nr_enemies[0].transform.localPosition = new Vector3(onleft+3.45f, ontop-0.31f, locatorposz);
        nr_allies[0].transform.parent = hud.transform;
        nr_allies[0].transform.position = hud.transform.position;
        nr_allies[0].transform.localPosition = new Vector3(onleft+3.45f, ontop-0.9f, locatorposz);
    }
    
    
	/// <summary>
	/// Writes the lowest digits of value, last slot first, into go[start+digits] down to
	/// go[start+1], using sprite frame digit+1. Example: 47 with start 0 and 3 digits puts 7, 4 and
	/// 0 into slots 3, 2 and 1 as frames 8, 5 and 1. Higher digits are dropped, and callers clamp
	/// negatives to 0 first.
	/// </summary>
	private void fillDigits(int value, GameObject[] go, int start, int digits)
    {
		while(digits>0)	{
			int ones = value%10;
			afpnumbers.setSpriteRenderer(go[start+digits].GetComponent<SpriteRenderer>());
			afpnumbers.ChangeSprite(ones+1);
			digits--;
			value = value/10;
		}
	}
    

	/// <summary>
	/// Sends one axis AI plane toward a position, starting at the saved cursor and checking each
	/// plane at most once. A plane qualifies when it is active and alive. With no enemy given, it
	/// must not already be answering a call; with an enemy, it may also be re-sent when that enemy
	/// is the player and fewer than 4 chasers counted it this frame. After one plane is sent the
	/// method returns, leaving the cursor on the next plane.
	/// </summary>
	public void callForProtection(IKillable enemy, Vector2 comepos)
    {
		bool doneone = false;
		for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
			if(planes[callforrrotectionctr].isActive && planes[callforrrotectionctr].isAlive() && planes[callforrrotectionctr].isAxis  && !planes[callforrrotectionctr].isHuman)	{
				if(enemy == null)	{
	                if(!planes[callforrrotectionctr].isRespondingToDistressCall())	{
						planes[callforrrotectionctr].respondToProtectionCall(enemy, comepos);
						doneone = true;
					}
				} else {
	                if(!planes[callforrrotectionctr].isRespondingToDistressCall() || (enemy.isThePlayer() && asenemy[enemy.myId()] < 4))	{
						planes[callforrrotectionctr].respondToProtectionCall(enemy, comepos);
						doneone = true;
					}
                }
            }
            callforrrotectionctr++;
            if(callforrrotectionctr >= aplanes)	{
                callforrrotectionctr = 0;
            }
            if(doneone)	{
				return;
			}
        }
    }

	/// <summary>
	/// Each plane re-reads its field limits.
	/// </summary>
	public void copyFieldLimits()
    {
		for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
            planes[ctr].setFieldLimits();
        }
    }

	/// <summary>
	/// Copies the results into globals for the debrief: axis fighters downed and, for zeppelins and
	/// bombers, the craft destroyed plus the guns and engines lost on the survivors.
	/// </summary>
	private void setScoreParameters(bool victory)
    {
		globals.victory = victory;
		globals.playtime = playtime;
		globals.playerscore = planes[iam].getScore();
		
		globals.cr32down = 0;
		for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
			Plane upd = planes[ctr];
			if(upd.isActive && upd.isAxisPlane() && upd.isCrashed())	{
				globals.cr32down++;
			}
		}
		if(levelhaszeps)	{
			globals.zepdown = 0;
			globals.zepgundown = 0;
			globals.zepenginedown = 0;
			for(int ctr = 0 ; ctr < A_ZEP_INLEVEL ; ctr++)	{
				Zeppelin zepupd = zep[ctr];
				if(zepupd.isCrashed())	{
					globals.zepdown++;
				} else {
					for(int gun = 0 ; gun < A_ZEP_GUNS ; gun++)	{
						if(!zepupd.isShipPartAlive(SHIPPART_GUN, gun))	{
							globals.zepgundown++;
						}
					}
					for(int engine = 0 ; engine < A_ZEP_ENGINES ; engine++)	{
						if(!zepupd.isShipPartAlive(SHIPPART_ENGINE, engine))	{
							globals.zepenginedown++;
						}
					}
				}
			}
		}
		if(levelhasxbs)	{
			globals.xb35down = 0;
			globals.xb35gundown = 0;
			globals.xb35enginedown = 0;
			for(int ctr = 0 ; ctr < A_XB35_INLEVEL ; ctr++)	{
				Xb35 xb35upd = xb35[ctr];
				if(xb35upd.isCrashed())	{
					globals.xb35down++;
				} else {
					for(int gun = 0 ; gun < A_XB35_GUNS ; gun++)	{
						if(!xb35upd.isShipPartAlive(SHIPPART_GUN, gun))	{
							globals.xb35gundown++;
						}
					}
					for(int engine = 0 ; engine < A_XB35_ENGINES ; engine++)	{
						if(!xb35upd.isShipPartAlive(SHIPPART_ENGINE, engine))	{
							globals.xb35enginedown++;
						}
					}
				}
			}
			globals.londonlife = (int)(london_life * 100f);
		}
		globals.playerdied = playerdied;
    }
    
    /// <summary>
    /// Only in UFO levels: restarts the sequence from stage 0 and switches the UFO on.
    /// </summary>
    public void activateUfo()
    {
    	if(!levelhasufo)	{
			return;
		}
        ufo_interaction = 0;
        ufo.setActive(true);
    }
    
    /// <summary>
    /// Makes the next MUpdate take the win branch, whatever the craft counts are.
    /// </summary>
    public void doGameOver()
    {
        forcevictory = true;
    }

    public void cannotWinLevel()
    {
        cannotwin = true;
    }
    
    /// <summary>
    /// Only the lower bound of 0 is kept; a positive v can raise life above its start value.
    /// </summary>
    public void addLondonLife(float v)
    {
        london_life = london_life + v;
        if(london_life < 0f)	{
            london_life = 0f;
        }
    }
    
    public float getLondonLife()
    {
        return london_life;
    }
    
    /// <summary>
    /// All V2 counts return 0 in levels without V2s, and the win test relies on that.
    /// </summary>
    public int getV2Alive()
    {
    	if(!levelhasv2s)	{
			return 0;
		}
		int v2alive = 0;
        for(int ctr2 = 0 ; ctr2 < av2s ; ctr2++)	{
       		if(v2rockets[ctr2].isAlive())	{
				v2alive++;
			}
		}
		return v2alive;
    }
    
    /// <summary>
    /// Counts only the finale rockets, 24 to 31.
    /// </summary>
    public int getV2LastWaveAlive()
    {
    	if(!levelhasv2s)	{
			return 0;
		}
		int v2alive = 0;
        for(int ctr2 = av2s-A_V2_POOL ; ctr2 < av2s ; ctr2++)	{
       		if(v2rockets[ctr2].isAlive())	{
				v2alive++;
			}
		}
		return v2alive;
    }

    /// <summary>
    /// True as soon as any V2 is both active and alive.
    /// </summary>
    public bool isaV2Flying()
    {
		if(!levelhasv2s)	{
			return false;
		}
        for(int ctr2 = 0 ; ctr2 < av2s ; ctr2++)	{
       		if(v2rockets[ctr2].getActive() && v2rockets[ctr2].isAlive())	{
				return true;
			}
		}
		return false;
    }

    /// <summary>
    /// Counts the rockets that are both active and alive; this feeds the locator reservation.
    /// </summary>
    public int aV2Flying()
    {
		if(!levelhasv2s)	{
			return 0;
		}
        int rockets = 0;
        for(int ctr2 = 0 ; ctr2 < av2s ; ctr2++)	{
       		if(v2rockets[ctr2].getActive() && v2rockets[ctr2].isAlive())	{
				rockets++;
			}
		}
		return rockets;
    }
    
    /// <summary>
    /// The win test uses the exploded count and the cannot-win loss uses the crashed count, as each
    /// rocket reports them.
    /// </summary>
    public int getV2Exploded()
    {
		if(!levelhasv2s)	{
			return 0;
		}
		int exploded = 0;
        for(int ctr2 = 0 ; ctr2 < av2s ; ctr2++)	{
       		if(v2rockets[ctr2].isExploded())	{
				exploded++;
			}
		}
		return exploded;
    }
    
    public int getV2Crashed()
    {
		if(!levelhasv2s)	{
			return 0;
		}
		int crashed = 0;
        for(int ctr2 = 0 ; ctr2 < av2s ; ctr2++)	{
       		if(v2rockets[ctr2].isCrashed())	{
				crashed++;
			}
		}
		return crashed;
    }
    
	/// <summary>
	/// Applies the change to every plane, bomber and zeppelin; MUpdate calls it with false after
	/// each takeover.
	/// </summary>
	public void changeGameDifficulty(bool harder)
    {
        for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
        	planes[ctr].changeDifficulty(harder);
        }
        if(levelhasxbs)	{
	        for(int ctr = 0 ; ctr < xb35.Length ; ctr++)	{
	        	xb35[ctr].changeDifficulty(harder);
	        }
        }
		if(levelhaszeps)	{
			for(int ctr = 0 ; ctr < zep.Length ; ctr++)	{
				zep[ctr].changeDifficulty(harder);
			}
		}
    }
    
	/// <summary>
	/// Die-hard mode and normal mode keep separate counts, each capped at 24. Below the cap, one
	/// point is unlocked, queued as achievement 18 and added to the unspent points, and the next
	/// goal is raised, up to 25. At the cap only the achievement is sent. Points are saved in both
	/// cases.
	/// </summary>
	public void giveUpgradePoint()
    {
		if(globals.diehardunlocked && globals.diehardmode)	{
	        // 24 is the cap on unlocked upgrade points. At the cap, only the achievement is sent.
	        if(globals.unlockedupgradepointdiehardmode < 24)	{
	            globals.unlockedupgradepointdiehardmode++;
	            planes[iam].queuAchievement(18);
	            upgradepointsleft++;
	            
	    		if(globals.nextunlockedupgradegoal < 25)	{
	    				globals.nextunlockedupgradegoal = globals.nextunlockedupgradegoal + 1;
	    		}
	        } else {
				gps.doAchievementAndEvent("ACHIEVEMENT_ID_17", "EVENT_ID_31");
	        }
	    } else if(globals.unlockedupgradepoint < 24)	{
            globals.unlockedupgradepoint++;
            planes[iam].queuAchievement(18);
            upgradepointsleft++;
            
    		if(globals.nextunlockedupgradegoal < 25)	{
    				globals.nextunlockedupgradegoal = globals.nextunlockedupgradegoal + 1;
    		}
        } else {
			gps.doAchievementAndEvent("ACHIEVEMENT_ID_18", "EVENT_ID_32");
        }
        globals.saveUpgradePoints(false);
    }
    
	/// <summary>
	/// Applies the player's upgrades; does nothing before SetupPlanes.
	/// </summary>
	public void doPlayerUpgrades()
    {
    	if(planes != null)	{
    		planes[iam].doUpgrades(false);
    	}
    }

    /// <summary>
    /// Writes one save file in the persistent data path. The sections go in a fixed order (manager,
    /// globals, planes, bombers, zeppelins, UFO, V2s), and loadState reads them back in the same
    /// order. It refuses while already saving or after game over, and marks the game saved only
    /// when everything was written.
    /// </summary>
    public bool saveState()
    {
		if(savingstate)	{
			return false;
		}
		if(gameover)	{
			globals.setGameSaved(false);
			return false;
		}
	    savingstate = true;
	    BinaryWriter bw;
        try {
            bw = new BinaryWriter(new FileStream(Application.persistentDataPath + Path.DirectorySeparatorChar + "wow.dat", FileMode.Create));
        } catch (IOException e) {
            Debug.Log(e.Message + "\n Cannot create file.");
            savingstate = false;
            return false;
        }
        try {
			savePlaneManagementVars(bw);
			globals.saveGlobalVars(bw);
            for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
				planes[ctr].savePlaneVars(bw);
			}
			if(levelhasxbs)	{
				for(int ctr = 0 ; ctr < A_XB35_INLEVEL ; ctr++)	{
					xb35[ctr].saveXB35Vars(bw);
				}
			}
			if(levelhaszeps)	{
				for(int ctr = 0 ; ctr < A_ZEP_INLEVEL ; ctr++)	{
					zep[ctr].saveZeppelinVars(bw);
				}
			}
            if(levelhasufo)	{
    			ufo.saveUFOVars(bw);
    		}
            if(levelhasv2s)	{
    			for(int ctr = 0 ; ctr < av2s ; ctr++)	{
					v2rockets[ctr].saveV2Vars(bw);
				}
			}
        } catch (IOException e) {
            Debug.Log(e.Message + "\n Cannot write to file.");
            savingstate = false;
            try { bw.Close(); } catch (IOException) { }
            return false;
        }
        bw.Close();
        globals.setGameSaved(true);
        savingstate = false;
        return true;
    }

    /// <summary>
    /// Reads the file back in the save order. Craft counts come from the file, so planes is rebuilt
    /// if it is too short, and the level is found from the saved side sizes as in SetupPlanes. The
    /// level flags and pools are still the ones Init set, so Init for the same level must have run.
    /// The finally block closes the file and clears the guard on every return.
    /// </summary>
    public bool loadState()
    {
		if(loadingstate)	{
			return false;
		}
		loadingstate = true;
	    BinaryReader br;
        try {
            br = new BinaryReader(new FileStream(Application.persistentDataPath + Path.DirectorySeparatorChar + "wow.dat", FileMode.Open));
        } catch (IOException e) {
            Debug.Log(e.Message + "\n Cannot open file.");
            loadingstate = false;
            return false;
        }
        try {
			loadPlaneManagementVars(br);
			globals.loadGlobalVars(br);
			upgradepointsleft = GameManagement.Instance.getPointsLeft();
			if(planes.Length < aplanes)	{
				planes = new Plane[aplanes];
				for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
					planes[ctr] = new Plane();
				}
			}
			if(asenemy.Length < aallies)	{
				asenemy = new int[aallies];
			}
	        // Example: 8 allies and 29 axis select level 4.
	        if(aallies == 2 && aaxis == 7)	{
	            globals.playinglevel = globals.LEVEL_1_ONPATROL;
	        } else if(aallies == 8 && aaxis == 14)	{
	            globals.playinglevel = globals.LEVEL_2_FIRSTGLIMPSE;
	        } else if(aallies == 2 && aaxis == 5)	{
	            globals.playinglevel = globals.LEVEL_3_V2ATTACK;
	        } else if(aallies == 8 && aaxis == 29)	{
	            globals.playinglevel = globals.LEVEL_4_BIGOFFENSE;
	        } else if(aallies == 6 && aaxis == 14)	{
	            globals.playinglevel = globals.LEVEL_5_BLITZ;
	        } else if(aallies == 14 && aaxis == 130)	{
	            globals.playinglevel = globals.LEVEL_6_MAINBATTLE;
	        }
            for(int ctr = 0 ; ctr < aplanes ; ctr++)	{
				if(!planes[ctr].loadPlaneVars(br))	{
					return false;
				}
			}
			if(levelhasxbs)	{
				for(int ctr = 0 ; ctr < A_XB35_INLEVEL ; ctr++)	{
					if(!xb35[ctr].loadXB35Vars(br))	{
						return false;
					}
				}
			}
			if(levelhaszeps)	{
				for(int ctr = 0 ; ctr < A_ZEP_INLEVEL ; ctr++)	{
					if(!zep[ctr].loadZeppelinVars(br))	{
						return false;
					}
				}
			}
            if(levelhasufo)	{
	    		if(!ufo.loadUFOVars(br))	{
					return false;
				}
			}
            if(levelhasv2s)	{
				for(int ctr = 0 ; ctr < av2s ; ctr++)	{
					if(!v2rockets[ctr].loadV2Vars(br))	{
						return false;
					}
				}
			}
        } catch (IOException e) {
            Debug.Log(e.Message + "\n Cannot read from file.");
            return false;
        } finally {
            br.Close();
            loadingstate = false;
        }
		return true;
    }

    /// <summary>
    /// The field order here is the file format: loadPlaneManagementVars must read the same types in
    /// the same order. The last entry is an MD5 of a string built from London life, iam, deaths and
    /// kills, with fixed text between them.
    /// </summary>
    private void savePlaneManagementVars(BinaryWriter bw)
    {
		bw.Write(playtime);
		bw.Write(timeplayergotupgraded);
		bw.Write(doelectrocuteplayerstart);
		bw.Write(doelectrocuteplayerend);
		bw.Write(doelectrocuteplayer);
		bw.Write(alliesinteraction);
		bw.Write(INTERACTION_TIMER);
		bw.Write(ufo_interaction);
        bw.Write(boostedtolevel4);
        bw.Write(boostedtolevel5);
		bw.Write(showachievement);
		bw.Write(achievement_timer);
		bw.Write(achievement_hindenburgdown);
		bw.Write(event_2hindenburgsdown);
		bw.Write(achievement_3hindenburgsdown);
		bw.Write(event_4hindenburgsdown);
		bw.Write(event_5hindenburgsdown);
		bw.Write(achievement_allhindenburgsdown);
        bw.Write(achievement_bomberdown);
		bw.Write(achievement_allbombersdown);
		bw.Write(achievement_only10alliesleft);
		bw.Write(achievement_only5alliesleft);
		bw.Write(achievement_lastmanstanding);
		bw.Write(takingoverctr);
		bw.Write(becomenewplayer);
		bw.Write(newplayerid);
		bw.Write(interactiontimer);
		bw.Write(aplanes);
		bw.Write(lastaaxiscrashed);
		bw.Write(aallies);
		bw.Write(aaxis);
		bw.Write(v2interaction);
		bw.Write(launchsequencestarted);
		bw.Write(launchsequencetimer);
		bw.Write(xb35launchid);
		bw.Write(launchsequencestart);
		bw.Write(callforrrotectionctr);
		bw.Write(ufoupgradedplayer);
		bw.Write(iam);
		bw.Write(playerkills);
		bw.Write(playerdied);
        bw.Write(london_life);
        string pm = "protect"+london_life+"nziez"+iam+"mother"+playerdied+"ship"+playerkills;
        string md5pm = UtilityFunctions.Md5Sum(pm);
        bw.Write(md5pm);
    }

    /// <summary>
    /// Mirror of savePlaneManagementVars. The checksum is recomputed from the values just read, and
    /// a mismatch is reported through globals.SaveFileCorrupt after the fields have already been
    /// set.
    /// </summary>
    private void loadPlaneManagementVars(BinaryReader br)
    {
		playtime = br.ReadSingle();
		timeplayergotupgraded = br.ReadSingle();
		doelectrocuteplayerstart = br.ReadSingle();
		doelectrocuteplayerend = br.ReadSingle();
		doelectrocuteplayer = br.ReadInt32();
		alliesinteraction = br.ReadInt32();
		INTERACTION_TIMER = br.ReadSingle();
		ufo_interaction = br.ReadInt32();
        boostedtolevel4 = br.ReadBoolean();
        boostedtolevel5 = br.ReadBoolean();
		showachievement = br.ReadInt32();
		achievement_timer = br.ReadSingle();
		achievement_hindenburgdown = br.ReadBoolean();
		event_2hindenburgsdown = br.ReadBoolean();
		achievement_3hindenburgsdown = br.ReadBoolean();
		event_4hindenburgsdown = br.ReadBoolean();
		event_5hindenburgsdown = br.ReadBoolean();
		achievement_allhindenburgsdown = br.ReadBoolean();
        achievement_bomberdown = br.ReadBoolean();
		achievement_allbombersdown = br.ReadBoolean();
		achievement_only10alliesleft = br.ReadBoolean();
		achievement_only5alliesleft = br.ReadBoolean();
		achievement_lastmanstanding = br.ReadBoolean();
		takingoverctr = br.ReadSingle();
		becomenewplayer = br.ReadBoolean();
		newplayerid = br.ReadInt32();
		interactiontimer = br.ReadSingle();
		aplanes = br.ReadInt32();
		lastaaxiscrashed = br.ReadInt32();
		aallies = br.ReadInt32();
		aaxis = br.ReadInt32();
		v2interaction = br.ReadInt32();
		launchsequencestarted = br.ReadBoolean();
		launchsequencetimer = br.ReadSingle();
		xb35launchid = br.ReadInt32();
		launchsequencestart = br.ReadInt32();
		callforrrotectionctr = br.ReadInt32();
		ufoupgradedplayer = br.ReadBoolean();
		iam = br.ReadInt32();
		playerkills = br.ReadInt32();
		playerdied = br.ReadInt32();
        london_life = br.ReadSingle();
		
        string pm = "protect"+london_life+"nziez"+iam+"mother"+playerdied+"ship"+playerkills;
        string md5pm = UtilityFunctions.Md5Sum(pm);
        string checksum = br.ReadString();
        if(String.Compare(checksum, md5pm) != 0)	{
            globals.SaveFileCorrupt();
        	return;
        }
    }

	/// <summary>
	/// Counts a level start by level number 0 to 5, with separate events in die-hard mode; any
	/// other number counts nothing.
	/// </summary>
	public void trackLevelStartEvent(int lvl)
	{
		bool dhmode = (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode);
		switch(lvl)	{
		case 0:
			if(dhmode)	{
				gps.incrementEvent("EVENT_ID_33");
			} else {
				gps.incrementEvent("EVENT_ID_34");
			}
			break;
		case 1:
			if(dhmode)	{
				gps.incrementEvent("EVENT_ID_35");
			} else {
				gps.incrementEvent("EVENT_ID_36");
			}
			break;
		case 2:
			if(dhmode)	{
				gps.incrementEvent("EVENT_ID_37");
			} else {
				gps.incrementEvent("EVENT_ID_38");
			}
			break;
		case 3:
			if(dhmode)	{
				gps.incrementEvent("EVENT_ID_39");
			} else {
				gps.incrementEvent("EVENT_ID_40");
			}
			break;
		case 4:
			if(dhmode)	{
				gps.incrementEvent("EVENT_ID_41");
			} else {
				gps.incrementEvent("EVENT_ID_42");
			}
			break;
		case 5:
			if(dhmode)	{
				gps.incrementEvent("EVENT_ID_43");
			} else {
				gps.incrementEvent("EVENT_ID_44");
			}
			break;
		}
	}
	
	/// <summary>
	/// Ids above 5 here, and above 1 in getXB35Alive, report not alive without touching the arrays.
	/// </summary>
	public bool getZepAlive(int zepid)
	{
		if(zepid > 5)	{
			return false;
		}
		return zep[zepid].isAlive();
	}

	public bool getXB35Alive(int xbid)
	{
		if(xbid > 1)	{
			return false;
		}
		return xb35[xbid].isAlive();
	}
}
