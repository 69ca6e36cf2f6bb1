/*
 * Runs one boss airship. Init lays out three guns and four engines as ShipPart objects at fixed
 * offsets, sets bullet damage from difficulty and level, and places waypoints. Each frame, MUpdate
 * leads to updatePlayer, which steers toward the waypoint through updateIntel, moves the hull
 * along its heading, advances the crash and self-destruct timers, and then updates every part with
 * the new position. Once all four engines are destroyed, checkSelfDestruct arms a timer that leads
 * to a siren, an upgrade point and a 36-step chain of explosions from buildExplosions' precomputed
 * offsets, after which crashed is set and updates stop. saveZeppelinVars and loadZeppelinVars move
 * the fields in one fixed order, followed by an MD5 token over some of them and each part's own
 * data.
 */
using UnityEngine;
using System;
using System.IO;

//
// Zeppelin class
//
public class Zeppelin : IKillable, IMovable
{
    /// <summary>
    /// Never assigned in the shown code, so getFocus always returns (0, 0).
    /// </summary>
    Vector2 focus = new Vector2(0.0f, 0.0f);

    const int INTERACTION_SELFDESTRUCT1 = 28;
    const int INTERACTION_SELFDESTRUCT2 = 31;

    const int PARENTTYPE_XB35  = 1;
    const int PARENTTYPE_ZEPPELIN = 2;

    const int ALLIES_BULLET    = 3;
    const int AXIS_BULLET      = 4;

    const int PARTICLE_EXPLOSION    = 0;
    const int PARTICLE_PLANEEXPLOSION  = 1;
    const int PARTICLE_SMOKE        = 2;
    const int PARTICLE_BULLET       = 3;

    const float RAD2DEG = (180.0f/Mathf.PI);
    const float DEG2RAD = (Mathf.PI/180.0f);
    const float spriteRotationOffset = 180.0f;

    /// <summary>
    /// Steps 0 → 1 → 2 on the first two self-destruct frames. The step to 2 grants the upgrade
    /// point, so the grant happens once, until resetPlayerControl sets this back to 0.
    /// </summary>
    private int mayday = 0;

    int id = 0;
    bool intel_goingup = false;
    int intel_level = 0;
    int intel_state = 0;
    int intelligence = 0;
    int intelligencecounter = 0;
    float waypointx = 0;
    float waypointy = 0;
    float viewrange = 0;
    float waypointyrand = 0;
    float firerange1 = 0;
    float firerange2 = 0;
    int responsedtohit = 0;
    int responsedtohitcounter = 0;
    IKillable currentenemy = null;

    public bool onCamera = false;
    float angle = 0;
    float velocity = 0;
    float velocityx = 0;
    float velocityy = 0;
    float velocityxcam = 0;
    float velocityycam = 0;
    Vector2 startpos = new Vector2(0, 0);
    Vector2 diepos = new Vector2(0, 0);
    Vector2 pos = new Vector2(0, 0);
    float turnangle = 0;

    float firedelaymax = 4.0f;

    float fieldxlimit = 100.0f;
    float fieldylimit = 100.0f;
    bool getbackinfield = false;

    float disablefieldcheck = 0.0f;
    const float DISABLEFIELDCHECK = 60.0f;

    int activeSoundChannel = 1;
    bool beinghit = false;
    const float playinghitdelaymax = 30.0f;
    float playinghitdelay = 0.0f;

    const float animdelaymax = 2.0f;
    const float animdelayfastmax = 1.0f;
    int animframe = 1;
    float animdelay = 0;
    float animdelayfast = 0;

    bool gunready = true;
    float firedelay = 0;
    const float firesounddelaymax = 0.0f;
    float firesounddelay = firesounddelaymax;

    const int fireoffset = 1;
    const int crashinganim = 16;
    const int crashingoffset = 40;
    /// <summary>
    /// Stays 0 while the ship is intact. doCrash, or life reaching zero, sets it to 1, and
    /// updatePlayer raises it until it reaches crashinganim (16), when the ship explodes and
    /// crashed is set.
    /// </summary>
    float crashing = 0;
    const float crashingdelaymax = 2.0f;
    float crashingdelay = 0;

    float gunoverheat = 25.0f;
    float gunoverheatstart = 25.0f;

    float life = 100;
    float lifestart = 100;
    float bulletdamage = 10;
    bool smoking = false;
    float smokedelay = 0;
    float smokedelaymax = 6.0f;
    bool fire = false;
    float doaddangle = 0.0f;

    bool crashed = false;
    int score = 0;

    /// <summary>
    /// Type codes and array sizes share one numbering: SHIPPART_AGUNS (3) and SHIPPART_AENGINES (4)
    /// size the gun and engine arrays and bound every loop over parts.
    /// </summary>
    const int SHIPPART_GUN = 1;
    const int SHIPPART_ENGINE = 2;
    const int SHIPPART_AGUNS = 3;
    const int SHIPPART_AENGINES = 4;
    const float SELFDESTRUCT = 7f;

    /// <summary>
    /// Entries stay null until InitShipPart fills them, so every method that touches a part needs
    /// Init to have run first, loadZeppelinVars included.
    /// </summary>
    ShipPart[] engine = new ShipPart[SHIPPART_AENGINES];
    ShipPart[] gun = new ShipPart[SHIPPART_AGUNS];

