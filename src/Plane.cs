/*
 * Simulates one fighter plane, flown by the human player, an allied computer wingman or an axis
 * enemy. Each frame MUpdate runs updatePlayer, which handles carrier launch, regeneration,
 * steering from player input or updateIntel, velocity from the maneuver tables, the crash
 * sequence, animation counters, gun heat, smoke, help timers and the field border. It then runs
 * renderLayer1, which picks the sprite frame. Damage arrives through doHit and doRocketHit, which
 * credit the attacker through its hasKilled and addExperience. Init must run first because it
 * fetches globals, and savePlaneVars and loadPlaneVars share one field order.
 */
using UnityEngine;

/// <summary>
/// Other planes, bosses and the player are all handled through IKillable, so the hit and kill
/// methods here call the attacker only through that interface.
/// </summary>
public class Plane : IKillable, IMovable
{
    /// <summary>
    /// Interaction numbers are written to globals.showinteraction to show a message; 0 there means
    /// none is showing, and both the mayday and break-formation code test for 0 before setting one.
    /// </summary>
    private int INTERACTION_BREAKFORMATION = 26;
    private int INTERACTION_MAYDAYAXIS1 = 42;
    private int INTERACTION_MAYDAYAXIS2 = 57;

    /// <summary>
    /// Indices passed to AudioManagement.playInteraction. Only the first is used by name; the
    /// mayday code picks others by range, (int)randomNumber(6f, 10f) for allied planes and
    /// (int)randomNumber(11f, 15f) for axis planes, and truncation gives mostly 6 to 9 and 11 to
    /// 14.
    /// </summary>
    private int SFX_INTERACTION_1Enemyinsightbreakformation = 0;
    private int SFX_INTERACTION_2Wearelozinzebattlestartzelaunchsequense = 1;
    private int SFX_INTERACTION_3EnginesdownwearegoingdownInitiateselfdestructandabandonzeship = 2;
    private int SFX_INTERACTION_4WearetakingheavyfireProtectnziezemothership = 3;
    private int SFX_INTERACTION_5AbandonzemothershipnowDieselbdestructistimminent = 4;
    private int SFX_INTERACTION_6MayDayIvegotabanditonmytail = 5;
    private int SFX_INTERACTION_7MayDayMayDayImbangingout = 6;
    private int SFX_INTERACTION_8AlittlehelpchapsImtakingheavyfire = 7;
    private int SFX_INTERACTION_9BanditonmysixBanditonmysix = 8;
    private int SFX_INTERACTION_10BullocksImoutImoutGoingdown = 9;
    private int SFX_INTERACTION_11NeinneinneinAaah = 10;
    private int SFX_INTERACTION_12ScheißeIchbinkaput = 11;
    private int SFX_INTERACTION_13HilfeHilfe = 12;
    private int SFX_INTERACTION_14BanditenanmeinemHinter = 13;
    private int SFX_INTERACTION_15SOSIchAbsturzHilfe = 14;

    /// <summary>
    /// Offset pairs indexed by waypointoffset (0 to 15) and added to a pursuit target in
    /// updateIntel. Entries 0 to 8 lie within 2 units of the target and 9 to 15 at 5 units, so
    /// planes with different offsets aim at different points round one enemy; offset 9 adds (5, 5).
    /// </summary>
    private float[] waypointxoffset = { 0, 1, 2, 1, 0, -1, -2, -1, 0, 5, 5, 5, 0, -5, -5, -5 };
    private float[] waypointyoffset = { 0, 1, 0, -1, -2, -1, 0, 1, 2, 5, 0, -5, -5, -5, 0, 5 };

    /// <summary>
    /// Values of intel_state, tested as literals 0 to 3 in the switch in updateIntel: wander picks
    /// a new waypoint on arrival, pursuit aims at currentenemy, protect does nothing there, and
    /// UPDOWN skips steering so the plane holds its heading.
    /// </summary>
    private int INTEL_WANDER = 0;
    private int INTEL_UPDOWN = 1;
    private int INTEL_PROTECT = 2;
    private int INTEL_PURSUIT = 3;

    /// <summary>
    /// Seconds a distress response protects currentenemy from being replaced; respondingtimer grows
    /// by deltaTime times timespeed while responding, and doHit or doRocketHit take a new attacker
    /// only when not responding or after it passes 60.
    /// </summary>
    private float RESPONDINGTIMER = 60;
    private int mayday = 0;
    private bool respondingtodistresscall = false;
    private float respondingtimer = 0;

    /// <summary>
    /// intelligence acts twice in updateIntel: as the number of updates between target re-scans
    /// (through intelligencecounter) and as a threshold for a random roll. For axis planes a lower
    /// value means more frequent re-scans; for allies a higher roll than it means a re-target.
    /// </summary>
    private int intel_level;
    private int intel_state;
    private int intelligence;
    private int intelligencecounter;
    private float waypointx;
    private float waypointy;
    private int waypointoffset = 0;
    /// <summary>
    /// viewrange and firerange1 are radii of circles placed that far ahead along velocitynormal in
    /// updateIntel; an enemy is tested against these circles before pursuit or fire. firerange2 is
    /// only saved and loaded.
    /// </summary>
    private float viewrange;
    private float firerange1;
    private float firerange2;

    /// <summary>
    /// Static, so all planes share a single focus vector; playerFocus overwrites it and getFocus
    /// reads it through any instance.
    /// </summary>
    private static Vector2 focus = new Vector2();

    /// <summary>
    /// firstencounter keeps an AI plane out of the engage logic until it comes within ENCOUNTERAT
    /// of y = 0. ENCOUNTERAT is static, so the latest resetPlayerControl sets it for every plane:
    /// 15 in the main battle level, 8 otherwise.
    /// </summary>
    private bool firstencounter = true;
    private static float ENCOUNTERAT = 15;

    /// <summary>
    /// startengage gates the engage logic in updateIntel; while it is false engagetimer counts
    /// seconds and sets it again after ENGAGETIME (6). The end of a launch also sets it.
    /// </summary>
    private bool startengage = true;
    private float engagetimer = 0;
    private float ENGAGETIME = 6;

    /// <summary>
    /// An AI plane reacts to hits with a random maneuver when responsedtohitcounter exceeds
    /// responsedtohit. doIntelLevel starts the counter at responsedtohit, so the first hit after
    /// that reacts, then every (responsedtohit + 1)-th hit.
    /// </summary>
    private int responsedtohit = 0;
    private int responsedtohitcounter = 0;
    /// <summary>
    /// The plane the AI pursues and shoots at; hits replace it with the attacker unless a recent
    /// distress response holds it.
    /// </summary>
    private IKillable currentenemy = null;

    /// <summary>
    /// Bullet owners passed as the first argument to ParticleManagement.newParticle; updatePlayer
    /// passes AXIS_BULLET for axis shots and ALLIES_BULLET for all others.
    /// </summary>
    private int HIT_PLANE = 1;
    private int HIT_SHIPPART = 2;
    private int ALLIES_BULLET = 3;
    private int AXIS_BULLET = 4;

    /// <summary>
    /// Particle types; updatePlayer picks among the four bullet types by side, electric upgrade and
    /// mybulletcolor from doUpgrades.
    /// </summary>
    private int PARTICLE_EXPLOSION = 0;
    private int PARTICLE_PLANEEXPLOSION = 1;
    private int PARTICLE_SMOKE = 2;
    private int PARTICLE_BULLET = 3;
    private int PARTICLE_ELECTRICBULLET = 7;
    private int PARTICLE_GREENBULLET = 8;
    private int PARTICLE_REDBULLET = 9;

    /// <summary>
    /// launch counts seconds since doLaunch; updatePlayer ends the launch when it passes 3.
    /// </summary>
    public bool launching = false;
    public float launch = 0;

    /// <summary>
    /// While isActive is false MUpdate returns at once; availableForLaunch treats an inactive,
    /// intact axis plane as parked and launchable.
    /// </summary>
    public bool isActive = true;
    /// <summary>
    /// Chooses which carrier the launch is pinned to: 0 reads globals.xb35x, xb35y and xb35angle, 1
    /// reads the xb352 values.
    /// </summary>
    private int xb35id;
    public bool isPlayer = false;
    public bool isAxis = false;
    /// <summary>
    /// Added to the frame in getAnimationFrame; set to 58 for axis planes so their sprites use the
    /// same frame numbers shifted by 58. resetPlayerControl sets it only for axis planes and never
    /// puts it back to 0.
    /// </summary>
    private int axisoffset = 0;
    public bool isHuman = false;
    private int myid = -1;

    public bool onCamera = false;

    /// <summary>
    /// angle is the heading in degrees with velocity along (cos angle, sin angle), so 0 points to
    /// +x and 90 to +y; addAngle keeps it between 0 and 360. velocity is cruise speed in units per
    /// second, and velocityx and velocityy are this update's world velocity with maneuver and boost
    /// applied.
    /// </summary>
    private float angle = 0;
    private float evadeangle = 0;
    private float velocity = 0;
    private float velocityx = 0;
    private float velocityy = 0;
    /// <summary>
    /// Smoothed velocity handed to the camera, blended after the velocity cases in updatePlayer;
    /// camerarot eases toward angle by 10% per addAngle call.
    /// </summary>
    private float velocityxcam = 0;
    private float velocityycam = 0;
    private float camerarot = 0;
    /// <summary>
    /// Unit direction of travel, used to place the look-ahead circles in updateIntel and exposed
    /// through getVelocityNormalX and getVelocityNormalY.
    /// </summary>
    private Vector2 velocitynormal = new Vector2();

    private Vector2 startpos;
    private Vector2 diepos;
    private Vector2 pos;

    /// <summary>
    /// Half-size of the playfield; a plane is outside past plus or minus fieldxlimit or
    /// fieldylimit. Copied from whichever level manager exists.
    /// </summary>
    private float fieldxlimit;
    private float fieldylimit;
    /// <summary>
    /// getbackinfield is set for AI planes outside the field and makes updateIntel aim at (0, 0).
    /// showEOF is the player's border warning code, getbackinfieldcooldown blocks the axis
    /// half-turn check for 10 seconds after re-entry, and disablefieldcheck is the human player's
    /// grace counter, limited by DISABLEFIELDCHECK.
    /// </summary>
    private bool getbackinfield = false;
    private int showEOF = -1;
    private float getbackinfieldcooldown = 0;
    private float disablefieldcheck = 0;
    private float DISABLEFIELDCHECK = 250;

    /// <summary>
    /// Boost adds boostspeed to cruise speed. boostspeed rises by boostacceleration per frame unit
    /// toward boostmaxspeed while boost is on and the tank holds fuel; the tank drains while
    /// boosting or evading and refills at boosttankspeedup per second, a rate that grows by
    /// boosttankregenerationspeed per second up to 250.
    /// </summary>
    private bool boost = false;
    private float boostspeed = 0;
    private float boostacceleration = .05f;
    private float boostmaxspeed = 1.5f;
    private float boosttank = 250;
    private float boosttankstart = 250;
    private float boosttankspeedup = 30;
    private float boosttankregenerationspeed = 1;

    /// <summary>
    /// turnangle scales steering in doAddAngle and the facing nudge in updateIntel. evade, looping
    /// and turning are maneuver frame counters, 0 when idle, and evaderight selects which way evade
    /// counts. showindicator is the number of blink periods left for the marker.
    /// </summary>
    private float turnangle = 1;
    private int evade = 0;
    private int evaderight = 0;
    private int looping = 0;
    private int turning = 0;
    private int showindicator = 6;

    /// <summary>
    /// The human player's fire sound alternates between two audio channels; this holds the one used
    /// for the next sound.
    /// </summary>
    private int activeSoundChannel = 1;

    /// <summary>
    /// aleft and aright collect frame units of steady steering in addAngle; past 5 the pitch starts
    /// stepping.
    /// </summary>
    private float aleft = 0;
    private float aright = 0;
    private bool beinghit = false;
    /// <summary>
    /// Each delay and max pair is a counter advanced by speedval and acted on once it exceeds its
    /// max, then reset. Example: animdelaymax 2 with speedval 1 runs 0, 1, 2, 3 and acts on 3, so
    /// looping and turning advance every fourth frame.
    /// </summary>
    private float playinghitdelay = 0;
    private float playinghitdelaymax = 30;
    private int animframe = 0;
    private float indicatordelay = 0;
    private float indicatordelaymax = 40;
    private float animdelay = 0;
    private float animdelaymax = 2;
    private float animdelayfast = 0;
    private float animdelayfastmax = 1.0f;
    /// <summary>
    /// firedelay cycles from 0 past firedelaymax back to 0, and a bullet spawns only while it is
    /// exactly 0. With speedval 1 it runs 0 to 8, reaches 9 and resets, giving one bullet every 9
    /// frames; firesounddelay gates the sound the same way.
    /// </summary>
    private float firedelay = 0;
    private float firedelaymax = 8;
    private float firesounddelay = 0;
    private float firesounddelaymax = 8;
    private int fireoffset = 1;
    private int planeframe = 0;
    /// <summary>
    /// evadeanim, loopinganim and turninganim are the last counter values of each maneuver. The
    /// offsets map a counter to a sprite frame in renderLayer1, where turning switches from
    /// turningoffset to turningoffset2 above turningoffsetswitch.
    /// </summary>
    private int evadeanim = 20;
    private int loopinganim = 21;
    private int loopingoffset = 3;
    private int turninganim = 23;
    private int turningoffset = 3;
    private int turningoffsetswitch = 13;
    private int turningoffset2 = 11;
    private float pitchdelay = 0;
    private float pitchdelaymax = 4;
    private int pitch = 0;
    /// <summary>
    /// crashing counts up from 1 through the crash animation, and the plane becomes crashed once it
    /// reaches crashinganim (32); crashingoffset is the first crash sprite frame.
    /// </summary>
    private float crashing = 0;
    private int crashinganim = 32;
    private int crashingoffset = 40;
    private float crashingdelay = 0;
    private float crashingdelaymax = 2;
    private bool immortal = false;
    private bool smoking = false;
    private float smokedelay = 0;
    private float smokedelaymax = 6;
    private bool gunready = true;

    /// <summary>
    /// gunoverheat is the heat budget left: it falls by speedval per firing frame, the gun locks
    /// (gunready false) when it is spent, and it refills at guncooldownspeed per frame unit until
    /// gunoverheatstart, which unlocks the gun.
    /// </summary>
    private float gunoverheat = 25;
    private float gunoverheatstart = 25;
    private float guncooldownspeed = 1.5f;
    private bool fire = false;
    private bool inviewrange = false;

    /// <summary>
    /// Hits lower life; at 0 or below updatePlayer starts the crash. lifestart is the level
    /// regeneration and healing work toward.
    /// </summary>
    private float life = 100;
    private float lifestart = 100;
    private float hullregenerationspeed = 1;
    private float bulletdamage = 1;

    /// <summary>
    /// mouseIsActive, set through mouseActive, makes addAngle invert steering while upside down in
    /// a loop or turn.
    /// </summary>
    private bool mouseIsDown = false;
    private int lastmousex = 0;
    private int lastmousey = 0;
    private bool mouseIsActive = false;

    /// <summary>
    /// Steering set by doAddAngle from player input and applied through addAngle in each player
    /// update.
    /// </summary>
    private float doaddangle = 0;

    /// <summary>
    /// crashed means the wreck is finished; only doExplode sets exploded. crashtime and
    /// norendertime are playtime values, and stillRender keeps a crashed plane drawn until
    /// NORENDERTIME (15) after the crash.
    /// </summary>
    private bool crashed = false;
    private bool exploded = false;
    private float crashtime = 0;
    private float NORENDERTIME = 15;
    private float norendertime = 0;

    /// <summary>
    /// dorumble is a one-shot flag read and cleared by doRumble. electrickshock is the state set
    /// once by doElectricShock and reported by hasUfoUpgrade.
    /// </summary>
    private bool dorumble = false;
    private bool electrickshock = false;

    private int score = 0;
    private int kills = 0;

    /// <summary>
    /// Achievement flags 1 to 9, read through getAchievement and set by addExperience and
    /// setAchievement7 to setAchievement9.
    /// </summary>
    private bool achievement1 = false;
    private bool achievement2 = false;
    private bool achievement3 = false;
    private bool achievement4 = false;
    private bool achievement5 = false;
    private bool achievement6 = false;
    private bool achievement7 = false;
    private bool achievement8 = false;
    private bool achievement9 = false;

