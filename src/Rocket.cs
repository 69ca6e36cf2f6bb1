/*
 * Drives a homing rocket that a parent plane fires; it answers the same IKillable and IMovable
 * calls as a plane, and most of those calls return fixed values. Init and resetRocket arm the
 * rocket, doLaunch starts a flight, and MUpdate advances it each frame. During flight,
 * updatePlayer steers it (from stored player input, or from updateIntel otherwise), moves it,
 * leaves smoke, detonates it and tests enemies. Detonation always goes through the doexploderocket
 * flag, which the next updatePlayer pass consumes. rocketlaunchclear gates launches, so doLaunch
 * acts only once between calls to rocketLaunchClear.
 */
using System;
using UnityEngine;

public class Rocket : IKillable, IMovable
{
    /// <summary>
    /// Set false by Init, resetRocket and detonation, and true only by doLaunch or setActive;
    /// MUpdate does nothing while it is false.
    /// </summary>
    public bool isActive = true;
    /// <summary>
    /// The launching plane; it gets credit for hits and kills and the player test at launch, and is
    /// assigned after resetRocket runs in Init.
    /// </summary>
    private IKillable parentplane;
    private IKillable currentenemy;

    private Vector2 velocitynormal = new Vector2();
    private float turnangle = 3.5f;

    private float waypointx;
    private float waypointy;
    /// <summary>
    /// life is restored from lifestart in restartTutorial, but getLife reports 0 no matter what.
    /// </summary>
    private float life = 100.0f;
    private float lifestart = 100.0f;
    /// <summary>
    /// resetRocket sets 50, and each doElectricShock call doubles it (50, 100, 200, ...).
    /// </summary>
    private float bulletdamage = 30.0f;

    private const int HIT_PLANE = 1;
    private const int HIT_SHIPPART = 2;
    private const int ALLIES_BULLET = 3;
    private const int AXIS_BULLET = 4;

    private const int PARTICLE_EXPLOSION = 0;
    private const int PARTICLE_PLANEEXPLOSION = 1;
    private const int PARTICLE_SMOKE = 2;
    private const int PARTICLE_BULLET = 3;
    private const int PARTICLE_ELECTRICBULLET = 7;

    private const float RAD2DEG = 57.29578f;
    private const float DEG2RAD = 0.017453292f;
    private const float spriteRotationOffset = 180.0f;

    /// <summary>
    /// Frames a human-steered rocket may stay out of the field; see inFieldBounds.
    /// </summary>
    private const float DISABLEFIELDCHECK = 500;
    public bool isPlayer;
    public bool isAxis;
    public bool isHuman;
    public bool onCamera;

    private float angle;
    private float velocity;

    private float velocityx;
    private float velocityy;
    private float velocityxcam;
    private float velocityycam;
    private float camerarot;

    private Vector2 startpos;
    private Vector2 diepos;
    private Vector2 pos;

    private float fieldxlimit;
    private float fieldylimit;

    private bool getbackinfield;
    private float disablefieldcheck;

    private float aleft;
    private float aright;

    /// <summary>
    /// Sprite frame that toggles between 30 and 31 while the rocket flies.
    /// </summary>
    private int animframe = 30;
    private float animdelay;
    private float animdelayfast;
    private const float animdelaymax = 2.0f;
    private const float animdelayfastmax = 1.0f;
    private int planeframe;

    private bool smoking;
    private float smokedelay;
    private float smokedelaymax = 0.35f;
    private float firerange1;
    private float doaddangle;

    private bool exploded;
    private float norendertime;

    private bool dorumble;
    private const float NORENDERTIME = 15.0f;
    private Globals globals;

    /// <summary>
    /// Stays -1 until Init supplies an id.
    /// </summary>
    private int myid = -1;

    /// <summary>
    /// Detonation request, set by the timeout, contact, the proximity fuse, doExplode or a repeated
    /// launch, and consumed in updatePlayer.
    /// </summary>
    private bool doexploderocket;
    private bool rocketlaunchclear = true;
    private float rocketlaunchtime;

    /// <summary>
    /// Collision radius: 0.5 in flight, widened to ROCKET_BLAST_RANGE on the frame it explodes.
    /// </summary>
    private float rocketrange;
    private float ROCKET_BLAST_RANGE = 2;

    private Vector2 focus = new Vector2(0, 0);

