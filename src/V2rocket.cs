/*
 * Models a V2 rocket enemy that starts inactive at a randomized point above the field and flies
 * toward a randomized ground waypoint, turning its heading a little each frame and shrinking as it
 * gets close. Each frame, MUpdate calls updatePlayer to check for rocket hits, steer through
 * updateIntel, move, advance the crash sequence and time the hit flash, then calls renderLayer1 to
 * choose the sprite frame from that state. Damage comes in through doHit and doRocketHit; on a
 * kill they call doExplode and update kill counters, upgrade points and achievements in the shared
 * Globals. Reaching the waypoint calls doCrash instead, which starts a timed crash that ends by
 * taking life from London. Init must run first, because it fetches the singletons that the later
 * methods dereference.
 */
using UnityEngine;

/// <summary>
/// Implements IKillable so the rest of the game can treat the rocket like a plane. The rocket keeps
/// no score, enemy, launch state or experience of its own, so those interface members are empty or
/// return false, 0 or null.
/// </summary>
public class V2rocket : IKillable
{
    private const float RAD2DEG = 57.29578f;        // Does what it says on the box.
    private const float DEG2RAD = 0.017453292f;
    private const int INTERACTION_V2_HIT_LONDON = 55;
    private const int INTERACTION_V2_WELL_DONE = 54;

    const int HIT_PLANE = 1;
    const int HIT_SHIPPART = 2;
    const int HIT_V2 = 3;

    private const int ALLIES_BULLET = 3;
    private const int AXIS_BULLET = 4;
    private const int PARTICLE_EXPLOSION = 0;
    private const int PARTICLE_PLANEEXPLOSION = 1;
    private const int PARTICLE_SMOKE = 2;
    private const int PARTICLE_BULLET = 3;
    private const int PARTICLE_ELECTRICBULLET = 7;

    /// <summary>
    /// beinghit stays set until playinghitdelay passes 30 delta units; at 50 units per second and
    /// timespeed 1, that is about 0.6 s.
    /// </summary>
    private const float playinghitdelaymax = 30f;
    private const float animdelaymax = 2f;
    private const float animdelayfastmax = 1f;

    /// <summary>
    /// The crash sequence ends when crashing reaches 36. crashingoffset is the first crash sprite
    /// frame in renderLayer1, and the crashing value past which smoke moves to layer 2.
    /// </summary>
    private const int crashinganim = 36;
    private const int crashingoffset = 2;
    private const float crashingdelaymax = 2f;

    /// <summary>
    /// After doCrash, stillRender keeps returning true for this many playtime units.
    /// </summary>
    private const float NORENDERTIME = 150f;

    /// <summary>
    /// Holds 1 or 2; doIntelLevel uses it to pick the cruise speed.
    /// </summary>
    private int intel_level;
    private int intel_state;

    private int intelligence;
    private int intelligencecounter;

    /// <summary>
    /// The ground target the rocket steers toward. Nearness to it triggers the shrink and the crash
    /// in updateIntel.
    /// </summary>
    private float waypointx;
    private float waypointy;
    private int waypointoffset;

    /// <summary>
    /// Unit direction of travel, rebuilt every frame. At zero speed, Unity's Normalize leaves it as
    /// a zero vector.
    /// </summary>
    private UnityEngine.Vector2 velocitynormal = new UnityEngine.Vector2();

    public bool isActive;

    public bool onCamera;

    /// <summary>
    /// Heading in degrees, kept near 0..360 by addAngle. 270 points down because velocityy is
    /// sin(angle) * velocity, and sin(270) is -1.
    /// </summary>
    private float angle; // 270 - Down
    private float turnangle;
    private float velocity;
    private float velocityx;
    private float velocityy;
    private float velocityxcam;
    private float velocityycam;

    /// <summary>
    /// Starts 10 degrees below angle. It does not follow ordinary turns; it only shifts by 360 when
    /// addAngle wraps angle.
    /// </summary>
    private float camerarot;

    /// <summary>
    /// diepos is filled in by updateIntel once the rocket is crashing or exploded.
    /// </summary>
    private UnityEngine.Vector2 startpos;
    private UnityEngine.Vector2 diepos;
    private UnityEngine.Vector2 pos;

    private float v2scale;

    /// <summary>
    /// Half-extents of the play field, read by inFieldBounds.
    /// </summary>
    private float fieldxlimit;
    private float fieldylimit;

    // rocket stats
    private float life = 1000f;
    private float lifestart = 1000f;