    /// <summary>
    /// Kills since this plane was last hit; doHit and doRocketHit reset it to 0, and runs of 2 to 5
    /// earn achievements 3 to 6.
    /// </summary>
    private int killsincehit = 0;

    /// <summary>
    /// A help timer shows its message while below HELP_TIMER (1.5 seconds); setting it to 0 starts
    /// a showing, and updatePlayer advances it by deltaTime until it passes 1.5. rank holds the
    /// last milestone rank, -1 for none.
    /// </summary>
    private float HELP_TIMER = 1.5f;
    private bool firstkill = true;
    private float firstkillhelptimer = 1.5f;
    private float healthhelptimer = 1.5f;
    private int rank = -1;
    private float ranktimer = 1.5f;
    private int achievement = -1;
    /// <summary>
    /// Achievements waiting behind the current one; -1 marks a free slot, and ANEXTACHIEVEMENTS is
    /// the queue length.
    /// </summary>
    private int[] nextachievement = { -1, -1, -1, -1 };
    private int ANEXTACHIEVEMENTS = 4;
    private float achievementtimer = 1.5f;
    private int kill1 = -1;
    private int kill2 = -1;
    private int kill3 = -1;
    private int kill4 = -1;
    private int kill5 = -1;

    /// <summary>
    /// The player's invulnerability clock in seconds, advanced in updatePlayer.
    /// </summary>
    private float immortalcntr = 0;

    /// <summary>
    /// Singletons cached by Init; loadPlaneVars fetches globals again when Init has not run.
    /// </summary>
    private Globals globals;
    private GooglePlayServicesManagement gps;

    /// <summary>
    /// Which friendly the plane escorts in the main battle: 0 to 5 index globals.zeppos, 6 and 7
    /// are the two carriers, -1 is none. Init deals the slots round-robin from
    /// globals.protectcounter.
    /// </summary>
    private int protectid;

    /// <summary>
    /// AROCKETSSTART is the rocket capacity set from the missile upgrade level and arockets the
    /// count left; rocket is this plane's own rocket, set up with the same identity in Init and
    /// loadPlaneVars.
    /// </summary>
    private int AROCKETSSTART = 6;
    private int arockets = 6;
    private Rocket rocket = new Rocket();

    /// <summary>
    /// Seconds after a distress call without an enemy during which planes found in a scan become
    /// currentenemy without switching the state to pursuit.
    /// </summary>
    private float engagetimeout = 0;

    /// <summary>
    /// Degree and radian factors for the Mathf trigonometry below.
    /// </summary>
    private float RAD2DEG = 57.2957795f;
    private float DEG2RAD = 0.0174532924f;

    /// <summary>
    /// 180 degrees: added to the heading at the end of a half turn and to the carrier angle during
    /// launch, and used as the split between upper and lower headings in updateIntel.
    /// </summary>
    private float spriteRotationOffset = 180.0f;

    /// <summary>
    /// Speed factor for each looping frame, read only while looping is 1 to 21, so index 0 is never
    /// read. Example: looping 6 gives 0, so the plane hangs still; looping 11 gives -1, so it flies
    /// backwards along its heading at full speed.
    /// </summary>
    private static readonly float[] loopingvelocity = {
        1.2f,
        1f,
        .8f,
        .6f,
        .4f,
        .2f,
        0f,
        -.2f,
        -.4f,
        -.6f,
        -.8f,
        -1f,
        -.9f,
        -.8f,
        -.6f,
        -.4f,
        -.2f,
        .6f, // offset 17
        .7f,
        .8f,
        .9f,
        1
    };

    /// <summary>
    /// Speed factor for each turning frame 1 to 23. From frame 12 on it is -1 and the plane moves
    /// opposite its heading; when the turn ends updatePlayer adds 180 to angle so heading and
    /// travel agree again.
    /// </summary>
    private static readonly float[] turningvelocity = {
        1,
        .8f,
        .6f,
        .4f,
        .2f,
        .1f,
        0,
        -.1f,
        -.2f,
        -.4f,
        -.6f,
        -.8f,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
        -1
    };

    /// <summary>
    /// ENCOUNTERAT value for every level except the main battle.
    /// </summary>
    private static float ENCOUNTERATDEFAULT = 8;
    /// <summary>
    /// Evade sprite frames for evade 1 to 20, read as [evade - 1]. The first ten axis entries are
    /// the allied ones plus 58; renderLayer1 subtracts axisoffset and adds 1, and getAnimationFrame
    /// adds 58 back. Example: axis evade 1 gives 115 - 58 + 1 = 58, shown as 116.
    /// </summary>
    private static readonly int[] evadeframe_allies = {
        57, 56, 55, 54, 53, 52, 51, 50, 49, 48, 15, 24, 25, 26, 27, 28, 29, 30, 31, 32
    };
    private static readonly int[] evadeframe_axis = {
        57 + 58, 56 + 58, 55 + 58, 54 + 58, 53 + 58, 52 + 58, 51 + 58, 50 + 58, 49 + 58, 48 + 58,
        82, 83, 84, 85, 86, 87, 88, 89, 90, 91
    };

    /// <summary>
    /// Multiplier per upgrade level 0 to 8, applied by doUpgrades to human and allied stats; level
    /// 6 doubles a stat and level 8 triples it.
    /// </summary>
    static readonly float[] upgradescale = {
        1,
        1.15f,
        1.3f,
        1.45f,
        1.6f,
        1.75f,
        2,
        2.5f,
        3
    };

    /// <summary>
    /// Rocket capacity per missile upgrade level, equal to the level itself.
    /// </summary>
    static readonly int[] upgraderocketsscale = {
        0,
        1,
        2,
        3,
        4,
        5,
        6,
        7,
        8
    };

    public void Init(int id, bool istheplayerval, bool isAxisval, bool isHumanval, Vector2 startposval, int intellevel)
    {
        // Must come before any other call: resetPlayerControl below reads globals.playinglevel and
        // the upgrade levels through it.
        globals = Globals.Instance;
        gps = GooglePlayServicesManagement.Instance;
        // Slots are dealt in creation order from a shared counter that wraps at 8, so the ninth
        // plane created gets slot 0 again. Example: with the counter at 7 this plane takes 7 and
        // the counter goes to 8, then wraps to 0.
        protectid = Globals.Instance.protectcounter;
        Globals.Instance.protectcounter++;
        if (Globals.Instance.protectcounter >= 8)
        {
            Globals.Instance.protectcounter = 0;
        }

        myid = id;
        isPlayer = istheplayerval;
        isAxis = isAxisval;
        isHuman = isHumanval;
        startpos = startposval;
        isActive = true;
        // Rolls stats from the intel level and upgrades and puts the plane at startpos; the rocket
        // is set up afterwards with the same parameters.
        resetPlayerControl(intellevel);

        rocket.Init(this, id, istheplayerval, isAxisval, isHumanval, startposval, intellevel);
    }

    public void restartTutorial()
    {
        // Returns the plane to its start without rerolling stats; with firstencounter false the AI
        // engages at once, and the first wander waypoint is drawn anywhere in the field.
        arockets = AROCKETSSTART;
        pos = startpos;
        angle = isAxis ? 270 : 90;
        camerarot = angle - 10;
        life = lifestart;
        boosttank = boosttankstart;
        firstencounter = false;
        startengage = true;
        intel_state = INTEL_WANDER;
        waypointx = randomNumber(-fieldxlimit, fieldxlimit);
        waypointy = randomNumber(-fieldylimit, fieldylimit);
        smoking = false;
        crashed = false;
        exploded = false;
        looping = 0;
        turning = 0;
        crashing = 0;
        currentenemy = null;
        fire = false;
    }

    public void stopBeingPlayer()
    {
        // Hands the plane to the AI; the rocket is switched over as well.
        isPlayer = false;
        isHuman = false;
        rocket.stopBeingPlayer();
    }

    public void becomePlayer() // Avatar at the ready
    {
        // doUpgrades(true) recomputes the stats with the human formulas and refills life and boost
        // tank; setIndicator restarts the blinking marker.
        isPlayer = true;
        isHuman = true;
        camerarot = angle - 10;

        doUpgrades(true);
        smoking = false;
        arockets = AROCKETSSTART;

        rocket.becomePlayer();
        setIndicator();
    }

    public void setFieldLimits()
    {
        // The level manager wins when both exist; when neither exists the limits keep their
        // earlier values, 0 on a new plane.
        if (LevelManagement.Instance != null)
        {
            fieldxlimit = LevelManagement.Instance.fieldxlimit;
            fieldylimit = LevelManagement.Instance.fieldylimit;
        }
        else if (TutorialLevelManagement.Instance != null)
        {
            fieldxlimit = TutorialLevelManagement.Instance.fieldxlimit;
            fieldylimit = TutorialLevelManagement.Instance.fieldylimit;
        }
    }

    public void setImmortal()
    {
        // For a player plane this lasts only until the next update, because updatePlayer clears
        // immortal once immortalcntr is 5 or more; AI planes skip that check. setMortal zeroes the
        // clock, which gives the player 5 more seconds if immortal is still set.
        life = lifestart;
        immortal = true;
        immortalcntr = 999;
    }

    public void setMortal()
    {
        immortalcntr = 0;
    }

    public void resetPlayerControl(int intellevel)
    {
        // Full reset for a level start; every flight, crash, help and achievement field is put
        // back before the stats are rolled.
        electrickshock = false;
        immortal = false;
        respondingtodistresscall = false;
        launching = false;
        launch = 0;
        mayday = 0;

        setFieldLimits();

        getbackinfield = false;
        getbackinfieldcooldown = -1;
        showEOF = -1;

        currentenemy = null;
        // -1 is the marker doIntelLevel replaces with INTEL_UPDOWN, so a reset plane first flies
        // straight.
        intel_state = -1;

        score = 0;

        // x = cos(angle) * distance
        // y = sin(angle) * distance
        angle = isAxis ? 270 : 90;

        evadeangle = 0;
        // angle was just set to 90 (heading +y) for allied planes or 270 (heading -y) for axis
        // planes; the camera starts 10 degrees behind it.
        camerarot = angle - 10;
        velocity = 0;
        turnangle = 1;
        pos = startpos;
        animframe = 1;
        smoking = false;
        crashed = false;
        exploded = false;
        looping = 0;
        turning = 0;
        crashing = 0;
        firstkill = true;
        firstkillhelptimer = HELP_TIMER;
        healthhelptimer = HELP_TIMER;
        kills = 0;
        rank = -1;
        ranktimer = HELP_TIMER;
        killsincehit = 0;
        achievementtimer = HELP_TIMER;
        achievement = -1;
        // Empties the achievement queue.
        for (int u = 0; u < ANEXTACHIEVEMENTS; u++)
        {
            nextachievement[u] = -1;
        }

        achievement1 = false;
        achievement2 = false;
        achievement3 = false;
        achievement4 = false;
        achievement5 = false;
        achievement6 = false;
        achievement7 = false;
        achievement8 = false;

        // Order matters: doIntelLevel sets view range, intelligence, hit response and, for axis
        // planes, gun heat; doUpgrades then overwrites bulletdamage, turnangle and lifestart for
        // every plane. Intel-level damage, turning and life only take effect when doIntelLevel
        // runs alone, as in doLaunch.
        intel_level = intellevel;
        doIntelLevel(intellevel);
        doUpgrades(true);
        if (isAxis)
        {
            axisoffset = 58;

        }

        arockets = AROCKETSSTART;

        // ENCOUNTERAT is static, so this sets the encounter distance for all planes.
        if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
        {
            ENCOUNTERAT = 15;
        }
        else
        {
            ENCOUNTERAT = ENCOUNTERATDEFAULT;
        }
    }

    public bool isAlive()
    {
        // A plane counts as dead from the moment life reaches 0, before any crash animation has
        // run.
        if (crashed || exploded || life <= 0) return false;
        return true;
    }
    public Vector2 getPos()
    {
        return pos;
    }
    public float getVelocityX()
    {
        return velocityx;
    }
    public float getVelocityY()
    {
        return velocityy;
    }
    public float getVelocityXCam()
    {
        return velocityxcam;
    }
    public float getVelocityYCam()
    {
        return velocityycam;
    }

    public Vector2 getDiePos()
    {
        return diepos;
    }

    public float getChrashing()
    {
        return crashing;
    }
    public void MoveHorizontal(float h)
    {
        // On mobile with accelerometer steering, a tilt within plus or minus 0.3 counts as no
        // input and straightens the plane, or the rocket when it is flying.
        if (globals.ismobile && globals.useaccelero && h > -0.3f && h < 0.3f)
        {
            if (rocket.isActive)
            {
                rocket.doAddAngle(0);
            }
            else
            {
                doAddAngle(0);
            }
            return;
        }
        // Input is clamped to plus or minus 1 and scaled by deltaTime times 50. Example: h = 0.5
        // at 60 fps gives 0.417; doAddAngle multiplies by turnangle (1.6 for allied planes) to
        // 0.667, and addAngle subtracts that from angle, so positive input turns clockwise.
        if (h > 1) h = 1;
        else if (h < -1) h = -1;
        // While the rocket is active, input steers it instead of the plane.
        if (rocket.isActive)
        {
            rocket.doAddAngle(h * (Time.deltaTime * 50));
        }
        else
        {
            doAddAngle(h * (Time.deltaTime * 50));
        }
    }

    public void MoveVertical(float v)
    {
        // Any positive vertical input requests boost; setBoost refuses it during an evade.
        if (v > 0)
        {
            setBoost(true);
        }
        else
        {
            setBoost(false);
        }
    }

    public int showEndOfField()
    {
        // Border warning from inFieldBounds: -1 none, 1 left, 2 right, 3 bottom, 4 top, and 5 or 6
        // (bottom) and 7 or 8 (top) when the previous value was left or right.
        return showEOF;
    }
    public bool inFieldBounds(float addanimdelay)
    {
        // The warning is computed for the player only, 10 units inside the limit. Left and right
        // win; a corner code appears only when x is back within the band while the previous value
        // was 1 or 2.
        if (isPlayer)
        {
            if (pos.x < -(fieldxlimit - 10))
                showEOF = 1;
            else if (pos.x > (fieldxlimit - 10))
                showEOF = 2;
            else if (pos.y < -(fieldylimit - 10))
            {
                if (showEOF == 1) showEOF = 5;
                else if (showEOF == 2) showEOF = 6;
                else showEOF = 3;
            }
            else if (pos.y > (fieldylimit - 10))
            {
                if (showEOF == 1) showEOF = 7;
                else if (showEOF == 2) showEOF = 8;
                else showEOF = 4;
            }
            else showEOF = -1;
        }

        // Outside the field. For the human player a false return makes updatePlayer force a half
        // turn; AI planes set getbackinfield instead, which makes updateIntel aim at (0, 0).
        if (pos.x < -fieldxlimit ||
            pos.x > fieldxlimit ||
            pos.y < -fieldylimit ||
            pos.y > fieldylimit)
        {
            // Human grace period: the first update outside returns false, forcing the turn; then
            // disablefieldcheck grows by speedval and the method reports in-bounds until it
            // reaches 245. Between 245 and 250 the plane jumps to the origin and the counter
            // clears. At speedval 1 that is about 245 frames. Once the counter reaches 250 it
            // stops growing and false is returned until the plane is back inside.
            if (isHuman)
            {
                if (disablefieldcheck == 0)
                {
                    disablefieldcheck += addanimdelay;
                    return false;
                }
                else if (disablefieldcheck < DISABLEFIELDCHECK)
                {
                    disablefieldcheck += addanimdelay;
                }

                if (disablefieldcheck < (DISABLEFIELDCHECK - 5))
                {
                    return true;
                }
                else
                {
                    if (disablefieldcheck < DISABLEFIELDCHECK)
                    {
                        pos.x = 0;
                        pos.y = 0;
                        disablefieldcheck = 0;
                    }
                }
            }
            else
            {
                getbackinfield = true;
            }

            return false;
        }
        else
        {
            // Back inside: both flags clear, and axis planes get a 10 second cooldown, counted
            // down in updatePlayer, before updateIntel may start another half turn.
            disablefieldcheck = 0;
            getbackinfield = false;
            if (isAxis) getbackinfieldcooldown = 10;
        }

        return true;
    }

    public void setActive(bool val)
    {
        isActive = val;
    }