    /// <summary>
    /// Stores identity and side, leaves the rocket inactive, then reloads field limits and flight
    /// settings through resetRocket.
    /// </summary>
    public void Init(IKillable parentval, int id, bool istheplayerval, bool isAxisval, bool isHumanval, Vector2 startposval, int intellevel)
    {
        globals = Globals.Instance;

        myid = id;

        isPlayer = istheplayerval;
        isAxis = isAxisval;
        isHuman = isHumanval;
        startpos = startposval;
        isActive = false;

        resetRocket(intellevel);

        parentplane = parentval;
    }

    /// <summary>
    /// Puts the rocket back at its start with a side-dependent heading and a random waypoint inside
    /// the last-loaded field limits, inactive.
    /// </summary>
    public void restartTutorial() {
        pos = startpos;
        angle = isAxis ? 270f : 90f;

        // The camera lags the heading by 10 degrees; becomePlayer and resetRocket use the same
        // offset.
        camerarot = angle - 10f;
        life = lifestart;

        waypointx = randomNumber(-fieldxlimit, fieldxlimit);
        waypointy = randomNumber(-fieldylimit, fieldylimit);

        smoking = false;
        exploded = false;
        currentenemy = null;
        isActive = false;
    }

    public void stopBeingPlayer()
    {
        isPlayer = false;
        isHuman = false;
    }

    /// <summary>
    /// Hands input and camera following to this rocket; smoke stops until the next launch sets it
    /// again.
    /// </summary>
    public void becomePlayer()
    {
        isPlayer = true;
        isHuman = true;
        camerarot = angle - 10f;
        smoking = false;
    }

