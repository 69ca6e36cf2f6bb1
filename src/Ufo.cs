/*
 * Models one flying saucer that either a human steers or the AI flies, on the allies or the axis
 * side. Init or resetPlayerControl sets it up. After that, each MUpdate call runs updatePlayer,
 * which handles launch from a carrier, rocket collisions, boost fuel, steering (addAngle for
 * humans, updateIntel for the AI), movement, manoeuvre counters, gun heat, smoke, hit timers and
 * the field bounds. Other objects damage it through doHit and doRocketHit, and it can only die
 * from those while missionaccomplished is set. Kills reported through addExperience drive rank,
 * achievements and score. saveUFOVars and loadUFOVars persist part of the state behind a hash
 * check.
 */
using UnityEngine;

/// <summary>
/// Implements both IKillable and IMovable, so the same object is moved by input or AI and can be
/// hit, can kill, and gets credited with kills by other IKillable objects.
/// </summary>
public class Ufo : IKillable, IMovable {
	private const int INTERACTION_UFO1 = 46;
	private const int INTERACTION_UFO2 = 50;
	private const int INTERACTION_UFO3 = 47;
	private const int INTERACTION_UFO4 = 51;
	private const int INTERACTION_UFO5 = 48;
	private const int INTERACTION_UFO6 = 49;
	
	private const int INTEL_WANDER = 0;
	private const int INTEL_UPDOWN = 1;
	private const int INTEL_PROTECT = 2;
	private const int INTEL_PURSUIT = 3;
	
	private const float RESPONDINGTIMER = 60.0f;
	private const float ENCOUNTERAT = 15.0f;
	
	private const float ENGAGETIME = 6.0f;
	
	private const int HIT_PLANE = 1;
	private const int HIT_SHIPPART = 2;
	
	private const int ALLIES_BULLET = 3;
	private const int AXIS_BULLET = 4;
	
	private const int PARTICLE_EXPLOSION = 0;
	private const int PARTICLE_PLANEEXPLOSION = 1;
	private const int PARTICLE_SMOKE = 2;
	private const int PARTICLE_BULLET = 3;
	private const int PARTICLE_UFOBULLET = 6;
	
	private static readonly int[] evadeframe_allies = new int[] {57, 56, 55, 54, 53, 52, 51, 50, 49, 48, 15, 24, 25, 26, 27, 28, 29, 30, 31, 32};
	private static readonly int[] evadeframe_axis = new int[] {115, 114, 113, 112, 111, 110, 109, 108, 107, 106, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91};
	
	private static readonly float[] loopingvelocity = new float[] {1.2f, 1f, 0.8f, 0.6f, 0.4f, 0.2f, 0f, -0.2f, -0.4f, -0.6f, -0.8f, -1f, -0.9f, -0.8f, -0.6f, -0.4f, -0.2f, 0.6f, 0.7f, 0.8f, 0.9f, 1f};
	
	private static readonly float[] turningvelocity = new float[] {1f, 0.8f, 0.6f, 0.4f, 0.2f, 0.1f, 0f, -0.1f, -0.2f, -0.4f, -0.6f, -0.8f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f};
	
	private const float RAD2DEG = 57.29578f;
	private const float DEG2RAD = 0.017453292f;
	
	private const float spriteRotationOffset = 180f;
	
	/// <summary>
	/// Seconds the AI must stay within 2.5 units of its aim point before it locks on. updateIntel
	/// lowers it to 1, 0.5 and then 0 as time since activation passes 30, 45 and 60 seconds.
	/// </summary>
	private float lockedontimerlimit = 2.0f;
	
	private const float DISABLEFIELDCHECK = 500f;
	
	private const int evadeanim = 20;
	
	private const int loopinganim = 21;
	private const int loopingoffset = 3;
	
	private const int turninganim = 23;
	private const int turningoffset = 3;
	private const int turningoffsetswitch = 13;
	private const int turningoffset2 = 11;
	
	/// <summary>
	/// While false, bullet and rocket hits that would push life below zero leave the saucer at life
	/// 1 instead, and the shooter gets no kill.
	/// </summary>
	private bool missionaccomplished = false;
	
	/// <summary>
	/// When lockedon is set, updatePlayer drags the saucer behind its target at lockedondistance
	/// instead of moving it by velocity, and updateIntel does no thinking.
	/// </summary>
	private bool lockedon = false;
	private float lockedondistance = 0;
	private float lockedontimer = 0;
	
	/// <summary>
	/// Playtime at which activateUfo was last called; zero means the lock-on time limit is never
	/// shortened.
	/// </summary>
	private float ufotime = 0;
	
	private bool enemyinsight = false;
	private bool enemyinfirerange = false;
	
	private int mayday = 0;
	
	private bool respondingtodistresscall = false;
	private float respondingtimer = 0;
	
	private int intel_level = 0;
	
	/// <summary>
	/// intel_state holds one of the INTEL_ constants, or -1 after resetPlayerControl until
	/// doIntelLevel turns it into INTEL_UPDOWN.
	/// </summary>
	private int intel_state = 0;
	private int intelligence = 0;
	/// <summary>
	/// Counts frames up to intelligence; when it passes that value the AI rethinks targets and
	/// waypoints and the counter goes back to 0, so a lower intelligence means more frequent
	/// decisions.
	/// </summary>
	private int intelligencecounter = 0;
	private float waypointx = 0;
	private float waypointy = 0;
	private float viewrange = 0;
	private float firerange1 = 0;
	private float firerange2 = 0;
	
	private bool firstencounter = false;
	
	/// <summary>
	/// startengage arms the engage branch of updateIntel; engagetimer counts seconds up to
	/// ENGAGETIME in the other branch before re-arming it.
	/// </summary>
	private bool startengage = true;
	private float engagetimer = 0;
	
	private int responsedtohit = 0;
	private int responsedtohitcounter = 0;
	
	private IKillable currentenemy = null;
	
	public bool isActive = true;
	/// <summary>
	/// launching is true while the saucer rides out from its carrier, and launch counts the seconds
	/// of that ride, which ends after 3.
	/// </summary>
	public bool launching = false;
	public float launch = 0;
	/// <summary>
	/// Chooses which carrier position in globals the launch follows: 0 reads xb35x/xb35y/xb35angle,
	/// 1 reads xb352x/xb352y/xb352angle.
	/// </summary>
	private int xb35id = 0;
	
	private Vector2 newpos = new Vector2();
	
	public bool isPlayer = false;
	
	public bool isAxis = false;
	/// <summary>
	/// Added to planeframe in getAnimationFrame; set to 58 for axis saucers so they draw from a
	/// later block of frames.
	/// </summary>
	private int axisoffset = 0;
	
	public bool isHuman = false;
	
	public bool onCamera = false;
	
	private float angle = 0;
	private float velocity = 0;
	private float velocityx = 0;
	private float velocityy = 0;
	/// <summary>
	/// Camera velocity is smoothed as the mean of this frame's velocity and the previous camera
	/// value. camerarot trails angle and is only updated for the player.
	/// </summary>
	private float velocityxcam = 0;
	private float velocityycam = 0;
	private float camerarot = 0;
	
	private Vector2 startpos;
	private Vector2 diepos = new Vector2();
	private Vector2 pos;
	private Vector2 focus = new Vector2(0, 0);
	
	private float fieldxlimit = 0;
	private float fieldylimit = 0;
	
	private bool getbackinfield = false;
	
	/// <summary>
	/// Counts addanimdelay units while a human is outside the field; see inFieldBounds for how it
	/// gates turning and the teleport back to the origin.
	/// </summary>
	private float disablefieldcheck = 0;
	
	private bool boost = false;
	/// <summary>
	/// boostspeed is added to velocity while boosting and decays afterwards. boosttank is drained
	/// while boosting and refilled at boosttankspeedup per second, up to boosttankstart.
	/// </summary>
	private float boostspeed = 0;
	private float boostacceleration = 0.05f;
	private float boostmaxspeed = 1.5f;
	private float boosttank = 250;
	private float boosttankstart = 250;
	private float boosttankspeedup = 30;
	
	private float turnangle = 7;
	
	/// <summary>
	/// Manoeuvre counters, where 0 means idle. evade runs 1..20, counting up for a left evade and
	/// down from 20 for a right one (evaderight 1). looping runs to 21 and turning to 23, and then
	/// they reset.
	/// </summary>
	private int evade = 0;
	private int evaderight = 0;
	
	private int looping = 0;
	
	private int turning = 0;
	
	private float aleft = 0;
	private float aright = 0;
	
	/// <summary>
	/// Alternates between 1 and 2 so consecutive human fire sounds go to the two audio channels in
	/// turn.
	/// </summary>
	private int activeSoundChannel = 1;
	
