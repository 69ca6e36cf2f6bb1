/// <summary>
/// Runs one of the computer-controlled boss aircraft. Each frame, MUpdate hands control to
/// updatePlayer, which steers toward waypoints in updateIntel and moves the ship. For id 0 or 1 it
/// then publishes position and heading to Globals. Next it updates the two gun and six engine
/// ShipPart objects, and checkSelfDestruct reacts to which of them survive. Plane launches are
/// requested through launchPlane and carried out in updatePlayer from the enemies array, one plane
/// at a time, with an intel level that rises as engines and guns are lost. When no engine is left,
/// a timed self-destruct plays three stages of explosions before the ship is marked crashed. Init
/// must run before any update, check or save, since it creates the parts and explosion points the
/// other methods index.
/// </summary>
public class Xb35 : IKillable, IMovable
{
    const int INTERACTION_LAUNCHSEQUENCE1 = 27;//2 wearelozinze battle start ze launch sequense
    const int INTERACTION_LAUNCHSEQUENCE2 = 30;//It's time for the second stage of the launch sequence
    const int INTERACTION_SELFDESTRUCT1 = 28;//engines down we are going down initiate self destruct and abandon ze ship
    const int INTERACTION_SELFDESTRUCT2 = 31;//We are taking heavy fire, prootect nziñe mother ship.
    const int SFX_INTERACTION_2Wearelozinzebattlestartzelaunchsequense = 1;
    const int SFX_INTERACTION_3EnginesdownwearegoingdownInitiateselfdestructandabandonzeship = 2;
    const int SFX_INTERACTION_4WearetakingheavyfireProtectnziezemothership = 3;
    const int SFX_INTERACTION_5AbandonzemothershipnowDieselbdestructistimminent = 4;

    const int PARENTTYPE_XB35 = 1;
    const int PARENTTYPE_ZEPPELIN = 2;

    const int ALLIES_BULLET = 3;
    const int AXIS_BULLET = 4;

    //particules
    const int PARTICLE_EXPLOSION = 0;
    const int PARTICLE_PLANEEXPLOSION = 1;
    const int PARTICLE_SMOKE = 2;
    const int PARTICLE_BULLET = 3;

    //math
    const float RAD2DEG = 57.29578f;
    const float DEG2RAD = 0.017453292f;
    const float spriteRotationOffset = 180f;

    /// <summary>
    /// Steps 0, 1, 2 through the self-destruct announcement. It becomes 1 on the first
    /// self-destruct frame. On the next frame the message is shown and upgrade points are given,
    /// and the value 2 keeps them from repeating.
    /// </summary>
    private int mayday;

    UnityEngine.Vector2 focus = new UnityEngine.Vector2(0, 0);
    const float DISABLEFIELDCHECK = 60f;

    /// <summary>
    /// Also indexes PlaneManagement.launchsequencedelay and picks which Globals position fields and
    /// which spoken lines this ship uses.
    /// </summary>
    int id; //id of the xb35 (0 or 1)

    bool intel_goingup;
    int intel_level;
    int intel_state;
    int intelligence;
    int intelligencecounter;
    float waypointx;
    float waypointy;
    const float playinghitdelaymax = 30f;
    const float animdelaymax = 2f;
    const float animdelayfastmax = 1f;
    float viewrange;
    float firerange1;
    float firerange2;
    float firedelaymax = 8f;
    const float firesounddelaymax = 0f;
    const int fireoffset = 1;
    int responsedtohit;
    int responsedtohitcounter;
    private IKillable currentenemy;

    //control variables
    public bool onCamera;
    float angle;
    float velocity;
    float velocityx;
    float velocityy;
    float velocityxcam;
    float velocityycam;
    UnityEngine.Vector2 startpos; //where it spawned
    UnityEngine.Vector2 diepos; //where it died
    UnityEngine.Vector2 pos; //current pos
    float turnangle;
    bool gunready = true;
    float fieldxlimit;
    float fieldylimit;
    bool getbackinfield;
    float disablefieldcheck;
    bool beinghit;
    float playinghitdelay;
    int animframe;
    float animdelay;
    float animdelayfast;
    float gunoverheat = 25f;
    float gunoverheatstart = 25f;
    /// <summary>
    /// Not restored by resetPlayerControl. Hits lower it, below 35 the ship smokes, and at or below
    /// 0 updatePlayer starts the crash.
    /// </summary>
    float life = 100f;
    float lifestart = 100f;
    float bulletdamage = 20f;

    float firedelay;
    float firesounddelay;

    /// <summary>
    /// 0 while flying normally; set to 1 when a crash starts and grown by updatePlayer until it
    /// reaches crashinganim.
    /// </summary>
    float crashing;
    float crashingdelay;
    const int crashinganim = 16;
    const int crashingoffset = 40;
    const float crashingdelaymax = 2f;

    bool smoking;
    float smokedelay;
    float smokedelaymax = 6f;

    bool fire;

    float doaddangle;

    bool crashed;

    int score;

    const int A_LAUNCHINGPLANES = 50;
    /// <summary>
    /// Launch state: launchingplanes is a pending request, ready2launch says no launched plane is
    /// still taking off, launchingplaneid is the enemies index of the plane last launched, and
    /// nextlaunchingplane counts launches so far.
    /// </summary>
    bool launchingplanes;
    bool ready2launch;
    int launchingplaneid;
    int nextlaunchingplane;
    /// <summary>
    /// A launch numbered above one of these thresholds gets that intel level. With the starting
    /// values, launches 0 to 10 get 2, 11 to 30 get 3, 31 to 40 get 4 and 41 onward get 5.
    /// checkSelfDestruct sets them to 0 as the ship is damaged, and nothing here raises them again.
    /// </summary>
    int LAUNCHINGPLANES_INTEL3_LEVEL = 10;
    int LAUNCHINGPLANES_INTEL4_LEVEL = 30;
    int LAUNCHINGPLANES_INTEL5_LEVEL = 40;

    /// <summary>
    /// Type codes and array sizes share this naming. SHIPPART_ENGINE and SHIPPART_AGUNS are both 2,
    /// but one is a type code passed to InitShipPart and the other is the gun count.
    /// </summary>
    const int SHIPPART_GUN = 1;
    const int SHIPPART_ENGINE = 2;
    const int SHIPPART_AGUNS = 2;
    const int SHIPPART_AENGINES = 6;