    public bool getActive()
    {
        return isActive;
    }
    public bool availableForLaunch()
    {
        // Only a parked (inactive) axis plane that is undamaged may be launched.
        if (isAxis && !isActive && !crashed && !exploded && life > 0) return true;

        return false;
    }

    public void setEnemy(IKillable enemy) {
        // A null enemy first sets pursuit, then stopRespondingToDistressCall switches the state to
        // wander and ends any distress response.
        currentenemy = enemy;
        intel_state = INTEL_PURSUIT;
        if (enemy == null)
        {
            stopRespondingToDistressCall();
        }
    }

    public IKillable getEnemy() {
        return currentenemy;
    }

    public void doLaunch(int intellevel, int xb35idval, IKillable enemy)
    {
        // isActive has to be true before doIntelLevel, which returns early for inactive planes. No
        // doUpgrades follows here, so the intel level's life, damage and turn values take effect.
        isActive = true;
        doIntelLevel(intellevel);
        firstencounter = false;
        launching = true;
        launch = 0;
        xb35id = xb35idval;
        currentenemy = enemy;
        intel_state = INTEL_PURSUIT;
    }

    public bool isLaunching()
    {
        // True only while the launch runs and the plane is alive.
        if (launching && isAlive()) return true;

        return false;
    }

    public void MUpdate(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        // Inactive planes get neither an update nor a new sprite frame.
        if (!isActive) return;
        updatePlayer(timespeed, playtime, enemies, alliesPID, axisPID);
        renderLayer1();
    }

    private void updatePlayer(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        // speedval is the frame step in fiftieths of a second scaled by game speed: 1 at 50 fps
        // and timespeed 1. useBoost holds timespeed twice, so at timespeed 2 the tank drains four
        // times as fast per second.
        float speedval = Time.deltaTime * 50 * timespeed;
        float useBoost = speedval * .5f * timespeed;
        // Smoke size for this update; a crash step below enlarges it.
        float usesmokemax = 1f;

        // While this plane's rocket is active the plane is immortal and the rocket is updated from
        // here, and the plane keeps flying.
        if (rocket.isActive)
        {
            immortal = true;
            rocket.MUpdate(timespeed, playtime, enemies, alliesPID, axisPID);
        }

        if (launching)
        {
            float launchtimer = 3;
            // The launch speed is velocity - (3 - launch) along the heading. Example with velocity
            // 5: at 1 second the speed is 3 and the plane sits 3 units from the carrier; at 3
            // seconds the speed is 5 and the offset 15.
            velocityx = Mathf.Cos(angle * DEG2RAD) * (velocity - (launchtimer - launch));
            velocityy = Mathf.Sin(angle * DEG2RAD) * (velocity - (launchtimer - launch));
            // The position is pinned to the chosen carrier each update and the heading follows its
            // angle plus 180.
            if (xb35id == 0)
            {
                pos.x = globals.xb35x + launch * velocityx;
                pos.y = globals.xb35y + launch * velocityy;
                angle = globals.xb35angle + spriteRotationOffset;
            }
            else if (xb35id == 1)
            {
                pos.x = globals.xb352x + launch * velocityx;
                pos.y = globals.xb352y + launch * velocityy;
                angle = globals.xb352angle + spriteRotationOffset;
            }
            launch += Time.deltaTime;
            // Until 3 seconds have passed the update returns here, skipping flight, gun, smoke,
            // hits and the field check.
            if (launch > launchtimer)
            {
                launching = false;
                startengage = true;
                // The first waypoint after launch lies within 3 units of globals.xb35x and xb35y,
                // for either carrier.
                waypointx = globals.xb35x + randomNumber(-3f, 3f);
                waypointy = globals.xb35y + randomNumber(-3f, 3f);
            }
            else
            {
                return;
            }
        }

        if (!crashed)
        {
            // crashing == 0 lets the crash start once. diepos stores the negated result of
            // CameraManagement.getRelativePos for the zero vector at that moment.
            if (life <= 0 && (crashing == 0))
            {
                diepos = -CameraManagement.Instance.getRelativePos(Vector2.zero, 0, Vector2.zero);
                doCrash(playtime);
            }
            else if (life < 75)
            {
                life += Time.deltaTime * hullregenerationspeed;
                if (life < 50)
                {
                    smoking = true;
                }
                else
                {
                    smoking = false;
                }

                if (healthhelptimer >= HELP_TIMER)
                {
                    healthhelptimer = 0;
                }
            }
            else if (life < lifestart)
            {
                // From 75 to lifestart life still regenerates, without the health help.
                life += Time.deltaTime * hullregenerationspeed;
            }

            // Boosting resets the refill rate to its base of 30. boostspeed rises by
            // boostacceleration times speedval per frame and stops rising once it reaches
            // boostmaxspeed; a human at .25 per frame reaches 3.4555 in about 14 frames.
            if (boost && (boosttank > 0))
            {
                boosttankspeedup = 30;
                boosttank -= useBoost;
                if (boostspeed < boostmaxspeed)
                    boostspeed += boostacceleration * speedval;
            }
            else
            {
                // Without boost the extra speed falls by 10 per second. The tank refills only when
                // not evading, at boosttankspeedup per second, a rate that starts at 30 and grows
                // by boosttankregenerationspeed per second up to 250. Reaching full resets the
                // rate to 30.
                if (boostspeed > 0)
                {
                    boostspeed -= Time.deltaTime * 10;
                }
                if (evade == 0)
                {
                    if (boosttank < boosttankstart)
                    {
                        if (boosttankspeedup < 250)
                        {
                            boosttankspeedup += Time.deltaTime * boosttankregenerationspeed;
                        }
                        boosttank += Time.deltaTime * boosttankspeedup;
                        if (boosttank > boosttankstart)
                        {
                            boosttankspeedup = 30;
                            boosttank = boosttankstart;
                        }
                    }
                }
            }

            // /////
            // Intelligence
            // /////
            if (isPlayer)
            { // mouse and touch
                // During an evade the stored steering is multiplied by .75 on each update, so it
                // fades unless new input replaces it.
                if (evade != 0) doaddangle *= .75f;
                addAngle(timespeed, doaddangle);
                // The player's invulnerability clock advances in seconds only while no rocket is
                // active, and ends once immortalcntr reaches 5.
                if (immortal)
                {
                    if (rocket.isActive)
                    {
                    }
                    else
                    {
                        if (immortalcntr < 5)
                        {
                            immortalcntr += Time.deltaTime;
                        }
                        else
                        {
                            immortal = false;
                        }
                    }
                }
            }
            else
            {
                // AI planes choose their heading and whether to fire in updateIntel.
                updateIntel(timespeed, enemies, alliesPID, axisPID);
            }

            if (looping > 0)
            {
                // Looping and turning scale speed by their tables and ignore boost and the evade
                // angle. Example: velocity 5 at looping 1 gives 6 units per second along the
                // heading.
                velocityx = Mathf.Cos(angle * DEG2RAD) * loopingvelocity[looping] * velocity;
                velocityy = Mathf.Sin(angle * DEG2RAD) * loopingvelocity[looping] * velocity;
            }
            else if (turning > 0)
            {
                velocityx = Mathf.Cos(angle * DEG2RAD) * turningvelocity[turning] * velocity;
                velocityy = Mathf.Sin(angle * DEG2RAD) * turningvelocity[turning] * velocity;
                // From turning 6 the camera velocity follows the plane directly; before that the
                // block further down sets it from the heading at base speed.
                if (turning >= 6)
                {
                    velocityxcam = velocityx;
                    velocityycam = velocityy;
                }
            }
            else if (evade > 0)
            {
                // The evade angle swings 25 degrees per update toward a limit of 90 - |7(evade -
                // 10)|: 27 at evade 1, 90 at evade 10, 20 at evade 20. Right evades bend it
                // negative and left ones positive.
                var limit = 90 - Mathf.Abs(7f * (evade - 10));
                float doubleangle = 1;

                if (evaderight == 1)
                {
                    evadeangle -= 25;
                    if (evadeangle < -limit) evadeangle = -limit;
                }
                else
                {
                    evadeangle += 25;
                    if (evadeangle > limit) evadeangle = limit;
                }
                velocityx = Mathf.Cos((angle + evadeangle) * DEG2RAD) * (velocity * doubleangle + boostspeed);
                velocityy = Mathf.Sin((angle + evadeangle) * DEG2RAD) * (velocity * doubleangle + boostspeed);
                // Evading burns half of speedval from the boost tank per update, even without
                // boost on.
                boosttank -= speedval * .5f;
            }
            else
            {
                // After an evade the angle eases back 10 degrees per update and snaps to 0 within
                // plus or minus 10.
                if (evadeangle > 10)
                {
                    evadeangle -= 10;
                }
                else if (evadeangle < -10)
                {
                    evadeangle += 10;
                }
                else
                {
                    evadeangle = 0;
                }

                velocityx = Mathf.Cos((angle + evadeangle) * DEG2RAD) * (velocity + boostspeed);
                velocityy = Mathf.Sin((angle + evadeangle) * DEG2RAD) * (velocity + boostspeed);
            }
            velocitynormal.x = velocityx;
            velocitynormal.y = velocityy;
            // Vector2.Normalize leaves a zero vector when the velocity is too small to normalize,
            // so a stalled plane has no look-ahead direction.
            velocitynormal.Normalize();


            if (turning > 0 && turning < 6)
            {
                // During turning frames 1 to 5 the camera uses the heading at base speed, ignoring
                // the table's slowdown.
                velocityxcam = Mathf.Cos(angle * DEG2RAD) * velocity;
                velocityycam = Mathf.Sin(angle * DEG2RAD) * velocity;
            }
            // The camera velocity moves halfway toward the plane's each update, or a quarter of
            // the way during an evade, so the sideways swing reaches the camera slowly.
            if (evade == 0)
            {
                velocityxcam = (velocityx + velocityxcam) * .5f;
                velocityycam = (velocityy + velocityycam) * .5f;
            }
            else
            {
                velocityxcam = velocityx * .25f + velocityxcam * .75f;
                velocityycam = velocityy * .25f + velocityycam * .75f;
            }

            // Velocities are per second, so the step uses deltaTime and game speed.
            pos.x += velocityx * Time.deltaTime * timespeed;
            pos.y += velocityy * Time.deltaTime * timespeed;

            if (isPlayer && !rocket.isActive)
            {
                // The camera tracks the player plane except while its rocket is active.
                CameraManagement.Instance.setPos(this);
            }

            // Crash sequence, reached only through doCrash; doExplode marks the plane crashed at
            // once and skips it. Each time crashingdelay passes 2, crashing grows by speedval,
            // velocity drops by .05 and the smoke grows; at 32 an explosion particle spawns and
            // the plane is crashed. At speedval 1 that takes about 128 frames.
            if (crashing > 0)
            {
                if (crashingdelay > crashingdelaymax)
                {
                    if (crashing >= crashinganim)
                    {
                        ParticleManagement.Instance.newParticle(PARTICLE_EXPLOSION, this, PARTICLE_EXPLOSION, pos, new Vector2(velocityx, velocityy), 2f, 1, 1, 2f);
                        smoking = false;
                        crashed = true;
                    }
                    else if (crashing > 0)
                    {
                        if (velocity > 0) velocity -= .05f;
                        // The mayday call happens once: mayday goes from 1 to 2 on the first crash
                        // step. Axis planes on screen with no message showing get an alternating
                        // message with a 35% chance (rand above 65) and play an axis call; allied
                        // planes play an allied call with a 40% chance (rand below 20 or above 80)
                        // and set no message.
                        if (mayday == 1)
                        {
                            float rand = randomNumber(0f, 100f);
                            if (isAxis)
                            {
                                // AXIS interaction

                                if (onCamera && rand > 65f && globals.showinteraction == 0)
                                {
                                    // Axis mayday interactions alternate between two entries; the
                                    // one shown is recorded as the last.
                                    if (globals.lastaxisinteraction == INTERACTION_MAYDAYAXIS1)
                                    {
                                        globals.showinteraction = INTERACTION_MAYDAYAXIS2;
                                    }
                                    else
                                    {
                                        globals.showinteraction = INTERACTION_MAYDAYAXIS1;
                                    }
                                    globals.lastaxisinteraction = globals.showinteraction;
                                    if (!globals.nosfx && !globals.istutorial)
                                    {
                                        int alternative = (int)randomNumber(11f, 15f);
                                        AudioManagement.Instance.playInteraction(alternative);
                                    }
                                }
                            }
                            else
                            {
                                // ALLIES interaction
                                if (globals.showinteraction == 0 && !globals.nosfx)
                                {

                                    if (rand > 80 || rand < 20)
                                    {
                                        int alternative = (int)randomNumber(6f, 10f);
                                        AudioManagement.Instance.playInteraction(alternative);
                                    }
                                }
                            }
                            mayday = 2;
                        }

                        // crashing advances by speedval, so a float, and renderLayer1 maps it to a
                        // frame through crashing times .25.
                        crashing += speedval;
                        usesmokemax += .025f * crashing;
                    }
                    crashingdelay = 0;
                }
                else
                {
                    crashingdelay += speedval;
                }
            }

            // The marker blinks in periods of just over 40 frame units, each using one of
            // showindicator's counts; showIndicator is true in the second half of each period.
            // After setIndicator (6) the marker blinks six times.
            if (indicatordelay > indicatordelaymax)
            {
                indicatordelay = 0;
                showindicator--;
            }
            else
            {
                indicatordelay += speedval;
            }

            // Maneuver counters step every fourth frame at speedval 1. A loop ends at 21 and a
            // turn at 23, both dropping extra boost speed; the turn's end adds 180 to the heading
            // because its last frames flew backwards.
            if (animdelay > animdelaymax)
            {
                if (looping >= loopinganim)
                {
                    looping = 0;
                    boostspeed = 0;
                }
                else if (looping > 0)
                {
                    looping++;
                }

                if (turning >= turninganim)
                {
                    angle += spriteRotationOffset;
                    turning = 0;
                    boostspeed = 0;
                }
                else if (turning > 0)
                {
                    turning++;
                }

                animdelay = 0;
            }
            else
            {
                animdelay += speedval;
            }

            // Evade steps every third frame at speedval 1. A right evade counts down from 20 to 0
            // and a left one up from 1 to 20 and then resets, so both last 20 steps.
            if (animdelayfast > animdelayfastmax)
            {
                if (evaderight == 1)
                {
                    if (evade < 1)
                    {
                        evade = 0;
                    }
                    else if (evade >= 1)
                    {
                        evade--;
                    }
                }
                else if (evade >= evadeanim)
                {
                    evade = 0;
                }
                else if (evade > 0)
                {
                    evade++;
                }

                animdelayfast = 0;
            }
            else
            {
                animdelayfast += speedval;
            }

            // gun
            if (fire && gunready && crashing == 0 && looping == 0 && turning == 0)
            {
                // Sound plays only at the start of each sound cycle. The human player's shots
                // alternate between the two channels, with the heavy sound after the electric
                // upgrade; an on-screen AI plane only raises globals.enemyshooting.
                if (!globals.nosfx && (firesounddelay == 0))
                {
                    if (isHuman)
                    {
                        if (activeSoundChannel == 1)
                        {
                            activeSoundChannel = 2;
                            if (electrickshock)
                            {
                                AudioManagement.Instance.playFireHeavyCh1();
                            }
                            else
                            {
                                AudioManagement.Instance.playFireCh1();
                            }
                        }
                        else
                        {
                            activeSoundChannel = 1;
                            if (electrickshock)
                            {
                                AudioManagement.Instance.playFireHeavyCh2();
                            }
                            else
                            {
                                AudioManagement.Instance.playFireCh2();
                            }
                        }
                    }
                    else if (onCamera)
                    {
                        globals.enemyshooting = true;
                    }
                }
                // firesounddelay restarts at 0 after passing firesounddelaymax, opening the next
                // sound cycle.
                firesounddelay += speedval;
                if (firesounddelay > firesounddelaymax)
                {
                    firesounddelay = 0;
                }

                if (firedelay == 0)
                {
                    // Axis bullets always use the plain type; allied ones use the electric type
                    // after the upgrade, or mybulletcolor from doUpgrades.
                    if (isAxis)
                    {
                        ParticleManagement.Instance.newParticle(AXIS_BULLET, this, PARTICLE_BULLET, pos, new Vector2(velocityx, velocityy), 1f, angle, 1, 2f);
                    }
                    else if (electrickshock)
                    {
                        ParticleManagement.Instance.newParticle(ALLIES_BULLET, this, PARTICLE_ELECTRICBULLET, pos, new Vector2(velocityx, velocityy), 1f, angle, 1, 2f);

                    }
                    else
                    {
                        ParticleManagement.Instance.newParticle(ALLIES_BULLET, this, mybulletcolor, pos, new Vector2(velocityx, velocityy), 1f, angle, 1, 2f);
                    }
                    // Only the player's shots count toward globals.bulletsshot.
                    if (isPlayer)
                    {
                        globals.bulletsshot++;
                    }
                }

                firedelay += speedval;
                if (firedelay > firedelaymax)
                {
                    firedelay = 0;
                }

                // The gun fires until the heat budget is spent, then locks. Example: a human at
                // temperature upgrade 0 has 70 units, about 70 frames of fire at speedval 1.
                if (gunoverheat > 0)
                {
                    gunoverheat -= speedval;
                }
                else
                {
                    gunready = false;
                }
            }
            else
            {
                // While not firing, or locked, the budget refills at guncooldownspeed per frame
                // unit; reaching the start value unlocks the gun and restarts both fire cycles at
                // 0, so the next shot fires at once. A budget of 70 with cooldown 1 refills in
                // about 70 frames.
                gunoverheat += speedval * guncooldownspeed;
                if (gunoverheat >= gunoverheatstart)
                {
                    gunready = true;
                    gunoverheat = gunoverheatstart;
                    firedelay = 0;
                    firesounddelay = 0;
                }
            }
        }

        // Smoke runs outside the !crashed block, so wrecks keep smoking. A puff spawns every
        // seventh frame at speedval 1.
        if (smoking)
        {
            smokedelay += speedval;
            if (smokedelay > smokedelaymax)
            {
                // Smoke type 2 for a crashed plane or a crash past step 4, 3 while the sprite
                // frame is in 10 to 23 plus axisoffset, otherwise 1.
                int smoketype = 1;
                if (crashed || crashing > 4) smoketype = 2;
                else if (planeframe >= (10 + axisoffset) && planeframe < (24 + axisoffset)) smoketype = 3;

                ParticleManagement.Instance.newParticle(PARTICLE_SMOKE, this, PARTICLE_SMOKE, pos, new Vector2(velocityx, velocityy), usesmokemax, angle, smoketype, 2f);
                smokedelay = 0;
            }
        }

        // pitchdelay is consumed by the next addAngle call.
        pitchdelay += speedval;

        // /////
        // Hits
        // /////

        if (beinghit)
        {
            // player sfx
            if (!globals.nosfx)
            {
                // While the hit state lasts, each update plays the hit sound for the human player,
                // or, for an on-screen plane on the side opposite globals.sideallies, sets
                // globals.enemygettinghit.
                if (isHuman)
                {
                    AudioManagement.Instance.playHitPlayer();
                }
                else if (onCamera)
                {
                    if ((globals.sideallies && isAxis) || (!globals.sideallies && !isAxis))
                    {
                        globals.enemygettinghit = true;
                    }
                }
            }
            playinghitdelay += speedval;
            // The hit state clears after 30 frame units; beingHit reports only the first 3 of
            // them.
            if (playinghitdelay > playinghitdelaymax)
            {
                beinghit = false;
            }
        }
        else
        {
            playinghitdelay = 0;
        }

        // addExperience zeroes firstkillhelptimer to start the first-kill help. firstkill is
        // cleared only in the update where that timer is still exactly 0 and the health help is
        // not showing.
        if ((firstkillhelptimer <= HELP_TIMER))
        {
            if ((firstkillhelptimer == 0) && (healthhelptimer > HELP_TIMER))
            {
                if (firstkill == true)
                {
                    firstkill = false;
                }
            }
            firstkillhelptimer += Time.deltaTime;

        }

        if (healthhelptimer <= HELP_TIMER)
        {
            healthhelptimer += Time.deltaTime;
        }

        // The rank timer runs only once no achievement is showing, so a rank waits behind an
        // achievement.
        if (achievementtimer <= HELP_TIMER)
        {
            achievementtimer += Time.deltaTime;
        }
        else if (ranktimer <= HELP_TIMER)
        {
            ranktimer += Time.deltaTime;
        }

        // A forced half turn on leaving the field. AI planes already have getbackinfield set by
        // inFieldBounds, so this reaches a human plane, whose cooldown stays at -1 unless it is an
        // axis plane.
        if (!inFieldBounds(speedval) && !getbackinfield)
        {
            if (getbackinfieldcooldown < 0)
            {
                doTurn(true);
            }
        }

        if (isAxis)
        {
            if (getbackinfieldcooldown > 0)
            {
                // The axis cooldown counts seconds down; updateIntel and the check above act once
                // it is below 0.
                getbackinfieldcooldown -= Time.deltaTime;
            }
        }

    }