	/// <summary>
	/// gunoverheat is a heat budget that drains while firing. At 0 gunready goes false, and it only
	/// turns true again once the budget has refilled to gunoverheatstart.
	/// </summary>
	private bool gunready = true;
	private float gunoverheat = 25;
	private float gunoverheatstart = 25;
	
	private float life = 100;
	private float lifestart = 100;
	
	private float bulletdamage = 1.0f;
	
	/// <summary>
	/// beinghit stays set until playinghitdelay passes playinghitdelaymax (30 units); beingHit()
	/// reports only the first 3 units of that window.
	/// </summary>
	private bool beinghit = false;
	private const float playinghitdelaymax = 30.0f;
	private float playinghitdelay = 0;
	
	private int animframe = 0;
	private const float animdelaymax = 2.0f;
	private float animdelay = 0;
	
	private const float animdelayfastmax = 1.0f;
	private float animdelayfast = 0;
	
	private const float firedelaymax = 8.0f;
	private const float firesounddelaymax = 8.0f;
	/// <summary>
	/// Both counters cycle from 0 to just past 8 units, and a bullet (or sound) is emitted on the
	/// frame the counter is exactly 0.
	/// </summary>
	private float firedelay = 0;
	private float firesounddelay = 0;
	
	private const int fireoffset = 1;
	
	private int planeframe = 0;
	
	private const float pitchdelaymax = 4.0f;
	private float pitchdelay = 0;
	private int pitch = 0;
	
	private const int crashinganim = 32;
	private const int crashingoffset = 40;
	private const float crashingdelaymax = 2.0f;
	/// <summary>
	/// crashing is 0 while flying and set to 1 by doCrash; other code treats any non-zero value as
	/// crashing.
	/// </summary>
	private float crashing = 0;
	private float crashingdelay = 0;
	
	private bool smoking = false;
	private float smokedelaymax = 6.0f;
	private float smokedelay = 0;
	
	private bool fire = false;
	
	private bool inviewrange = false;
	
	private bool mouseIsDown = false;
	private int lastmousex = 0;
	private int lastmousey = 0;
	
	private bool mouseIsActive = false;
	
	/// <summary>
	/// Turn input stored by doAddAngle, already multiplied by turnangle, and applied each frame by
	/// addAngle for human saucers.
	/// </summary>
	private float doaddangle = 0;
	
	private bool crashed = false;
	private bool exploded = false;
	private float crashtime = 0;
	private const float NORENDERTIME = 15.0f;
	/// <summary>
	/// Set to the crash time in doCrash; stillRender stops drawing a crashed saucer once playtime
	/// passes it.
	/// </summary>
	private float norendertime = 0;
	
	private const int UPGRADE_POINTS = 5;
	
	/// <summary>
	/// Upgrade levels. In the shown code only upgradeGunsOverheating is read, in the gun cool-down.
	/// </summary>
	private int upgradePoints = UPGRADE_POINTS;
	private int upgradePlaneSpeed = 3;
	private int upgradePlaneStrenght = 3;
	private int upgradePlaneTurning = 3;
	private int upgradeBoostTank = 3;
	private int upgradeBoostSpeed = 0;
	private int upgradeBoostAcceleration = 0;
	private int upgradeGunsOverheating = 3;
	private int upgradeGunsDamage = 0;
	private int upgradeGunsRadar = 0;
	
	private int score = 0;
	private int kills = 0;
	
	private bool firstkill = true;
	private const float HELP_TIMER = 350.0f;
	/// <summary>
	/// HELP_TIMER (350) means a help message is idle. Setting a timer to 0 starts it, and it counts
	/// up until it passes 350 again.
	/// </summary>
	private float firstkillhelptimer = HELP_TIMER;
	private float healthhelptimer = HELP_TIMER;
	
	/// <summary>
	/// -1 means no rank yet. Ranks 0..5 are given in addExperience and in the score check of
	/// updatePlayer.
	/// </summary>
	private int rank = -1;
	private float ranktimer = HELP_TIMER;
	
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
	/// Index of the latest achievement to show, -1 for none; achievementtimer times how long it is
	/// shown.
	/// </summary>
	private int achievement = -1;
	private float achievementtimer = HELP_TIMER;
	
	/// <summary>
	/// Millisecond timestamps of the last five kills, newest in kill1, -1 before a kill.
	/// killsincehit counts kills since the last time this saucer was hit.
	/// </summary>
	private int kill1 = -1;
	private int kill2 = -1;
	private int kill3 = -1;
	private int kill4 = -1;
	private int kill5 = -1;
	private int killsincehit = 0;
	
	/// <summary>
	/// One-shot flag set by hits and cleared by the first doRumble() call that reads it.
	/// </summary>
	private bool dorumble = false;
	
	private Globals globals;
	
	private int myid = -1;
	
	/// <summary>
	/// Must run before MUpdate, since updatePlayer and doIntelLevel read globals, which is only set
	/// here.
	/// </summary>
	public void Init(int id, bool istheplayerval, bool isAxisval, bool isHumanval, Vector2 startposval, int intellevel) {
		globals = Globals.Instance;
		myid = id;
		isPlayer = istheplayerval;
		isAxis = isAxisval;
		isHuman = isHumanval;
		startpos = startposval;
		isActive = true;
		// resetPlayerControl does the rest of the setup, including the field limits, intel level
		// and base stats.
		resetPlayerControl(intellevel);
	}
	