    /// <summary>
    /// Takes limits from LevelManagement first, then from the tutorial manager; if neither exists
    /// the previous limits stay in place.
    /// </summary>
    public void setFieldLimits() {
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

    /// <summary>
    /// Restores flight defaults: axis heading 270 and allies heading 90, speed 35, turn factor 9,
    /// and blast range and damage back to 2 and 50.
    /// </summary>
    public void resetRocket(int intellevel)
    {
        setFieldLimits();

        getbackinfield = false;

        currentenemy = null;

        angle = isAxis ? 270 : 90;
        camerarot = angle - 10f;
        velocity = 35f;
        turnangle = 9f;
        pos = startpos;

        animframe = 30;
        smoking = false;

        exploded = false;
        isActive = false;
        doexploderocket = false;
        rocketlaunchclear = true;
        ROCKET_BLAST_RANGE = 2;
        bulletdamage = 50;

        firerange1 = 3;
    }

    /// <summary>
    /// Holds only between a launch and the detonation, because detonation clears isActive and sets
    /// exploded.
    /// </summary>
    public bool isAlive()
    {
        return !exploded && isActive;
    }

    public Vector2 getPos()
    {
        return pos;
    }

    public Vector2 getFocus() { return focus; }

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

    /// <summary>
    /// Constant replies, so anything treating the rocket as a plane never sees it crash.
    /// </summary>
    public float getChrashing()
    {
        return 0;
    }

    /// <summary>
    /// On mobile with accelerometer input, tilts inside plus or minus 0.3 give no turn. Other input
    /// is clamped to plus or minus 1, scaled by frame time, and stored by doAddAngle for the next
    /// update; for example, h 1 at 0.02 s per frame gives 1 times 9, a 9-degree turn request.
    /// </summary>
    public void MoveHorizontal(float h)
    {
        if (globals.ismobile )
        {
            if (globals.useaccelero && h > -0.3f && h < 0.3f)
            {
                doAddAngle(0);

                return;
            }

        }

        if (h > 1.0f) { h = 1.0f; } else if (h < -1.0f) { h = -1.0f; }

        doAddAngle(h * (Time.deltaTime * 50));
    }
    public void MoveVertical(float v)
    {
    }

    /// <summary>
    /// True while inside the field. For a human-steered rocket, the first frame outside (counter
    /// still 0) returns false, and updatePlayer detonates it. An AI rocket instead sets
    /// getbackinfield, which suppresses detonation and makes updateIntel head for (0,0). Back
    /// inside, the counter and the flag reset.
    /// </summary>
    public bool inFieldBounds(float addanimdelay)
    {
        if (pos.x < -fieldxlimit || pos.x > fieldxlimit || pos.y < -fieldylimit || pos.y > fieldylimit)
        {
            if (isHuman) {
                if (disablefieldcheck == 0)
                {
                    disablefieldcheck += addanimdelay;
                    return false;
                }
                    

                if (disablefieldcheck < DISABLEFIELDCHECK) { disablefieldcheck += addanimdelay; }

                // While the counter is below 495 the rocket counts as in bounds; from 495 up to
                // just under 500 it is moved to the origin and the counter restarts.
                if (disablefieldcheck < DISABLEFIELDCHECK - 5)
                {
                    return true;
                }

                if (disablefieldcheck < DISABLEFIELDCHECK)
                {
                    pos.x = 0; pos.y = 0;
                    disablefieldcheck = 0;
                }
            }
            else
            {
                getbackinfield = true;
            }

            return false;

        }

        disablefieldcheck = 0;
        getbackinfield = false;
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
        return true;
    }

    public void setEnemy(IKillable enemy)
    {
        currentenemy = enemy;
    }
    public IKillable getEnemy()
    {
        return currentenemy;
    }
    /// <summary>
    /// Each call uses up the launch gate until rocketLaunchClear. Calling while already flying
    /// detonates the rocket and returns false. With no rockets left (arockets 0 or less) it returns
    /// true without launching.
    /// </summary>
    public bool doLaunch(float playtime, int arockets, float angleval, Vector2 posval, IKillable enemy)
    {
        if (!rocketlaunchclear) return false;
        rocketlaunchclear = false;

        if (isActive)
        {
            
            doexploderocket = true;
            return false;
        }
        if (arockets > 0)
        {
            rocketlaunchtime = playtime;
            // Drops the shared time speed to 0.2 for the flight; on detonation a player rocket
            // sets fastcameralerp back to 100.
            globals.timespeed = 0.2f;
            globals.fastcameralerp = 0;

            angle = angleval;
            currentenemy = enemy;
            isActive = true;

            currentenemy = enemy;
            pos = posval;
            smoking = true;
            doexploderocket = false;
            rocketrange = 0.5f;
            // Player and human status come from the parent, so the player's rocket takes camera
            // focus and manual steering.
            isPlayer = parentplane.isThePlayer(); isHuman = isPlayer;
        }

         return true;
    }

    public void rocketLaunchClear()
    {
        rocketlaunchclear = true;
    }

    /// <summary>
    /// Doubles blast radius and damage, and repeated calls compound until resetRocket: one call
    /// gives 4 and 100, two give 8 and 200.
    /// </summary>
    public void doElectricShock()
    {
        ROCKET_BLAST_RANGE *= 2;
        bulletdamage *= 2;
    }

    /// <summary>
    /// Circle test of the target's radius against rocketrange. On contact the target receives
    /// doRocketHit with this rocket, and the blast follows on the next update.
    /// </summary>
    public bool checkCollision(IKillable enemyval, Vector2 posval, float radiusval)
    {
        if (CollisionObject.Instance.CircleCircle(radiusval, posval.x, posval.y, rocketrange, pos.x, pos.y))
        {
            enemyval.doRocketHit(this);
            doexploderocket = true;

            return true;
        }

        return false;
    }

    public bool checkCollision(IShootable enemyval, Vector2 posval, float radiusval)
    {
        if (CollisionObject.Instance.CircleCircle(radiusval, posval.x, posval.y, rocketrange, pos.x, pos.y))
        {
            enemyval.doRocketHit(this);
            doexploderocket = true;

            return true;
        }

        return false;
    }

    public void MUpdate(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        if (!isActive) return;

        // Renders only after the flight update, so the sprite frame matches this frame's animation
        // toggle.
        updatePlayer(timespeed, playtime, enemies, alliesPID, axisPID);
        renderLayer1();
    }

    private void updatePlayer(float timespeed, float playtime, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        // Frame-rate-scaled tick: at 0.02 s per frame and time speed 1 it is 1 per frame.
        float animdelaydif = (Time.deltaTime * 50) * timespeed;
        float animdelaydiffast = (animdelaydif * 0.5f) * timespeed;
        float smokesize = 0.75f;

        if (isActive)
        {
            // Self-destruct 10 playtime units after launch.
            if (playtime > rocketlaunchtime + 10)
            {
                doexploderocket = true;
            }

            // Human rockets turn by the angle stored from MoveHorizontal; others steer themselves.
            if (isHuman)
            {
                addAngle(timespeed, doaddangle);
            }
            else
            {
                updateIntel(timespeed, enemies, alliesPID, axisPID);
            }

            // Heading is in degrees with 0 along +x; at 90 degrees and speed 35 this gives (0,
            // 35).
            velocityx = Mathf.Cos(angle * DEG2RAD) * velocity;
            velocityy = Mathf.Sin(angle * DEG2RAD) * velocity;

            velocitynormal.x = velocityx;
            velocitynormal.y = velocityy;
            velocitynormal.Normalize();

            // The camera velocity blends 75 percent of the new velocity with 25 percent of the
            // previous one, then scales by time speed.
            velocityxcam = ((velocityx * 0.75f) + (velocityxcam * 0.25f)) * timespeed;
            velocityycam = ((velocityy * 0.75f) + (velocityycam * 0.25f)) * timespeed;

            pos.x += velocityx * Time.deltaTime * timespeed;
            pos.y += velocityy * Time.deltaTime * timespeed;

            if (isPlayer)
            {
                CameraManagement.Instance.setPos(this);
            }

            // Detonation sets exploded and inactive but lets this pass finish, and the widened
            // rocketrange then feeds the collision loop below, so the blast radius applies to
            // enemies on this same frame.
            if (doexploderocket)
            {
                ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, this, PARTICLE_PLANEEXPLOSION, pos, new Vector2(velocityx * timespeed * 0.1f, velocityy * timespeed * 0.1f), 3.5f, 1f, 1, 2f);

                if (!globals.nosfx && onCamera) AudioManagement.Instance.playExplosion();
                
                smoking = false;
                exploded = true;
                isActive = false;

                CameraManagement.Instance.setRumble(2, 0);
                doexploderocket = false;

                rocketrange = ROCKET_BLAST_RANGE;

                if (isPlayer)
                {
                    globals.fastcameralerp = 100;
                    parentplane.setIndicator();
                }
                
            }

            int[] checkenemies;
            // Enemy ids come from the opposite side's list and index into enemies; dead or
            // launching planes are skipped.
            if (isAxis) checkenemies = alliesPID;
            else checkenemies = axisPID;

            int countenemieshitbyrocket = 0;

            foreach (int cplane in checkenemies)
            {
                if (enemies[cplane].isAlive() && !enemies[cplane].isLaunching())
                {
                    if (CollisionObject.Instance.CircleCircle(0.5f, enemies[cplane].getPos().x, enemies[cplane].getPos().y, rocketrange, pos.x, pos.y))
                    {
                        // Hits are credited to the launching plane, and only hits that doRocketHit
                        // confirms are counted.
                        if (enemies[cplane].doRocketHit(parentplane))
                            countenemieshitbyrocket++;

                        doexploderocket = true;
                    }
                }
            }

            // A player rocket that confirms 2 to 4 hits in one pass unlocks one achievement, and 5
            // or more unlocks the other.
            if (isPlayer && countenemieshitbyrocket > 1)
            {
                if (countenemieshitbyrocket >= 5) {
                    GooglePlayServicesManagement.Instance.unlockAchievement("YOUR_ROCKET_ARMY_ACHIEVEMENT_ID");
                } else
                {
                    GooglePlayServicesManagement.Instance.unlockAchievement("YOUR_CLOSE_ENCOUNTER_ACHIEVEMENT_ID");
                }
            }

            // With a tick of 1, animdelay passes 2 on the third frame, so the sprite alternates
            // roughly every three frames.
            if (animdelay > animdelaymax)
            {
                animdelay = 0;

                if (animframe == 30) { animframe = 31; } else { animframe = 30; }
            }
            else
            {
                animdelay += animdelaydif;
            }

        }

        // Smoke spawns half a unit behind the rocket along its unit heading, once the accumulated
        // tick passes 0.35.
        if (smoking)
        {
            smokedelay += animdelaydif;

            if (smokedelay > smokedelaymax)
            {

                int zval = 3;

                Vector2 pnew = pos - velocitynormal * 0.5f;

                ParticleManagement.Instance.newParticle(PARTICLE_SMOKE, this, PARTICLE_SMOKE, pnew, new Vector2(velocityx, velocityy), smokesize, angle, zval, 1.5f);
                
                smokedelay = 0;
            }
        }

        // Out of bounds triggers detonation unless the AI return-to-field mode is on.
        if (!inFieldBounds(animdelaydif) && !getbackinfield) { doExplode(); }
    }