    public void renderLayer1()
    {
        // One frame is chosen: crashed beats crashing, which beats the first match of looping,
        // turning, evade and firing, which beat the pitch frame. Examples: looping 5 gives 8,
        // turning 13 gives 16, turning 14 gives 25, crashing 20 gives 45.
        planeframe = animframe;

        if (looping > 0)
        {
            planeframe = loopingoffset + looping;
        }
        else if (turning > 0)
        {
            if (turning > turningoffsetswitch)
            {
                planeframe = turningoffset2 + turning;
            }
            else
            {
                planeframe = turningoffset + turning;
            }
        }
        else if (evade > 0)
        {
            if (isAxis)
            {
                // The axis table is brought back into the shared frame range here;
                // getAnimationFrame adds axisoffset again.
                planeframe = evadeframe_axis[evade - 1] - axisoffset + 1;
            }
            else
            {
                planeframe = evadeframe_allies[evade - 1] + 1;
            }
        }
        else if (fire && (firedelay == 0) && gunready)
        {
            // The firing frame shows only in the update where a bullet spawned.
            planeframe = animframe + fireoffset;
        }


        if (crashing > 0)
        {
            planeframe = crashingoffset + (int)(crashing * .25f);
            if (crashing > 0)
            {
            }
        }
        else if (!crashed)
        {
        }

        if (crashed)
        {
            // A crashed plane shows frame 3 regardless of any other state.
            planeframe = 3;
        }
    }

    public float isCrashing()
    {
        return crashing;
    }

    public bool isCrashed()
    {
        // True from the start of a crash or explosion, before the plane is marked crashed.
        return (crashing > 0);
    }

    public bool isExploded()
    {
        return exploded;
    }

    public bool stillRender(float playtime)
    {
        // Exploded planes stop rendering at once; crashed ones stay until NORENDERTIME playtime
        // units after the crash.
        if (exploded || ((crashed && playtime > norendertime)))
        {
            return false;
        }

        return true;
    }

    public void setFrame(int frame)
    {
    }
    public int showAchievement()
    {
        // One channel for the display: 6 and up is an achievement (its number plus 5, so
        // achievement 3 gives 8 and 18 gives 23), 0 to 5 a rank, -1 nothing. Once the achievement
        // timer has run out the current achievement is cleared.
        if (achievementtimer < HELP_TIMER)
        {

            return achievement + 5;
        }
        else
        {
            achievement = -1;
        }

        if (ranktimer < HELP_TIMER)
        {
            return rank;
        }

        return -1;
    }

    public int getNextAchievement()
    {
        // Trace with current -1 and queue [7, 8, -1, -1]: slot 0 becomes current, the timer
        // restarts and 12 is returned, leaving [-1, 8, -1, -1]. While current is -1 the next call
        // only moves 8 into slot 0 and returns -1; the call after returns 13. When current is set
        // and slot 0 is empty, the timer restarts for the current one.
        for (int u = 0; u < ANEXTACHIEVEMENTS; u++)
        {
            if (nextachievement[u] > -1)
            {
                if (u == 0)
                {
                    achievement = nextachievement[u];
                }
                else
                {
                    nextachievement[u - 1] = nextachievement[u];
                }
                nextachievement[u] = -1;
            }
            if (achievement > -1)
            {
                achievementtimer = 0;
                return achievement + 5;
            }
        }
        return -1;
    }

    public void queuAchievement(int a)
    {
        // The timer restarts only when the previous showing is over. A new achievement becomes
        // current when none is; otherwise it takes the first free queue slot, and is dropped when
        // all four are taken.
        if (achievementtimer > HELP_TIMER)
        {
            achievementtimer = 0;
        }

        if (achievement == -1)
        {
            achievement = a;
        }
        else
        {
            for (int u = 0; u < ANEXTACHIEVEMENTS; u++)
            {
                if (nextachievement[u] == -1)
                {
                    nextachievement[u] = a;
                    break;
                }
            }
        }
    }

    public void setFire(bool val)
    {
        fire = val;
    }

    public bool getFire()
    {
        return fire;
    }

    public void hasKilled(bool bigkill = false)
    {
        // Heals a human killer by 20, or 10 for a big kill, capped at lifestart; a plane already
        // at full life gains nothing.
        if (isHuman)
        {
            if (life < lifestart)
            {
                if (bigkill)
                {
                    life += 10;
                }
                else
                {
                    life += 20;
                }

                if (life > lifestart)
                {
                    life = lifestart;
                }
            }
        }
    }

    public bool beingHit()
    {
        return (playinghitdelay > 0) && (playinghitdelay < 3);
    }

    public int myId()
    {
        return myid;
    }

    public bool isBoss()
    {
        return false;
    }

    public bool isaHuman()
    {
        return isHuman;
    }

    public bool isThePlayer()
    {
        return isPlayer;
    }

    public int getXb35id()
    {
        return xb35id;
    }