    /// <summary>
    /// Filled only by Init through InitShipPart. Every loop over these arrays calls into each
    /// element, so the slots must be filled before any update, alive check, save or load.
    /// </summary>
    ShipPart[] engine = new ShipPart[SHIPPART_AENGINES];
    ShipPart[] gun = new ShipPart[SHIPPART_AGUNS];

    /// <summary>
    /// Seconds of self-destruct before explosions begin. selfdestruct starts at 1, so explosions
    /// start about six scaled seconds after the last engine dies, and the siren plays while the
    /// count is between 2 and 6.
    /// </summary>
    const float SELFDESTRUCT = 7f;
    bool render = true;
    /// <summary>
    /// Each explosion stage holds 36 points: 18 from explosionsbounds at index i and 18 mirrored in
    /// x at index i + 18.
    /// </summary>
    const int AEXPLOSIONS = 36;
    /// <summary>
    /// Compared with explosionsdelay, which grows by the frame factor d. At 50 frames per second
    /// and timespeed 1, d is 1, so the delay passes 1 on every second frame and an explosion step
    /// happens then.
    /// </summary>
    const float EXPLOSIONSDELAY = 1f;
    /// <summary>
    /// Read by the renderer through doRender, doScale and getScale. The second explosion stage
    /// turns on scaling and shrinks scale, and the third stops drawing the ship.
    /// </summary>
    bool doscale = true;
    float scale = 1f;
    /// <summary>
    /// 0 means no self-destruct. checkSelfDestruct sets it to 1, and updatePlayer then adds scaled
    /// seconds to it each frame.
    /// </summary>
    float selfdestruct;
    /// <summary>
    /// One point per column of explosions: x places the column and y is its upper limit.
    /// buildExplosions also uses -x for the mirrored side and draws y between this value and
    /// explosionslowerboundy.
    /// </summary>
    UnityEngine.Vector2[] explosionsbounds = new UnityEngine.Vector2[18] { new UnityEngine.Vector2(-0.05f, 5.61f), new UnityEngine.Vector2(-0.97f, 5.09f), new UnityEngine.Vector2(-1.91f, 4.61f), new UnityEngine.Vector2(-2.8f, 4.22f),
            new UnityEngine.Vector2(-3.71f, 3.76f), new UnityEngine.Vector2(-4.62f, 3.3f), new UnityEngine.Vector2(-5.6f, 2.8f), new UnityEngine.Vector2(-6.52f, 2.28f),
            new UnityEngine.Vector2(-7.46f, 1.8f), new UnityEngine.Vector2(-8.35f, 1.41f), new UnityEngine.Vector2(-9.26f, 0.95f), new UnityEngine.Vector2(-10.17f, 0.49f),
            new UnityEngine.Vector2(-11.15f, -0.01f), new UnityEngine.Vector2(-12.12f, -0.53f), new UnityEngine.Vector2(-13.06f, -1.01f), new UnityEngine.Vector2(-13.95f, -1.4f),
            new UnityEngine.Vector2(-14.86f, -1.86f), new UnityEngine.Vector2(-15.77f, -2.32f)
    };
    UnityEngine.Vector2[] explosions1 = new UnityEngine.Vector2[AEXPLOSIONS];
    UnityEngine.Vector2[] explosions2 = new UnityEngine.Vector2[AEXPLOSIONS];
    UnityEngine.Vector2[] explosions3 = new UnityEngine.Vector2[AEXPLOSIONS];
    /// <summary>
    /// Counts explosion steps from 0, with 18 steps per stage over three stages, so dodExplosions
    /// returns false once it reaches 54.
    /// </summary>
    int explocntr;
    float explosionsdelay;
    float explosionslowerboundy = -5f;

    int activeSoundChannel = 1;
    /// <summary>
    /// Starts equal to PROTECTIONTIMER, so the first call for protection comes on the first update
    /// that pushes it past 5, and then every 5 unscaled seconds.
    /// </summary>
    float protectiontimer = 5f;
    const float PROTECTIONTIMER = 5f;

    //IMovable
    public void Init(int idval, UnityEngine.Vector2 startposval, int intellevel)
    {
        // Sets damage and fire rate, creates the six engines and two guns at fixed offsets, resets
        // flight state and builds the random explosion points. Call once before the ship is
        // updated or loaded.
        id = idval;
        startpos = startposval;
        bulletdamage = 25f;
        firedelaymax = 4f;
        // Diehard mode needs both the unlock and the setting; it halves the fire delay from 4 to 2
        // and raises bullet damage from 25 to 100.
        if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode)
        {
            firedelaymax = 2f;
            bulletdamage = 100f;
        }

        // The argument is replaced here, so all ship parts and intel_level get 5 whatever level
        // the caller passes.
        intellevel = 5;