    // frame
    private bool beinghit;
    private float playinghitdelay = 0f;

    private int animframe;
    private float animdelay = 0f;
    private float animdelayfast = 0f;

    private int planeframe;

    /// <summary>
    /// 0 means flying. doExplode and doCrash set it to 1, updatePlayer grows it, and renderLayer1
    /// maps it to a crash frame.
    /// </summary>
    private float crashing = 0f;
    private float crashingdelay = 0f;

    private bool smoking = false;
    /// <summary>
    /// Measured in delta units, so with delta 1 per frame a smoke puff appears about every seventh
    /// frame.
    /// </summary>
    private float smokedelaymax = 6f;
    private float smokedelay = 0f;

    private bool crashed = false;
    private bool exploded = false;
    private float crashtime = 0;

    /// <summary>
    /// Playtime after which a crashed rocket is no longer drawn; set by doCrash.
    /// </summary>
    private float norendertime = 0;
    private int myid = -1;

    private Globals globals;
    private GooglePlayServicesManagement gps;

    //
    // Methods
    //
    public V2rocket()
    {
    }

    /// <summary>
    /// Must be called before anything that reads globals or gps. Diehard mode gives 1500 life and
    /// intel level 2 (speed 8); otherwise the rocket gets 250 life and level 1.
    /// </summary>
    public void Init(int id)
    {
        myid = id;
        globals = Globals.Instance;
        gps = GooglePlayServicesManagement.Instance;
        if (globals.diehardunlocked && globals.diehardmode)
        {
            life = 1500f;
            lifestart = 1500f;
            resetPlayerControl(2);
        }
        else
        {
            life = 250f;
            lifestart = 250f;
            resetPlayerControl(1);
        }
    }

    /// <summary>
    /// LevelManagement takes priority over TutorialLevelManagement. If neither instance exists, the
    /// limits keep their previous values, which are 0 before the first successful call.
    /// </summary>
    public void setFieldLimits()
    {
        if (LevelManagement.Instance != null)
        {
            fieldxlimit = LevelManagement.Instance.fieldxlimit;
            fieldylimit = LevelManagement.Instance.fieldylimit;
        }
        else
        if (TutorialLevelManagement.Instance != null)
        {
            fieldxlimit = TutorialLevelManagement.Instance.fieldxlimit;
            fieldylimit = TutorialLevelManagement.Instance.fieldylimit;
        }
    }

    /// <summary>
    /// Puts the rocket back at a fresh start point, not yet active; launch() must be called before
    /// MUpdate does anything. Velocity is zeroed here, and the call to doIntelLevel at the end sets
    /// it again.
    /// </summary>
    public void resetPlayerControl(int intellevel)
    {
        isActive = false;

        setFieldLimits();


        intel_state = -1;

        angle = 270;
        // camerarot starts 10 degrees below the downward heading.
        camerarot = angle - 10;
        velocity = 0f;
        turnangle = 1f;

        // Each id step moves the start 20 units up and 20 right. For example, id 5 starts with y
        // in 300..340 and x in 90..110.
        startpos.y = 300f + (myid - 4) * 20f + randomNumber(-20f, 20f);
        startpos.x = 20f * myid + randomNumber(-10f, 10f);

        pos = startpos;

        // The waypoint lands within y -91..-51 and x 4.5..24.5, so rockets spread out around one
        // target area.
        waypointy = -71f + randomNumber(-20f, 20f);
        waypointx = 14.5f + randomNumber(-10f, 10f);

        v2scale = 1f;

        animframe = 1;
        smoking = false;

        crashed = false;
        exploded = false;

        crashing = 0f;

        intel_level = intellevel;
        doIntelLevel(intel_level);
    }

    /// <summary>
    /// doExplode sets life to 0 together with both flags. doCrash changes neither, so a crashing
    /// rocket stays alive until its sequence sets crashed.
    /// </summary>
    public bool isAlive()
    {
        return !crashed && !exploded && life > 0;
    }

    public UnityEngine.Vector2 getPos()
    {
        return pos;
    }