    public bool showIndicator()
    {
        if (life > 0)
        {
            if (showindicator > 0)
            {
                if (indicatordelay > (indicatordelaymax / 2))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void setIndicator()
    {
        showindicator = 6;
    }

    public bool doRocketHit(IKillable enemy)
    {
        // Immortal planes and a null attacker are ignored. A non-player plane that survives the
        // damage with life 0 or more is exploded anyway and true is returned; every other case
        // returns false.
        bool gotonexttarget = false;
        if (life > 0)
        {
            if (immortal || enemy == null)
            {
                return false;
            }
            // The score penalty is 10, clamped at 0.
            score -= 10;
            if (score < 0)
            {
                score = 0;
            }
            // Damage is the attacker's rocket damage. Only life below 0 counts as a kill here; a
            // player left at exactly 0 crashes in its next updatePlayer.
            life -= enemy.getRocketDamage();

            if (life < 0)
            {
                enemy.hasKilled(false);
                enemy.addExperience(1);
                doExplode();
                // The player's rocket kills are counted globally; from the 25th on, each one
                // reports the achievement and event for the current mode.
                if (enemy.isThePlayer())
                {
                    globals.rocketkills += 1;
                    Debug.Log("rocketkills: " + globals.rocketkills);
                    if (globals.rocketkills >= 25)
                    {
                        if (globals.diehardmode)
                        {
                            gps.doAchievementAndEvent("YOUR_GPGS_ID_01", "YOUR_GPGS_ID_02");
                        }
                        else
                        {
                            gps.doAchievementAndEvent("YOUR_GPGS_ID_03", "YOUR_GPGS_ID_04");
                        }
                    }
                }
            }
            else if (!isPlayer)
            {
                gotonexttarget = true;
                enemy.hasKilled(false);
                enemy.addExperience(1);
                doExplode();
            }
            // Whether or not the plane died, it takes the attacker as currentenemy unless a
            // distress response younger than 60 seconds holds the old one.
            dorumble = true;
            killsincehit = 0;
            if (!respondingtodistresscall || respondingtimer > RESPONDINGTIMER)
            {
                currentenemy = enemy;
                respondingtimer = 0;
                respondingtodistresscall = false;
            }
            if (isPlayer)
            {
                CameraManagement.Instance.setRumble(3, 1);
            }
            else if (onCamera)
            {
                CameraManagement.Instance.setRumble(2, 2);
            }
        }
        return gotonexttarget;
    }

    public bool isRocketActive()
    {
        return rocket.isActive;
    }
    public Rocket getRocket()
    {
        return rocket;
    }

    public void setARockets(int val)
    {
        arockets = val;
    }

    public void launchRocket(float playtime, float angleval, Vector2 posval, IKillable enemyval)
    {
        // No launch while crashing, in looping frames 3 to 18, or in turning frames 3 to 5.
        if ((crashing != 0) ||
    ((looping > 2) && (looping < 19)) ||
    ((turning > 2) && (turning < 6)))
        {
            return;
        }
        // From turning 6 the plane flies against its heading, so the launch angle is turned by
        // 180.
        if (turning >= 6)
        {
            angleval += spriteRotationOffset;
        }
        // The count drops only when rocket.doLaunch reports a launch, and is held at 0 or above.
        if (rocket.doLaunch(playtime, arockets, angleval, posval, enemyval))
        {
            arockets -= 1;
        }

        if (arockets < 0)
        {
            arockets = 0;
        }
    }

    public void rocketLaunchClear()
    {
        rocket.rocketLaunchClear();
    }

    public bool checkRocketCollision(IKillable enemyval, Vector2 posval, float radiusval)
    {
        return rocket.checkCollision(enemyval, posval, radiusval);
    }

    public bool checkRocketCollision(IShootable enemyval, Vector2 posval, float radiusval)
    {
        return rocket.checkCollision(enemyval, posval, radiusval);
    }

    public bool doHit(IKillable enemy)
    {
        // Returns false, so the hit does not land, during looping 1 to 17, turning 1 to 18, any
        // evade, or while immortal. Otherwise it returns true, also for a plane already at 0 life,
        // which takes no further effect.
        if ((looping > 0) && (looping < 18))
        {
            return false;
        }
        if ((turning > 0) && (turning < 19))
        {
            return false;
        }

        if (evade > 0)
        {
            return false;
        }

        if (life > 0)
        {
            if (immortal)
            {
                return false;
            }
            // Each landed hit costs one score point while the score is positive.
            if (score > 0)
            {
                score -= 1;
            }
            beinghit = true;
            // Only axis planes and the player lose life to bullets; allied AI planes get the hit
            // effects without damage.
            if ((isAxis) || (isPlayer))
            {
                life -= enemy.getBulletDamage();
            }
            int shockwave = 0;
            bool applyDifficulty = enemy.isThePlayer();
            // A plane hit by the player becomes globals.playerenemy, the target allied AI planes
            // chase in updateIntel.
            if (applyDifficulty)
            {
                globals.playerenemy = this;
            }
            // A kill needs life below 0. Kills by the player also change difficulty, reset
            // globals.cta, count toward upgrade points and save them.
            if (life < 0)
            {
                enemy.hasKilled(false);
                enemy.addExperience(1);
                if (applyDifficulty)
                {
                    if (PlaneManagement.Instance != null)
                    {
                        PlaneManagement.Instance.changeGameDifficulty(true);
                    }
                    shockwave = 0;
                    globals.cta = 0;
                    // With the UFO upgrade, a player kill explodes the plane with a 70% chance
                    // instead of letting it crash.
                    if (enemy.hasUfoUpgrade() && randomNumber(0, 10) > 3)
                    {
                        shockwave = 2;
                        doExplode();
                    }
                    // Kills count toward the next upgrade point only while fewer than 24 points
                    // are unlocked in the current mode.
                    if (globals.diehardunlocked == true && globals.diehardmode == true)
                    {
                        if (globals.unlockedupgradepointdiehardmode < 24)
                        {
                            globals.aunlockedupgradekills += 1;
                        }
                    }
                    else
                    {
                        if (globals.unlockedupgradepoint < 24)
                        {
                            globals.aunlockedupgradekills += 1;
                        }
                    }
                    // On reaching the goal one point is unlocked and announced as achievement 18,
                    // and the kill count restarts. In normal mode the next goal is 5 + (points -
                    // 3) * 5, capped at 35: the 4th point sets 10, the 5th 15, the 10th 40, capped
                    // to 35. Die-hard mode sets 35. With 24 points already unlocked, the mode's
                    // achievement and event are reported instead.
                    if (globals.aunlockedupgradekills >= globals.nextunlockedupgradegoal)
                    {
                        if (globals.diehardunlocked == true && globals.diehardmode == true)
                        {
                            if (globals.unlockedupgradepointdiehardmode < 24)
                            {
                                globals.unlockedupgradepointdiehardmode += 1;
                                enemy.queuAchievement(18);
                                if (PlaneManagement.Instance != null)
                                {
                                    PlaneManagement.Instance.upgradepointsleft += 1;
                                }
                                globals.nextunlockedupgradegoal = 35;
                            }
                            else
                            {
                                gps.doAchievementAndEvent("YOUR_GPGS_ID_05", "YOUR_GPGS_ID_06");
                            }
                        }
                        else
                        {
                            if (globals.unlockedupgradepoint < 24)
                            {
                                enemy.queuAchievement(18);
                                globals.unlockedupgradepoint += 1;
                                if (PlaneManagement.Instance != null)
                                {
                                    PlaneManagement.Instance.upgradepointsleft += 1;
                                }
                                globals.nextunlockedupgradegoal = 5 + ((Globals.Instance.unlockedupgradepoint - 3) * 5);
                                if (globals.nextunlockedupgradegoal > 35)
                                {
                                    globals.nextunlockedupgradegoal = 35;
                                }
                            }
                            else
                            {
                                gps.doAchievementAndEvent("YOUR_GPGS_ID_07", "YOUR_GPGS_ID_08");
                            }
                        }
                        globals.aunlockedupgradekills = 0;
                    }
                    // Upgrade progress is saved on every kill by the player, not only when a point
                    // is unlocked.
                    globals.saveUpgradePoints(false);
                }
            }
            dorumble = true;
            killsincehit = 0;
            if (!respondingtodistresscall || respondingtimer > RESPONDINGTIMER)
            {
                currentenemy = enemy;
                respondingtimer = 0;
                respondingtodistresscall = false;
            }
            // The player gets camera shake and device vibration; an on-screen plane gets a camera
            // shake whose second value is 2 after an explosion kill and 0 otherwise.
            if (isPlayer)
            {
                CameraManagement.Instance.setRumble(3, 1);
                InputManagement.Instance.startVibrate(0.25f, 0.5f);
            }
            else if (onCamera)
            {
                CameraManagement.Instance.setRumble(1, shockwave);
            }
            // An allied plane hit by a boss plays the explosion sound while on screen.
            if (!globals.nosfx)
            {
                if (!isAxis)
                {
                    if (enemy.isBoss())
                    {
                        if (onCamera)
                        {
                            AudioManagement.Instance.playExplosion();
                        }
                    }
                }
            }

            // AI hit reaction: when the counter passes its threshold it resets and one maneuver is
            // picked, each with a 25% chance. Example: responsedtohit 3 reacts on every fourth
            // hit.
            if (!isHuman)
            {
                responsedtohitcounter++;
                if (responsedtohitcounter > responsedtohit)
                {
                    responsedtohitcounter = 0;
                    float randnum = randomNumber(0, 100);
                    if (randnum > 75)
                    {
                        doLooping();
                    }
                    else if (randnum > 50)
                    {
                        doTurn();
                    }
                    else if (randnum > 25)
                    {
                        doEvasiveRight();
                    }
                    else
                    {
                        doEvasiveLeft();
                    }
                }
            }
        }
        return true;
    }

    public float getBulletDamage()
    {
        return bulletdamage;
    }

    public float getRocketDamage()
    {
        return rocket.getBulletDamage();
    }

    public bool doRumble()
    {
        if (dorumble)
        {
            dorumble = false;
            return true;
        }
        return false;
    }

    public void doAddAngle(float val)
    {
        // Stores the turn for the next addAngle call, scaled by turnangle.
        doaddangle = val * turnangle;
    }

    public void addAngle(float timespeed, float val)
    {
        float speedval = Time.deltaTime * 50 * timespeed;
        // With mouse control the steering flips during the upside-down part of a loop (frames 8 to
        // 18) or turn (frames 8 to 23).
        if (mouseIsActive)
        {
            if ((looping > 7) && (looping < 19))
            {
                val *= -1;
            }
            else if ((turning > 7) && (turning < 24))
            {
                val *= -1;
            }
        }
        bool dopitch = false;
        // Pitch may step once each time pitchdelay passes 4 frame units. Holding one direction for
        // more than 5 frame units steps pitch toward +2 (positive input) or -2, and no input steps
        // it back toward 0.
        if (pitchdelay > pitchdelaymax)
        {
            pitchdelay = 0;
            dopitch = true;
        }
        if (val == 0)
        {
            aleft = 0;
            aright = 0;
            if (dopitch)
            {

                if (pitch > 0)
                {
                    pitch--;
                }
                else if (pitch < 0)
                {
                    pitch++;
                }
            }
        }
        else if (val > 0)
        {

            aleft += speedval;
            if ((aleft > 5))
            {
                if (dopitch)
                {
                    pitch++;
                }
            }
        }
        else if (val < 0)
        {

            aright += speedval;
            if ((aright > 5))
            {
                if (dopitch)
                {
                    pitch--;
                }
            }
        }
        if (pitch < -2) pitch = -2;
        else if (pitch > 2) pitch = 2;
        // Each pitch from -2 to 2 selects the base sprite frame that renderLayer1 starts from.
        if (pitch == 0)
        {
            animframe = 1;
        }
        else if (pitch == 1)
        {
            animframe = 38;
        }
        else if (pitch == 2)
        {
            animframe = 39;
        }
        else if (pitch == -1)
        {
            animframe = 35;
        }
        else if (pitch == -2)
        {
            animframe = 36;
        }
        // Positive val lowers the angle, turning clockwise. The player's camera rotation eases 10%
        // per call toward the heading, plus turning times 180/23 during a turn, so it has swung
        // 180 degrees when the turn ends at frame 23.
        angle -= val * timespeed;
        if (isPlayer)
        {
            if (turning > 0)
            {
                float addcamerarot = turning * 7.826086956521739f;

                camerarot = Mathf.Lerp(camerarot, angle + addcamerarot, .1f);
            }
            else
            {
                camerarot = Mathf.Lerp(camerarot, angle, .1f);
            }
        }
        // One wrap per call keeps angle within 0 to 360 for small steps; camerarot is shifted by
        // the same amount so the lerp does not spin the camera through a full circle.
        if (angle > 360)
        {
            angle -= 360;
            camerarot -= 360;
        }
        else if (angle < 0)
        {
            angle += 360;
            camerarot += 360;
        }
    }

    public float getCameraRotation()
    {
        return camerarot;
    }

    public float getVelocity()
    {
        return velocity;
    }

    public void doExplode()
    {
        // Ends the plane at once: crashed and exploded are set, life is zeroed, and crashing is 1
        // so isCrashed reports it. updatePlayer's crash sequence is skipped because crashed is
        // already true.
        crashing = 1;
        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION, pos, new Vector2(velocityx * .1f, velocityy * .1f), 2f, 1, 1, 2f);
        smoking = false;
        crashed = true;
        life = 0;
        exploded = true;
        if (!globals.nosfx)
        {
            if (onCamera)
            {
                AudioManagement.Instance.playExplosion();
            }
        }
    }

    public void doCrash(float playtime)
    {
        if (isPlayer)
        {
            InputManagement.Instance.startVibrate(1, 1);
        }

        // Chooses between an instant explosion and a crash animation: explode on a roll above 7 of
        // 10 (about 30%) or when within globals.xb35exploderadius of either carrier; otherwise
        // start crashing and arm the mayday call.
        float doexplode = randomNumber(0, 10);

        if ((doexplode > 7)
        || CollisionObject.Instance.CircleCircle(1, pos.x, pos.y, globals.xb35exploderadius, globals.xb35x, globals.xb35y)
            || CollisionObject.Instance.CircleCircle(1, pos.x, pos.y, globals.xb35exploderadius, globals.xb352x, globals.xb352y))
        {
            doExplode();
        }
        else
        {
            crashing = 1;
            if (mayday == 0) mayday = 1;
            if (!globals.nosfx)
            {
                if (onCamera)
                {
                    AudioManagement.Instance.playCrash();
                }
            }
        }
        crashtime = playtime;
        // The plane stays rendered until NORENDERTIME playtime units after the crash.
        norendertime = crashtime + NORENDERTIME;
    }

    public void doTurn(bool overridecheck = false)
    {
        // Axis planes start a half turn only when idle with fuel in the boost tank. Others need
        // the override, used on leaving the field, or no crash with any loop past 18, turn past 20
        // and evade past 10.
        if (isAxis)
        {
            if ((boosttank > 0) && (crashing == 0) && (looping == 0) && (turning == 0) && (evade == 0))
            {
                turning = 1;
            }
        }
        else if (overridecheck || ((crashing == 0) && ((looping == 0) || (looping > 18)) && ((turning == 0) || (turning > 20)) && ((evade == 0) || (evade > 10))))
        {
            // Restarting a turn already past 20 first applies its pending 180 degree flip, because
            // the cut-short turn never reaches frame 23 where updatePlayer would flip it.
            if (turning > 0)
            {
                angle += spriteRotationOffset;
            }
            looping = 0;
            turning = 1;
            evade = 0;
        }
        if (isPlayer)
        {
            Debug.Log(pos.x + " " + pos.y);
        }
    }

    public void doLooping()
    {
        if (isAxis)
        {
            if ((boosttank > 0) && (crashing == 0) && (looping == 0) && (turning == 0) && (evade == 0))
            {
                looping = 1;
            }
        }
        else
        {
            // Non-axis planes also may not loop while the human out-of-field grace counter runs. A
            // loop may interrupt a late turn, whose pending flip is applied first.
            if (disablefieldcheck == 0 && (crashing == 0))
            {
                if ((looping == 0) || (looping > 18))
                {
                    if ((turning == 0) || (turning > 20))
                    {
                        if ((evade == 0) || (evade > 10))
                        {
                            if (turning > 0)
                            {
                                angle += spriteRotationOffset;
                            }
                            looping = 1;
                            turning = 0;
                            evade = 0;
                        }
                    }
                }
            }
        }
    }
    public void doEvasiveRight()
    {
        if (isAxis)
        {
            // Axis planes evade only when idle with fuel in the boost tank.
            if ((boosttank > 0) && (crashing == 0) && (looping == 0) && (turning == 0) && (evade == 0))
            {
                evade = evadeanim;
            }
        }
        else
        {
            if ((boosttank > 0) && (crashing == 0))
            {
                if ((looping == 0) || (looping > 18))
                {
                    if ((turning == 0) || (turning > 20))
                    {
                        // On mobile the evade-state test is skipped, yet a right evade still
                        // starts only from no evade or a left one; it counts down from 20.
                        if (globals.ismobile || ((evade == 0) || ((evade > 10) && (evaderight == 0))))
                        {
                            if (turning > 0)
                            {
                                angle += spriteRotationOffset;
                            }
                            if ((evaderight == 0) || (evade == 0))
                            {
                                evade = evadeanim;
                                looping = 0;
                                turning = 0;
                                evaderight = 1;
                            }
                        }
                    }
                }
            }
        }
    }
    public void doEvasiveLeft()
    {
        if (isAxis)
        {
            if ((boosttank > 0) && (crashing == 0) && (looping == 0) && (turning == 0) && (evade == 0))
            {
                evade = 1;
            }
        }
        else
        {
            if ((boosttank > 0) && (crashing == 0))
            {
                if ((looping == 0) || (looping > 18))
                {
                    if ((turning == 0) || (turning > 20))
                    {
                        // Mirror of the right evade: it starts at 1 and counts up, and only from
                        // no evade or a right one.
                        if (globals.ismobile || ((evade == 0) || ((evade < 10) && (evaderight == 1))))
                        {
                            if (turning > 0)
                            {
                                angle += spriteRotationOffset;
                            }
                            if ((evaderight == 1) || (evade == 0))
                            {
                                evade = 1;
                                looping = 0;
                                turning = 0;
                                evaderight = 0;
                            }
                        }
                    }
                }
            }
        }
    }

    public bool isEvading()
    {
        return (evade > 0);
    }

    public void setBoost(bool val)
    {
        // Boost cannot be switched on during an evade and is forced off while one runs.
        if (evade == 0)
        {
            boost = val;
        }
        else
        {
            boost = false;
        }
    }

    public void doReset()
    {
        // Clears only the crashed flag; crashing, life and exploded keep their values, and smoking
        // is switched on.
        crashed = false;
        smoking = true;
    }

    public bool isFlying()
    {
        return (life > 0);
    }

    public bool isMouseActive()
    {
        return mouseIsActive;
    }

    public void mouseActive(bool val)
    {
        mouseIsActive = val;
    }

    public int getQuadrant(float a)
    {
        // 1 to 4 for angles in [0, 90), [90, 180), [180, 270) and [270, 360); 360 itself and
        // negative angles give -1.
        if ((a >= 0) && (a < 90))
        {
            return 1;
        }
        else if ((a >= 90) && (a < 180))
        {
            return 2;
        }
        else if ((a >= 180) && (a < 270))
        {
            return 3;
        }
        else if ((a >= 270) && (a < 360))
        {
            return 4;
        }
        else
        {
            return -1;
        }
    }

    public float getAngle()
    {
        return angle;
    }

    public float getAngleBetween(float ax, float ay, float bx, float by)
    {
        // Signed angle in degrees from vector a to vector b, wrapped into -180 to 180. Example: a
        // (1, 0) and b (0, 1) give 90. updateIntel passes a = (0, 0), whose Atan2 is 0, so the
        // result is the direction of b.
        float m1 = Mathf.Atan2(ay, ax);
        float m2 = Mathf.Atan2(by, bx);
        m1 *= RAD2DEG;
        m2 *= RAD2DEG;

        float dir = m2 - m1;

        if (dir > 180)
            dir -= 360;

        if (dir < -180)
            dir += 360;

        return dir;
    }
    //------------------------ AchievementsManagement ----------------------//

    public void addExperience(int val)
    {
        // The value 2 is ignored, and only a player plane counts kills. The first-kill help starts
        // only when the health help is not showing.
        if (val == 2)
        { // Boss
            return;
        }

        if (!isPlayer)
        {
            return;
        }

        if (healthhelptimer >= HELP_TIMER)
        {
            firstkillhelptimer = 0;
        }

        //-------------- Progress achievements -----------------------------//
        kills += 1;

        // Milestones: ranks 0 to 5 at 5, 10, 20, 35, 50 and 75 kills, with bonuses of 500, 1000,
        // 1500, 2000, 2500 and 2500 and a rank display; 100 kills give 5000. The other listed
        // counts only increment an event for the current mode.
        if (kills == 5)
        {
            ranktimer = 0;
            rank = 0;
            score += 500;
            if (globals.diehardmode)
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_09", "YOUR_GPGS_ID_10");
            }
            else
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_11", "YOUR_GPGS_ID_12");
            }
        }
        else if (kills == 10)
        {
            ranktimer = 0;
            rank = 1;
            score += 1000;
            if (globals.diehardmode)
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_13", "YOUR_GPGS_ID_14");

            }
            else
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_15", "YOUR_GPGS_ID_16");
            }
        }
        else if (kills == 15)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_17");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_18");
            }
        }
        else if (kills == 20)
        {
            ranktimer = 0;
            rank = 2;
            score += 1500;
            if (globals.diehardmode)
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_19", "YOUR_GPGS_ID_20");
            }
            else
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_21", "YOUR_GPGS_ID_22");
            }
        }
        else if (kills == 30)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_23");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_24");
            }
        }
        else if (kills == 35)
        {
            ranktimer = 0;
            rank = 3;
            score += 2000;
            if (globals.diehardmode)
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_25", "YOUR_GPGS_ID_20");
            }
            else
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_26", "YOUR_GPGS_ID_22");
            }
        }
        else if (kills == 40)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_27");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_28");
            }
        }
        else if (kills == 50)
        {
            ranktimer = 0;
            rank = 4;
            score += 2500;
            if (globals.diehardmode)
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_29", "YOUR_GPGS_ID_30");
            }
            else
            {
                gps.doAchievementAndEvent("YOUR_GPGS_ID_31", "YOUR_GPGS_ID_32");
            }
        }
        else if (kills == 60)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_33");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_34");
            }
        }
        else if (kills == 70)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_35");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_36");
            }
        }
        else if (kills == 75)
        {
            ranktimer = 0;
            rank = 5;
            score += 2500;
            if (globals.diehardmode)
            {
                gps.unlockAchievement("YOUR_GPGS_ID_37");
            }
            else
            {
                gps.unlockAchievement("YOUR_GPGS_ID_38");
            }
        }
        else if (kills == 80)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_39");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_40");
            }
        }
        else if (kills == 90)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_41");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_42");
            }
        }
        else if (kills == 100)
        {
            if (globals.diehardmode)
            {
                gps.incrementEvent("YOUR_GPGS_ID_43");
            }
            else
            {
                gps.incrementEvent("YOUR_GPGS_ID_44");
            }
            score += 5000;
        }

        // Shifts the kill history before the newest time goes into kill1.
        kill5 = kill4;
        kill4 = kill3;
        kill3 = kill2;
        kill2 = kill1;
        // kill1..kill5 keep the last five kill times in milliseconds, newest first, so
        // kill1-kill3 < 60000 means three kills within 60 seconds. The cast to int wraps the
        // value, but the differences between kills close together stay correct.
        long milliseconds = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        kill1 = (int)milliseconds;

        if (kills > 2)
        {
            // Three kills within 60 seconds (kill1 - kill3) earn achievement 1 and 1000 points;
            // five within 60 seconds (kill1 - kill5) earn achievement 2 and 1500. Each is granted
            // once until the next reset.
            if (kill1 - kill3 < 60000 && !achievement1)
            {
                achievementtimer = 0;
                queuAchievement(1);
                achievement1 = true;
                if (globals.diehardmode)
                {
                    gps.unlockAchievement("YOUR_GPGS_ID_45");
                }
                else
                {
                    gps.unlockAchievement("YOUR_GPGS_ID_46");
                }
                score += 1000;
            }

            if (kills > 4)
            {
                if (kill1 - kill5 < 60000 && !achievement2)
                {
                    achievementtimer = 0;
                    queuAchievement(2);
                    achievement2 = true;
                    if (globals.diehardmode)
                    {
                        gps.unlockAchievement("YOUR_GPGS_ID_47");
                    }
                    else
                    {
                        gps.unlockAchievement("YOUR_GPGS_ID_48");
                    }
                    score += 1500;
                }
            }
        }

        //----------------------- Kills in 1 mission ------------------------------//

        killsincehit += 1;

        // /////
        // Achievement 3    - 2 kills in one mission
        // /////
        if ((killsincehit == 2) && !achievement3)
        {
            // The 2nd to 5th kill since the last hit earn achievements 3 to 6, worth 2500 each and
            // granted once until the next reset; the else-if chain allows at most one per kill.
            achievementtimer = 0;
            queuAchievement(3);
            achievement3 = true;
            score += 2500;
            if (globals.diehardmode)
            {
                gps.unlockAchievement("YOUR_GPGS_ID_49");
            }
            else
            {
                gps.unlockAchievement("YOUR_GPGS_ID_50");
            }
        }
        // /////
        // Achievement 4    - 3 kills in one mission
        // /////
        else if ((killsincehit == 3) && !achievement4)
        {
            achievementtimer = 0;
            queuAchievement(4);
            achievement4 = true;
            score += 2500;
            if (globals.diehardmode)
            {
                gps.unlockAchievement("YOUR_GPGS_ID_51");
            }
            else
            {
                gps.unlockAchievement("YOUR_GPGS_ID_52");
            }
        }
        // /////
        // Achievement 5    - 4 kills in one mission
        // /////
        else if ((killsincehit == 4) && !achievement5)
        {
            achievementtimer = 0;
            queuAchievement(5);
            achievement5 = true;
            score += 2500;
            if (globals.diehardmode)
            {
                gps.unlockAchievement("YOUR_GPGS_ID_53");
            }
            else
            {
                gps.unlockAchievement("YOUR_GPGS_ID_54");
            }
        }
        // /////
        // Achievement 6    - 5 kills in one mission
        // /////
        else if ((killsincehit == 5) && !achievement6)
        {
            achievementtimer = 0;
            queuAchievement(6);
            achievement6 = true;
            score += 2500;
            if (globals.diehardmode)
            {
                gps.unlockAchievement("YOUR_GPGS_ID_55");
            }
            else
            {
                gps.unlockAchievement("YOUR_GPGS_ID_56");
            }
        }
    }

    public bool getAchievement1()
    {
        return achievement1;
    }
    public bool getAchievement2()
    {
        return achievement2;
    }
    public bool getAchievement3()
    {
        return achievement3;
    }
    public bool getAchievement4()
    {
        return achievement4;
    }
    public bool getAchievement5()
    {
        return achievement5;
    }
    public bool getAchievement6()
    {
        return achievement6;
    }
    public bool getAchievement7()
    {
        return achievement7;
    }
    public bool getAchievement8()
    {
        return achievement8;
    }
    public bool getAchievement9()
    {
        return achievement9;
    }
    public bool getAchievement(int a)
    {
        // Numbers outside 1 to 9 give false.
        switch (a)
        {
            case 1: return achievement1;
            case 2: return achievement2;
            case 3: return achievement3;
            case 4: return achievement4;
            case 5: return achievement5;
            case 6: return achievement6;
            case 7: return achievement7;
            case 8: return achievement8;
            case 9: return achievement9;
        }
        return false;
    }
    public void copyAchievement(int a, bool v)
    {
        // Numbers outside 1 to 9 are ignored.
        switch (a)
        {
            case 1: achievement1 = v; break;
            case 2: achievement2 = v; break;
            case 3: achievement3 = v; break;
            case 4: achievement4 = v; break;
            case 5: achievement5 = v; break;
            case 6: achievement6 = v; break;
            case 7: achievement7 = v; break;
            case 8: achievement8 = v; break;
            case 9: achievement9 = v; break;
        }
    }

    public void setAchievement7()
    {
        // Granted once; only a player plane also reports it through the gps object.
        if (!achievement7)
        {
            achievementtimer = 0;
            queuAchievement(7);
            achievement7 = true;
            if (isPlayer)
            {
                if (globals.diehardmode)
                {
                    gps.unlockAchievement("YOUR_GPGS_ID_57");
                }
                else
                {
                    gps.unlockAchievement("YOUR_GPGS_ID_58");
                }
            }
        }
    }

    public void setAchievement8()
    {
        // Achievements 8 and 9 are only queued here and not reported elsewhere.
        if (!achievement8)
        {
            achievementtimer = 0;
            queuAchievement(8);
            achievement8 = true;
        }
    }

    public void setAchievement9()
    {
        if (!achievement9)
        {
            achievementtimer = 0;
            queuAchievement(9);
            achievement9 = true;
        }
    }

    public float getBoostTank()
    {
        return boosttank;
    }
    public float getBoostTankStart()
    {
        return boosttankstart;
    }
    public float getOverheat()
    {
        return gunoverheat;
    }
    public float getOverheatStart()
    {
        return gunoverheatstart;
    }
    public void setBoostTank(int val)
    {
        boosttank = val;
    }
    public void addScore(int val)
    {
        score += val;
    }
    public int getKills()
    {
        return kills;
    }
    public void setKills(int val)
    {
        kills = val;
    }
    public int getRank()
    {
        return rank;
    }
    public void setRank(int val)
    {
        rank = val;
    }
    public int getScore()
    {
        return score;
    }
    public void setScore(int val)
    {
        score = val;
    }
    public int getRockets()
    {
        return arockets;
    }
    public bool addRockets(int value)
    {
        // Refills up to capacity and returns true; when already full nothing changes and false is
        // returned.
        if (arockets < AROCKETSSTART)
        {
            arockets += value;
            if (arockets > AROCKETSSTART)
            {
                arockets = AROCKETSSTART;
            }
            return true;
        }
        return false;
    }
    public void setRockets(int val)
    {
        arockets = val;
    }
    public float getLife()
    {
        return life;
    }
    public void setLife(float val)
    {
        life = val;
    }
    public float getLifestart()
    {
        return lifestart;
    }

    public void doRepair(int u_points)
    {
        // Costs 2 score points with no floor. Life gains 50 when below lifestart, the tank gains
        // 250 up to full, and both help timers are set to HELP_TIMER.
        score -= 2;
        if (life < lifestart)
        {
            life += 50;
        }
        if (boosttank < boosttankstart)
        {
            boosttank += 250;
        }
        if (boosttank > boosttankstart)
        {
            boosttank = boosttankstart;
        }
        firstkillhelptimer = HELP_TIMER;
        healthhelptimer = HELP_TIMER;
    }

    public void doElectricShock()
    {
        // Applies once: life goes to 125% of lifestart, bullet damage is multiplied by four with a
        // ceiling of 65, the tank is filled and the rocket upgraded. Example: a human at gun level
        // 3 does 18.125, which becomes 72.5 and is held at 65.
        if (electrickshock) return;
        electrickshock = true;
        life = lifestart * 1.25f;
        smoking = false;
        bulletdamage *= 4;
        if (bulletdamage > 65)
            bulletdamage = 65;
        boosttank = boosttankstart;
        rocket.doElectricShock();
    }

    public bool hasUfoUpgrade()
    {
        return (electrickshock);
    }

    /// <summary>
    /// Particle type for allied shots without the electric upgrade, set in doUpgrades.
    /// </summary>
    private int mybulletcolor = 3;

    public void doUpgrades(bool gamestart)
    {
        // Upgrade levels come from globals, from the die-hard set when die-hard is unlocked and
        // active; they index upgradescale and upgraderocketsscale, so they must lie in 0 to 8.
        int uhull = globals.upgrade_hullstrenght;
        int uregspeed = globals.upgrade_regenerationspeed;
        int uboost = globals.upgrade_boostpower;
        int ugun = globals.upgrade_gunpower;
        int utemp = globals.upgrade_gunoverheat;
        int urockets = globals.upgrade_missilecapacity;

        bool dh = globals.diehardunlocked && globals.diehardmode;
        if (dh)
        {
            uhull = globals.upgrade_hullstrenght_dh;
            uregspeed = globals.upgrade_regenerationspeed_dh;
            uboost = globals.upgrade_boostpower_dh;
            ugun = globals.upgrade_gunpower_dh;
            utemp = globals.upgrade_gunoverheat_dh;
            urockets = globals.upgrade_missilecapacity_dh;
        }

        firstkillhelptimer = HELP_TIMER;
        healthhelptimer = HELP_TIMER;
        // Every plane cruises at 5 units per second. AI stats are rolled at random on each call,
        // then human and allied planes get fixed formulas scaled by upgrade level.
        velocity = 5;

        if (dh)
        {
            turnangle = randomNumber(1.5f, 2f);
        }
        else
        {
            turnangle = randomNumber(1.25f, 1.75f);
        }
        // Allied planes, human or AI, turn with a fixed factor of 1.6.
        if (!isAxis) turnangle = 1.6f;

        if (dh)
        {
            lifestart = randomNumber(200f, 250f);
        }
        else
        {
            lifestart = randomNumber(100f, 125f);
        }
        // Life: a human gets 175 times the hull scale; allied AI life depends on the level (2500
        // in the main battle, 300, 200 or 175 times the scale elsewhere); axis planes keep the
        // roll. Example: hull level 4 gives a human 175 * 1.6 = 280.
        if (isHuman)
        {
            lifestart = 175 * upgradescale[uhull];
        }
        else if (!isAxis)
        {
            if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
            {
                lifestart = 2500;
            }
            else if (globals.playinglevel == globals.LEVEL_4_BIGOFFENSE)
            {
                lifestart = 300 * upgradescale[uhull];
            }
            else if (globals.playinglevel == globals.LEVEL_2_FIRSTGLIMPSE)
            {
                lifestart = 200 * upgradescale[uhull];
            }
            else
            {
                lifestart = 175 * upgradescale[uhull];
            }
        }

        // With gamestart false only the caps change and current life and tank keep their values.
        if (gamestart)
        {
            life = lifestart;
        }

        boosttankstart = randomNumber(350f, 1000f);
        if (isHuman)
        {
            boosttankstart = 600 * upgradescale[uboost];
        }

        if (gamestart)
        {
            boosttank = boosttankstart;
        }

        // Human top boost is 3.4555 * (1 + (scale - 1) * .25): at boost level 8 (scale 3) that is
        // 3.4555 * 1.5, about 5.18.
        boostmaxspeed = randomNumber(1.25f, 2.0f);
        if (isHuman)
        {
            boostmaxspeed = 3.4555f * (1f + ((upgradescale[uboost] - 1) * .25f));
        }
        boostacceleration = randomNumber(.15f, .25f);
        if (isHuman)
        {
            boostacceleration = .25f;
        }
        // Human tank refill grows with the boost scale; AI planes keep the base rate of 1.
        boosttankregenerationspeed = 1;
        if (isHuman)
        {
            boosttankregenerationspeed = 1.25f * upgradescale[uboost];
        }

        if (dh)
        {
            hullregenerationspeed = 1.5f;
        }
        else
        {
            hullregenerationspeed = 1;
        }
        if (isHuman)
        {
            hullregenerationspeed = 1 * upgradescale[uregspeed];
        }

        // AI damage is rolled by level and mode; humans get 12.5 and allied AI 8 times the gun
        // scale. The bullet colour follows globals.upgrade_gunpower even in die-hard mode: above 7
        // green for humans, above 5 red.
        mybulletcolor = PARTICLE_BULLET;
        if (dh)
        {
            if (globals.playinglevel == globals.LEVEL_5_BLITZ)
            {
                bulletdamage = randomNumber(6f, 10f);
            }
            else if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
            {
                bulletdamage = randomNumber(2f, 4f);
            }
            else
            {
                bulletdamage = randomNumber(4f, 6f);
            }
        }
        else
        {
            if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
            {
                bulletdamage = randomNumber(1f, 2f);
            }
            else
            {
                bulletdamage = randomNumber(2.5f, 3.75f);
            }
        }
        if (isHuman)
        {
            bulletdamage = 12.5f * upgradescale[ugun];
            if (globals.upgrade_gunpower > 7)
            {
                mybulletcolor = PARTICLE_GREENBULLET;
            }
            else if (globals.upgrade_gunpower > 5)
            {
                mybulletcolor = PARTICLE_REDBULLET;
            }
        }
        else if (!isAxis)
        {
            bulletdamage = 8 * upgradescale[ugun];
            if (globals.upgrade_gunpower > 5)
            {
                mybulletcolor = PARTICLE_REDBULLET;
            }
        }
        // Gun heat for allied planes only: a human gets 70 times the scale with cooldown 1 +
        // (scale - 1) * 2, an AI 20 times the scale with .35 times that cooldown. Example: level 6
        // (scale 2) gives a human 140 units and cooldown 3. Axis planes keep doIntelLevel's
        // values.
        if (!isAxis)
        {
            if (isHuman)
            {
                gunoverheatstart = 70 * upgradescale[utemp];
                guncooldownspeed = 1 * (1f + ((upgradescale[utemp] - 1) * 2f));
            }
            else
            {
                gunoverheatstart = 20 * upgradescale[utemp];
                guncooldownspeed = .35f * (1f + ((upgradescale[utemp] - 1) * 2f));
            }
            gunoverheat = gunoverheatstart;
        }

        // Capacity equals the missile level and the count is refilled.
        AROCKETSSTART = upgraderocketsscale[urockets];
        arockets = AROCKETSSTART;
    }

    public void changeDifficulty(bool harder)
    {
        // Only axis planes change. Harder: damage +.05 up to 3.75 (+.15 with no ceiling in
        // die-hard), view range +.1 up to 16, fire range +.1 up to 4, intelligence -1 down to 0.
        // Easier: damage -1 down to .5 (-.5 down to 5 in die-hard), view range -2 down to 3, fire
        // range -1 down to .75, intelligence +1 up to 100, hit threshold +1 up to 10.
        bool dh = globals.diehardunlocked && globals.diehardmode;

        if (!isAxis)
            return;

        if (harder)
        {
            if (dh)
            {
                bulletdamage += .15f;
            }
            else
            {
                bulletdamage += .05f;
                if (bulletdamage > 3.75f)
                    bulletdamage = 3.75f;
            }

            viewrange += .1f;
            if (viewrange > 16) viewrange = 16;
            firerange1 += .1f;
            if (firerange1 > 4) firerange1 = 4;
            intelligence -= 1;
            if (intelligence < 0) intelligence = 0;
        }
        else
        {
            if (dh)
            {
                bulletdamage -= .5f;
                if (bulletdamage < 5)
                    bulletdamage = 5;
            }
            else
            {
                bulletdamage -= 1f;
                if (bulletdamage < .5f)
                    bulletdamage = .5f;
            }


            viewrange -= 2;
            if (viewrange < 3) viewrange = 3;
            firerange1 -= 1;
            if (firerange1 < .75f) firerange1 = .75f;
            intelligence += 1;
            if (intelligence > 100) intelligence = 100;
            responsedtohit += 1;
            if (responsedtohit > 10) responsedtohit = 10;
        }
        // The fire range is then held to 65% of CameraManagement.rightSideOfScreen and half of
        // topSideOfScreen.
        if (firerange1 > CameraManagement.Instance.rightSideOfScreen * .65f) firerange1 = CameraManagement.Instance.rightSideOfScreen * .65f;
        if (firerange1 > CameraManagement.Instance.topSideOfScreen * .5f) firerange1 = CameraManagement.Instance.topSideOfScreen * .5f;
    }

    public bool isAxisPlane()
    {
        return isAxis;
    }

    public void setOnCamera(bool oc)
    {
        onCamera = oc;
    }

    public bool getOnCamera()
    {
        return onCamera;
    }

    public int getAnimationFrame()
    {
        // Adds the axis shift back, so axis planes report frames 58 higher than allied ones for
        // the same state.
        return (planeframe + axisoffset);
    }
    //-- randomly gives - or + value
    private float randomNumber(float low = 0, float high = 1)
    {
        // Wraps Unity's float Random.Range, which may return either bound; callers that cast to
        // int truncate, so the top whole number is almost never reached.
        return Random.Range(low, high);
    }

    //--------------------------- levels ---------------------------------//
    public void doIntelLevel(int intel)
    {
        // Crashed or parked planes keep their current values. In story mode allied planes get
        // level 3, 4 for ids above 10 and 5 above 13, unless the requested level is higher.
        if (crashed || !isActive) return;
        intel_level = intel;

        if (globals.storymode && !isAxis)
        {
            intel_level = 3;
            if (myid > 10) intel_level = 4;
            if (myid > 13) intel_level = 5;
            if (intel > intel_level) intel_level = intel;
        }

        // Damage restarts at 1 so each case's multiplier does not compound over repeated calls.
        // intel_state -1, set by resetPlayerControl, becomes UPDOWN here.
        bulletdamage = 1f;
        if (intel_state == -1)
        {
            intel_state = INTEL_UPDOWN;
        }
        // Higher levels see and fire farther, re-scan more often through lower intelligence, react
        // to hits sooner and, from level 3, hit harder and turn faster. Example: level 4 rolls
        // intelligence 0 to 20 and a damage multiplier of 2.
        switch (intel_level)
        {
            case 0:
                viewrange = randomNumber(1f, 3f);
                firerange1 = 1f;
                intelligence = (int)randomNumber(40, 60);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(10, 15);
                responsedtohitcounter = responsedtohit;
                break;
            case 1:
                viewrange = randomNumber(2f, 5f);
                firerange1 = 1.5f;
                intelligence = (int)randomNumber(30, 50);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(7, 12);
                responsedtohitcounter = responsedtohit;
                break;
            case 2:
                viewrange = randomNumber(5f, 7f);
                firerange1 = 2f;
                intelligence = (int)randomNumber(20, 40);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(4, 9);
                responsedtohitcounter = responsedtohit;
                gunoverheatstart = 10;
                guncooldownspeed = .25f;
                break;
            case 3:
                viewrange = randomNumber(6f, 9f);
                firerange1 = randomNumber(2f, 2.5f);
                intelligence = (int)randomNumber(10, 30);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(4, 7);
                responsedtohitcounter = responsedtohit;
                gunoverheatstart = 12;
                guncooldownspeed = .25f;
                bulletdamage *= 1.25f;
                turnangle = 1.5f;
                break;
            case 4:
                viewrange = randomNumber(8f, 12f);
                firerange1 = randomNumber(2.5f, 3f);
                intelligence = (int)randomNumber(0, 20);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(3, 6);
                responsedtohitcounter = responsedtohit;
                bulletdamage *= 2;
                turnangle = 1.75f;
                gunoverheatstart = 14;
                guncooldownspeed = .25f;
                lifestart = 125;
                break;
            case 5:
                viewrange = randomNumber(11f, 16f);
                firerange1 = randomNumber(3f, 4f);
                intelligence = (int)randomNumber(0, 10);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(2, 5);
                responsedtohitcounter = responsedtohit;
                bulletdamage *= 2.5f;
                turnangle = 1.75f;
                gunoverheatstart = 15;
                guncooldownspeed = .35f;
                lifestart = 150;
                break;
            case 6:
                viewrange = randomNumber(11f, 16f);
                firerange1 = 4f;
                intelligence = (int)randomNumber(0, 5);
                intelligencecounter = intelligence;
                responsedtohit = (int)randomNumber(1, 3);
                responsedtohitcounter = responsedtohit;
                bulletdamage *= 3.5f;
                turnangle = 1.85f;
                gunoverheatstart = 20;
                guncooldownspeed = .4f;
                lifestart = 250;
                break;
            case 7:
                viewrange = randomNumber(11f, 16f);
                firerange1 = 4f;
                intelligence = (int)randomNumber(0, 5);
                intelligencecounter = intelligence;
                responsedtohit = 1;
                responsedtohitcounter = responsedtohit;
                bulletdamage *= 5f;
                turnangle = 1.95f;
                gunoverheatstart = 25;
                guncooldownspeed = .5f;
                lifestart = 500;
                break;
        }
        // The heat budget is refilled to the new start value.
        gunoverheat = gunoverheatstart;
        if (firerange1 > CameraManagement.Instance.rightSideOfScreen * .65f) firerange1 = CameraManagement.Instance.rightSideOfScreen * .65f;
        if (firerange1 > CameraManagement.Instance.topSideOfScreen * .5f) firerange1 = CameraManagement.Instance.topSideOfScreen * .5f;

        // Outside die-hard, intelligence is doubled: a roll of 30 becomes 60, so axis planes
        // re-scan half as often and allied planes re-target less often.
        if (!globals.diehardunlocked || !globals.diehardmode)
        {
            intelligence *= 2;
        }
    }

    public void respondToProtectionCall(IKillable enemy, Vector2 comepos)
    {
        // Ignored until the plane has had its first encounter. Without an enemy it wanders to
        // comepos, and for 5 seconds planes found in a scan become currentenemy without pursuit;
        // with one it pursues it. Either way the distress timer starts.
        if (firstencounter) return;
        if (enemy == null)
        {
            intel_state = INTEL_WANDER;
            waypointx = comepos.x;
            waypointy = comepos.y;
            engagetimeout = 5;
            respondingtodistresscall = true;
            respondingtimer = 0;
            currentenemy = null;
        }
        else
        {
            currentenemy = enemy;
            intel_state = INTEL_PURSUIT;
            respondingtodistresscall = true;
            respondingtimer = 0;
        }
    }

    public void stopRespondingToDistressCall()
    {
        // Ends the response and returns to wandering; currentenemy is left as it is.
        intel_state = INTEL_WANDER;
        respondingtodistresscall = false;
    }

    public bool isRespondingToDistressCall()
    {
        return respondingtodistresscall;
    }

    public void addPosition(float xval, float yval)
    {
        // Moves the plane without touching its velocity.
        pos.x += xval;
        pos.y += yval;
    }

    public float getVelocityNormalX()
    {
        return velocitynormal.x;
    }

    public float getVelocityNormalY()
    {
        return velocitynormal.y;
    }
    public void setWaypointoffset(int val)
    {
        // Values of 16 or more are ignored.
        if (val < 16)
        {
            waypointoffset = val;
        }
    }

    public float getRocketY()
    {
        // 0 while this plane's rocket is active, 999 otherwise; updateIntel lets axis planes have
        // their first encounter when this value for the first allied plane is below 3.
        if (rocket.isActive)
        {
            return 0;
        }
        else
        {
            return 999;
        }
    }

    public Vector2 getFocus()
    {
        return focus;
    }

    public void playerFocus(float timespeed, IKillable[] enemies, int[] axisPID)
    {
        // Averages up to six live, non-launching axis planes within 10 units, turns the mean into
        // an offset from this plane and quarters it. Example: one enemy 8 units to the right gives
        // (2, 0); with none in range focus stays (0, 0).
        int counter = 0;
        float checkrange = 10;
        focus.x = 0;
        focus.y = 0;

        foreach (int u in axisPID)
        {
            if (enemies[u].isAlive() && !enemies[u].isLaunching())
            {
                if (CollisionObject.Instance.CircleCircle(1, enemies[u].getPos().x, enemies[u].getPos().y, checkrange, pos.x, pos.y))
                {
                    focus += enemies[u].getPos();
                    counter++;
                    if (counter > 5) break;
                }
            }
        }
        if (counter > 0)
        {
            focus /= counter;
            focus -= pos;
            focus *= .25f;

            Debug.Log("focus: " + focus.x + " " + focus.y);
        }
    }
    //--------------------------- AI ---------------------------------//
    public void updateIntel(float timespeed, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        // fire is recomputed every AI update, and an AI plane does not boost while on screen.
        fire = false;

        if (onCamera)
        {
            boost = false;
        }
        if (!crashed)
        {
            // Respond to distress call
            if (respondingtodistresscall)
            {
                respondingtimer += Time.deltaTime * timespeed;
            }

            // waypoint near fieldlimit
            if (getbackinfield)
            {
                // Outside the field the plane heads for the centre and skips target choice.
                waypointx = 0;
                waypointy = 0;
            }
            else
            {
                // synchronize loading levels :)
                if (firstencounter)
                {
                    // The first encounter comes when the plane is within ENCOUNTERAT of y = 0, or,
                    // for axis planes, once the first allied plane's rocket is active. It then
                    // wanders: anywhere in the field in the main battle, within 10 units of itself
                    // elsewhere.
                    if ((Mathf.Abs(pos.y) < ENCOUNTERAT) || (isAxis && Mathf.Abs((enemies[alliesPID[0]].getRocketY())) < 3))
                    {
                        firstencounter = false;

                        // new waypoint outside limits
                        if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
                        {
                            waypointx = randomNumber(-fieldxlimit, fieldxlimit);
                            waypointy = randomNumber(-fieldylimit, fieldylimit);
                        }
                        else
                        {
                            waypointx = pos.x + randomNumber(-10, 10);
                            waypointy = pos.y + randomNumber(-10, 10);
                        }
                        intel_state = INTEL_WANDER;

                        if (!isAxis)
                        {
                            if (!globals.firstencounter)
                            {
                                // The first allied plane to engage in a level shows the
                                // break-formation message and plays its call;
                                // globals.firstencounter keeps the rest from repeating it.
                                globals.showinteraction = INTERACTION_BREAKFORMATION;
                                if (!globals.nosfx)
                                {
                                    AudioManagement.Instance.playInteraction(SFX_INTERACTION_1Enemyinsightbreakformation);
                                }

                                globals.firstencounter = true;
                            }
                        }
                    }
                }

                if (!firstencounter && startengage)
                {
                    float wpx = 0;
                    float wpy = 0;
                    // One roll per update: 0 to 15000 for axis planes in story mode, 0 to 200
                    // otherwise, compared with intelligence below.
                    int chance = 0;
                    if (isAxis && globals.storymode)
                    {
                        chance = (int)randomNumber(0, 15000);
                    }
                    else
                    {
                        chance = (int)randomNumber(0, 200);
                    }
                    if (!isAxis)
                    {
                        // Allied AI re-targets only when the roll beats intelligence. It chases
                        // the plane the player last hit, or otherwise a point near the player.
                        if (chance > intelligence)
                        {

                            // A dead playerenemy is cleared; in that update wpx and wpy stay 0, so
                            // the waypoint is the plane's offset near the origin.
                            if (globals.playerenemy != null)
                            {
                                if (!globals.playerenemy.isAlive())
                                {
                                    globals.playerenemy = null;
                                }
                                else
                                {
                                    intel_state = INTEL_PURSUIT;
                                currentenemy = globals.playerenemy;
                                wpx = currentenemy.getPos().x;
                                wpy = currentenemy.getPos().y;
                                // The enemy is tested against a circle of radius viewrange placed
                                // viewrange ahead along velocitynormal, and firing against the
                                // same kind of circle sized by firerange1.
                                inviewrange = currentenemy.isAlive() && CollisionObject.Instance.CircleCircle(1, wpx, wpy, viewrange,
                                    pos.x + velocitynormal.x * viewrange, pos.y + velocitynormal.y * viewrange);
                                if (inviewrange)
                                {
                                    fire = currentenemy.isAlive() && CollisionObject.Instance.CircleCircle(1, wpx, wpy, firerange1,
                                        pos.x + velocitynormal.x * firerange1, pos.y + velocitynormal.y * firerange1);
                                }
                                }
                            }
                            else
                            {
                                // With no player target, allies gather by the player: within plus
                                // or minus 1 by .5 for offsets 0 to 4, within 7 otherwise, plus
                                // the offset.
                                if (waypointoffset < 5)
                                {
                                    wpx = globals.playerx + randomNumber(-1, 1);
                                    wpy = globals.playery + randomNumber(-.5f, .5f);
                                }
                                else
                                {
                                    wpx = globals.playerx + randomNumber(-7, 7);
                                    wpy = globals.playery + randomNumber(-7, 7);
                                }
                            }

                            // Off screen the AI boosts.
                            if (!onCamera)
                            {
                                boost = true;
                            }
                            waypointx = wpx + waypointxoffset[waypointoffset];
                            waypointy = wpy + waypointyoffset[waypointoffset];
                        }
                    }
                    else
                    {
                        if (currentenemy != null)
                        {
                            // A dead or inactive target is dropped and the update ends, so no
                            // steering happens this time.
                            if (!currentenemy.isAlive() || !currentenemy.getActive())
                            {
                                currentenemy = null;
                                stopRespondingToDistressCall();
                                return;

                            }
                            else if ((chance < intelligence) && !respondingtodistresscall)
                            {
                                // A low roll drops back to wandering unless a distress response
                                // runs; with the 0 to 15000 story roll this is rare.
                                intel_state = INTEL_WANDER;
                            }
                            else
                            {
                                // Otherwise the plane aims at the target and fires only while on
                                // screen and in fire range.
                                wpx = currentenemy.getPos().x;
                                wpy = currentenemy.getPos().y;
                                inviewrange = currentenemy.isAlive() && CollisionObject.Instance.CircleCircle(1, wpx, wpy, viewrange,
                                    pos.x + velocitynormal.x * viewrange, pos.y + velocitynormal.y * viewrange);
                                if (inviewrange && onCamera)
                                {
                                    fire = currentenemy.isAlive() && CollisionObject.Instance.CircleCircle(1, wpx, wpy, firerange1,
                                        pos.x + velocitynormal.x * firerange1, pos.y + velocitynormal.y * firerange1);
                                }

                                if (respondingtodistresscall && !onCamera)
                                {
                                    // boost when responding to distresscall
                                    boost = true;
                                }
                            }
                        }

                        if (engagetimeout > 0)
                        {
                            engagetimeout -= Time.deltaTime;
                        }

                        // A decision runs every intelligence + 1 updates, or every update during a
                        // distress response. Outside a response, a scan runs when wandering,
                        // flying straight or on a low roll.
                        intelligencecounter++;
                        if ((intelligencecounter > intelligence) || respondingtodistresscall)
                        {
                            if (!respondingtodistresscall)
                            {
                                if ((chance < intelligence) || (intel_state == INTEL_WANDER) || (intel_state == INTEL_UPDOWN))
                                {
                                    int[] plist;

                                    if (isAxis)
                                    {
                                        plist = alliesPID;
                                    }
                                    else
                                    {
                                        plist = axisPID;
                                    }

                                    foreach (int u in plist)
                                    {
                                        // Each live, non-launching opponent inside the view circle
                                        // becomes currentenemy; after each match the scan stops
                                        // with about 50% chance, and pursuit starts unless
                                        // engagetimeout is running.
                                        if (enemies[u].isAlive() && !enemies[u].isLaunching())
                                        {
                                            if (CollisionObject.Instance.CircleCircle(1, enemies[u].getPos().x, enemies[u].getPos().y, viewrange,
                                                pos.x + velocitynormal.x * viewrange, pos.y + velocitynormal.y * viewrange))
                                            {
                                                if (engagetimeout <= 0)
                                                {
                                                    intel_state = INTEL_PURSUIT;
                                                }
                                                currentenemy = enemies[u];
                                                if (randomNumber(0, 10) > 5) break;
                                            }
                                        }
                                    }
                                }
                            }
                            // Pursuit aims at the target plus the offset. Wander picks a new
                            // waypoint only within 2 units of the current one; protect and
                            // straight flight keep theirs.
                            switch (intel_state)
                            {
                                case 2:
                                    break;
                                case 0:
                                case 1:
                                    // update waypoint zeafter approaching
                                    if ((intel_state == INTEL_WANDER) && CollisionObject.Instance.CircleCircle(2, waypointx, waypointy, 2, pos.x, pos.y))
                                    {
                                        // Main battle: escort the protected friendly, choosing
                                        // another live one when it is lost; levels 1 and 3 stay by
                                        // the player; other levels head for a random point within
                                        // 10 units of (10, -70).
                                        if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
                                        {
                                            if (protectid != -1)
                                            {
                                                if (protectid < 6)
                                                {
                                                    if (!PlaneManagement.Instance.getZepAlive(protectid))
                                                    {
                                                        // The search advances the shared counter, wrapping
                                                        // at 8, and takes the next zeppelin still alive;
                                                        // eight steps visit every slot. Counter values 6
                                                        // and 7 are also passed to getZepAlive.
                                                        globals.protectcounter++;
                                                        bool found = false;
                                                        // straight in front from protectid 0 through 5
                                                        for (int u = 0; u < 8; u++)
                                                        {
                                                            globals.protectcounter++;
                                                            if (globals.protectcounter >= 8)
                                                            {
                                                                globals.protectcounter = 0;
                                                            }
                                                            if (globals.protectcounter != protectid)
                                                            {
                                                                if (PlaneManagement.Instance.getZepAlive(globals.protectcounter))
                                                                {
                                                                    protectid = globals.protectcounter;
                                                                    found = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        if (!found)
                                                        {
                                                            protectid = -1;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Carrier slots 6 and 7 first fall back to the other
                                                    // carrier, then search the slots with getZepAlive as
                                                    // for zeppelins.
                                                    int partnerid = 7;
                                                    if (protectid == 7) partnerid = 6;

                                                    if (!PlaneManagement.Instance.getXB35Alive(protectid - 6))
                                                    {
                                                        bool foundxb = false;
                                                        if (PlaneManagement.Instance.getXB35Alive(partnerid - 6))
                                                        {
                                                            protectid = partnerid;
                                                            foundxb = true;
                                                        }
                                                        else
                                                        {
                                                            // straight in front from protectid 0 through 5
                                                            for (int u = 0; u < 8; u++)
                                                            {
                                                                globals.protectcounter++;
                                                                if (globals.protectcounter >= 8)
                                                                {
                                                                    globals.protectcounter = 0;
                                                                }
                                                                if (globals.protectcounter != protectid)
                                                                {
                                                                    if (PlaneManagement.Instance.getZepAlive(globals.protectcounter))
                                                                    {
                                                                        protectid = globals.protectcounter;
                                                                        foundxb = true;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        if (!foundxb)
                                                        {
                                                            protectid = -1;
                                                        }
                                                    }
                                                }
                                                // The waypoint is the protected friendly's current
                                                // position.
                                                if (protectid != -1)
                                                {
                                                    if (protectid < 6)
                                                    {
                                                        waypointx = globals.zeppos[protectid].x;
                                                        waypointy = globals.zeppos[protectid].y;
                                                    }
                                                    else if (protectid == 6)
                                                    {
                                                        waypointx = globals.xb35x;
                                                        waypointy = globals.xb35y;
                                                    }
                                                    else if (protectid == 7)
                                                    {
                                                        waypointx = globals.xb352x;
                                                        waypointy = globals.xb352y;
                                                    }
                                                }
                                                else
                                                {
                                                    // With nothing left to protect the plane stays
                                                    // within 5 units of the player.
                                                    waypointx = globals.playerx + randomNumber(-5, 5);
                                                    waypointy = globals.playery + randomNumber(-5, 5);
                                                }
                                            }
                                            else
                                            {
                                                waypointx = globals.playerx + randomNumber(-5, 5);
                                                waypointy = globals.playery + randomNumber(-5, 5);
                                            }

                                        }

                                        else if (globals.playinglevel == globals.LEVEL_1_ONPATROL || globals.playinglevel == globals.LEVEL_3_V2ATTACK)
                                        {
                                            waypointx = globals.playerx + randomNumber(-1, 1);
                                            waypointy = globals.playery + randomNumber(-.5f, .5f);
                                        }
                                        else
                                        {
                                            waypointx = 10 + randomNumber(-10, 10);
                                            waypointy = -70 + randomNumber(-10, 10);
                                        }
                                    }
                                    break;
                                case 3:
                                    // wpx and wpy are 0 unless a target was read earlier in this
                                    // update, so without one the point lies near the origin.
                                    waypointx = wpx + waypointxoffset[waypointoffset];
                                    waypointy = wpy + waypointyoffset[waypointoffset];
                                    break;
                            }

                            // The counter restarts, so the next decision comes after intelligence
                            // + 1 updates.
                            intelligencecounter = 0;
                        }
                    }
                }
                else if (engagetimer < ENGAGETIME)
                {
                    // engagetimer counts seconds until startengage is set again.
                    engagetimer += Time.deltaTime;
                }
                else
                {
                    startengage = true;
                }
            }

            // Turning to waypoint
            if ((intel_state != INTEL_UPDOWN) || getbackinfield)
            {
                // Steering runs unless flying straight, and also while returning to the field.
                // angletowaypoint is the direction to the waypoint, brought into 0 to 360.
                float angletowaypoint = getAngleBetween(0, 0, waypointx - pos.x, waypointy - pos.y);
                if (angletowaypoint < 0) angletowaypoint += 360;

                if ((!getbackinfield) && getbackinfieldcooldown < 0)
                {
                    // An axis plane whose target lies almost directly behind (160..200 degrees
                    // from its heading) starts a half turn with a 5% chance per frame, instead of
                    // only steering round. This is not done while returning to the field or during
                    // the return cooldown.
                    if (isAxis && ((angletowaypoint - angle + 360) % 360 > 160) && ((angletowaypoint - angle + 360) % 360 < 200) && (randomNumber(0, 100) > 95))
                    {
                        doTurn();
                    }
                }
                // d1 is the gap going up in angle and d2 going down, in whole degrees; the smaller
                // picks the turn. Example: heading 10 and target 350 give d1 340 and d2 20, so
                // positive input lowers the angle toward 350.
                int d1 = (int)(angletowaypoint - angle);
                if (d1 < 0) d1 += 360;
                if (d1 > 360) d1 -= 360;
                int d2 = (int)(angle - angletowaypoint);
                if (d2 < 0) d2 += 360;
                if (d2 > 360) d2 -= 360;

                // s1 and s2 form a ±2 degree window around the target heading; inside it the plane
                // counts as already facing the waypoint. A window that wraps past 0/360 leaves s1..s2
                // as the headings outside it, so the test is turned round.
                float s1 = angletowaypoint + 2;
                if (s1 > 360) s1 -= 360;

                float s2 = angletowaypoint - 2;
                if (s2 < 0) s2 += 360;


                if (s1 > s2)
                {
                    float swap = s1;
                    s1 = s2;
                    s2 = swap;
                }

                bool infront = ((angle > s1) && (angle < s2)) != (s2 - s1 > 180);

                // Each turn returns at once, so the pitch settling at the end runs only when
                // already facing the waypoint.
                if ((d2 < d1) && !infront)
                { //turn left
                    addAngle(timespeed, Time.deltaTime * 50);
                    return;
                }
                if ((d2 > d1) && !infront)
                { //turn right
                    addAngle(timespeed, -Time.deltaTime * 50);
                    return;
                }

                //already facing the target
                if ((angle >= spriteRotationOffset) && (waypointy > pos.y))
                {
                    // When facing, a heading at or above 180 with the waypoint above, or below 180
                    // with it below, gets an extra nudge scaled by turnangle; the zero call after
                    // it lets the pitch frame settle.
                    addAngle(timespeed, -Time.deltaTime * 50 * turnangle);
                }
                else if ((angle < spriteRotationOffset) && (waypointy < pos.y))
                {
                    addAngle(timespeed, Time.deltaTime * 50 * turnangle);
                }
                addAngle(timespeed, 0);
            }
        }
    }

    public void savePlaneVars(System.IO.BinaryWriter bw)
    {
        // Field order must match loadPlaneVars exactly. isAxis is not written, so the reader
        // relies on Init having set the same side, because axis planes store launch state where
        // allied planes store isPlayer and isHuman.
        bw.Write(intel_level);
        bw.Write(intel_state);
        bw.Write(intelligence);
        bw.Write(waypointx);
        bw.Write(waypointy);
        bw.Write(waypointoffset);
        bw.Write(viewrange);
        bw.Write(firerange1);
        bw.Write(firerange2);
        bw.Write(firstencounter);
        bw.Write(startengage);
        bw.Write(isActive);
        if (isAxis)
        {
            bw.Write(launching);
            bw.Write(launch);
            bw.Write(xb35id);
        }
        else
        {
            bw.Write(isPlayer);
            bw.Write(isHuman);
        }
        bw.Write(angle);
        bw.Write(velocity);
        bw.Write(startpos.x);
        bw.Write(startpos.y);
        bw.Write(diepos.x);
        bw.Write(diepos.y);
        bw.Write(pos.x);
        bw.Write(pos.y);
        bw.Write(boost);
        bw.Write(boostspeed);
        bw.Write(boostacceleration);
        bw.Write(boostmaxspeed);
        bw.Write(boosttank);
        bw.Write(boosttankstart);
        bw.Write(boosttankspeedup);
        bw.Write(boosttankregenerationspeed);
        bw.Write(evade);
        bw.Write(evaderight);
        bw.Write(looping);
        bw.Write(turning);
        bw.Write(turnangle);
        // Player-only fields follow isPlayer, which the loader has already read from the stream
        // for allied planes.
        if (isPlayer)
        {
            bw.Write(aleft);
            bw.Write(aright);
        }
        bw.Write(beinghit) ;
        bw.Write(animframe);
        bw.Write(pitch);
        bw.Write(crashing);
        bw.Write(immortal) ;
        bw.Write(gunoverheatstart) ;
        bw.Write(life);
        bw.Write(lifestart);
        bw.Write(hullregenerationspeed);
        bw.Write(bulletdamage);
        bw.Write(crashed);
        bw.Write(exploded);
        bw.Write(crashtime);
        bw.Write(norendertime);
        if (isPlayer)
        {
            bw.Write(electrickshock);
            bw.Write(AROCKETSSTART);
            bw.Write(arockets);
            bw.Write(score);
            bw.Write(firstkill);
            bw.Write(kills);
            bw.Write(rank);
            bw.Write(achievement);

            bw.Write(achievement1);
            bw.Write(achievement2);
            bw.Write(achievement3);
            bw.Write(achievement4);
            bw.Write(achievement5);
            bw.Write(achievement6);
            bw.Write(achievement7);
            bw.Write(achievement8);
            bw.Write(achievement9);
            bw.Write(achievementtimer);
            bw.Write(kill1);
            bw.Write(kill2);
            bw.Write(kill3);
            bw.Write(kill4);
            bw.Write(kill5);
            bw.Write(killsincehit);

            bw.Write(immortalcntr);
        }
        bw.Write(myid);
        if (isPlayer)
        {
            // The player's record ends with an MD5 digest (UtilityFunctions.Md5Sum) of a string
            // joining labelled stats, score and rocket counts; loadPlaneVars rebuilds it the same
            // way and rejects the file on mismatch, so any change here must be mirrored there.
            string t = "pr" + bulletdamage + "ot" + gunoverheatstart + "e" + AROCKETSSTART + "c" + arockets + "t" + kills + "nzi" + turnangle + "ez" + rank + "mo" + boosttankregenerationspeed +
                "th" + electrickshock + "er" + score + "sh" + hullregenerationspeed + "ip" + arockets + "ye" + lifestart + "tzt" + life + "ecle" + boosttankstart + "heil" + boostmaxspeed;
            string md5sum = UtilityFunctions.Md5Sum(t);
            bw.Write(md5sum);
        }
    }

    public bool loadPlaneVars(System.IO.BinaryReader br)
    {
        // Reads in savePlaneVars order; isAxis must already match the saved plane. On a checksum
        // mismatch it calls globals.SaveFileCorrupt and returns false after all fields have been
        // overwritten.
        if (globals == null)
        {
            globals = Globals.Instance;
        }
        intel_level = br.ReadInt32();
        intel_state = br.ReadInt32();
        intelligence = br.ReadInt32();
        waypointx = br.ReadSingle();
        waypointy = br.ReadSingle();
        waypointoffset = br.ReadInt32();
        viewrange = br.ReadSingle();
        firerange1 = br.ReadSingle();
        firerange2 = br.ReadSingle();
        firstencounter = br.ReadBoolean();
        startengage = br.ReadBoolean();
        isActive = br.ReadBoolean();
        if (isAxis)
        {
            launching = br.ReadBoolean();
            launch = br.ReadSingle();
            xb35id = br.ReadInt32();
        }
        else
        {
            isPlayer = br.ReadBoolean();
            isHuman = br.ReadBoolean();
        }
        angle = br.ReadSingle();
        velocity = br.ReadSingle();
        startpos.x = br.ReadSingle();
        startpos.y = br.ReadSingle();
        diepos.x = br.ReadSingle();
        diepos.y = br.ReadSingle();
        pos.x = br.ReadSingle();
        pos.y = br.ReadSingle();
        boost = br.ReadBoolean();
        boostspeed = br.ReadSingle();
        boostacceleration = br.ReadSingle();
        boostmaxspeed = br.ReadSingle();
        boosttank = br.ReadSingle();
        boosttankstart = br.ReadSingle();
        boosttankspeedup = br.ReadSingle();
        boosttankregenerationspeed = br.ReadSingle();
        evade = br.ReadInt32();
        evaderight = br.ReadInt32();
        looping = br.ReadInt32();
        turning = br.ReadInt32();
        turnangle = br.ReadSingle();
        if (isPlayer)
        {
            aleft = br.ReadSingle();
            aright = br.ReadSingle();
        }
        beinghit = br.ReadBoolean();
        animframe = br.ReadInt32();
        pitch = br.ReadInt32();
        crashing = br.ReadSingle();
        immortal = br.ReadBoolean();
        gunoverheatstart = br.ReadSingle();
        life = br.ReadSingle();
        lifestart = br.ReadSingle();
        hullregenerationspeed = br.ReadSingle();
        bulletdamage = br.ReadSingle();
        crashed = br.ReadBoolean();
        exploded = br.ReadBoolean();
        crashtime = br.ReadSingle();
        norendertime = br.ReadSingle();
        if (isPlayer)
        {
            electrickshock = br.ReadBoolean();
            AROCKETSSTART = br.ReadInt32();
            arockets = br.ReadInt32();
            score = br.ReadInt32();
            firstkill = br.ReadBoolean();
            kills = br.ReadInt32();
            rank = br.ReadInt32();
            achievement = br.ReadInt32();

            achievement1 = br.ReadBoolean();
            achievement2 = br.ReadBoolean();
            achievement3 = br.ReadBoolean();
            achievement4 = br.ReadBoolean();
            achievement5 = br.ReadBoolean();
            achievement6 = br.ReadBoolean();
            achievement7 = br.ReadBoolean();
            achievement8 = br.ReadBoolean();
            achievement9 = br.ReadBoolean();
            achievementtimer = br.ReadSingle();
            kill1 = br.ReadInt32();
            kill2 = br.ReadInt32();
            kill3 = br.ReadInt32();
            kill4 = br.ReadInt32();
            kill5 = br.ReadInt32();
            killsincehit = br.ReadInt32();

            immortalcntr = br.ReadSingle();
        }
        myid = br.ReadInt32();
        if (isPlayer)
        {
            string md5sum_file = br.ReadString();
            string t = "pr" + bulletdamage + "ot" + gunoverheatstart + "e" + AROCKETSSTART + "c" + arockets + "t" + kills + "nzi" + turnangle + "ez" + rank + "mo" + boosttankregenerationspeed +
                "th" + electrickshock + "er" + score + "sh" + hullregenerationspeed + "ip" + arockets + "ye" + lifestart + "tzt" + life + "ecle" + boosttankstart + "heil" + boostmaxspeed;
            string md5sum = UtilityFunctions.Md5Sum(t);
            if (string.Compare(md5sum_file, md5sum) != 0)
            {
                globals.SaveFileCorrupt();
                return false;
            }
        }
        // On success the rocket is set up again with the loaded identity and intel level.
        rocket.Init(this, myid, isPlayer, isAxis, isHuman, startpos, intel_level);
        return true;
    }
}