        // Engines sit three on each side, mirrored in x, and the guns are at x ±2.2 on the upper
        // side. Each part gets this ship as parent along with its offset.
        InitShipPart(SHIPPART_ENGINE, 0, new UnityEngine.Vector2(2.85f, -2.35f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 1, new UnityEngine.Vector2(4.8f, -2.5f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 2, new UnityEngine.Vector2(6.8f, -2.5f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 3, new UnityEngine.Vector2(-2.85f, -2.35f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 4, new UnityEngine.Vector2(-4.8f, -2.5f), intellevel);
        InitShipPart(SHIPPART_ENGINE, 5, new UnityEngine.Vector2(-6.8f, -2.5f), intellevel);

        InitShipPart(SHIPPART_GUN, 0, new UnityEngine.Vector2(2.2f, 2.75f), intellevel);
        InitShipPart(SHIPPART_GUN, 1, new UnityEngine.Vector2(-2.2f, 2.75f), intellevel);

        // Reads the field limits from LevelManagement.Instance, so that instance must exist when
        // Init runs.
        resetPlayerControl(intellevel);

        buildExplosions();
    }

    /// <summary>
    /// Adjusts bulletdamage by one step. Harder adds 1, up to 200 in diehard mode or 50 otherwise;
    /// easier subtracts 5, down to 75 or 7.5. For example, outside diehard, 25 becomes 20, 15 and
    /// 10 and then stays at 7.5 from the fourth easier call on.
    /// </summary>
    public void changeDifficulty(bool harder)
    {
        bool diehard = false;
        if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode)
        {
            diehard = true;
        }

        if (harder)
        {
            bulletdamage += 1;

            if (diehard)
            {
                if (bulletdamage > 200f)
                {
                    bulletdamage = 200f;
                }
            }
            else if (bulletdamage > 50f)
            {
                bulletdamage = 50f;
            }
        }
        else
        {
            bulletdamage -= 5f;

            if (diehard && bulletdamage < 75f)
            {
                bulletdamage = 75f;
            }
            else if (bulletdamage < 7.5f)
            {
                bulletdamage = 7.5f;
            }
        }
    }

    /// <summary>
    /// Performs one step of the self-destruct explosions. It spawns two plane-explosion particles,
    /// one at a point of the current stage and one at its mirror, both placed relative to the
    /// ship's current position. It plays the big explosion sound when the ship is visible and
    /// advances explocntr. It returns false once all 54 steps are done, which updatePlayer takes as
    /// the ship having crashed.
    /// </summary>
    public bool dodExplosions()
    {
        const int explosions = 18;
        UnityEngine.Vector2[] explosion = null;
        int offset = 0;

        // Each stage's points are rotated once, at its first step, by the ship's heading at that
        // moment plus 270 degrees. At the starting heading of 270 this is 540 degrees, a half
        // turn.
        if (explocntr == 0)
        {
            rotateExplosions(0, angle + 270f);
        }
        else if (explocntr == explosions)
        {
            rotateExplosions(1, angle + 270f);
        }
        else if (explocntr == explosions + explosions)
        {
            rotateExplosions(2, angle + 270f);
        }

        if (explocntr < explosions)
        {
            explosion = explosions1;
        }
        else if (explocntr < explosions + explosions)
        {
            explosion = explosions2;

            // During the second stage the sprite shrinks by 0.025 per step, so scale falls from 1
            // to 0.55 over its 18 steps.
            doscale = true;
            // The offset keeps the index in 0..17 for the stage. For example, explocntr 20 gives
            // offset -18, so points 2 and 20 of explosions2 are used.
            offset = -explosions;
            if (scale > 0f)
            {
                scale -= 0.025f;
            }
            else
            {
                scale = 0f;
            }
        }
        else if (explocntr < explosions + explosions + explosions)
        {
            // The third stage hides the ship, so only the explosions keep showing.
            render = false;
            explosion = explosions3;
            offset = -(explosions + explosions);
        }
        else
        {
            // Past 54 steps nothing more is spawned.
            return false;
        }

        if (onCamera && !Globals.Instance.nosfx)
        {
            AudioManagement.Instance.playBigExplosion();
        }

        // Indices offset + explocntr and that index plus 18 are the two mirrored halves of the
        // same column.
        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION,
            pos + explosion[offset + explocntr], UnityEngine.Vector2.zero, randomNumber(6f, 10f), 1f,
            1, 2f);
        ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION,
            pos + explosion[offset + explocntr + explosions], UnityEngine.Vector2.zero, randomNumber(6f, 10f), 1f,
            1, 2f);

        explocntr++;
        return true;
    }