    public float getScale()
    {
        return v2scale;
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

    public UnityEngine.Vector2 getDiePos()
    {
        return diepos;
    }

    /// <summary>
    /// Returns the same value as isCrashing.
    /// </summary>
    public float getChrashing()
    {
        return crashing;
    }

    public void addScore(int s)
    {
    }

    public void setAchievement7()
    {
    }

    public void setAchievement9()
    {

    }

    public void queuAchievement(int a)
    {
    }

    public void hasKilled(bool b)
    {
    }

    public void setEnemy(IKillable enemy)
    {
    }

    public IKillable getEnemy()
    {
        return null;
    }

    public void setIndicator()
    {
    }

    public bool isAxisPlane()
    {
        return false;
    }

    public bool isBoss()
    {
        return false;
    }

    public bool isaHuman()
    {
        return false;
    }

    public bool isThePlayer()
    {
        return false;
    }

    public bool availableForLaunch()
    {
        return false;
    }

    public void doLaunch(int intellevel, int xb35id, IKillable enemy)
    {
    }

    public bool isLaunching()
    {
        return false;
    }

    public bool hasUfoUpgrade()
    {
        return false;
    }

    public void launch()
    {
        isActive = true;
    }

    /// <summary>
    /// Positions exactly on a limit still count as inside.
    /// </summary>
    public bool inFieldBounds(float addanimdelay)
    {
         if (pos.x < -fieldxlimit || pos.x > fieldxlimit || pos.y < -fieldylimit || pos.y > fieldylimit) 
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void setActive(bool val)
    {
        isActive = val;
    }

    public bool getActive()
    {
        return isActive;
    }

    /// <summary>
    /// An inactive rocket skips both steps, so planeframe keeps its last value.
    /// </summary>
    public void MUpdate(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID, int arocketsactive, Rocket[] rockets)
    {
        if (!isActive)
            return;

        updatePlayer(timespeed, playtime, enemies, alliesPID, axisPID, arocketsactive, rockets); // gives time

        renderLayer1();
    }

    private void updatePlayer(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID, int arocketsactive, Rocket[] rockets)
    {
        // delta is 50 units per second at timespeed 1, so it is about 1 per frame at 50 fps.
        // crashingstep is what each crash step adds to crashing. scaleinc resets to 1 every frame
        // and is only raised on frames where a crash step runs.
        float  delta = UnityEngine.Time.deltaTime * 50f * timespeed;
        float f11 = delta * 0.5f * timespeed;
        float crashingstep = delta * 4.0f;
        float scaleinc = 1f;

        // doExplode sets crashed, so an exploded rocket stops moving, steering and animating here.
        // doCrash leaves crashed false so that this block can finish the crash sequence.
        if (!crashed)
        {
            // Only the first arocketsactive entries are checked. The rocket passes itself, its
            // position and a 0.5 radius.
            for (int i = 0; i < arocketsactive; ++i)
            {
                Rocket rocket = rockets[i];
                rocket.checkCollision(this, pos, 0.5f);
            }

            // Below 50 life the rocket smokes, between 50 and 75 it does not, and at 75 or more
            // the flag is left unchanged.
            if (life < 75f)
            {
                if (life < 50f)
                {
                    smoking = true;//SMOKE_TAIL
                }
                else
                {
                    smoking = false;
                }
            }

            // Intel stuff
            updateIntel(playtime, timespeed, enemies, alliesPID, axisPID);

            // Velocity is in units per second along the heading. At angle 270 and velocity 5.5, x
            // stays put and y drops by 5.5 * deltaTime * timespeed each frame.
            velocityx = UnityEngine.Mathf.Cos(angle * DEG2RAD) * velocity;
            velocityy = UnityEngine.Mathf.Sin(angle * DEG2RAD) * velocity;

            velocitynormal.x = velocityx;
            velocitynormal.y = velocityy;
            velocitynormal.Normalize();

            // Each frame the camera velocity moves halfway toward the current velocity, which
            // smooths sudden turns.
            velocityxcam = (velocityx + velocityxcam) * 0.5f;
            velocityycam = (velocityy + velocityycam) * 0.5f;

            pos.x += velocityx * UnityEngine.Time.deltaTime * timespeed;
            pos.y += velocityy * UnityEngine.Time.deltaTime * timespeed;

            // Crash sequence: every time crashingdelay passes crashingdelaymax, crashing steps up
            // by crashingstep until it reaches crashinganim (36). At that point the city loses life, a
            // sound plays and the rocket is marked crashed.
            if (crashing > 0)
            {
                // With delta 1, each step needs the counter to climb past 2, so a step happens
                // every fourth frame. crashing goes 1, 5, 9 … 37, and the finishing branch runs on
                // the tenth step.
                if (crashingdelay > crashingdelaymax)
                {
                    if (crashing >= crashinganim)
                    {
                        // Finishing the crash takes 0.1 life from London. The hit interaction is
                        // shown only while London still has life left.
                        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION, pos, new UnityEngine.Vector2(0f, 0f), 5f, 1f, 2, 5f);

                        if (PlaneManagement.Instance != null)
                        {
                            PlaneManagement.Instance.addLondonLife(-0.1f);
                            if(PlaneManagement.Instance.getLondonLife() > 0)
                                globals.showinteraction = INTERACTION_V2_HIT_LONDON;
                        }

                        if(!globals.nosfx && !globals.istutorial)
                        {
                            // The (int) cast truncates, so the id is 11 to 14, and 15 only if
                            // Range returns its upper bound exactly.
                            int id = (int)randomNumber(11, 15);
                            AudioManagement.Instance.playInteraction(id);
                        }

                        smoking = false;
                        crashed = true;
                    }
                    else
                    {
                        if (crashing > 0)
                        {
                            if (velocity > 1f)
                                velocity -= 0.05f;
                            crashing += crashingstep;
                            // The growth only affects the smoke puff scale this frame; for
                            // example, crashing 9 gives 1.225.
                            scaleinc += crashing * 0.025f;
                        }
                    }
                    crashingdelay = 0f;
                }
                else
                    crashingdelay += delta;
            }

            if (animdelay > animdelaymax)
                animdelay = 0f;
            else
                animdelay += delta;

            // animframe flips between 1 and 0 whenever the counter passes 1, which is about every
            // third frame with delta 1.
            if (animdelayfast > animdelayfastmax)
            {
                animframe = 1 - animframe;
                animdelayfast = 0f;
            }
            else
                animdelayfast += delta;
        }

        // This runs even after crashed is set, so a crashed rocket that still has smoking on keeps
        // emitting smoke.
        if (smoking)
        {
            smokedelay += delta;
            if (smokedelay > smokedelaymax)
            {
                int layer = 1;
                // After the crash or late in the crash sequence, the smoke particle switches to
                // layer 2.
                if (crashed || crashing > crashingoffset)
                    layer = 2;
                ParticleManagement.Instance.newParticle(PARTICLE_SMOKE, this, PARTICLE_SMOKE, pos, new UnityEngine.Vector2(velocityx, velocityy), scaleinc, angle, layer, 2f);
                smokedelay = 0f;
            }
        }
        if (beinghit)
        {
            // The flag is raised on every frame of the hit window, as long as sound is on and the
            // rocket is visible.
            if (!globals.nosfx && onCamera)
            {
                globals.enemygettinghit = true;
            }

            playinghitdelay += delta;
            if (playinghitdelay > playinghitdelaymax)
                beinghit = false;
        }
        else
        {
            // Zeroing the timer here makes beingHit() report false as soon as the hit window ends.
            playinghitdelay = 0f;
        }
    }

    /// <summary>
    /// Flying rockets use frames 1 and 2. During a crash the frame is crashingoffset + crashing *
    /// 0.166, truncated; for example, crashing 37 gives 2 + 6 = 8. A crashed rocket always uses
    /// frame 31 at scale 1.
    /// </summary>
    public void renderLayer1()
    {
        planeframe = animframe + 1;
        if (crashing > 0)
            planeframe = crashingoffset + (int)(crashing * 0.166f);

        if (crashed)
        {
            v2scale = 1.0f;
            planeframe = 31;
        }
    }

    public float isCrashing()
    {
        return crashing;
    }

    public bool isCrashed()
    {
        return crashed;
    }

    public bool isExploded()
    {
        return exploded;
    }

    /// <summary>
    /// An exploded rocket is never drawn. A crashed one is drawn until norendertime, so doCrash at
    /// playtime 100 keeps it visible until 250.
    /// </summary>
    public bool stillRender(float playtime)
    {
        if (exploded)
            return false;
        else
        {
            if(crashed && playtime > norendertime)
                return false;
            else
                return true;
        }
    }

    public void setFrame(int frame)
    {
    }

    /// <summary>
    /// True only for the first 3 delta units of a hit, a shorter flash than the full beinghit
    /// period.
    /// </summary>
    public bool beingHit()
    {
        return playinghitdelay > 0f && playinghitdelay < 3f;
    }

    public int myId()
    {
        return myid;
    }

    /// <summary>
    /// Rocket kills award an upgrade point and count toward the rocket-kill achievement, but unlike
    /// bullet kills they do not change difficulty or the upgrade-kill ladder.
    /// </summary>
    public bool doRocketHit(IKillable enemy)
    {
        if (life > 0f && crashing == 0f)
        {
            // Rocket damage is multiplied by 7.5 compared with bullet damage. As for bullets, the
            // guard stops a rocket that is already dead or going down from being killed or scored
            // again. This method always returns false.
            life -= enemy.getRocketDamage() * 7.5f;
            if (life <= 0f)
            {
                enemy.hasKilled(false);
                enemy.addExperience(3);
                
                doExplode();
                if (enemy.isThePlayer())
                {
                    if (PlaneManagement.Instance != null && globals.playinglevel != globals.LEVEL_6_MAINBATTLE && globals.unlockedupgradepoint < 10)
                        PlaneManagement.Instance.giveUpgradePoint();

                    Globals.Instance.rocketkills++;
                    Debug.Log("rocketkills: " + Globals.Instance.rocketkills);
                    // Because the test is >= 25, the achievement call repeats on every player
                    // rocket kill after the 25th.
                    if (Globals.Instance.rocketkills >= 25)
                    {
                        if (globals.diehardmode)
                        {
                            gps.doAchievementAndEvent("YOUR_GPS_ID_1", "YOUR_GPS_ID_2");
                        }
                        else
                        {
                            gps.doAchievementAndEvent("YOUR_GPS_ID_3", "YOUR_GPS_ID_4");
                        }
                    }
                }

                if (onCamera)
                    CameraManagement.Instance.setRumble(2, 3);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true whenever the hit is accepted, whether or not it kills. It returns false once
    /// life is gone or a crash has started.
    /// </summary>
    public bool doHit(IKillable enemy)
    {

        if (life > 0 && crashing == 0f)
        {
            beinghit = true;
            life -= enemy.getBulletDamage();
            if (life <= 0f)
            {
                if (onCamera)
                    CameraManagement.Instance.setRumble(2, 3);
                
                
                enemy.hasKilled(false);
                enemy.addExperience(3);
                doExplode();
                if (enemy.isThePlayer())
                {
                    if (PlaneManagement.Instance != null)
                    {
                        // Only bullet kills by the player call changeGameDifficulty(true).
                        PlaneManagement.Instance.changeGameDifficulty(true);

                        if (globals.playinglevel != globals.LEVEL_6_MAINBATTLE && globals.unlockedupgradepoint < 10)
                            PlaneManagement.Instance.giveUpgradePoint();
                    }

                    // Player bullet kills count toward nextunlockedupgradegoal. When the count
                    // reaches the goal, one upgrade point is granted, capped at 30 per mode. The
                    // goal then climbs 3, 5, 10, 15 … 45 and falls back to 50 for any other value.
                    // For example, with goal 10, the tenth kill grants a point, sets the goal to
                    // 15 and zeroes the count.
                    globals.aunlockedupgradekills++;
                    if (globals.aunlockedupgradekills >= globals.nextunlockedupgradegoal)
                    {
                        if (globals.diehardunlocked && globals.diehardmode)
                        {
                            if (globals.unlockedupgradepointdiehardmode < 30)
                            {
                                globals.unlockedupgradepointdiehardmode++;
                                // Saved at once so that the new point is kept.
                                globals.saveUpgradePoints(false);
                                if (globals.nextunlockedupgradegoal == 3)
                                    globals.nextunlockedupgradegoal = 5;
                                else
                                    if (globals.nextunlockedupgradegoal == 5)
                                    globals.nextunlockedupgradegoal = 10;
                                else
                                    if (globals.nextunlockedupgradegoal == 10)
                                    globals.nextunlockedupgradegoal = 15;
                                else
                                    if (globals.nextunlockedupgradegoal == 15)
                                    globals.nextunlockedupgradegoal = 20;
                                else
                                    if (globals.nextunlockedupgradegoal == 20)
                                    globals.nextunlockedupgradegoal = 25;
                                else
                                    if (globals.nextunlockedupgradegoal == 25)
                                    globals.nextunlockedupgradegoal = 30;
                                else
                                    if (globals.nextunlockedupgradegoal == 30)
                                    globals.nextunlockedupgradegoal = 35;
                                else
                                    if (globals.nextunlockedupgradegoal == 35)
                                    globals.nextunlockedupgradegoal = 40;
                                else
                                    if (globals.nextunlockedupgradegoal == 40)
                                    globals.nextunlockedupgradegoal = 45;
                                else globals.nextunlockedupgradegoal = 50;

                            }
                            else
                                gps.doAchievementAndEvent("YOUR_GPS_ID_5", "YOUR_GPS_ID_6");
                        }
                        else if (globals.unlockedupgradepoint < 30)
                        {
                            globals.unlockedupgradepoint++;
                            globals.saveUpgradePoints(false);
                            if (globals.nextunlockedupgradegoal == 3)
                                globals.nextunlockedupgradegoal = 5;
                            else
                                if (globals.nextunlockedupgradegoal == 5)
                                globals.nextunlockedupgradegoal = 10;
                            else
                                 if (globals.nextunlockedupgradegoal == 10)
                                globals.nextunlockedupgradegoal = 15;
                            else
                                 if (globals.nextunlockedupgradegoal == 15)
                                globals.nextunlockedupgradegoal = 20;
                            else
                                 if (globals.nextunlockedupgradegoal == 20)
                                globals.nextunlockedupgradegoal = 25;
                            else
                                 if (globals.nextunlockedupgradegoal == 25)
                                globals.nextunlockedupgradegoal = 30;
                            else
                                 if (globals.nextunlockedupgradegoal == 30)
                                globals.nextunlockedupgradegoal = 35;
                            else
                                 if (globals.nextunlockedupgradegoal == 35)
                                globals.nextunlockedupgradegoal = 40;
                            else
                                 if (globals.nextunlockedupgradegoal == 40)
                                globals.nextunlockedupgradegoal = 45;
                            else globals.nextunlockedupgradegoal = 50;
                        }
                        else
                            gps.doAchievementAndEvent("YOUR_GPS_ID_7", "YOUR_GPS_ID_8");


                        // The count is zeroed even when the cap stops a point from being given.
                        globals.aunlockedupgradekills = 0;
                    }
                }
            }
            return true;
        }
        return false;
    }

    public float getBulletDamage()
    {
        return 0;
    }

    public float getRocketDamage()
    {
        return 0;
    }

    public float getRocketY()
    {
        return 0;
    }

    /// <summary>
    /// Positive val lowers angle (a clockwise turn); negative val raises it. A single ±360 wrap is
    /// enough for small per-frame turns, and camerarot wraps with it so the two stay comparable.
    /// </summary>
    public void addAngle(float timespeed, float val)
    {
        float f1 = UnityEngine.Time.deltaTime * 50f * timespeed;

        angle -= val * timespeed;

        if (angle > 360)
        {
            angle -= 360;
            camerarot -= 360;
        }
        else
            if (angle < 0)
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

    /// <summary>
    /// Setting crashed and exploded together stops the update block and makes stillRender false at
    /// once. crashing = 1 makes the guards in doHit and doRocketHit reject any further damage.
    /// </summary>
    public void doExplode()
    {
        crashing = 1f;

        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION, pos, new UnityEngine.Vector2(velocityx * 0.1f, velocityy * 0.1f), 7f, 1f, 1, 7f);

        smoking = false;
        crashed = true;
        life = 0;
        exploded = true;

        if (!globals.nosfx && onCamera)
            AudioManagement.Instance.playExplosion();

        // The "well done" interaction is only shown while London still has life left.
        if (PlaneManagement.Instance != null && PlaneManagement.Instance.getLondonLife() > 0)
            globals.showinteraction = INTERACTION_V2_WELL_DONE;

        return;
    }

    /// <summary>
    /// Starts the crash sequence without setting crashed; updatePlayer sets crashed when crashing
    /// reaches 36. Setting crashing also stops the steering in updateIntel.
    /// </summary>
    public void doCrash(float playtime)
    {
        crashing = 1;

        if (!globals.nosfx && onCamera)
            AudioManagement.Instance.playCrash();
        crashtime = playtime;
        norendertime = crashtime + NORENDERTIME;

            // In the V2 attack level, one rocket reaching its target is enough to mark the level
            // as lost.
            if(PlaneManagement.Instance != null && globals.playinglevel == globals.LEVEL_3_V2ATTACK)
                PlaneManagement.Instance.cannotWinLevel();
    }

    /// <summary>
    /// Only clears crashed and turns smoke on. crashing, exploded and life are left as they are.
    /// </summary>
    public void doReset()
    {
        crashed = false;

        smoking = true;
    }

    /// <summary>
    /// Unlike isAlive, this ignores the crashed and exploded flags, so a rocket finishing its
    /// ground crash with life left still counts as flying.
    /// </summary>
    public bool isFlying()
    {
        return life > 0;
    }

    /// <summary>
    /// Maps 0..90 to 1 and on up to 270..360 to 4, with each lower bound inclusive. Values below 0,
    /// and 360 or more, give -1.
    /// </summary>
    public int getQuadrant(float a)
    {
        if (a >= 0 && a < 90)
        {
            return 1;
        }
        else if (a >= 90 && a < 180)
        {
            return 2;
        }
        else if (a >= 180 && a < 270)
        {
            return 3;
        }
        else if (a >= 270 && a < 360)
            return 4;

        return -1;
    }

    public float getAngle()
    {
        return angle;
    }

    /// <summary>
    /// Gives the signed angle from vector a to vector b in degrees, within -180..180. updateIntel
    /// passes a = (0,0), where Atan2 gives 0, so the result is simply the direction of b. A
    /// waypoint straight below gives -90.
    /// </summary>
    public float getAngleBetween(float ax, float ay, float bx, float by)
    {
        float angle1 = UnityEngine.Mathf.Atan2(ay, ax);
        float angle2 = UnityEngine.Mathf.Atan2(by, bx);

        angle1 *= RAD2DEG;
        angle2 *= RAD2DEG;

        float angled = angle2 - angle1;

        if (angled > 180f)
            angled -= 360;
        if (angled < -180f)
            angled += 360;

        return angled;
    }

    public void addExperience(int val)
    {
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
        return planeframe;
    }

    private float randomNumber(float low = 0, float high = 1)
    {
        return UnityEngine.Random.Range(low, high);
    }


    /// <summary>
    /// Ignored once crashed. Levels other than 1 and 2 leave velocity unchanged, and after
    /// resetPlayerControl that means it stays 0.
    /// </summary>
    public void doIntelLevel(int intel)
    {
        if (crashed)
            return;

        intel_level = intel;
        switch (intel_level)
        {
            case 1:
                {
                    if (globals.playinglevel == globals.LEVEL_6_MAINBATTLE)
                        velocity = 6.5f;
                    else
                        velocity = 5.5f;
                    break;

                }
            case 2:
                {
                    // aggressive style
                    velocity = 8.0f;
                    break;
                }
        }

       
    }

    public void addPosition(float xval, float yval)
    {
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

    /// <summary>
    /// Steers only while the rocket is neither crashing nor exploded. Otherwise it records diepos
    /// each call.
    /// </summary>
    public void updateIntel(float playtime, float timespeed, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        if (crashing == 0f && !exploded)
        {
            // This check does not return, so the steering below still runs on the frame the crash
            // begins.
            if (CollisionObject.Instance.CircleCircle(3f, waypointx, waypointy, 2f, pos.x, pos.y))
            {
                doCrash(playtime);
            }

            
            // Within the larger 15 range, each call shrinks the scale by 0.005 down to 0.15 and
            // slows the rocket by 0.005 while it is above 1. From scale 1 it takes 170 calls to
            // reach the floor.
            if (CollisionObject.Instance.CircleCircle(15f, waypointx, waypointy, 2f, pos.x, pos.y))
            {
                v2scale -= 0.005f;
                if (v2scale < 0.15f)
                    v2scale = 0.15f;
                if (velocity > 1)
                    velocity -= 0.005f;
            }

            // The bearing to the waypoint, moved into 0..360 so it can be compared with angle.
            float angle1 = getAngleBetween(0, 0, waypointx - pos.x, waypointy - pos.y);
            if (angle1 < 0)
            {
                angle1 += 360;
            }
            // angled1 is how far the target lies counter-clockwise of the heading; angled2 is how
            // far it lies clockwise. Both are truncated to whole degrees. For angle 270 and target
            // 280, angled1 is 10 and angled2 is 350.
            int angled1 = (int)(angle1 - angle);
            if (angled1 < 0)
            {
                angled1 += 360;
            }
            if (angled1 > 360)
            {
                angled1 -= 360;
            }
            int angled2 = (int)(angle - angle1);
            if (angled2 < 0)
            {
                angled2 += 360;
            }
            if (angled2 > 360)
            {
                angled2 -= 360;
            }
            ///
            // A ±2 degree band that wraps past 0/360 leaves limit1..limit2 as the headings outside
            // it, so the test is turned round.
            float limit1 = angle1 + 2f;
            if (limit1 > 360f)
                limit1 -= 360f;
            float limit2 = angle1 - 2f;
            if (limit2 < 0f)
                limit2 += 360f;
            if (limit1 > limit2)
            {
                float swap = limit1;
                limit1 = limit2;
                limit2 = swap;
            }
            // For angle1 270 the band is 268..272. For angle1 1 the limits are 3 and 359, the gap
            // is over 180, and so the band becomes headings above 359 or below 3.
            bool inband = (angle > limit1 && angle < limit2) != (limit2 - limit1 > 180f);

            bool turned = false;
            // Turns the shorter way at 50 degrees per second (times timespeed). In the 270 to 280
            // example, angled2 > angled1, so the negative value raises angle toward 280.
            if (angled2 < angled1 && !inband)
            {
                addAngle(timespeed, UnityEngine.Time.deltaTime * 50f);
                turned = true;
            }
            else
                 if (angled2 > angled1 && !inband)
            {
                addAngle(timespeed, -UnityEngine.Time.deltaTime * 50f);
                turned = true;
            }

            // Reached inside the band or when both differences are equal. It then nudges the
            // heading up or down depending on whether the waypoint lies above or below. The final
            // zero-value call only re-applies the wrap.
            if (!turned)
            {
                if (angle >= 180f && waypointy > pos.y)
                {
                    addAngle(timespeed, -UnityEngine.Time.deltaTime * 50f * turnangle);
                }
                else
                if (angle < 180f && waypointy < pos.y)
                {
                    addAngle(timespeed, UnityEngine.Time.deltaTime * 50f * turnangle);
                }
                addAngle(timespeed, 0f);
            }
        }
        else
        {
            // Stores the negated result of the camera's relative-position query.
            diepos = -CameraManagement.Instance.getRelativePos(new UnityEngine.Vector2(), 0f, new UnityEngine.Vector2(), true);
        }
    }


    /*
    *WAY POINTS SAVING ////////////////////////////////////////////////////////////////////////
    */

    public void saveV2Vars(System.IO.BinaryWriter bw)
    {
        bw.Write(waypointx);
        bw.Write(waypointy);
        bw.Write(waypointoffset);

        bw.Write(isActive);

        bw.Write(angle);
        bw.Write(velocity);

        bw.Write(startpos.x);
        bw.Write(startpos.y);

        bw.Write(diepos.x);
        bw.Write(diepos.y);

        bw.Write(pos.x);
        bw.Write(pos.y);

        bw.Write(v2scale);
        bw.Write(animframe);
        bw.Write(crashing);
        bw.Write(life);

        bw.Write(crashed);
        bw.Write(exploded);
        bw.Write(crashtime);

        bw.Write(norendertime);
        bw.Write(myid);

        // Floats and bools become text through their default ToString, so the loader has to format
        // its values the same way to get a matching hash.
        string md5hash = "pr" + crashed + "ot" + exploded + "e" + life + "c" + crashing + "t" + angle +
            "nzi" + isActive + "ez" + waypointx + "mo" + waypointy + "th";
        string md5 = UtilityFunctions.Md5Sum(md5hash);
        bw.Write(md5);
    }

    /// <summary>
    /// Reads fields in the order saveV2Vars writes them, then rebuilds the check string from the
    /// loaded values. Fields that are not saved, such as smoking, beinghit and the timers, keep
    /// their current values.
    /// </summary>
    public bool loadV2Vars(System.IO.BinaryReader br)
    {
        waypointx = br.ReadSingle();
        waypointy = br.ReadSingle();
        waypointoffset = br.ReadInt32();

        isActive = br.ReadBoolean();

        angle = br.ReadSingle();
        velocity = br.ReadSingle();

        startpos.x = br.ReadSingle();
        startpos.y = br.ReadSingle();

        diepos.x = br.ReadSingle();
        diepos.y = br.ReadSingle();

        pos.x = br.ReadSingle();
        pos.y = br.ReadSingle();

        v2scale = br.ReadSingle();
        animframe = br.ReadInt32();
        crashing = br.ReadSingle();
        life = br.ReadSingle();

        crashed = br.ReadBoolean();
        exploded = br.ReadBoolean();
        crashtime = br.ReadSingle();

        norendertime = br.ReadSingle();
        myid = br.ReadInt32();

        string md5 = br.ReadString();
        string md5hashn = "pr" + crashed + "ot" + exploded + "e" + life + "c" + crashing + "t" + angle +
            "nzi" + isActive + "ez" + waypointx + "mo" + waypointy + "th";
        string md5n = UtilityFunctions.Md5Sum(md5hashn);
        // A mismatch reports a corrupt save and returns false. The fields read so far stay loaded.
        if (string.Compare(md5, md5n) != 0)
        {
            globals.SaveFileCorrupt();
            return false;
        }

        return true;
    }
}