    /// <summary>
    /// Seconds of game time since the engines were lost, starting at 1.0 when checkSelfDestruct
    /// triggers; 0 means the sequence has not started.
    /// </summary>
    float selfdestruct = 0.0f;
  
    const int AEXPLOSIONS = 36;
    /// <summary>
    /// Eighteen base offsets; entry i feeds explosion entries i and i + 18 in both arrays. x walks
    /// outward in unit steps on alternating sides, and y is fixed at 0.25.
    /// </summary>
    Vector2[] explosionsbounds = new Vector2[] { 
        new Vector2(-0.5f, 0.25f),
        new Vector2(0.5f, 0.25f), 
        new Vector2(-1.5f, 0.25f),
        new Vector2(1.5f, 0.25f),  
        new Vector2(-2.5f, 0.25f),
        new Vector2(2.5f, 0.25f), 
        new Vector2(-3.5f, 0.25f), 
        new Vector2(3.5f, 0.25f),
        new Vector2(-4.5f, 0.25f), 
        new Vector2(4.5f, 0.25f), 
        new Vector2(-5.5f, 0.25f), 
        new Vector2(5.5f, 0.25f), 
        new Vector2(-6.5f, 0.25f), 
        new Vector2(6.5f, 0.25f),
        new Vector2(-7.5f, 0.25f), 
        new Vector2(7.5f, 0.25f), 
        new Vector2(-8.5f, 0.25f),
        new Vector2(8.5f, 0.25f)
    };

    /// <summary>
    /// Each holds 36 offsets relative to the ship centre. Entries 0–17 come from the bounds as
    /// given, and entries 18–35 mirror them across x = 0. explosions1 feeds the first 18 steps and
    /// explosions2 the last 18.
    /// </summary>
    Vector2[] explosions1 = new Vector2[AEXPLOSIONS];
    Vector2[] explosions2 = new Vector2[AEXPLOSIONS];
    float explosionslowerboundx = 2.5f;
    int explocntr = 0;
    bool doscale = true;
    float scale = 1.0f;
    bool render = true;
    const float EXPLOSIONSDELAY = 1.0f;
    float explosionsdelay = 0.0f;

    const float PROTECTIONTIMER = 5.0f;
    /// <summary>
    /// Starting at the full interval means the first updatePlayer frame already exceeds it, so the
    /// first callForProtection happens at once.
    /// </summary>
    float protectiontimer = PROTECTIONTIMER;

    public Zeppelin()
    {
    }

    /// <summary>
    /// Must run after construction and before any update or load, since it fills the part arrays
    /// that most other methods index.
    /// </summary>
    public void Init(int idval, Vector2 startposval, int intellevel)
    {
        id = idval;
        startpos = startposval;

        bulletdamage = 10.0f;
        firedelaymax = 2.0f;

        if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode)
        { 
            firedelaymax = 1.0f;
            bulletdamage = 50.0f;
        }

        // Worked values: the normal base of 10 becomes 12.5 on LEVEL_4_BIGOFFENSE and 15
        // elsewhere; the diehard base of 50 becomes 62.5 or 75.
        if (Globals.Instance.playinglevel == Globals.Instance.LEVEL_4_BIGOFFENSE)
        { 
            bulletdamage *= 1.25f;
        }
        else 
        {
            bulletdamage *= 1.5f;
        }

        // The passed level is replaced here, so every ship part and resetPlayerControl receive
        // level 4 whatever the caller gave.
        intellevel = 4;