    /// <summary>
    /// Fills all three explosion stages with fresh random points and resets explocntr, so calling
    /// it again restarts the sequence. For each of the 18 columns, every stage gets a point at the
    /// column's x and one at -x. Each point is jittered by up to 0.5 on both axes, with y drawn
    /// between the column's upper y and explosionslowerboundy. The points stay unrotated until
    /// dodExplosions rotates each stage.
    /// </summary>
    public void buildExplosions()
    {
        explocntr = 0;
        int explosions = 18;

        for (int i = 0; i < explosions; i++)
        {
            UnityEngine.Vector2 randpos = new UnityEngine.Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f));
            explosions1[i] = new UnityEngine.Vector2(explosionsbounds[i].x + randpos.x, randomNumber(explosionsbounds[i].y, explosionslowerboundy) + randpos.y);
            randpos = new UnityEngine.Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f));
            explosions1[i + explosions] = new UnityEngine.Vector2(-explosionsbounds[i].x + randpos.x, randomNumber(explosionsbounds[i].y, explosionslowerboundy) + randpos.y);

            randpos = new UnityEngine.Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f));
            explosions2[i] = new UnityEngine.Vector2(explosionsbounds[i].x + randpos.x, randomNumber(explosionsbounds[i].y, explosionslowerboundy) + randpos.y);
            randpos = new UnityEngine.Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f));
            explosions2[i + explosions] = new UnityEngine.Vector2(-explosionsbounds[i].x + randpos.x, randomNumber(explosionsbounds[i].y, explosionslowerboundy) + randpos.y);

            randpos = new UnityEngine.Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f));
            explosions3[i] = new UnityEngine.Vector2(explosionsbounds[i].x + randpos.x, randomNumber(explosionsbounds[i].y, explosionslowerboundy) + randpos.y);
            randpos = new UnityEngine.Vector2(randomNumber(-0.5f, 0.5f), randomNumber(-0.5f, 0.5f));
            explosions3[i + explosions] = new UnityEngine.Vector2(-explosionsbounds[i].x + randpos.x, randomNumber(explosionsbounds[i].y, explosionslowerboundy) + randpos.y);
        }
    }

    /// <summary>
    /// Rotates point about pivot by angle degrees around the z axis. The Vector2 is widened to a
    /// Vector3 with z 0 for the quaternion product and narrowed back. For example, (1, 0) rotated
    /// about the origin by 90 gives about (0, 1).
    /// </summary>
    public UnityEngine.Vector2 RotatePointAroundPivot(UnityEngine.Vector2 point, UnityEngine.Vector2 pivot, float angle)
    {
        var dir = point - pivot; // get point direction relative to pivot
        dir = UnityEngine.Quaternion.Euler(0, 0, angle) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }

    /// <summary>
    /// Rotates every point of stage 0, 1 or 2 in place; any other value changes nothing. Because it
    /// overwrites the array, a second call on the same stage adds to the first rotation.
    /// </summary>
    public void rotateExplosions(int explotime, float angle)
    {
        UnityEngine.Vector2[] explosions = null;
        switch (explotime)
        {
            case 0:
                explosions = explosions1;
                break;

            case 1:
                explosions = explosions2;
                break;

            case 2:
                explosions = explosions3;
                break;

        }

        if (explosions != null)
        {
            for (int i = 0; i < AEXPLOSIONS; i++)
            {
                // default is the zero vector, so points turn about the ship's centre before
                // dodExplosions adds pos.
                explosions[i] = RotatePointAroundPivot(explosions[i], default, angle);
            }
        }
    }

    /// <summary>
    /// Creates the part of the given type in slot id, with this ship as parent. An id past the
    /// array size or an unknown type is ignored, and that slot keeps its old value.
    /// </summary>
    public void InitShipPart(int type, int id, UnityEngine.Vector2 offset, int intellevel)
    {
        switch (type)
        {
            case SHIPPART_GUN:
                if (id >= SHIPPART_AGUNS) { return; }
                gun[id] = new ShipPart();
                gun[id].Init(type, PARENTTYPE_XB35, this, offset, intellevel);
                break;

            case SHIPPART_ENGINE:
                if (id >= SHIPPART_AENGINES) { return; }
                engine[id] = new ShipPart();
                engine[id].Init(type, PARENTTYPE_XB35, this, offset, intellevel);
                break;
        }
    }

    /// <summary>
    /// Ids at or past the part count, and unknown types, report false instead of indexing the
    /// arrays.
    /// </summary>
    public bool isShipPartAlive(int type, int id)
    {
        switch (type)
        {
            case SHIPPART_GUN:
                if (id >= SHIPPART_AGUNS) { return false; }
                return gun[id].isAlive();

            case SHIPPART_ENGINE:
                if (id >= SHIPPART_AENGINES) { return false; }
                return engine[id].isAlive();

            default:
                return false;
        }
    }

    /// <summary>
    /// True when at least one engine is alive. isAlive and getActive depend
    /// on this meaning.
    /// </summary>
    public bool isAnyEngineAlive()
    {
        bool atleastoneengine = false;
        for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            if (engine[i].isAlive())
            {
                atleastoneengine = true;
                break;
            }
        }
        return atleastoneengine;
    }

    /// <summary>
    /// Forwards to the part's own hit check, with the same range handling as isShipPartAlive.
    /// </summary>
    public bool isShipPartBeingHit(int type, int id)
    {
        switch (type)
        {
            case SHIPPART_GUN:
                if (id >= SHIPPART_AGUNS) { return false; }
                return gun[id].beingHit();

            case SHIPPART_ENGINE:
                if (id >= SHIPPART_AENGINES) { return false; }
                return engine[id].beingHit();

            default:
                return false;
        }
    }

    /// <summary>
    /// Runs every frame after the parts update and reacts to how many engines are alive. With none,
    /// it starts the self-destruct and sets this ship's launch delay to 0. With one or two, it
    /// drops the top intel threshold to 0 and sets the delay to 0 or 3. With three to five, it
    /// lowers a threshold and caps PlaneManagement.launchsequencestart. The early returns for zero,
    /// one or two engines skip the gun check below, and with all six engines only that check runs.
    /// </summary>
    public void checkSelfDestruct()
    {
        if (PlaneManagement.Instance == null)
        {
            return;
        }
        int engines = 0;
        for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            if (engine[i].isAlive())
            {
                engines++;
            }
        }

        switch (engines)
        {
            case 0:
                {
                    // Only the first call moves selfdestruct off 0; later frames leave the running
                    // count alone.
                    if (selfdestruct == 0f)
                    {
                        selfdestruct = 1f;
                    }
                    PlaneManagement.Instance.launchsequencedelay[id] = 0f;
                    PlaneManagement.Instance.launchsequencestart = 0;
                    return;
                }
            case 1:
                LAUNCHINGPLANES_INTEL5_LEVEL = 0;
                PlaneManagement.Instance.launchsequencedelay[id] = 0f;
                PlaneManagement.Instance.launchsequencestart = 0;
                return;
            case 2:
                LAUNCHINGPLANES_INTEL5_LEVEL = 0;
                PlaneManagement.Instance.launchsequencedelay[id] = 3f;
                PlaneManagement.Instance.launchsequencestart = 0;
                return;
            // With three engines left, the intel 4 threshold drops to 0, so every launch after the
            // first gets at least level 4. It gets level 5 from launch 41 on, or from launch 1 on
            // if the guns are also gone.
            case 3:
                LAUNCHINGPLANES_INTEL4_LEVEL = 0;
                PlaneManagement.Instance.launchsequencedelay[id] = 6f;
                if (PlaneManagement.Instance.launchsequencestart > 5)
                {
                    PlaneManagement.Instance.launchsequencestart = 5;
                }
                break;
            case 4:
                LAUNCHINGPLANES_INTEL4_LEVEL = 0;
                PlaneManagement.Instance.launchsequencedelay[id] = 10f;
                if (PlaneManagement.Instance.launchsequencestart > 15)
                {
                    PlaneManagement.Instance.launchsequencestart = 15;
                }
                break;
            case 5:
                LAUNCHINGPLANES_INTEL3_LEVEL = 0;
                PlaneManagement.Instance.launchsequencedelay[id] = 15f;
                if (PlaneManagement.Instance.launchsequencestart > 15)
                {
                    PlaneManagement.Instance.launchsequencestart = 15;
                }
                break;
        }

        // The counter is reused for live guns. With both guns down, the top threshold goes to 0,
        // so every launch after the first gets level 5, and the launch delay becomes 5.
        engines = 0;
        for (int i = 0; i < SHIPPART_AGUNS; i++)
        {
            if (gun[i].isAlive())
            {
                engines++;
            }
        }
        if (engines == 0)
        {
            LAUNCHINGPLANES_INTEL5_LEVEL = 0;
            PlaneManagement.Instance.launchsequencedelay[id] = 5f;
            PlaneManagement.Instance.launchsequencestart = 0;

        }
    }

    /// <summary>
    /// Ids at or past the gun count give 0.
    /// </summary>
    public float getGunAngle(int id)
    {
        if (id >= SHIPPART_AGUNS) { return 0; }
        return gun[id].getAngle();
    }

    public float getGunRecoil(int id)
    {
        if (id >= SHIPPART_AGUNS) { return 0; }
        return gun[id].getRecoil();
    }

    /// <summary>
    /// Restores flight, launch and render state to spawn values, including position at startpos. It
    /// does not touch life, selfdestruct, explocntr, the ship parts or the intel thresholds.
    /// </summary>
    public void resetPlayerControl(int intellevel)
    {
        launchingplanes = false;
        ready2launch = true;
        nextlaunchingplane = 0;

        render = true;
        doscale = false;
        scale = 1f;
        mayday = 0;
        fieldxlimit = LevelManagement.Instance.fieldxlimit;
        fieldylimit = LevelManagement.Instance.fieldylimit;
        getbackinfield = false;
        currentenemy = null;
        intel_state = -1;
        score = 0;
        // At 270 degrees cos is 0 and sin is -1, so the ship starts moving straight down the y
        // axis at 3 units per second.
        angle = 270f;
        velocity = 3f;
        turnangle = 16f;
        pos = startpos;
        animframe = 1;
        smoking = false;
        crashed = false;
        crashing = 0f;
        intel_level = intellevel;
    }

    /// <summary>
    /// Alive means at least one engine is left. Life reaching 0 starts a crash in updatePlayer but
    /// does not by itself make this false.
    /// </summary>
    public bool isAlive()
    {
        return isAnyEngineAlive();
    }

    public UnityEngine.Vector2 getPos()
    {
        return pos;
    }

    public UnityEngine.Vector2 getFocus()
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

    public UnityEngine.Vector2 getDiePos()
    {
        return diepos;
    }

    public float getChrashing()
    {
        return crashing;
    }

    /// <summary>
    /// Scales the input by frame time normalised to 50 frames per second before passing it to
    /// doAddAngle.
    /// </summary>
    public void MoveHorizontal(float h)
    {
        doAddAngle(h * (UnityEngine.Time.deltaTime * 50f));
    }

    public void MoveVertical(float v)
    {
    }

    public void doTurn(bool o = false)
    {
        //no turns on xb35
    }

    public void doLooping()
    {
        //no loopings on xb35
    }

    public void setBoost(bool val)
    {
        //no boosting on xb35
    }

    public void addScore(int val)
    {
        //no score for xb35
    }

    public bool isAxisPlane()
    {
        return true;
    }

    public bool availableForLaunch()
    {
        //xb35 does not launch planes
        return false;
    }

    public void doLaunch(int intellevel, int xb35id, IKillable enemy)
    {
        //xb35 does not launch planes
    }

    public bool isLaunching()
    {
        //xb35 does not launch planes
        return false;
    }

    public void addExperience(int val)
    {
        //no experience for xb35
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

    public bool hasUfoUpgrade() { return false; }

    public bool getActive()
    {
        return isAlive();
    }

    /// <summary>
    /// The field is the box from -limit to +limit on each axis. Leaving it sets getbackinfield and
    /// returns false, and coming back clears the flag.
    /// </summary>
    public bool inFieldBounds()
    {
        if (pos.x < -fieldxlimit || pos.x > fieldxlimit || pos.y < -fieldylimit || pos.y > fieldylimit)
        {
            getbackinfield = true;
            return false;
        }
        getbackinfield = false;
        return true;
    }

    /// <summary>
    /// Per-frame entry point; all the work happens in updatePlayer.
    /// </summary>
    public void MUpdate(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID, ParticleManagement particlemanagement, int arocketsactive, Rocket[] rockets)
    {
        updatePlayer(timespeed, enemies, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets);
    }

    /// <summary>
    /// Each gun gets this frame's position, velocity and the heading less 90 degrees as the
    /// parent's rotation, and onCamera fills two of the arguments.
    /// </summary>
    public void UpdateGuns(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID, ParticleManagement particlemanagement, int arocketsactive, Rocket[] rockets)
    {
        for (int i = 0; i < SHIPPART_AGUNS; i++)
        {
            gun[i].MUpdate(timespeed, onCamera, pos, new UnityEngine.Vector2(velocityx, velocityy), angle - 90f, onCamera, enemies, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets);
        }
    }

    public void UpdateEngines(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID, ParticleManagement particlemanagement, int arocketsactive, Rocket[] rockets)
    {
        for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            engine[i].MUpdate(timespeed, onCamera, pos, new UnityEngine.Vector2(velocityx, velocityy), angle - 90f, onCamera, enemies, aplanes, alliesPID, axisPID, particlemanagement, arocketsactive, rockets);
        }
    }

    /// <summary>
    /// Requests one launch and returns true, or returns false if a request is already pending. The
    /// launch itself happens on the next updatePlayer.
    /// </summary>
    public bool launchPlane()
    {
        if (!launchingplanes)
        {
            launchingplanes = true;
            return true;
        }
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

    //IKillable
    void updatePlayer(float timespeed, IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID, ParticleManagement particlemanagement, int arocketsactive, Rocket[] rockets)
    {
        // d scales a frame to 50 frames per second times timespeed, so at 50 fps and timespeed 1
        // it is 1. The explosion and crash counters use d, while movement and the self-destruct
        // timer use seconds.
        float d = UnityEngine.Time.deltaTime * 50f * timespeed;
        float s = 1.0f;

        // Once crashed, the ship, its parts and its intel are no longer updated.
        if (!crashed)
        {
            if (selfdestruct > 0f)
            {
                if (mayday == 0)
                {
                    mayday = 1;
                }
                else if (mayday == 1)
                {
                    if (id == 0)
                    {
                        Globals.Instance.showinteraction = INTERACTION_SELFDESTRUCT1;
                        if (!Globals.Instance.nosfx)
                        {
                            AudioManagement.Instance.playInteraction(SFX_INTERACTION_3EnginesdownwearegoingdownInitiateselfdestructandabandonzeship);
                        }
                    }
                    else
                    {
                        Globals.Instance.showinteraction = INTERACTION_SELFDESTRUCT2;
                        if (!Globals.Instance.nosfx)
                        {
                            AudioManagement.Instance.playInteraction(SFX_INTERACTION_5AbandonzemothershipnowDieselbdestructistimminent);
                        }
                    }
                    mayday = 2;
                    if (PlaneManagement.Instance != null)
                    {
                        // Gives 2 points when fewer than 10 are unlocked, 1 from 10 to 19, and
                        // none at 20 or more.
                        if (Globals.Instance.unlockedupgradepoint < 10)
                        {
                            PlaneManagement.Instance.giveUpgradePoint();
                            PlaneManagement.Instance.giveUpgradePoint();
                        }
                        else if (Globals.Instance.unlockedupgradepoint > 7 && Globals.Instance.unlockedupgradepoint < 20)
                        {
                            PlaneManagement.Instance.giveUpgradePoint();
                        }
                        PlaneManagement.Instance.launchsequencedelay[id] = 30f;
                    }
                }

                // Uses seconds scaled by timespeed rather than d, so the 7-second wait does not
                // depend on frame rate.
                selfdestruct += UnityEngine.Time.deltaTime * timespeed;
                if (selfdestruct > SELFDESTRUCT)
                {
                    explosionsdelay += d;
                    if (explosionsdelay > EXPLOSIONSDELAY)
                    {
                        if (onCamera)
                        {
                            CameraManagement.Instance.setRumble(2, 4);
                        }

                        explosionsdelay = 0f;
                        // dodExplosions returns false after its last step, which ends this ship's
                        // updates.
                        if (!dodExplosions())
                        {
                            crashed = true;
                        }
                    }
                }
                else if (!Globals.Instance.nosfx && onCamera && selfdestruct > 2f && selfdestruct < 6f)
                {
                    AudioManagement.Instance.playSiren();
                }
            }

            // Launching runs in two phases. While ready2launch is set, the first available plane
            // in enemies is launched and its index remembered. After that, each frame polls that
            // plane until it stops launching, which clears the request. If no plane is available
            // the request stays pending and is retried next frame, and after 50 launches nothing
            // more is launched.
            if (launchingplanes)
            {
                if (ready2launch)
                {
                    bool plategood = false;

                    if (nextlaunchingplane < A_LAUNCHINGPLANES)
                    {
                        if (nextlaunchingplane == 15 && id == 1)
                        {
                            Globals.Instance.showinteraction = INTERACTION_LAUNCHSEQUENCE2;
                            if (!Globals.Instance.nosfx)
                            {
                                AudioManagement.Instance.playInteraction(SFX_INTERACTION_4WearetakingheavyfireProtectnziezemothership);
                            }
                        }
                        for (int i = 0; i < aplanes; i++)
                        {
                            if (!plategood && enemies[i].availableForLaunch())
                            {
                                // The intel level comes from the thresholds: with the defaults,
                                // launch number 12 is above 10 but not above 30, so it gets 3.
                                // Diehard mode adds 1 on top.
                                int plateintel = 2;
                                if (nextlaunchingplane > LAUNCHINGPLANES_INTEL5_LEVEL)
                                {
                                    plateintel = 5;
                                }
                                else if (nextlaunchingplane > LAUNCHINGPLANES_INTEL4_LEVEL)
                                {
                                    plateintel = 4;
                                }
                                else if (nextlaunchingplane > LAUNCHINGPLANES_INTEL3_LEVEL)
                                {
                                    plateintel = 3;
                                }

                                if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode)
                                {
                                    plateintel++;
                                }
                                enemies[i].doLaunch(plateintel, this.id, currentenemy);
                                launchingplaneid = i;
                                plategood = true;
                                ready2launch = false;

                                nextlaunchingplane++;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // enemies is indexed by the remembered slot, so the same array must be passed
                    // on every call while a launch is in progress.
                    if (!enemies[launchingplaneid].isLaunching())
                    {
                        ready2launch = true;
                        launchingplanes = false;
                    }
                }
            }

            // The crash starts only once, because crashing moves off 0. diepos is taken as the
            // negated result of the camera's relative position query rather than from pos.
            if (life <= 0f && crashing == 0f)
            {
                if (!Globals.Instance.nosfx && onCamera)
                {
                    AudioManagement.Instance.playCrash();
                }
                diepos = -CameraManagement.Instance.getRelativePos(default, 0f, default, true);
                crashing = 1f;
            }
            else if (life < 35f)
            {
                // Reached with life between 0 and 35.
                smoking = true;
            }
            else
            {
                smoking = false;
            }

            // Steering runs before the velocity is computed, so this frame's heading change
            // already affects this frame's movement.
            updateIntel(timespeed, enemies, alliesPID, axisPID);

            // Uses unscaled deltaTime, so protection calls come every 5 real seconds whatever
            // timespeed is. currentenemy is still null if the ship has not been hit or given an
            // enemy.
            protectiontimer += UnityEngine.Time.deltaTime;
            if (protectiontimer > PROTECTIONTIMER)
            {
                PlaneManagement.Instance.callForProtection(currentenemy, pos);
                protectiontimer = 0f;
            }

            // Velocity follows the heading in degrees: heading 0 moves along +x and 90 along +y.
            velocityx = UnityEngine.Mathf.Cos(angle * DEG2RAD) * velocity;
            velocityy = UnityEngine.Mathf.Sin(angle * DEG2RAD) * velocity;

            velocityxcam = velocityx;
            velocityycam = velocityy;

            pos.x += velocityx * UnityEngine.Time.deltaTime * timespeed;
            pos.y += velocityy * UnityEngine.Time.deltaTime * timespeed;

            // Only ids 0 and 1 publish their position and heading to Globals.
            if (id == 0)
            {
                Globals.Instance.xb35x = pos.x;
                Globals.Instance.xb35y = pos.y;
                Globals.Instance.xb35angle = angle;
            }
            else if (id == 1)
            {
                Globals.Instance.xb352x = pos.x;
                Globals.Instance.xb352y = pos.y;
                Globals.Instance.xb352angle = angle;
            }

            // Each time crashingdelay passes 2, crashing grows by d. At d = 1 that happens every
            // fourth frame, so going from 1 to 16 takes about 60 frames. At 16 an explosion
            // particle is spawned and the ship is marked crashed.
            if (crashing > 0f)
            {
                if (crashingdelay > crashingdelaymax)
                {
                    if (crashing >= crashinganim)
                    {
                        ParticleManagement.Instance.newParticle(PARTICLE_EXPLOSION, this, PARTICLE_EXPLOSION,
                            pos, new UnityEngine.Vector2(velocityx, velocityy), 1f, 1f,
                            1, 2f);
                        smoking = false;
                        crashed = true;
                    }
                    else if (crashing > 0f)
                    {
                        crashing += d;
                        s += 0.05f * crashing;
                    }
                    crashingdelay = 0f;
                }
                else
                {
                    crashingdelay += d;
                }
            }

            // Parts update after the ship has moved, so they follow this frame's position.
            // checkSelfDestruct runs last, so it sees the parts' state after their own update.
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

    /// <summary>
    /// False once the ship has crashed or has launched 50 planes.
    /// </summary>
    public bool canLaunch()
    {
        return (!crashed && nextlaunchingplane < A_LAUNCHINGPLANES);
    }

    public void setFrame(int frame)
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

    public void launchingPlanes(bool val)
    {
        launchingplanes = val;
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

    public bool beingHit()
    {
        return playinghitdelay > 0f && playinghitdelay < 3f;
    }

    public int myId()
    {
        return id;
    }

    public bool isBoss()
    {
        //xb35 is oneof the boss planes
        return true;
    }

    public bool isaHuman()
    {
        return false;
    }

    public bool isThePlayer()
    {
        return false;
    }

    /// <summary>
    /// Applies rocket damage only while life is above 0. It lowers score by 10, down to 0, and
    /// makes the attacker the current enemy. hasKilled fires only when life drops below 0, so a hit
    /// that leaves exactly 0 does not call it, though updatePlayer still starts the crash. Returns
    /// false either way.
    /// </summary>
    public bool doRocketHit(IKillable enemy)
    {
        if (life > 0f)
        {
            score -= 10;
            if (score < 0)
            {
                score = 0;
            }

            life -= enemy.getRocketDamage();
            if (life < 0f)
            {
                enemy.hasKilled(false);
            }
            currentenemy = enemy;
        }
        return false;
    }

    public void setIndicator()
    {
    }

    /// <summary>
    /// Works like doRocketHit for bullets, but score drops by 1. The result is true when damage was
    /// applied and false when life was already at or below 0.
    /// </summary>
    public bool doHit(IKillable enemy)
    {
        if (life > 0f)
        {
            if (score > 0)
            {
                score--;
            }
            beinghit = true;

            life -= enemy.getBulletDamage();
            if (life < 0f)
            {
                enemy.hasKilled(false);
            }
            currentenemy = enemy;
            return true;
        }
        return false;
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

    /// <summary>
    /// Stores the input times the turn rate, so at turn rate 16 an input of 0.5 stores 8.
    /// </summary>
    public void doAddAngle(float val)
    {
        doaddangle = val * turnangle;
    }

    /// <summary>
    /// Lerp from angle to angle - val with t = 0.3 * timespeed works out to angle - 0.3 * timespeed
    /// * val, with t clamped to 1 above timespeed 3.33. A positive val lowers the heading. One wrap
    /// step follows: heading 1 with val 5 at timespeed 1 gives -0.5, stored as 359.5, while exactly
    /// 360 stays 360.
    /// </summary>
    public void addAngle(float timespeed, float val)
    {
        angle = UnityEngine.Mathf.Lerp(angle, angle - val, 0.3f * timespeed);
        if (angle > 360f)
        {
            angle -= 360f;
        }
        else if (angle < 0f)
        {
            angle += 360f;
        }
    }

    public float getVelocity()
    {
        return velocity;
    }

    /// <summary>
    /// Starts the crash animation directly, without the crash sound or setting diepos.
    /// </summary>
    public void doCrash()
    {
        crashing = 1f;
    }

    /// <summary>
    /// Clearing crashed lets updatePlayer resume updating the ship.
    /// </summary>
    public void doReset()
    {
        crashed = false;
        smoking = true;
    }

    public bool isFlying()
    {
        return life > 0f;
    }

    /// <summary>
    /// Maps a heading in degrees to 1 to 4 by 90-degree sectors. Anything outside 0 up to but not
    /// including 360, such as 360 itself, gives -1.
    /// </summary>
    public int getQuadrant(float a)
    {
        if (a >= 0f && a < 90f)
        {
            return 1;
        }
        if (a >= 90f && a < 180f)
        {
            return 2;
        }
        if (a >= 180f && a < 270f)
        {
            return 3;
        }
        if (a >= 270f && a < 360f)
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
    /// Returns the signed turn from a to b about the origin in (-180, 180].
    /// </summary>
    public float getAngleBetween(float ax, float ay, float bx, float by)
    {
        // get angle between point a and b around the origin. result relative to origin
        float firstAngle = UnityEngine.Mathf.Atan2(ay, ax);
        float secondAngle = UnityEngine.Mathf.Atan2(by, bx);
        firstAngle *= RAD2DEG;
        secondAngle *= RAD2DEG;
        // When a is at the origin, as in updateIntel, Atan2(0, 0) is 0 and the result is just the
        // direction of b, so b = (0, -1) gives -90.
        float angle = secondAngle - firstAngle;

        if (angle > 180f)
        {
            angle -= 360f;
        }
        if (angle < -180f)
        {
            angle += 360f;
        }
        return angle;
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

    float randomNumber(float low = 0, float high = 1)
    {
        return UnityEngine.Random.Range(low, high);
    }

    //-Intelligence methods

    public void updateIntel(float timespeed, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        if (!crashed)
        {
            float interactionpos = 0f;
            float medialinepos = 0f;
            if (id == 1)
            {
                interactionpos = 15f;
                medialinepos = 15f;
            }
            // Waypoints lead down to y -75 and back up to 75 in steps. While descending, below 20
            // the ship aims at (0, -20), below -20 at (-35, -50), and below -50 at (5, -75). Below
            // -75 the target becomes (0, -20) and the direction flips to climbing, which mirrors
            // this. Between bands, such as above 20 while descending, the previous waypoint is
            // kept.
            if (intel_goingup)
            {
                if (pos.y > 75f)

                {
                    waypointx = 0f ;
                    waypointy = 20f;
                    intel_goingup = false;
                }
                else if (pos.y > 50f)
                {
                    waypointx = -5f;
                    waypointy = 75f;
                }
                else if (pos.y > 20f)
                {
                    waypointx = 35f;
                    waypointy = 50f;
                }
                else if (pos.y > -20f)
                {
                    waypointx = 0f;
                    waypointy = 20f;
                }
            }

            else
            {
                if (pos.y < -75f)
                {
                    waypointx = 0f;
                    waypointy = -20f;
                    intel_goingup = true;
                }
                else if (pos.y < -50f)
                {
                    waypointx = 5f;
                    waypointy = -75f;
                }
                else if (pos.y < -20f)
                {
                    waypointx = -35f;
                    waypointy = -50f;
                }
                else if (pos.y < 20f)
                {
                    waypointx = 0f;
                    waypointy = -20f;
                }
            } 

            // Bearing from the ship to the waypoint in degrees, moved into 0..360 just below.
            float anglediff = getAngleBetween(0f, 0f, waypointx - pos.x, waypointy - pos.y);

            if (anglediff < 0f)
            {
                anglediff += 360f;
            }

            // The two gaps between heading and bearing, cut to whole degrees and wrapped into
            // 0..360. For heading 270 and bearing 300, angleright is 30 and angleleft is 330.
            int angleright = (int)(anglediff - angle);
            if (angleright < 0)
            {
                angleright += 360;
            }
            if (angleright > 360)
            {
                angleright -= 360;
            }
            int angleleft = (int)(angle - anglediff);
            if (angleleft < 0)
            {
                angleleft += 360;
            }
            if (angleleft > 360)
            {
                angleleft -= 360;
            }

            // A band of 2 degrees either side of the bearing, inside which the heading counts as
            // on course.
            float anglediff1 = anglediff + 2f;
            if (anglediff1 > 360f)
            {
                anglediff1 -= 360f;
            }
            float anglediff2 = anglediff - 2f;
            if (anglediff2 < 0f)
            {
                anglediff2 += 360f;
            }
            // Near the 0/360 wrap the two bounds can swap places. Ordering them keeps the deadband
            // test valid, and a band that wraps leaves anglediff1..anglediff2 as the headings
            // outside it, so the test is turned round.
            if (anglediff1 > anglediff2)
            {
                float swap = anglediff1;
                anglediff1 = anglediff2;
                anglediff2 = swap;
            }
            // For bearing 359, the bounds become 1 and 357 with a gap of 356, so inband holds when
            // the heading is above 357 or below 1.
            bool inband = (angle > anglediff1 && angle < anglediff2) != (anglediff2 - anglediff1 > 180f);

            // Turns the shorter way. In the earlier example angleleft is larger, so the negative
            // value is passed and addAngle raises the heading from 270 toward 300.
            if (angleleft < angleright && !inband)
            {
                addAngle(timespeed, UnityEngine.Time.deltaTime * turnangle);
            }
            else if (angleleft > angleright && !inband)
            {
                addAngle(timespeed, -UnityEngine.Time.deltaTime * turnangle);
            }
            else
            {
                // On course, the heading still gets a nudge when the waypoint lies vertically
                // opposite to where the heading points. Headings from 180 up point downward and
                // get a negative value when the waypoint is above; lower headings get a positive
                // value when it is below.
                if (angle >= 180f)
                {
                    if (waypointy > pos.y)
                    {
                        addAngle(timespeed, -UnityEngine.Time.deltaTime * turnangle);
                    }
                }
                else
                {
                    if (waypointy < pos.y)
                    {
                        addAngle(timespeed, UnityEngine.Time.deltaTime * turnangle);
                    }
                }

                // A zero turn only reapplies the wrap into 0..360.
                addAngle(timespeed, 0f);
            }
        }
    }

    /// <summary>
    /// Writes the ship's state in a fixed order that loadXB35Vars reads back field for field. After
    /// it come a hash of a string built from several of those fields, then each gun and each engine
    /// in array order. Any write added or moved here needs the same change in loadXB35Vars.
    /// </summary>
    public void saveXB35Vars(System.IO.BinaryWriter bw)
    {
        bw.Write(id);

        bw.Write(intel_goingup);
        bw.Write(waypointx);
        bw.Write(waypointy);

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

        bw.Write(launchingplanes);
        bw.Write(ready2launch);
        bw.Write(launchingplaneid);
        bw.Write(nextlaunchingplane);

        // The check string joins fixed text with crashed, bulletdamage, life, crashing, angle,
        // render and the waypoint. It is hashed with UtilityFunctions.Md5Sum and written
        // length-prefixed by BinaryWriter.
        string checksum = "pr" + crashed + "ot" + bulletdamage + "e" + life + "c" + crashing + "t" + angle + "nzi" + render + "ez" + waypointx + "mo" + waypointy + "th";
        string checksummed = UtilityFunctions.Md5Sum(checksum);
        bw.Write(checksummed);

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
    /// Reads fields in the order saveXB35Vars wrote them and assigns each as it goes, so a false
    /// return leaves this ship holding whatever was read so far. The ship parts must already exist,
    /// so Init has to run first.
    /// </summary>
    public bool loadXB35Vars(System.IO.BinaryReader br)
    {
        id = br.ReadInt32();

        intel_goingup = br.ReadBoolean();
        waypointx = br.ReadSingle();
        waypointy = br.ReadSingle();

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

        launchingplanes = br.ReadBoolean();
        ready2launch = br.ReadBoolean();
        launchingplaneid = br.ReadInt32();
        nextlaunchingplane = br.ReadInt32();

        string checksummed = br.ReadString();
        string checksum = "pr" + crashed + "ot" + bulletdamage + "e" + life + "c" + crashing + "t" + angle + "nzi" + render + "ez" + waypointx + "mo" + waypointy + "th";
        string check = UtilityFunctions.Md5Sum(checksum);

        // The rebuilt hash must match the stored one exactly. A mismatch reports the save as
        // corrupt and stops before any ship part is read.
        if (string.Compare(checksummed, check) != 0)
        {
            Globals.Instance.SaveFileCorrupt();
            return false;
        }

        // A part that fails to load stops the load at once, leaving the later parts unread.
        for (int i = 0; i < SHIPPART_AGUNS; i++)
        {
            if (!gun[i].loadShippartVars(br))
            {
                return false;
            }
        }
        for (int i = 0; i < SHIPPART_AENGINES; i++)
        {
            if (!engine[i].loadShippartVars(br))
            {
                return false;
            }
        }
        return true;
    }
}