	/// <summary>
	/// Puts the saucer back at its start facing its side's direction (axis 270, allies 90) with
	/// full life and tank. It also picks a fresh random waypoint inside the field and clears the
	/// enemy and any manoeuvre.
	/// </summary>
	public void restartTutorial() {
		pos = startpos;
		
		if (isAxis)
			angle = 270;
		else
			angle = 90;
		
		// The camera starts 10 degrees behind the heading and is eased onto it by addAngle.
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
	
	public void stopBeingPlayer() {
		isPlayer = false;
		isHuman = false;
	}
	
	/// <summary>
	/// Handing control to a human re-runs doUpgrades(true), which switches to the human stat set
	/// and refills life and boost tank.
	/// </summary>
	public void becomePlayer() {
		isPlayer = true;
		isHuman = true;
		
		camerarot = angle - 10;
		
		doUpgrades(true);
		
		smoking = false;
	}
	
	/// <summary>
	/// Uses LevelManagement when it exists, otherwise TutorialLevelManagement; if neither exists,
	/// the limits keep their old values.
	/// </summary>
	public void setFieldLimits() {
		if (LevelManagement.Instance != null) {
			fieldxlimit = LevelManagement.Instance.fieldxlimit;
			fieldylimit = LevelManagement.Instance.fieldylimit;
		} else if (TutorialLevelManagement.Instance != null) {
			fieldxlimit = TutorialLevelManagement.Instance.fieldxlimit;
			fieldylimit = TutorialLevelManagement.Instance.fieldylimit;
		}
	}
	
	/// <summary>
	/// Full reset for a new game. The order matters. setFieldLimits comes first so later steps see
	/// the field size. intel_state is set to -1 so doIntelLevel picks INTEL_UPDOWN. crashed is
	/// cleared before doIntelLevel, which does nothing on a crashed or inactive saucer. doUpgrades
	/// runs last, so its lifestart, turnangle, bulletdamage and gunoverheatstart are the values
	/// that stand.
	/// </summary>
	public void resetPlayerControl(int intellevel) {
		respondingtodistresscall = false;
		
		launching = false;
		launch = 0;
		
		mayday = 0;
		
		setFieldLimits();

		getbackinfield = false;
		
		currentenemy = null;
		
		intel_state = -1;
		
		score = 0;
	
		if (isAxis)
			angle = 270;
		else
			angle = 90;
		
		camerarot = angle - 10;

		velocity = 0;
		
		turnangle = 1;
		
		pos = startpos;
		
		animframe = 1;
		
		upgradePoints = UPGRADE_POINTS;
		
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
		
		achievement1 = false;
		achievement2 = false;
		achievement3 = false;
		achievement4 = false;
		achievement5 = false;
		achievement6 = false;
		achievement7 = false;
		achievement8 = false;
		achievement9 = false;
		
		// doUpgrades uses intel_level for human life, so it is stored before either call.
		intel_level = intellevel;
		
		doIntelLevel(intellevel);
		
		doUpgrades(true);
		
		// Only set for axis saucers; for allies the value from field initialisation is kept.
		if (isAxis)
			axisoffset = 58;
	}
	
	public bool isAlive() {
		return life > 0;
	}
	
	public Vector2 getPos() {
		return pos;
	}
	
	public Vector2 getFocus() {
		return focus;
	}
	
	public void setPos(Vector2 p) {
		pos = p;
	}
	
	/// <summary>
	/// Revives a saucer at a new position with full life. Recording playtime in ufotime lets
	/// updateIntel shorten the lock-on wait the longer it has been active.
	/// </summary>
	public void activateUfo(Vector2 p, float playtime) {
		pos = p;
		
		lockedon = false;

		exploded = false;
		
		life = lifestart;
		
		crashed = false;
		crashing = 0;
		
		missionaccomplished = false;
		ufotime = playtime;
	}
	
	public float getVelocityX() {
		return velocityx;
	}
	
	public float getVelocityY() {
		return velocityy;
	}
	
	public float getVelocityXCam() {
		return velocityxcam;
	}
	
	public float getVelocityYCam() {
		return velocityycam;
	}
	
	public Vector2 getDiePos() {
		return diepos;
	}
	
	public float getChrashing() {
		return crashing;
	}
	
	/// <summary>
	/// On mobile with the accelerometer, tilts within ±0.3 count as no turn. Otherwise input is
	/// clamped to ±1 and scaled to 50 fps frame units: for example, h=0.5 at deltaTime 0.02 gives
	/// 0.5, which doAddAngle then multiplies by turnangle.
	/// </summary>
	public void MoveHorizontal(float h) {
		if (globals.ismobile && globals.useaccelero && h > -0.3f && h < 0.3f) {
			doAddAngle(0);
		} else {
			if (h > 1)
				h = 1;
			else if (h < -1.0f)
				h = -1.0f;
			
			doAddAngle(h * (Time.deltaTime * 50f));
		}
	}
	
	public void MoveVertical(float v) {
		if (v > 0)
			setBoost(true);
		else
			setBoost(false);
	}
	
	/// <summary>
	/// Returns false only on frames that should trigger a turn. An AI saucer outside the field sets
	/// getbackinfield, so updatePlayer does not call doTurn and updateIntel steers it back instead.
	/// For a human, the first frame outside returns false (one turn), then it returns true while
	/// the counter runs up to 495. Between 495 and 500 the saucer is moved to the origin and the
	/// counter restarts. Coming back inside clears both the counter and the flag.
	/// </summary>
	public bool inFieldBounds(float addanimdelay) {
		if (pos.x < -fieldxlimit || pos.x > fieldxlimit || pos.y < -fieldylimit || pos.y > fieldylimit) {
			if (isHuman) {
				if (disablefieldcheck == 0) {
					disablefieldcheck += addanimdelay;
					return false;
				}
				
				if (disablefieldcheck < DISABLEFIELDCHECK)
					disablefieldcheck += addanimdelay;
				
				if (disablefieldcheck < DISABLEFIELDCHECK - 5.0f) {
					return true;
				}
				
				if (disablefieldcheck < DISABLEFIELDCHECK) {
					pos.x = 0;
					pos.y = 0;
					disablefieldcheck = 0;
				}
			} else
				getbackinfield = true;
			
			return false;
		} else {
			disablefieldcheck = 0;
			getbackinfield = false;
		}
		return true;
	}
	
	public void setActive(bool val) {
		isActive = val;
		onCamera = false;
	}
	
	public bool getActive() {
		return isActive;
	}
	
	/// <summary>
	/// Only axis saucers that are inactive but still alive can be launched.
	/// </summary>
	public bool availableForLaunch() {
		if (isAxis && !isActive && life > 0)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Sets pursuit, but a null enemy goes through stopRespondingToDistressCall, which replaces
	/// pursuit with wandering.
	/// </summary>
	public void setEnemy(IKillable enemy) {
		currentenemy = enemy;
		intel_state = INTEL_PURSUIT;
		
		if (enemy == null)
			stopRespondingToDistressCall();
	}
	
	public IKillable getEnemy() {
		return currentenemy;
	}
	
	/// <summary>
	/// Starts a 3-second ride out from carrier xb35idval. updatePlayer skips all other logic until
	/// it ends, and then the AI starts in pursuit of enemy.
	/// </summary>
	public void doLaunch(int intellevel, int xb35idval, IKillable enemy) {
		isActive = true;
		doIntelLevel(intellevel);
		
		firstencounter = false;
		
		launching = true;
		launch = 0;
		
		xb35id = xb35idval;
		
		currentenemy = enemy;
		intel_state = INTEL_PURSUIT;
	}
	
	public bool isLaunching() {
		return launching;
	}

	/// <summary>
	/// Inactive saucers are skipped completely, including their render steps.
	/// </summary>
	public void MUpdate(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID, int arocketsactive, Rocket[] rockets) {
		if (!isActive)
			return;
		
		updatePlayer(timespeed, playtime, enemies, alliesPID, axisPID, arocketsactive, rockets);
		renderLayer1();
		renderLayer2();
	}
	
	private void updatePlayer(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID, int arocketsactive, Rocket[] rockets) {
		// addanimdelay converts the frame time into 50 fps frame units scaled by timespeed
		// (deltaTime 0.02 at timespeed 1 gives 1). animspeed halves that and scales by timespeed
		// again, so at timespeed 1 it is 0.5.
		float addanimdelay = (Time.deltaTime * 50f) * timespeed;
		float animspeed = addanimdelay * 0.5f * timespeed;
		
		float deep = 1;
		
		// During launch the saucer rides its carrier: position is the carrier position plus launch
		// × velocity. Here velocity is reduced by the time left (3 - launch), so it starts
		// 3 lower and then grows.
		if (launching) {
			float lt = 3;
			
			velocityx = Mathf.Cos(angle * DEG2RAD) * (velocity - (lt - launch));
			velocityy = Mathf.Sin(angle * DEG2RAD) * (velocity - (lt - launch));
			
			// Any other xb35id leaves the position unchanged during the launch.
			if (xb35id == 0) {
				pos.x = globals.xb35x + (launch * velocityx);
				pos.y = globals.xb35y + (launch * velocityy);
				
				angle = globals.xb35angle + spriteRotationOffset;
			} else if (xb35id == 1) {
				pos.x = globals.xb352x + (launch * velocityx);
				pos.y = globals.xb352y + (launch * velocityy);
				
				angle = globals.xb352angle + spriteRotationOffset;
			}
			
			launch += Time.deltaTime;
			// When the launch ends, the first waypoint is within 3 units of the first carrier,
			// whichever carrier was used. Until then the method returns, so no collision, firing
			// or AI happens during a launch.
			if (launch > lt) {
				launching = false;
				startengage = true;
				
				waypointx = globals.xb35x + randomNumber(-3, 3);
				waypointy = globals.xb35y + randomNumber(-3, 3);
			} else {
				return;
			}
		}
		
		if (!crashed) {
			// Only the first arocketsactive entries of rockets are live, and each one tests itself
			// against this saucer.
			for (int rii = 0; rii < arocketsactive; rii++) {
				Rocket r = rockets[rii];
				r.checkCollision(this, pos, deep);
			}
			
			// crashing == 0 makes the crash happen once. diepos stores the negated camera-relative
			// position at that moment.
			if (life <= 0 && crashing == 0) {				
				diepos = -CameraManagement.Instance.getRelativePos(new Vector2(), 0, new Vector2(), true);
				doCrash(playtime);
			}
			
			if (boost && boosttank > 0) {
				// Boosting resets the refill rate to 30; once boosting ends it climbs by deltaTime
				// up to 250.
				boosttankspeedup = 30;
				
				boosttank -= animspeed;
				
				if (boostspeed < boostmaxspeed)
					boostspeed += boostacceleration * addanimdelay;
			} else {
				// Boost speed falls by 10 per second. The tank refill rate rises from 30 by 1 per
				// second of not boosting, up to 250, and the tank is capped at boosttankstart.
				if (boostspeed > 0)
					boostspeed -= Time.deltaTime * 10;
				
				if (boosttank < boosttankstart) {
					if (boosttankspeedup < 250)
						boosttankspeedup += Time.deltaTime;
					boosttank += Time.deltaTime * boosttankspeedup;
					
					if (boosttank > boosttankstart)
						boosttank = boosttankstart;
				}
			}
			
			if (isHuman)
				addAngle(timespeed, doaddangle);
			else
				updateIntel(timespeed, playtime, enemies, alliesPID, axisPID);
			
			// Lock-on follows a point lockedondistance behind the target along its velocity
			// normal, closing 2.5×deltaTime of the gap per frame, and eases the heading toward the
			// target's angle.
			if (lockedon && currentenemy != null) {
				newpos.x = currentenemy.getPos().x - (currentenemy.getVelocityNormalX() * lockedondistance);
				newpos.y = currentenemy.getPos().y - (currentenemy.getVelocityNormalY() * lockedondistance);
				
				pos = Vector2.Lerp(pos, newpos, Time.deltaTime * 2.5f * timespeed);
				
				float targetangle = currentenemy.getAngle();
				
				angle = Mathf.Lerp(angle, targetangle, Time.deltaTime * timespeed);
				
			} else {
				velocityx = Mathf.Cos(angle * DEG2RAD) * (velocity + boostspeed);
				velocityy = Mathf.Sin(angle * DEG2RAD) * (velocity + boostspeed);
				
				// During the first turning steps (1..5), the camera velocity is reset to the
				// heading without boost before the averaging below.
				if (turning > 0 && turning < 6) {
					velocityxcam = Mathf.Cos(angle * DEG2RAD) * velocity;
					velocityycam = Mathf.Sin(angle * DEG2RAD) * velocity;
				}
				
				velocityxcam = (velocityx + velocityxcam) * 0.5f;
				velocityycam = (velocityy + velocityycam) * 0.5f;
				
				
				pos.x += velocityx * Time.deltaTime * timespeed;
				pos.y += velocityy * Time.deltaTime * timespeed;
			}
			
			if (isPlayer) {
				CameraManagement.Instance.setPos(this);
			}
			
			// Loops and half turns step every animdelaymax units and evades every animdelayfastmax;
			// a finished half turn adds 180 degrees, as the camera lead in addAngle expects.
			if (animdelay > animdelaymax) {
				if (looping >= loopinganim)
					looping = 0;
				else if (looping > 0)
					looping++;
				
				if (turning >= turninganim) {
					angle += spriteRotationOffset;
					turning = 0;
				} else if (turning > 0)
					turning++;
				
				animdelay = 0;
			} else
				animdelay += addanimdelay;
			
			// A right evade counts down from 20 to 0; a left evade counts up from 1 and is reset
			// after reaching 20.
			if (animdelayfast > animdelayfastmax) {
				if (evaderight == 1) {
					if (evade > 0)
						evade--;
				} else if (evade >= evadeanim)
					evade = 0;
				else if (evade > 0)
					evade++;
				
				animdelayfast = 0;
			} else
				animdelayfast += addanimdelay;
			
			// Guns only fire when firing is requested, the gun is not overheated, and the saucer
			// is not crashing, looping or turning.
			if (fire && gunready && crashing == 0 && looping == 0 && turning == 0) {
				if (!globals.nosfx && firesounddelay == 0) {
					if (isHuman) {
						if (activeSoundChannel == 1) {
							activeSoundChannel = 2;
							AudioManagement.Instance.playFireCh1();
						} else {
							activeSoundChannel = 1;
							AudioManagement.Instance.playFireCh2();
						}
					} else if (onCamera) {
						globals.enemyshooting = true;
					}
				}
				
				firesounddelay += addanimdelay;
				if (firesounddelay > firesounddelaymax)
					firesounddelay = 0;
				
				// At 50 fps and timespeed 1 the counter goes 0 (bullet), 1, 2 … 9, and is then
				// reset, so a bullet leaves every 9 frames carrying the saucer's own velocity.
				if (firedelay == 0) {
					if (isAxis) {
						ParticleManagement.Instance.newParticle(AXIS_BULLET, this, PARTICLE_UFOBULLET, pos, new Vector2(velocityx, velocityy), 1, angle, 1, 2);
					} else {
						ParticleManagement.Instance.newParticle(ALLIES_BULLET, this, PARTICLE_UFOBULLET, pos, new Vector2(velocityx, velocityy), 1, angle, 1, 2);
					}
					
					if (isPlayer)
						globals.bulletsshot++;
				}
				

				
				firedelay += addanimdelay;
				if (firedelay > firedelaymax)
					firedelay = 0;
				
				// Heat drains by one unit per frame unit while firing. Once it reaches 0, gunready
				// goes false and the else branch below refills it.
				if (gunoverheat > 0)
					gunoverheat -= addanimdelay;
				else
					gunready = false;
				
			} else if (gunoverheat < gunoverheatstart) {
				// Cooling runs at 1×, 2×, 3× or 4× addanimdelay for upgrade levels 0–3; other
				// levels do not cool. For example, at level 3 a 70-unit budget refills from 0 in
				// about 18 frames at 50 fps. The fire counters are also cleared so the next burst
				// fires at once.
				if (upgradeGunsOverheating == 0)
					gunoverheat += addanimdelay;
				else if (upgradeGunsOverheating == 1)
					gunoverheat += addanimdelay * 2;
				else if (upgradeGunsOverheating == 2)
					gunoverheat += addanimdelay * 3;
				else if (upgradeGunsOverheating == 3)
					gunoverheat += addanimdelay * 4;
				
				if (gunoverheat >= gunoverheatstart) {
					gunready = true;
				}
				
				firedelay = 0;
				firesounddelay = 0;
			}
		}
		
		if (smoking) {
			smokedelay += addanimdelay;
			if (smokedelay > smokedelaymax) {
				// Smoke colour: 2 once crashed or crashing past 4, 3 while planeframe is in the
				// 10..23 range after the side's offset, otherwise 1.
				int pcol = 1;
				if (crashed || crashing > 4)
					pcol = 2;
				else if (planeframe >= 10 + axisoffset && planeframe < 24 + axisoffset)
					pcol = 3;
				
				ParticleManagement.Instance.newParticle(PARTICLE_SMOKE, this, PARTICLE_SMOKE, pos, new Vector2(velocityx, velocityy), deep, angle, pcol, 2);
				
				smokedelay = 0;
			}
		}
	
		pitchdelay += addanimdelay;
		
		// The human hit sound is played on every frame of the hit window. For an AI saucer on
		// camera, globals.enemygettinghit is raised only when it is on the side opposite
		// globals.sideallies.
		if (beinghit) {
			if (!globals.nosfx) {
				if (isHuman) {
					AudioManagement.Instance.playHitPlayer();
				} else if (onCamera) {
					if (globals.sideallies && isAxis || !globals.sideallies && !isAxis)
						globals.enemygettinghit = true;
				}
			}
			
			playinghitdelay += addanimdelay;
			if (playinghitdelay > playinghitdelaymax) {
				beinghit = false;
			}
		} else {
			playinghitdelay = 0;
		}
		
		// This timer counts frames rather than addanimdelay. addExperience restarts it at 0, and
		// firstkill is cleared only if the health help has already finished on that same frame.
		if (firstkillhelptimer <= HELP_TIMER) {
			if (firstkillhelptimer == 0 && healthhelptimer > HELP_TIMER && firstkill) {
				firstkill = false;
			}
			firstkillhelptimer++;
		}
		
		if (healthhelptimer <= HELP_TIMER) {
			healthhelptimer += addanimdelay;
		}
		
		if (ranktimer <= HELP_TIMER) {
			ranktimer += addanimdelay;
		}
		
		// Reaching more than 35 kills with over 7000 score grants rank 5 and 250 points once,
		// since rank is then no longer below 5.
		if (kills > 35 && score > 7000 && rank < 5) {
			rank = 5;
			ranktimer = 0;
			score += 250;
		}
		
		if (achievementtimer <= HELP_TIMER) {
			achievementtimer += addanimdelay;
		}
		
		// Only human saucers reach doTurn here, because AI saucers outside the field have
		// getbackinfield set.
		if (!inFieldBounds(addanimdelay) && !getbackinfield) {
			doTurn();
		}
	}
	
	public void renderLayer1() {
		planeframe = animframe;
	}
	
	public float isCrashing() {
		return crashing;
	}
	
	public bool isCrashed() {
		return crashed;
	}
	
	public bool isExploded() {
		return exploded;
	}
	
	/// <summary>
	/// doCrash sets exploded, so a saucer that crashed that way stops rendering at once.
	/// </summary>
	public bool stillRender(float playtime) {
		if (exploded || (crashed && playtime > norendertime))
			return false;
		return true;
	}

	public bool hasUfoUpgrade() {
		return false;
	}
	
	public void renderLayer2() {
	}
	
	public void setFrame(int frame) {
	}
	
	/// <summary>
	/// Returns rank 0..5 while the rank message is showing, otherwise achievement+5 (6..14) while
	/// an achievement is showing, else -1. A rank message takes priority.
	/// </summary>
	public int showAchievement() {
		if (ranktimer < HELP_TIMER) {
			return rank;
		} else if (achievementtimer < HELP_TIMER) {
			return (achievement + 5);
		}
		
		return -1;
	}
	
	public void setFire(bool val) {
		fire = val;
	}
	
	public bool getFire() {
		return fire;
	}
	
	/// <summary>
	/// Only humans heal on a kill: +20 for a normal kill, +10 for a big one, capped at lifestart.
	/// </summary>
	public void hasKilled(bool bigkill = false) {
		if (isHuman) {
			if (bigkill) {
				life += 10;
			} else {
				life += 20;
			}
			
			if (life > lifestart)
				life = lifestart;
		}
	}
	
	public bool beingHit() {
		return (playinghitdelay > 0 && playinghitdelay < 3);
	}
	
	public int myId() {
		return myid;
	}
	
	public bool isBoss() {
		return false;
	}
	
	public bool isaHuman() {
		return isHuman; 
	}
	
	public bool isThePlayer() {
		return isPlayer;
	}
	
	public int getXb35id() {
		return xb35id;
	}
	
	public void setMissionAccomplished(bool val) {
		missionaccomplished = val;
	}
	
	public bool getEnemyInSight() {
		return enemyinsight && onCamera;
	}
	
	public bool getEnemyInFireRange() {
		return enemyinfirerange;
	}
	
	public bool getLockedOnEnemy() {
		return lockedon;
	}
	
	/// <summary>
	/// Costs 10 score, floored at 0. A kill is only counted when life drops strictly below 0 and
	/// missionaccomplished is set; otherwise life is held at 1. The return value tells the caller
	/// whether the hit killed this saucer.
	/// </summary>
	public bool doRocketHit(IKillable enemy) {
		bool killedenemy = false;
		
		if (life > 0) {
			score -= 10;
			if (score < 0)
				score = 0;
			
			life -= enemy.getRocketDamage();
			
			if (life < 0) {
				if (missionaccomplished) {
					enemy.hasKilled();
					enemy.addExperience(1);
					killedenemy = true;
					
					if (globals.diehardmode) {
						GooglePlayServicesManagement.Instance.doAchievementAndEvent("DIEHARD_FIRST_KILL_ACHIEVEMENT_ID", "DIEHARD_KILLS_EVENT_ID");
					} else
						GooglePlayServicesManagement.Instance.doAchievementAndEvent("NORMAL_FIRST_KILL_ACHIEVEMENT_ID", "NORMAL_KILLS_EVENT_ID");
				} else {
					life = 1;
				}
			}
			
			beinghit = true;
			
			dorumble = true;
			killsincehit = 0;
			if (isHuman)
				CameraManagement.Instance.setRumble(3, 1);
			else if (onCamera)
				CameraManagement.Instance.setRumble(2, 2);
		}
		
		return killedenemy;
	}
	
	/// <summary>
	/// Turning, looping or evading saucers cannot be hit and return false. Otherwise it returns
	/// true even if the saucer is already dead, and only a living saucer loses score (1, down to 0)
	/// and life.
	/// </summary>
	public bool doHit(IKillable enemy) {
		if (turning == 0 && looping == 0 && evade == 0) {
			if (life > 0) {
				int rumblevalue = 0;
				if (score > 0)
					score--;
				
				beinghit = true;
				
				life -= enemy.getBulletDamage();
				
				// Same rule as rocket hits: without missionaccomplished the saucer survives at
				// life 1. The rumble kind only changes to 2 on a real kill.
				if (life < 0) {
					if (missionaccomplished) {
						enemy.hasKilled();
						enemy.addExperience(1);
						rumblevalue = 2;
					} else {
						life = 1;
					}
				}
				
				dorumble = true;
				killsincehit = 0;
				if (isHuman)
					CameraManagement.Instance.setRumble(3, 1);
				else if (onCamera)
					CameraManagement.Instance.setRumble(1,rumblevalue);
				
				// An allies saucer on camera hit by a boss also plays an explosion sound.
				if (!globals.nosfx && !isAxis && enemy.isBoss() && onCamera) {
					AudioManagement.Instance.playExplosion();
				}
			}
			return true;
		}
		return false;
	}
	
	public float getBulletDamage() {
		return bulletdamage;
	}
	
	public float getRocketDamage() {
		return 0;
	}
	
	public float getRocketY() {
		return 0;
	}
	
	/// <summary>
	/// Reading the flag clears it, so each hit makes at most one rumble for whoever polls first.
	/// </summary>
	public bool doRumble() { 
		if (dorumble) {
			dorumble = false;
			return true;
		}
		return false;
	}
	
	public void setIndicator() {
	}
	
	public void doAddAngle(float val) {
		doaddangle = val * turnangle;
	}
	
	/// <summary>
	/// The heading moves a quarter of the way toward angle − val×timespeed; for example, val 10 at
	/// timespeed 1 lowers angle by 2.5. With mouse control, input is mirrored during looping steps
	/// 8–18 and turning steps 8–23.
	/// </summary>
	public void addAngle(float timespeed, float val) {
		float addanimdelay = (Time.deltaTime * 50f) * timespeed;
		
		if (mouseIsActive) {
			if (looping > 7 && looping < 19) {
				val *= -1.0f;
			} else if (turning > 7 && turning < 24) {
				val *= -1.0f;
			}
		}
		
		float newangle = angle - val * timespeed;
		
		angle = Mathf.Lerp(angle, newangle, 0.25f);
		
		if (isPlayer) {
			if (turning > 0) {
				// The camera leads by turning × 180/23, which reaches 180 at step 23, the same 180
				// degrees updatePlayer adds to angle when the half turn completes.
				float addanim = turning * (180.0f / 23.0f);
				
				camerarot = Mathf.Lerp(camerarot, angle + addanim, 0.1f);
			} else {
				camerarot = Mathf.Lerp(camerarot, angle, 0.1f);
			}
		}
		
		// One wrap per call keeps angle within 0..360, and camerarot is shifted by the same 360 so
		// the camera does not spin round.
		if (angle > 360) {
			angle = angle - 360;
			camerarot -= 360;
		} else if (angle < 0) {
			angle = angle + 360;
			camerarot += 360;
		}
	}
	
	public float getCameraRotation() {
		return camerarot;
	}
	
	public float getVelocity() {
		return velocity;
	}
	
	/// <summary>
	/// Plays the explosion, sets life to 0, marks the saucer crashed and exploded, and deactivates
	/// it, so MUpdate ignores it from then on.
	/// </summary>
	public void doCrash(float playtime) {
		float addangle = randomNumber(0, 10);
			
		crashing = 1;
	
		ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION, pos, new Vector2(velocityx * 0.1f, velocityy * 0.1f), 4, 1.0f, 1, 2);
		
		smoking = false;
		
		crashed = true;
		
		life = 0;
		
		exploded = true;
		
		if (!globals.nosfx && onCamera)
			AudioManagement.Instance.playSmallExplosion();
		
		// norendertime is the crash time itself, so stillRender would hide a crashed saucer
		// straight away.
		crashtime = playtime;
		norendertime = crashtime;
		
		setActive(false);
	}
	
	/// <summary>
	/// Needs boost fuel, or a human who is out of the field, and no other manoeuvre or crash in
	/// progress; it only starts the counter, and updatePlayer advances it.
	/// </summary>
	public void doTurn(bool o = false) {
		if (boosttank > 0 || disablefieldcheck > 0) {
			if (crashing == 0 && looping == 0 && turning == 0 && evade == 0) {
				turning = 1;

			}
		}
	}
	
	public void doLooping() {
		// Like evades, a loop needs boost fuel and an idle saucer.
		if (boosttank > 0 && crashing == 0 && looping == 0 && turning == 0 && evade == 0) {
			looping = 1;
		}
	}
	
	public void doEvasiveRight() {
		if (boosttank > 0 && crashing == 0 && looping == 0 && turning == 0 && evade == 0) {
			evade = evadeanim;
			evaderight = 1;
		}
	}
	
	public void doEvasiveLeft() {
		if (boosttank > 0 && crashing == 0 && looping == 0 && turning == 0 && evade == 0) {
			evade = 1;
			evaderight = 0;
		}
	}
	
	public bool isEvading() {
		return evade > 0;
	}
	
	public void setBoost(bool val) {
		boost = val;
	}
	
	public void doReset() {
		crashed = false;
		smoking = true;
	}
	
	public bool isFlying() {
		if (life > 0)
			return true;
		return false;
	}
	

	
	public bool isMouseActive() {
		return mouseIsActive;
	}
	
	public void mouseActive(bool val) {
		mouseIsActive = val;
	}
	
	/// <summary>
	/// Returns 1..4 for angles in [0,90), [90,180), [180,270) and [270,360), and -1 for anything
	/// outside 0..360.
	/// </summary>
	public int getQuadrant(float a) {
		if (a >= 0 && a < 90)
			return 1;
		else if (a >= 90 && a < 180)
			return 2;
		else if (a >= 180 && a < 270)
			return 3;
		else if (a >= 270 && a < 360)
			return 4;
		
		return -1;
	}
			
	public float getAngle() {
		return angle;
	}

	/// <summary>
	/// Signed angle in degrees from vector a to vector b, folded into -180..180. For example,
	/// a=(1,0) and b=(0,1) give 90. With a=(0,0), Atan2 gives 0, so the result is simply the
	/// bearing of b.
	/// </summary>
	public float getAngleBetween(float ax, float ay, float bx, float by) {
		float A, B, C;
		A = Mathf.Atan2(ay, ax);
		B = Mathf.Atan2(by, bx);
		A *= RAD2DEG;
		B *= RAD2DEG;
		
		C = B - A;
		
		if (C > 180)
			C -= 360;
		
		if (C < -180)
			C += 360;
		return C;
	}
	
	/// <summary>
	/// Zeroes every upgrade level and restores the starting points.
	/// </summary>
	public void resetUpgrades() {
		upgradePoints = UPGRADE_POINTS;
		upgradePlaneSpeed = 0;
		upgradePlaneStrenght = 0;
		upgradePlaneTurning = 0;
		upgradeBoostTank = 0;
		upgradeBoostSpeed = 0;
		upgradeBoostAcceleration = 0;
		upgradeGunsOverheating = 0;
		upgradeGunsDamage = 0;
		upgradeGunsRadar = 0;
	}
	
	public void setUpgrades(int u_points, int u_planespeed, int u_planestrenght, int u_planeturning, int u_boosttank, int u_boostspeed, int u_boostacceleration, int u_gunsoverheating, int u_gunsdamage, int u_gunsradar) {
		upgradePoints = u_points;
		upgradePlaneSpeed = u_planespeed;
		upgradePlaneStrenght = u_planestrenght;
		upgradePlaneTurning = u_planeturning;
		upgradeBoostTank = u_boosttank;
		upgradeBoostSpeed = u_boostspeed;
		upgradeBoostAcceleration = u_boostacceleration;
		upgradeGunsOverheating = u_gunsoverheating;
		upgradeGunsDamage = u_gunsdamage;
		upgradeGunsRadar = u_gunsradar;
	}
	
	/// <summary>
	/// Boss kills (val 2) give no experience. A normal kill starts the first-kill help if the
	/// health help is idle, counts the kill and checks the rank thresholds.
	/// </summary>
	public void addExperience(int val) {
		if (val == 2) // Boss
			return;
		
		if (healthhelptimer >= HELP_TIMER)
			firstkillhelptimer = 0;
		
		kills++;
		// Ranks fall at 5, 10, 20, 35, 50 and 75 kills.
		if (kills == 5) {
			ranktimer = 0;
			rank = 0;
			score += 50;
		} else if (kills == 10) {
			ranktimer = 0;
			rank = 1;
			score += 100;
		} else if (kills == 20) {
			ranktimer = 0;
			rank = 2;
			score += 150;
		} else if (kills == 35) {
			ranktimer = 0;
			rank = 3;
			score += 200;
		} else if (kills == 50) {
			ranktimer = 0;
			rank = 4;
			score += 250;
		} else if (kills == 75) {
			ranktimer = 0;
			rank = 5;
			score += 250;
		}
		
		kill5 = kill4;
		kill4 = kill3;
		kill3 = kill2;
		kill2 = kill1;
		// Timestamps are milliseconds; only differences between them are used.
		long ts = System.DateTime.Now.Ticks/ System.TimeSpan.TicksPerMillisecond;
		kill1 = (int)ts;
		
		// Three kills within 60,000 ms (kill1 against kill3) earn achievement 1, and five within
		// 60,000 ms (kill1 against kill5) earn achievement 2. Each is granted once.
		if (kills > 2) {
			if ((kill1 - kill3) < 60000 && !achievement1) {
				achievementtimer = 0;
				achievement = 1;
				achievement1 = true;
				score += 100;
			}
			
			if (kills > 4) {
				if ((kill1 - kill5) < 60000 && !achievement2) {
					achievementtimer = 0;
					achievement = 2;
					achievement2 = true;
					score += 150;
				}
			}
		}
		
		// killsincehit is reset to 0 by every doHit or doRocketHit. Reaching 2, 3, 4 or 5 kills
		// without being hit earns achievements 3–6, each once.
		killsincehit++;
		if (killsincehit == 2 && !achievement3) {
			achievementtimer = 0;
			achievement = 3;
			achievement3 = true;
			score += 250;
		} else if (killsincehit == 3 && !achievement4) {
			achievementtimer = 0;
			achievement = 4;
			achievement4 = true;
			score += 250;
		} else if (killsincehit == 4 && !achievement5) {
			achievementtimer = 0;
			achievement = 5;
			achievement5 = true;
			score += 250;
		} else if (killsincehit == 5 && !achievement6) {
			achievementtimer = 0;
			achievement = 6;
			achievement6 = true;
			score += 250;
		}
	}
	
	public bool getAchievement1() {
		return achievement1;
	}
	
	public bool getAchievement2() {
		return achievement2;
	}
	
	public bool getAchievement3() {
		return achievement3;
	}
	
	public bool getAchievement4() {
		return achievement4;
	}
	
	public bool getAchievement5() {
		return achievement5;
	}
	
	public bool getAchievement6() {
		return achievement6;
	}
	
	public bool getAchievement7() {
		return achievement7;
	}
	
	public bool getAchievement8() {
		return achievement8;
	}
	
	public bool getAchievement9() {
		return achievement9;
	}
	
	/// <summary>
	/// Numbers outside 1..9 return false.
	/// </summary>
	public bool getAchievement(int a) {
		switch (a) {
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
	
	public void copyAchievement(int a, bool v) {
		switch (a) {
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
	
	/// <summary>
	/// Achievements 7–9 are set from outside and add no score, unlike 1–6.
	/// </summary>
	public void setAchievement7() {
		if (!achievement7) {
			achievementtimer = 0;
			achievement = 7;
			achievement7 = true;
		}
	}
	
	public void setAchievement8() {
		if (!achievement8) {
			achievementtimer = 0;
			achievement = 8;
			achievement8 = true;
		}
	}
	
	public void setAchievement9() {
		if (!achievement9) {
			achievementtimer = 0;
			achievement = 9;
			achievement9 = true;
		}
	}
	
	public void queuAchievement(int a) {
	}
	
	public float getBoostTank() {
		return boosttank;
	}
	
	public void setBoostTank(int val) {
		boosttank = val;
	}
	
	public void addScore(int val) {
		score += val;
	}
	
	public int getKills() {
		return kills;
	}
	
	public void setKills(int val) {
		kills = val;
	}
	
	public int getRank() {
		return rank;
	}
	
	public void setRank(int val) {
		rank = val;
	}
	
	public int getScore() {
		return score;
	}
	
	public void setScore(int val) {
		score = val;
	}
	
	public float getLife() {
		return life;
	}
	
	/// <summary>
	/// Only the upper bound is enforced; values below 0 are stored as given.
	/// </summary>
	public void setLife(float val) {
		life = val;
		if (life > lifestart)
			life = lifestart;
	}
	
	public float getLifestart() {
		return lifestart;
	}
	
	/// <summary>
	/// Repairs add 50 life and 250 boost, each capped at its maximum, cost 2 score with no floor,
	/// and cancel the help timers.
	/// </summary>
	public void doRepair(int u_points) {
		upgradePoints = u_points;
		score -= 2;
		
		if (life < lifestart)
			life += 50;
		if (life > lifestart)
			life = lifestart;
		
		if (boosttank < boosttankstart)
			boosttank += 250;
		if (boosttank > boosttankstart)
			boosttank = boosttankstart;
		
		firstkillhelptimer = HELP_TIMER;
		healthhelptimer = HELP_TIMER;
	}
	
	/// <summary>
	/// Sets base stats from isHuman and isAxis. Human life is 350 − 25×intel_level (300 at level
	/// 2), and AI saucers get random tank, acceleration, heat budget and damage. Life and tank are
	/// only refilled when gamestart is true.
	/// </summary>
	public void doUpgrades(bool gamestart) {
		firstkillhelptimer = HELP_TIMER;
		healthhelptimer = HELP_TIMER;
		
		velocity = 7;
		
		lifestart = 500.0f;
		if (isHuman) {
			lifestart = 350.0f - (25.0f * intel_level);
		}
		if (gamestart)
			life = lifestart;
		
			turnangle = 10.0f;
			
			// Non-human tank capacity is random in 350..1000.
			boosttankstart = randomNumber(350, 1000);
			if (isHuman)
				boosttankstart = 1000;
			
			if (gamestart)
				boosttank = boosttankstart;
			
			
			boostmaxspeed = 5.0f;
			if (isHuman)
				boostmaxspeed = 4.5f;
			
			boostacceleration = randomNumber(0.15f, 0.25f);
			if (isHuman)
				boostacceleration = 0.25f;
			
			gunoverheatstart = randomNumber(30, 70);
			if (isHuman)
				gunoverheatstart = 70;
			
			// AI damage is random in 1.5..2.5, and doubled for allies AI; humans do a fixed 15.
			bulletdamage = randomNumber(1.5f, 2.5f);
			if (isHuman)
				bulletdamage = 15;
			else if (!isAxis)
				bulletdamage *= 2.0f;
	}
	
	public bool isAxisPlane() {
		return isAxis;
	}
	
	public void setOnCamera(bool oc) {
		onCamera = oc;
	}
	
	public bool getOnCamera() {
		return onCamera;
	}
	
	public int getAnimationFrame() {
		return planeframe + axisoffset;
	}
	
	/// <summary>
	/// UnityEngine.Random.Range on floats returns a value between low and high, both ends included;
	/// callers that cast to int truncate it.
	/// </summary>
	private float randomNumber(float low = 0, float high = 1) {
		return UnityEngine.Random.Range(low, high);
	}
	
	/// <summary>
	/// Sets the AI difficulty stats. It does nothing on a crashed or inactive saucer. Levels
	/// outside 0–5 keep the previous view and fire ranges.
	/// </summary>
	public void doIntelLevel(int intel) {
		if (crashed || !isActive)
			return;
		
		intel_level = intel;
		
		// In story mode, allies are raised to at least level 3, 4 when myid > 10, or 5 when myid >
		// 13. A higher requested level still wins: for example, myid 12 with intel 2 gives level
		// 4.
		if (globals.storymode && !isAxis) {
			intel_level = 3;
			if (myid > 10)
				intel_level = 4;
			
			if (myid > 13)
				intel_level = 5;
			
			if (intel > intel_level)
				intel_level = intel;
		}

		bulletdamage = 1;
		
		if (intel_state == -1)
			intel_state = INTEL_UPDOWN;
		
		switch (intel_level) {
		case 0:
			viewrange = randomNumber(1.0f, 3.0f);
			firerange1 = 1.5f;
			
			// intelligence is both the frame interval between decisions and the threshold a random
			// chance must fall below for the saucer to break off; higher levels use smaller
			// values.
			intelligence = (int)randomNumber(40.0f, 60);
			intelligencecounter = intelligence;
			responsedtohit = (int)randomNumber(10.0f, 15.0f);
			responsedtohitcounter = responsedtohit;
			break;
		case 1:
			viewrange = randomNumber(2.0f, 5.0f);
			firerange1 = randomNumber(1.5f, 3.0f);
			
			intelligence = (int)randomNumber(30.0f, 50);
			intelligencecounter = intelligence;
			responsedtohit = (int)randomNumber(7.0f, 12.0f);
			responsedtohitcounter = responsedtohit;
			break;
		case 2:
			viewrange = randomNumber(3.0f, 7.0f);
			firerange1 = randomNumber(3.0f, 5.0f);
			
			intelligence = (int)randomNumber(20.0f, 40);
			intelligencecounter = intelligence;
			responsedtohit = (int)randomNumber(4.0f, 9.0f);
			responsedtohitcounter = responsedtohit;
			break;
		case 3:
			viewrange = randomNumber(6.0f, 9.0f);
			firerange1 = randomNumber(4.0f, 6.0f);
			
			intelligence = (int)randomNumber(10.0f, 30);
			intelligencecounter = intelligence;
			responsedtohit = (int)randomNumber(3.0f, 6.0f);
			responsedtohitcounter = responsedtohit;
			bulletdamage *= 1.5f;
			turnangle = 12.5f / 10.0f;
			break;
		case 4:
			viewrange = randomNumber(8.0f, 12.0f);
			firerange1 = randomNumber(5.0f, 7.0f);
			
			intelligence = (int)randomNumber(0.0f, 20);
			intelligencecounter = intelligence;
			responsedtohit = (int)randomNumber(2.0f, 5.0f);
			responsedtohitcounter = responsedtohit;
			bulletdamage *= 2.0f;
			turnangle = 14.0f / 10.0f;
			gunoverheatstart = 70;
			lifestart = 125.0f;
			break;
		case 5:
			viewrange = randomNumber(11.0f, 16.0f);
			firerange1 = randomNumber(6.0f, 7.0f);
			
			intelligence = (int)randomNumber(0.0f, 10);
			intelligencecounter = intelligence;
			responsedtohit = (int)randomNumber(1.0f, 4.0f);
			responsedtohitcounter = responsedtohit;
			bulletdamage *= 2.5f;
			turnangle = 15.5f / 10.0f;
			gunoverheatstart = 70;
			lifestart = 150.0f;
			break;
		}
		turnangle = 8.0f;
		
		// The fire range is capped at 65% of the screen half-width and 50% of the half-height as
		// given by CameraManagement.
		if (firerange1 > CameraManagement.Instance.rightSideOfScreen * 0.65f)
			firerange1 = CameraManagement.Instance.rightSideOfScreen * 0.65f;
		if (firerange1 > CameraManagement.Instance.topSideOfScreen * 0.5f)
			firerange1 = CameraManagement.Instance.topSideOfScreen * 0.5f;
	}
	
	/// <summary>
	/// Switches to pursuit of enemy and marks a distress response, which stops updateIntel from
	/// breaking off or scanning for other targets.
	/// </summary>
	public void respondToProtectionCall(IKillable enemy) {
		currentenemy = enemy;
		intel_state = INTEL_PURSUIT;
		
		respondingtodistresscall = true;
		respondingtimer = 0;
	}
	
	public void stopRespondingToDistressCall() {
		intel_state = INTEL_WANDER;
		respondingtodistresscall = false;
	}
	
	public bool isRespondingToDistressCall() {
		return respondingtodistresscall;
	}
	
	public void addPosition(float xval, float yval) {
		pos.x += xval;
		pos.y += yval;
	}
	
	public float getVelocityNormalX() {
		return 0;
	}
	
	public float getVelocityNormalY() {
		return 0;
	}
	
	/// <summary>
	/// Point halfway between the saucer and its enemy, or zero without an enemy.
	/// </summary>
	public Vector2 getLightningPos() {
		if (currentenemy == null)
			return Vector2.zero;
		
		Vector2 p = currentenemy.getPos();
		return (pos + (p - pos) * 0.5f);
	}
	
	public float getLightningAngle() {
		if (currentenemy == null)
			return 0;
		Vector2 p = currentenemy.getPos();
		return getAngleBetween(0, 0, p.x - pos.x, p.y - pos.y);
	}
	
	/// <summary>
	/// Scale is a quarter of the distance to the enemy.
	/// </summary>
	public float getLightningScale() {
		if (currentenemy == null)
			return 0;

		Vector2 p = currentenemy.getPos();
		float d = Vector2.Distance(p, pos);

		Debug.Log("distance: " + d);
		return (d * 0.25f);
	}
	
	public void updateIntel(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID) {
		// Both are cleared every call, so they only stay on when this frame's checks set them
		// again.
		fire = false;
		boost = false;
		
		// A locked-on saucer stops thinking until its target is dead or gone, which ends the lock.
		if (lockedon && (currentenemy == null || !currentenemy.isAlive() || !currentenemy.getActive()))
			lockedon = false;
		if (crashed || lockedon)
			return;
		
		if (respondingtodistresscall)
			respondingtimer += Time.deltaTime;
		
		// The engage branch runs while startengage is set and firstencounter is clear; otherwise
		// engagetimer counts up to 6 seconds and then re-arms startengage.
		if (!firstencounter && startengage) {
			float shootx = 0;
			float shooty = 0;
			
			Vector2 vel = new Vector2(velocityx, velocityy);
			vel.Normalize();
			
			int chance = 0;
			
			// Axis saucers in story mode draw from 0..15000 instead of 0..2500, so breaking off is
			// rarer; with intelligence 30 the odds are about 0.2% against 1.2%.
			if (isAxis && Globals.Instance.storymode)
				chance = (int)randomNumber(0, 15000);
			else
				chance = (int)randomNumber(0, 2500);
			if (currentenemy != null) {
				// A dead or inactive target is dropped, and the saucer returns to wandering.
				if (!currentenemy.isAlive() || !currentenemy.getActive()) {
					currentenemy = null;
					stopRespondingToDistressCall();
					return;
				} else {
					
					// Do we run?
					if (chance < intelligence && !respondingtodistresscall) {
						intel_state = INTEL_WANDER;
					} else {
						// The aim point sits 2.5 units behind the target along its velocity
						// normal.
						float n = 2.5f;
						
						shootx = currentenemy.getPos().x - (currentenemy.getVelocityNormalX() * n);
						shooty = currentenemy.getPos().y - (currentenemy.getVelocityNormalY() * n);
						
						inviewrange = false;
						if (currentenemy != null)
							if (currentenemy.isAlive())
								inviewrange = CollisionObject.Instance.CircleCircle(1.0f, shootx, shooty, viewrange, pos.x + vel.x * viewrange, pos.y + vel.y * viewrange);
						
						if (inviewrange) {
							enemyinsight = true;
							
			 				fire = false;
			 				
							if (currentenemy != null)
								if (currentenemy.isAlive())
									fire = CollisionObject.Instance.CircleCircle(1.0f, shootx, shooty, firerange1, pos.x + vel.x * firerange1, pos.y + vel.y * firerange1);
							
							enemyinfirerange = fire;
						}
						
						// Saucers answering a distress call boost while off camera so they arrive
						// sooner.
						if (respondingtodistresscall && !onCamera) {
							boost = true;
						}
					}
				}
			}
			
			intelligencecounter++;
			if (intelligencecounter > intelligence || respondingtodistresscall) {
				if (!respondingtodistresscall) {
					// Target scan of the opposing side's IDs. Every living, non-launching enemy in
					// view becomes the target, and each match has a 50% chance of ending the scan,
					// so a later match can replace an earlier one.
					if (chance < intelligence || intel_state == INTEL_WANDER || intel_state == INTEL_UPDOWN) {
						int[] pidlist;
						if (isAxis) {
							pidlist = alliesPID;
						} else {
							pidlist = axisPID;
						}
						foreach(int i in pidlist) {
							if (enemies[i].isAlive() && !enemies[i].isLaunching()) {
								if (CollisionObject.Instance.CircleCircle(1.0f, enemies[i].getPos().x, enemies[i].getPos().y, viewrange, pos.x + vel.x * viewrange, pos.y + vel.y * viewrange)) {
									intel_state = INTEL_PURSUIT;
									currentenemy = enemies[i];
									if (randomNumber(0, 10) > 5)
										break;
								}
							}
						}
					}
				}
				
				switch (intel_state) {
				case INTEL_PROTECT:
					
					break;
				case INTEL_WANDER:
				case INTEL_UPDOWN:
					// A new wander waypoint is picked only once the saucer is within reach of the
					// old one: near the first carrier for story-mode axis saucers, otherwise
					// within 5 units of the player. Any coordinate outside the field is replaced
					// by a random one inside it.
					if (intel_state == INTEL_WANDER && CollisionObject.Instance.CircleCircle(2.0f, waypointx, waypointy, 2.0f, pos.x, pos.y)) {
						if (isAxis && Globals.Instance.storymode) {
							waypointx = globals.xb35x + randomNumber(-3, 3);
							waypointy = globals.xb35y + randomNumber(-3, 3);
						} else {
							waypointx = globals.playerx + randomNumber(-5, 5);
							waypointy = globals.playery + randomNumber(-5, 5);
						}
						
						if (waypointx < -fieldxlimit || waypointx > fieldxlimit)
							waypointx = randomNumber(-fieldxlimit, fieldxlimit);
						if (waypointy < -fieldylimit || waypointy > fieldylimit)
							waypointy = randomNumber(-fieldylimit, fieldylimit);
					}
					break;
				case INTEL_PURSUIT:
					// Pursuit steers straight at the aim point; with no enemy this is (0, 0).
					waypointx = shootx;
					waypointy = shooty;
					
					if (ufotime > 0) {
						if ((playtime - ufotime) > 60) {
							lockedontimerlimit = 0;
						} else if ((playtime - ufotime) > 45) {
							lockedontimerlimit = 0.5f;
						} else if ((playtime - ufotime) > 30) {
							lockedontimerlimit = 1.0f;
						}
					}
					
					// Staying within 2.5 units of the aim point for longer than lockedontimerlimit
					// locks on. The follow distance is clamped: over 4 becomes 3.5, under 2.5
					// becomes 3, and anything between is kept. For example, a distance of 5 locks
					// at 3.5.
					if (CollisionObject.Instance.PointInCircle(shootx, shooty, 2.5f, pos.x, pos.y)) {
						if (currentenemy != null) {
							lockedontimer += Time.deltaTime;
							if (lockedontimer > lockedontimerlimit) {
								lockedondistance = Vector2.Distance(pos, currentenemy.getPos());
								if (lockedondistance > 4)
									lockedondistance = 3.5f;
								else if (lockedondistance < 2.5f)
									lockedondistance = 3;
								
								
								lockedon = true;
							}
						}
					} else {
						lockedontimer = 0;
					}
					break;
				}
				
				intelligencecounter = 0;
			}
			
		} else if (engagetimer < ENGAGETIME) {
			engagetimer += Time.deltaTime;
		} else {
			startengage = true;
		}
		
		// Steering runs unless the saucer is in up-down mode and inside the field.
		if (intel_state != INTEL_UPDOWN || getbackinfield) {
			float ww = getAngleBetween(0, 0, waypointx - pos.x, waypointy - pos.y);
			
			if (ww < 0)
				ww = 360 + ww;

			// Degrees to turn each way, truncated to int. For example, angle 350 and bearing 10
			// give rightturn 20 and leftturn 340, so the second branch below increases angle
			// toward 10.
			int rightturn = (int)(ww - angle);
			if (rightturn < 0)
			 	rightturn += 360;
			if (rightturn > 360)
				rightturn = rightturn - 360;
			
			int leftturn = (int)(angle - ww);
			if (leftturn < 0)
				leftturn += 360;
			if (leftturn > 360)
				leftturn = leftturn - 360;
			
			// A ±2° dead band around the bearing stops the saucer oscillating. When the band wraps
			// past 0/360, ww1..ww2 holds the headings outside it; for example, bearing 359 gives
			// ww1=1, ww2=357, so the test is turned round.
			float ww1 = ww + 2;
			if (ww1 > 360)
				ww1 -= 360;
			float ww2 = ww - 2;
			if (ww2 < 0)
				ww2 += 360;
			if (ww1 > ww2) {
				float ts = ww1;
				ww1 = ww2;
				ww2 = ts;
			}
			bool inband = (angle > ww1 && angle < ww2) != (ww2 - ww1 > 180);
			
			if (leftturn < rightturn) {
				if (inband) {
					
				} else {
					// Returning here skips the small vertical correction below while a full-rate
					// turn is under way.
					addAngle(timespeed, Time.deltaTime * 50 * turnangle);
					return;
				}
			}
			
			if (leftturn > rightturn) {
				if (inband) {
					
				} else {
					addAngle(timespeed, -(Time.deltaTime * 50) * turnangle);
					return;
				}
			}
			
			// Inside the dead band, or with equal turn amounts, a turn of only deltaTime×50 is
			// applied depending on which half the heading is in and whether the waypoint is above
			// or below.
			if (angle >= 180) {
				if (waypointy > pos.y) {
					addAngle(timespeed, -(Time.deltaTime * 50));
				}
			} else {
				if (waypointy < pos.y) {
					addAngle(timespeed, (Time.deltaTime * 50));
				}
			}
			
			// A zero turn still runs addAngle so the camera easing and angle wrapping happen this
			// frame.
			addAngle(timespeed, 0);
		}
	}
	
	/// <summary>
	/// Field order must match loadUFOVars exactly. The trailing string is an MD5 of a concatenation
	/// of several of these values, which loadUFOVars recomputes.
	/// </summary>
	public void saveUFOVars(System.IO.BinaryWriter bw) {
		bw.Write(missionaccomplished);
		bw.Write(lockedon);
		bw.Write(lockedondistance);

		bw.Write(isActive);
		
		bw.Write(angle);
		bw.Write(velocity);
		
		bw.Write(startpos.x);
		bw.Write(startpos.y);
		bw.Write(diepos.x);
		bw.Write(diepos.y);
		
		bw.Write(pos.x);
		bw.Write(pos.y);
		bw.Write(newpos.x);
		bw.Write(newpos.y);
		
		bw.Write(crashing);
		bw.Write(life);
		
		bw.Write(crashed);
		bw.Write(exploded);
		bw.Write(crashtime);
		
		string md5checkdata = "pr" + crashed + "ot" + missionaccomplished + "e" + life + "c" + crashing + "t" + angle + "nzi" + lockedon + "ez" + lockedondistance + "mo" + exploded + "th";
		
		string md5sum = UtilityFunctions.Md5Sum(md5checkdata);
		bw.Write(md5sum);
	}
		
	/// <summary>
	/// Reads the fields in the same order saveUFOVars wrote them. On a hash mismatch it reports a
	/// corrupt save and returns false, but by then the fields have already been overwritten with
	/// the loaded values.
	/// </summary>
	public bool loadUFOVars(System.IO.BinaryReader br) {
		missionaccomplished = br.ReadBoolean();
		lockedon = br.ReadBoolean();
		lockedondistance = br.ReadSingle();

		isActive = br.ReadBoolean();
		
		angle = br.ReadSingle();
		velocity = br.ReadSingle();
		
		startpos.x = br.ReadSingle();
		startpos.y = br.ReadSingle();
		diepos.x = br.ReadSingle();
		diepos.y = br.ReadSingle();
		
		pos.x = br.ReadSingle();
		pos.y = br.ReadSingle();
		newpos.x = br.ReadSingle();
		newpos.y = br.ReadSingle();
		
		crashing = br.ReadSingle();
		life = br.ReadSingle();
		
		crashed = br.ReadBoolean();
		exploded = br.ReadBoolean();
		crashtime = br.ReadSingle();
		
		string filemd5sum = br.ReadString();
		string md5checkdata = "pr" + crashed + "ot" + missionaccomplished + "e" + life + "c" + crashing + "t" + angle + "nzi" + lockedon + "ez" + lockedondistance + "mo" + exploded + "th";
		string md5sum = UtilityFunctions.Md5Sum(md5checkdata);

		if (string.Compare(filemd5sum, md5sum) != 0) {
			Globals.Instance.SaveFileCorrupt();
			return false;
		}
		return true;
	}
}