        InitShipPart(SHIPPART_ENGINE, 0, new Vector2(-3.75f, 1.64f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 1, new Vector2(-2.02f, 1.71f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 2, new Vector2(-3.75f, -1.60f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 3, new Vector2(-2.02f, -1.71f), intellevel);

        InitShipPart(SHIPPART_GUN, 0, new Vector2(-1.85f, 0.17f), intellevel);
        InitShipPart(SHIPPART_GUN, 1, new Vector2(1.03f, 0.17f), intellevel);
        InitShipPart(SHIPPART_GUN, 2, new Vector2(3.60f, 0.17f), intellevel);

        // resetPlayerControl sets a default waypoint from startpos. The level branches below must
        // come after it because they overwrite that waypoint.
        resetPlayerControl(intellevel);
        buildExplosions();

        if (Globals.Instance.playinglevel == Globals.Instance.LEVEL_4_BIGOFFENSE)
        { 
            // Only ids 0, 1 and 2 get a fixed x; any other id keeps the x chosen in
            // resetPlayerControl.
            if (id == 0) waypointx = -30.0f;
            else if (id == 1) waypointx = 0.0f;
            else if (id == 2) waypointx = 10.0f;

            waypointy = -77.0f + randomNumber(-6.0f, 6.0f);
        }
        else if (Globals.Instance.playinglevel == Globals.Instance.LEVEL_2_FIRSTGLIMPSE)
        {
            waypointx = randomNumber(-10.0f, 6.0f);
            waypointy = -65.0f + randomNumber(-6.0f, 6.0f);
        }
    }

    /// <summary>
    /// Moves bulletdamage one step. Harder adds 1, capped at 50 in diehard mode or 15 otherwise;
    /// easier subtracts 2.5, floored at 30 in diehard or 2.5 otherwise. Example: outside diehard,
    /// the Init value 15 raised becomes 16 and is capped back to 15, while lowered it becomes 12.5.
    /// </summary>
    public void changeDifficulty(bool harder)
    {
        bool canHardcore = (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode);

        if (harder)
        { 
            bulletdamage += 1.0f;

            if (canHardcore)
            {
                // A diehard ship holding 75 from Init drops to the cap of 50 on its first harder
                // step.
                if (bulletdamage > 50)
                {
                    bulletdamage = 50;
                }
            }
            else if (bulletdamage > 15)
            { 
                bulletdamage = 15;
            }
        }
        else
        {
            bulletdamage -= 2.5f;

            if (canHardcore && bulletdamage < 30)
            {
                bulletdamage = 30;
            }
            else if (bulletdamage < 2.5f)
            {
                bulletdamage = 2.5f;
            }
        }
    }

    /// <summary>
    /// Performs one step of the final explosion chain and returns false once all 36 steps are used,
    /// which updatePlayer takes as the signal to set crashed. Each step spawns two plane explosions
    /// at mirrored offsets from pos: steps 0–17 read explosions1 at explocntr and explocntr + 18,
    /// and steps 18–35 read explosions2 at explocntr − 18 and explocntr.
    /// </summary>
    public bool dodExplosions()
    {
        int MAXEXPLOSIONS = AEXPLOSIONS - 18;

        // Each half is rotated to the heading once, on its first step, so a half keeps the heading
        // the ship had when it began.
        if (explocntr == 0)
        {
            rotateExplosions(0, angle);
        }
        else if (explocntr == MAXEXPLOSIONS)
        {
            rotateExplosions(1, angle);
        }

        Vector2[] ep = null;
        int e = 0;

        if (explocntr < MAXEXPLOSIONS)
        { 
            ep = explosions1;
        }
        else if (explocntr < (MAXEXPLOSIONS + MAXEXPLOSIONS))
        {
            ep = explosions2;
            doscale = true;
            e = -MAXEXPLOSIONS;

            // Over the 18 steps of the second half, scale falls from 1.0 (after
            // resetPlayerControl) by 0.025 each step to 0.55, and doscale makes doScale report
            // true.
            if (scale > 0.0f)
            {
                scale -= 0.025f;
            }
            else
            {
                scale = 0.0f;
            }

        }
        else
        {
            return false;
        }

        if (onCamera && !Globals.Instance.nosfx) AudioManagement.Instance.playBigExplosion();

        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION, 
            new Vector2(pos.x + ep[e + explocntr].x, pos.y + ep[e + explocntr].y),
                new Vector2(0, 0), randomNumber(4.0f, 7.0f), 1.0f, 1, 2.0f);

        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION,
            new Vector2(pos.x + ep[e + explocntr + MAXEXPLOSIONS].x, pos.y + ep[e + explocntr + MAXEXPLOSIONS].y),
                new Vector2(0, 0), randomNumber(4.0f, 10.0f), 1.0f, 1, 2.0f);

        explocntr++;

        return true;
    }

    /// <summary>
    /// Refills both offset arrays with fresh random values and restarts the step counter.
    /// dodExplosions relies on this running before the chain starts, since it only rotates the
    /// arrays and never regenerates them. x is drawn between the base bound and
    /// explosionslowerboundx (2.5) plus ±0.5 jitter; y is 0.25 plus ±0.15 jitter in explosions1 and
    /// ±0.25 in explosions2.
    /// </summary>
    public void buildExplosions()
    {
        explocntr = 0;
        int MAXEXPLOSIONS = AEXPLOSIONS - 18;

        for (int i = 0; i < MAXEXPLOSIONS; i++)
        {
            Vector2 tmpvec = new Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.15f, 0.15f));

            explosions1[i] = new Vector2(randomNumber(explosionsbounds[i].x, explosionslowerboundx) + tmpvec.x,
                                    explosionsbounds[i].y + tmpvec.y);