    public void renderLayer1()
        { planeframe = animframe; }
    public float isCrashing() { return 0; }
    public bool isCrashed() { return false; }

    public bool isExploded() {
        return exploded;
    }

    public bool stillRender(float playtime) {
        if (exploded) return false;

        return true;
    }

    public void setFrame(int frame) {  }

    public void setFire(bool val)
    {
    }

    public bool getFire() { return false; }

    public void hasKilled(bool bigkill = false) {
        parentplane.hasKilled(bigkill);
    }

    public bool hasUfoUpgrade() {
        return false;
    }

    public int myId() {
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

    public float getBulletDamage()
    {
        return bulletdamage;
    }

    /// <summary>
    /// Reads and clears a one-shot rumble request.
    /// </summary>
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
        doaddangle = val * turnangle;
    }

    /// <summary>
    /// Positive values lower the angle (clockwise), scaled by time speed. When the angle wraps past
    /// 0 or 360, camerarot shifts by the same 360 so the 10 percent lerp does not swing the long
    /// way round.
    /// </summary>
    public void addAngle(float timespeed, float val)
    {
        float animdelaydif = (Time.deltaTime * 50) * timespeed;

        angle -= val * timespeed;
        if (isPlayer) { camerarot = Mathf.Lerp(camerarot, angle, 0.1f); }

        if (angle > 360f)
        {
            angle -= 360f;
            camerarot -= 360f;
        }
        else if (angle < 0f)
        {
            angle += 360f;
            camerarot += 360f;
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

    public void doTurn(bool doleft = false)
    {

    }
    public void doLooping()
    {
    }
    public void setBoost(bool val)
    {
    }

    /// <summary>
    /// Bullets and rockets never damage the rocket itself.
    /// </summary>
    public bool doHit(IKillable enemy)
    {
        return false;
    }

    public bool doRocketHit(IKillable enemy)
    {
        return false;
    }

    public void setIndicator()
    {
    }

    public void doLaunch(int intellevel, int xb35id, IKillable enemy)
    {

    }

    public float getRocketDamage()
    {
        return getBulletDamage();
    }

    public float getRocketY()
    {
        return pos.y;
    }

    public void setAchievement7()
    {
        //Do Nothing
    }

    public void setAchievement9()
    {
        //Do Nothing
    }

    public void queuAchievement(int a)
    {
        //Do Nothing
    }

    public bool isLaunching()
    {
        return false;
    }

    public void doCrash(float playtime)
    {

    }

    public void doExplode() {

        doexploderocket = true;
    }

    /// <summary>
    /// Clears the flight flags but turns smoke on, so the next flight smokes even without doLaunch.
    /// </summary>
    public void doReset() {

        exploded = false;
        isActive = false;
        smoking = true;
    }

    public bool isFlying()
    {
        return !exploded && isActive;
    }

    /// <summary>
    /// Maps degrees to quadrants 1 to 4 by 90-degree bands; anything outside [0, 360) gives -1.
    /// </summary>
    public int getQuadrant(float a)
    {
        if (a >= 0 && a < 90) return 1;
        if (a >= 90 && a < 180) return 2;
        if (a >= 180 && a < 270) return 3;
        if (a >= 270 && a < 360) return 4;

        return -1;
    }

    public float getAngle()
    {
        return angle;
    }

    private float randomNumber(float low = 0, float high = 1)
    {
        return UnityEngine.Random.Range(low, high);
    }

    /// <summary>
    /// Signed turn from vector a to vector b in degrees, kept within plus or minus 180. With a at
    /// (0,0), Atan2 gives 0 for a, so the result is b's bearing; for b = (0,1) that is 90.
    /// </summary>
    public float getAngleBetween(float ax, float ay, float bx, float by)
    {
        float angle1 = Mathf.Atan2(ay, ax);
        float angle2 = Mathf.Atan2(by, bx);

        angle1 *= RAD2DEG;
        angle2 *= RAD2DEG;

        float diffangle = angle2 - angle1;

        if (diffangle > 180f) { diffangle = diffangle - 360f; }
        if (diffangle < -180f) { diffangle = diffangle + 360f; }

        return diffangle;
    }

    public void addExperience (int val) {

        if (val == 2) return;
    }

    public void addScore(int val) {
    }

    public int getScore()
    {
        return 0;
    }
    public void setScore(int val)
    {
    }

    public float getLife()
    {
        return 0;
    }

    public void setLife(float val)
    {
    }

    public float getLifestart()
    {
        return lifestart;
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
        return planeframe;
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
    /// Waypoint is the origin in return-to-field mode, otherwise the current enemy, or (0,0) when
    /// there is none. A target that is dead or inactive is dropped, and no steering happens that
    /// frame.
    /// </summary>
    public void updateIntel(float timespeed, IKillable[] enemies, int[] alliesPID, int[] axisPID)
    {
        if (getbackinfield)
        {
            waypointx = 0;
            waypointy = 0;
        }
        else
        {
            float enemyposx = 0; float enemyposy = 0;

            if (currentenemy != null)
            {
                if (!currentenemy.isAlive() || !currentenemy.getActive()) {
                    currentenemy = null; return;
                }

                enemyposx = currentenemy.getPos().x; enemyposy = currentenemy.getPos().y;

                // Proximity fuse: detonate when a circle of radius firerange1 (3), centred
                // firerange1 ahead along the heading, meets a radius-1 circle around the target.
                if (!doexploderocket)
                    doexploderocket = (currentenemy.isAlive() && CollisionObject.Instance.CircleCircle(1, enemyposx, enemyposy, firerange1, pos.x + velocitynormal.x * firerange1, pos.y + velocitynormal.y * firerange1));
            }

            waypointx = enemyposx; waypointy = enemyposy;
        }
        float edif_angle = getAngleBetween(0, 0, waypointx - pos.x, waypointy - pos.y); if (edif_angle < 0) edif_angle += 360;

        // l1diff is the counter-clockwise gap from heading to bearing and l2diff the clockwise
        // gap, both truncated to whole degrees; for heading 90 and bearing 120, l1diff is 30 and
        // l2diff is 330.
        int l1diff = (int) (edif_angle - angle); if (l1diff < 0) l1diff += 360; if (l1diff > 360) l1diff -= 360;
        int l2diff = (int) (angle - edif_angle); if (l2diff < 0) l2diff += 360; if (l2diff > 360) l2diff -=360;

        // This builds a ±2 degree band around the target bearing. After the swap, edif_anglep2 is
        // the lower edge: a target at 90 gives 88 to 92. A band that wraps past 0/360 (a target
        // at 1 gives 3 to 359) holds the headings outside it, so the test is turned round.
        float edif_anglep2 = edif_angle + 2; if (edif_anglep2 > 360) edif_anglep2 -= 360;
        float edif_anglem2 = edif_angle - 2; if (edif_anglem2 < 0) edif_anglem2 += 360;
        if (edif_anglep2 > edif_anglem2)
        {
            float tmp = edif_anglep2;
            edif_anglep2 = edif_anglem2;
            edif_anglem2 = tmp;
        }
        bool inband = (angle > edif_anglep2 && angle < edif_anglem2) != (edif_anglem2 - edif_anglep2 > 180);

        // Outside the band, the rocket turns toward the smaller gap at about one degree per tick;
        // with l2diff 330 and l1diff 30 it turns counter-clockwise.
        if (l2diff < l1diff)
        {
            if (inband) { }
            else
            {
                addAngle(timespeed, (Time.deltaTime * 50));
                return;
            }
        }
        if (l2diff > l1diff)
        {
            if (inband) { }
            else
            {
                addAngle(timespeed, -(Time.deltaTime * 50));
                return;
            }
        }

        // Inside the band, or when both gaps are equal, a stronger turn (times turnangle) is
        // applied when the heading lies in the 180 to 360 half while the waypoint is above, or in
        // the other half while it is below.
        if (angle >= 180 && waypointy > pos.y)
        {
            addAngle(timespeed, -(Time.deltaTime * 50) * turnangle);
        }
        else if (angle < 180 && waypointy < pos.y)
        {
            addAngle(timespeed, (Time.deltaTime * 50) * turnangle);
        }

        // A zero turn still runs the wrap and camera lerp in addAngle.
        addAngle(timespeed, 0);
    }
}