            tmpvec = new Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.15f, 0.15f));

            // Negating both x limits mirrors entry i across the ship's vertical centre line,
            // giving the second explosion of the same step.
            explosions1[i + MAXEXPLOSIONS] = new Vector2(randomNumber(-explosionsbounds[i].x, -explosionslowerboundx) + tmpvec.x,
                                    explosionsbounds[i].y + tmpvec.y);

            tmpvec = new Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.25f, 0.25f));

            explosions2[i] = new Vector2(randomNumber(explosionsbounds[i].x, explosionslowerboundx) + tmpvec.x,
                                    explosionsbounds[i].y + tmpvec.y);

            tmpvec = new Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.25f, 0.25f));

            explosions2[i + MAXEXPLOSIONS] = new Vector2(randomNumber(-explosionsbounds[i].x, -explosionslowerboundx) + tmpvec.x,
                                    explosionsbounds[i].y + tmpvec.y);
        }
    }

    /// <summary>
    /// Rotates point by angle degrees counter-clockwise around pivot in the XY plane, using a
    /// rotation about the z axis. Example: (1, 0) around (0, 0) by 90 gives about (0, 1).
    /// </summary>
    public Vector2 RotatePointAroundPivot(Vector2 point, Vector2 pivot, float angle)
    {
        Vector2 dir = point - pivot;

        dir = Quaternion.Euler(0, 0, angle) * dir;

        point = dir + pivot;

        return point;
    }

    /// <summary>
    /// Rotates all 36 offsets of one array in place around the ship centre; explotime 0 selects
    /// explosions1, 1 selects explosions2, and any other value does nothing. Because the stored
    /// values are overwritten, each call turns the current contents further.
    /// </summary>
    public void rotateExplosions(int explotime, float angle)
    {
        Vector2[] ep = null;

        switch (explotime)
        { 
            case 0: ep = explosions1; break;
            case 1: ep = explosions2; break;            
        }

        if (ep != null)
        {
            for (int e = 0; e < AEXPLOSIONS; e++)
            {
                ep[e] = RotatePointAroundPivot(ep[e], new Vector2(0, 0), angle);
            }
        }
    }

    /// <summary>
    /// Creates one part in its slot and links it to this ship as a zeppelin parent. Ids at or
    /// beyond the slot count, and unknown types, are ignored.
    /// </summary>
    public void InitShipPart(int type, int id, Vector2 offset, int intellevel)
    {
        switch (type)
        {
            case SHIPPART_GUN:
                if (id >= SHIPPART_AGUNS) break;

                gun[id] = new ShipPart();
                gun[id].Init(type, PARENTTYPE_ZEPPELIN, this, offset, intellevel);
                break;

            case SHIPPART_ENGINE: 
                if (id >= SHIPPART_AENGINES) break;

                engine[id] = new ShipPart();
                engine[id].Init(type, PARENTTYPE_ZEPPELIN, this, offset, intellevel); 
                break;
        }
    }

    /// <summary>
    /// Unknown types and ids past the array end return false instead of indexing.
    /// </summary>
    public bool isShipPartAlive(int type, int id)
    {
        switch (type)
        {
            case SHIPPART_GUN:
                if (id >= SHIPPART_AGUNS) return false;

                return gun[id].isAlive();

            case SHIPPART_ENGINE:
                if (id >= SHIPPART_AENGINES) return false;

                return engine[id].isAlive();
        }

        return false;
    }

    /// <summary>
    /// Returns true while at least one engine is alive. isAlive and
    /// getActive rely on that result.
    /// </summary>
    public bool isAnyEngineAlive()
    {
        bool val = false;

        for (int id = 0; id < SHIPPART_AENGINES; id++)
        {
            if (engine[id].isAlive())
            {
                val = true;
                break;
            }
        }

        return val;
    }

    /// <summary>
    /// Uses the same bounds rules as isShipPartAlive, forwarding to the part's own beingHit.
    /// </summary>
    public bool isShipPartBeingHit(int type, int id)
    {
        switch (type)
        {
            case SHIPPART_GUN:
                if (id >= SHIPPART_AGUNS) return false;

                return gun[id].beingHit();

            case SHIPPART_ENGINE:
                if (id >= SHIPPART_AENGINES) return false;

                return engine[id].beingHit();
        }

        return false;
    }

    /// <summary>
    /// Counts live engines and arms the self-destruct timer at 1.0 when none remain. The check
    /// against 0 keeps repeated calls from restarting a running timer. updatePlayer advances the
    /// timer in game seconds and begins the explosions past 7, about six seconds later at timespeed
    /// 1.
    /// </summary>
    public void checkSelfDestruct()
    {
        int c = 0;

        for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            if (engine[i].isAlive())
            { 
                c++;
            }
        }

        if (c == 0)
        {
            if (selfdestruct == 0.0f)
            {
                selfdestruct = 1.0f;
            }
        }
    }

    /// <summary>
    /// An id past the gun count returns 0 rather than indexing; getGunRecoil follows the same rule.
    /// </summary>
    public float getGunAngle(int id)
    {
        if (id >= SHIPPART_AGUNS) return 0;

        return gun[id].getAngle();
    }

    public float getGunRecoil(int id)
    {
        if (id >= SHIPPART_AGUNS) return 0;

        return gun[id].getRecoil();
    }


    /// <summary>
    /// Puts the ship back to its start state: position at startpos, heading 270, a random speed,
    /// the default waypoint, and cleared crash, render and scale flags. Life, selfdestruct,
    /// explocntr and the ship parts are left untouched.
    /// </summary>
    public void resetPlayerControl(int intellevel)
    {
        render = true;
        doscale = false;
        scale = 1.0f;

        mayday = 0;

        fieldxlimit = LevelManagement.Instance.fieldxlimit;
        fieldylimit = LevelManagement.Instance.fieldylimit;

        getbackinfield = false;

        currentenemy = null;

        intel_state = -1;
        score = 0;

        // A heading of 270 degrees gives velocity (0, −velocity) in updatePlayer, so the ship
        // starts moving toward negative y.
        angle = 270.0f;   // Rotation
        // updatePlayer multiplies speed by deltaTime and timespeed, so this range is in world
        // units per second of game time.
        velocity = randomNumber(0.5f, 2.5f);

        intel_goingup = false;
        waypointx = startpos.x + randomNumber(-10.0f, 10.0f);
        waypointy = -200.0f;
        // Shifts the level-5 turn-around height by up to 20 units either way.
        waypointyrand = randomNumber(-20.0f, 20.0f);

        turnangle = 25.0f;

        pos = startpos;
        animframe = 1;
        smoking = false;
        crashed = false;
        crashing = 0.0f;

        intel_level = intellevel;
    }

    /// <summary>
    /// Liveness depends on the engines, not on life. A ship with life at or below zero but an
    /// engine left still counts as alive here, while isFlying looks at life.
    /// </summary>
    public bool isAlive()
    {
        return isAnyEngineAlive();
    }

    public Vector2 getPos()
    {
        return pos;
    }

    public Vector2 getFocus()
    {
        return focus;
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

    //
    // IMovable functions
    //
    public void MoveHorizontal(float h)
    {
        // Scales the input by frame time × 50 and by turnangle and stores it through doAddAngle.
        // angle itself is changed only by addAngle.
        doAddAngle(h * (Time.deltaTime * 50.0f));
    }

    /// <summary>
    /// This and the other empty or constant IMovable members below have no effect on the ship.
    /// </summary>
    public void MoveVertical(float v)
    {
    }

    public void doTurn(bool o = false)
    {
    }

    public void doLooping()
    {
    }

    public void setBoost(bool val)
    {
    }

    public void addScore(int val)
    {
    }

    public bool isAxisPlane()
    { 
        return true;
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

    public void addExperience(int val)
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

    public float getVelocityNormalX()
    {
        return 0;
    }

    public float getVelocityNormalY()
    {
        return 0;
    }


    public bool hasUfoUpgrade()
    {
        return false;
    }


    public bool getActive()
    { 
        return isAlive();
    }

    /// <summary>
    /// Tests pos against the box ±fieldxlimit by ±fieldylimit, taken from LevelManagement in
    /// resetPlayerControl; points on the edge count as inside. The result is also kept in
    /// getbackinfield.
    /// </summary>
    public bool inFieldBounds()
    {
        if (pos.x < -fieldxlimit || pos.x > fieldxlimit ||
            pos.y < -fieldylimit || pos.y > fieldylimit)
        {
            getbackinfield = true;
            return false;
        }
        else
        {
            getbackinfield = false;
            return true;
        }
    }

    /// <summary>
    /// Per-frame entry point; updatePlayer does nothing once crashed is set.
    /// </summary>
    public void MUpdate(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID,
                        ParticleManagement particlemanagement,
                        int arocketsactive, Rocket[] rockets, int currentlevel)
    {
        updatePlayer(timespeed, enemies, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets, currentlevel);
    }


    /// <summary>
    /// Each gun receives this frame's pos, velocity and angle after updatePlayer has moved the
    /// hull, so parts follow it within the same frame; onCamera fills two parameters.
    /// </summary>
    public void UpdateGuns(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID, 
                            ParticleManagement particlemanagement,
                            int arocketsactive, Rocket[] rockets)
    {
        for (int id = 0; id < SHIPPART_AGUNS; ++id)
        {
           gun[id].MUpdate(timespeed, onCamera, pos, new Vector2(velocityx, velocityy), angle, onCamera,
                                                 enemies, aplanes, alliesPID, axisPID,
                                                 particlemanagement, arocketsactive, rockets);
        }
    }

    public void UpdateEngines(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID,
                              ParticleManagement particlemanagement,
                              int arocketsactive, Rocket[] rockets)
    {
        for (int id = 0; id < SHIPPART_AENGINES; ++id)
        {
           engine[id].MUpdate(timespeed, onCamera, pos, new Vector2(velocityx, velocityy), angle, onCamera,
                                                 enemies, aplanes, alliesPID, axisPID,
                                                 particlemanagement, arocketsactive, rockets);
        }
    }

    public bool launchPlane()
    {
        return false;
    }

    public bool doRender()
    { 
        return render;
    }

    public bool doScale()
    {
        return doscale;
    }
    
    public float getScale()
    {
        return scale;
    }

    //
    // private functions
    //
    private void updatePlayer(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID,
                              ParticleManagement particlemanagement,
                              int arocketsactive, Rocket[] rockets, int currentlevel)
    {    
        // delta counts 1.0 per fiftieth of a second of game time. The crash and explosion delays
        // are measured in it, while selfdestruct and the protection timer use plain seconds.
        float delta = Time.deltaTime * 50.0f * timespeed;

        float anglescale = 1;

        if (!crashed)
        {
            // By elapsed seconds, self-destruct runs silent from 1 to 2, sounds the siren on
            // camera from 2 to 6, and past 7 fires one explosion step whenever explosionsdelay
            // passes its threshold.
            if (selfdestruct > 0.0f)
            {
                if (mayday == 0)
                {
                    mayday = 1;
                }
                else if (mayday == 1)
                {
                    mayday = 2;

                    // At most one point is granted per reset, and none once 15 are unlocked.
                    if (PlaneManagement.Instance != null && Globals.Instance.unlockedupgradepoint < 15)
                    {
                        PlaneManagement.Instance.giveUpgradePoint();
                    }
                }

                selfdestruct += Time.deltaTime * timespeed;

                if (selfdestruct > SELFDESTRUCT)
                {
                    // delta is deltaTime × 50 × timespeed, so a threshold of 1.0 is about one
                    // fiftieth of a second at timespeed 1. A step needs more than that, so at 50 fps
                    // one comes every other frame and the 36 steps take about 1.4 seconds.
                    explosionsdelay += delta;

                    if (explosionsdelay > EXPLOSIONSDELAY)
                    {
                        if (onCamera)
                        {
                            CameraManagement.Instance.setRumble(2, 3);
                        }

                        explosionsdelay = 0.0f;

                        if (!dodExplosions())
                        {
                            crashed = true;
                        }
                    }
                }
                else
                {
                    if (!Globals.Instance.nosfx && onCamera && selfdestruct > 2.0f && selfdestruct < 6.0f)
                    {
                        AudioManagement.Instance.playSiren2();
                    }
                }
            }

            // The crash starts only while crashing is 0; later frames with life still at or below
            // zero fall to the smoking branch, since that is below 35. diepos keeps the negated
            // camera-relative position of the origin at that moment.
            if (life <= 0.0f && crashing == 0.0f)
            {
                diepos = -CameraManagement.Instance.getRelativePos(new Vector2(0.0f, 0.0f), 0.0f, new Vector2(0.0f, 0.0f), true);

                crashing = 1.0f;
            }
            else if (life < 35.0f)
            {
                smoking = true;
            }
            else
            {
                smoking = false;
            }

            updateIntel(timespeed, enemies, alliesPID, axisPID, currentlevel);

            // Uses unscaled deltaTime, so the five-second interval ignores timespeed. The current
            // enemy passed on is the last attacker from doHit, or null.
            protectiontimer += Time.deltaTime;
            if (protectiontimer > PROTECTIONTIMER)
            {
                PlaneManagement.Instance.callForProtection(currentenemy, pos);
                protectiontimer = 0;
            }

            // Heading in degrees becomes a velocity vector. Example: angle 0 and velocity 2 give
            // (2, 0), and angle 90 gives (0, 2).
            velocityx = (float)Math.Cos(angle * DEG2RAD) * velocity;
            velocityy = (float)Math.Sin(angle * DEG2RAD) * velocity;

            velocityxcam = velocityx;
            velocityycam = velocityy;

            pos.x += velocityx * Time.deltaTime * timespeed;
            pos.y += velocityy * Time.deltaTime * timespeed;

            // Publishes the position in the shared per-id table; id must be a valid index there.
            Globals.Instance.zeppos[id] = pos;

            // Worked timing at 50 fps and timespeed 1 (delta 1): crashingdelay must pass 2, which
            // takes four frames per step, and crashing climbs by 1 per step from 1 to 16. The 16th
            // step then explodes, about 64 frames in all.
            if (crashing > 0.0f)
            {
                if (crashingdelay > crashingdelaymax)
                {
                    if (crashing >=  crashinganim)
                    {
                        ParticleManagement.Instance.newParticle(PARTICLE_EXPLOSION, this, PARTICLE_EXPLOSION, pos,
                                                                    new Vector2(velocityx, velocityy), 1.0f, 1.0f, 1, 2.0f);
                        smoking = false;
                        crashed = true;
                    }
                    else if (crashing > 0.0f)
                    {
                        crashing += delta;
                        anglescale += 0.05f * crashing;
                    }

                    crashingdelay = 0.0f;
                }
                else
                {
                    crashingdelay += delta;
                }
            }

            // Parts update after the move. checkSelfDestruct runs last so an engine lost this
            // frame arms the timer in the same frame.
            UpdateGuns(timespeed, enemies, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets);
            UpdateEngines(timespeed, enemies, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets);

            checkSelfDestruct();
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

    public void setFrame(int frame)
    {
    }

    public void launchingPlanes(bool val)
    {
    }



    public void setEnemy(IKillable enemy)
    {
        currentenemy = enemy;
    }

    public IKillable getEnemy()
    {
        return currentenemy;
    }


    public void setFire(bool val)
    {
        fire = val;
    }

    public bool getFire()
    {
        return fire;
    }

    public void hasKilled(bool bighit = false)
    {
    }

    /// <summary>
    /// True only while playinghitdelay is strictly between 0 and 3.
    /// </summary>
    public bool beingHit()
    {
        return (playinghitdelay > 0.0f && playinghitdelay < 3.0f);
    }


    //
    // IKillable functions
    //
    public int myId()
    {
        return id;
    }

    public bool isBoss() { return true;}
    public bool isaHuman() { return false; }

    public bool isThePlayer()
    {
        return false;
    }

    /// <summary>
    /// Applies rocket damage only while life is positive and costs 10 score, floored at 0. The
    /// enemy's hasKilled is called when the hit leaves life below zero. Returns false in every
    /// case, unlike doHit.
    /// </summary>
    public bool doRocketHit(IKillable enemy)
    {
        if (life > 0.0f)
        {
            score -= 10;
            if (score < 0) score = 0;

            life -= enemy.getRocketDamage();

            if (life < 0.0f)
            {
                enemy.hasKilled();
            }
        }

        return false;
    }

    public void setIndicator()
    {
    }

    /// <summary>
    /// Costs one score point down to 0, flags beinghit, subtracts the attacker's bullet damage and
    /// records the attacker as currentenemy for callForProtection. Returns true when the hit was
    /// applied, and false once life is at or below zero.
    /// </summary>
    public bool doHit(IKillable enemy)
    {
        if (life > 0.0f)
        {
            if (score > 0)
            {
                score--;
            }

            beinghit = true;

            life -= enemy.getBulletDamage();

            if (life < 0.0f)
            {
                enemy.hasKilled();
            }

            currentenemy = enemy;

            return true;
        }
        else
        {
            return false;
        }
    }


    public float getBulletDamage()
    {
        return bulletdamage;
    }

    public float getRocketDamage()
    {
        return 0;
    }

    public float getRocketY()
    {
        return 0;
    }

    public void doAddAngle(float val)
    {
        doaddangle = val * turnangle;
    }

    /// <summary>
    /// Lerp with t = 0.3 × timespeed moves angle by 0.3 × timespeed × val, clamped to the full val
    /// once t reaches 1. A positive val lowers the angle (clockwise) and a negative one raises it.
    /// Example: turnangle 25 at deltaTime 0.02 gives val 0.5 and a change of 0.15 degrees per
    /// frame. One wrap step keeps small changes within 0..360.
    /// </summary>
    public void addAngle(float timespeed, float val)
    {
        angle = Mathf.Lerp(angle, (angle - val), 0.3f * timespeed);

        if (angle > 360.0f)
        {
            angle -= 360.0f;
        }
        else if (angle < 0.0f)
        {
            angle += 360.0f;
        }
    }


    public float getVelocity()
    {
        return velocity;
    }


    /// <summary>
    /// Starts the same crash sequence updatePlayer uses when life runs out, but without setting
    /// diepos.
    /// </summary>
    public void doCrash()
    {
        crashing = 1.0f;
    }

    /// <summary>
    /// Clearing crashed lets updatePlayer run again; crashing and life are left as they are.
    /// </summary>
    public void doReset()
    {
        crashed = false;
        smoking = true;
    }

    public bool isFlying()
    {
        return life > 0;
    }

    /// <summary>
    /// Maps 0 ≤ a &lt; 90 to 1, up through 270 ≤ a &lt; 360 to 4; any other value, including 360
    /// and negatives, gives −1.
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
        {
            return 4;
        }

        return -1;
    }


    public float getAngle()
    {
        return angle;
    }

    /// <summary>
    /// Returns the signed turn in degrees from direction (ax, ay) to (bx, by), wrapped into
    /// −180..180. Example: a at 170 degrees and b at −170 give −340, wrapped to 20. updateIntel
    /// passes a = (0, 0), whose Atan2 is 0, so the result is the bearing of b.
    /// </summary>
    public float getAngleBetween(float ax, float ay, float bx, float by)
    {
        float aAngleInRadians = Mathf.Atan2(ay, ax);
        float bAngleInRadians = Mathf.Atan2(by, bx);

        aAngleInRadians *= RAD2DEG;
        bAngleInRadians *= RAD2DEG;

        float betweenval = bAngleInRadians - aAngleInRadians;

        if (betweenval > 180.0f)
        {
            betweenval -= 360.0f;
        }

        if (betweenval < -180.0f)
        {
            betweenval += 360.0f;
        }

        return betweenval;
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

    public void setOnCamera(bool oc)
    {
        onCamera = oc;
    }

    public bool getOnCamera()
    {
        return onCamera;
    }

    /// <summary>
    /// Unity's float Range includes both ends.
    /// </summary>
    float randomNumber(float low = 0, float high = 1)
    {
        return UnityEngine.Random.Range(low, high);
    }

    /// <summary>
    /// Steers toward (waypointx, waypointy) by small addAngle turns each frame. On level 5 it first
    /// swaps the waypoint between y −150 and 150 whenever the ship passes ±(110 + waypointyrand),
    /// with waypointyrand in −20..20, so the ship travels up and down around its start x.
    /// </summary>
    public void updateIntel(float timespeed, IKillable[] enemies, int[] alliesPID, int[] axisPID, int currentlevel)
    {
        if (!crashed)
        {
            if (currentlevel == 5)
            {
                if (intel_goingup)
                {
                    if (pos.y > (110.0f + waypointyrand))
                    {
                        waypointyrand = randomNumber(-20.0f, 20.0f);
                        waypointx = startpos.x + randomNumber(-10.0f, 10.0f);
                        waypointy = -150.0f;

                        intel_goingup = false;
                    }
                }
                else
                {
                    if (pos.y < (-110.0f - waypointyrand))
                    {
                        waypointyrand = randomNumber(-20.0f, 20.0f);
                        waypointx = startpos.x + randomNumber(-10.0f, 10.0f);
                        waypointy = 150.0f;

                        intel_goingup = true;
                    }
                }
            }


            float ang = getAngleBetween(0, 0, waypointx - pos.x, waypointy - pos.y);

            // Moves the bearing into 0..360 to match angle.
            if (ang < 0.0f) ang += 360.0f;

            // Casting to int truncates the gaps toward zero, dropping fractional degrees.
            int ccwgap = (int)(ang - angle);

            if (ccwgap < 0) ccwgap += 360;
            if (ccwgap > 360) ccwgap -= 360;

            int cwgap = (int)(angle - ang);
            if (cwgap < 0) cwgap += 360;
            if (cwgap > 360) cwgap -= 360;

            // The ±2° window is wrapped into 0..360 and then ordered so that ang1 <= ang2 for the
            // range test below; a window that wraps leaves ang1..ang2 as the headings outside it,
            // so the test is turned round.
            float ang1 = ang + 2.0f;
            if (ang1 > 360.0f) ang1 -= 360.0f;

            float ang2 = ang - 2.0f;
            if (ang2 < 0.0f) ang2 += 360.0f;

            if (ang1 > ang2)
            {
                float dang = ang1;

                ang1 = ang2;
                ang2 = dang;
            }
            bool inwindow = (angle > ang1 && angle < ang2) != (ang2 - ang1 > 180.0f);

            // ccwgap is the counter-clockwise gap from the heading to the waypoint bearing, and cwgap
            // is the clockwise gap, each in 0..360. The shorter gap picks the turn direction.
            // Inside the ±2° window around the bearing, no steering correction is applied.
            // Example: angle 270 and bearing 300 give ccwgap 30 and cwgap 330, so the ship turns
            // counter-clockwise toward 300.
            if (cwgap < ccwgap && !inwindow)
            {
                addAngle(timespeed, Time.deltaTime * turnangle);
            }
            else if (cwgap > ccwgap && !inwindow)
            {
                addAngle(timespeed, -Time.deltaTime * turnangle);
            }
            else
            {
                // Inside the window, or with equal gaps, the ship only leans toward the waypoint's
                // vertical side. A heading pointing down (180 and up) with the waypoint above
                // turns counter-clockwise; a heading below 180 with the waypoint below turns
                // clockwise.
                if (angle >= 180.0f && waypointy > pos.y)
                {
                    addAngle(timespeed, -Time.deltaTime * turnangle);
                }
                else if (angle < 180.0f && waypointy < pos.y)
                {
                    addAngle(timespeed, Time.deltaTime * turnangle);
                }

                // A zero turn only applies the wrap into 0..360.
                addAngle(timespeed, 0.0f);
            }
        }
    }


    /// <summary>
    /// Writes fields in a fixed order that loadZeppelinVars reads back one for one. Then come a
    /// token hashed by Md5Sum from eight of them, and each gun's and each engine's data. Adding or
    /// reordering a field needs the same change on both sides.
    /// </summary>
    public void saveZeppelinVars(BinaryWriter bw)
    {
        bw.Write(id);
        bw.Write(intel_goingup);
        bw.Write(waypointx);
        bw.Write(waypointy);
        bw.Write(waypointyrand);
        bw.Write(angle);
        bw.Write(velocity);
        bw.Write(startpos.x);
        bw.Write(startpos.y);
        bw.Write(diepos.x);
        bw.Write(diepos.y);
        bw.Write(pos.x);
        bw.Write(pos.y);
        bw.Write(turnangle);
        bw.Write(crashing);
        bw.Write(life);
        bw.Write(bulletdamage);
        bw.Write(crashed);
        bw.Write(render);
        bw.Write(doscale);
        bw.Write(scale);
        bw.Write(selfdestruct);
        bw.Write(explocntr);

        // Values are joined through their default string conversions, so the load side must build
        // this text from the just-read values in exactly the same pattern.
        string tok = "pr" + crashed + "ot" +  bulletdamage + "e" + life +
                "c" + crashing + "t" + angle + "nzi" + render + "ez" + waypointx + "mo" + waypointy + "th";
        string tokres = UtilityFunctions.Md5Sum(tok);

        bw.Write(tokres);

        for (int i = 0; i < SHIPPART_AGUNS; i++)
        {
            gun[i].saveShippartVars(bw);
        }

         for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            engine[i].saveShippartVars(bw);
        }
    }

    /// <summary>
    /// Reads in the same order as saveZeppelinVars. Returns false on a token mismatch (after
    /// calling SaveFileCorrupt) or when any part fails; fields read before the failure stay
    /// overwritten. mayday, the explosion offset arrays, protectiontimer, crashingdelay and
    /// explosionsdelay are not stored, so they keep their current values.
    /// </summary>
    public bool loadZeppelinVars(BinaryReader br)
    {
        id = br.ReadInt32();
        intel_goingup = br.ReadBoolean();
        waypointx = br.ReadSingle();
        waypointy = br.ReadSingle();
        waypointyrand = br.ReadSingle();
        angle = br.ReadSingle();
        velocity = br.ReadSingle();
        startpos.x = br.ReadSingle();
        startpos.y = br.ReadSingle();
        diepos.x = br.ReadSingle();
        diepos.y = br.ReadSingle();
        pos.x = br.ReadSingle();
        pos.y = br.ReadSingle();
        turnangle = br.ReadSingle();
        crashing = br.ReadSingle();
        life = br.ReadSingle();
        bulletdamage = br.ReadSingle();
        crashed = br.ReadBoolean();
        render = br.ReadBoolean();
        doscale = br.ReadBoolean();
        scale = br.ReadSingle();
        selfdestruct = br.ReadSingle();
        explocntr = br.ReadInt32();

        string tokres = br.ReadString();
        string tok = "pr" + crashed + "ot" + bulletdamage + "e" + life +
        "c" + crashing + "t" + angle + "nzi" + render + "ez" + waypointx + "mo" + waypointy + "th";

        string chktok = UtilityFunctions.Md5Sum(tok);

        if (String.Compare(tokres, chktok) != 0)
        {
            Globals.Instance.SaveFileCorrupt();
            return false;
        }

        // Parts load in the order they were saved: three guns, then four engines.
        for (int i = 0; i < SHIPPART_AGUNS; i++)
        {
            if (!gun[i].loadShippartVars(br))
                return false;
        }

        for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            if (!engine[i].loadShippartVars(br))
                return false;
        }

        return true;
    }
}
