/*
 * Simulates one pooled particle, which is an explosion, a plane explosion, a smoke puff or one of
 * seven bullet kinds, chosen by an integer type. setParticle revives an inactive particle and sets
 * its frames, scaling and velocity for that type. update then advances it each frame until it
 * marks itself inactive, after which it can be handed out again. For bullets, a collision method
 * tests an enemy, scores the owner and calls doBulletHit, which turns the bullet into a short hit
 * animation. Renderers read the frame, position, scale, angle and layer through the getters.
 */
using UnityEngine;
using UnityEngine.UI;
public class Particle {
    /// <summary>
    /// Degrees-to-radians factor (pi/180). Angles are held in degrees and converted only when a
    /// velocity is built.
    /// </summary>
    private const float DEG2RAD = 0.0174532924f;
    private const int PARTICLE_EXPLOSION = 0;
    private const int PARTICLE_PLANEEXPLOSION = 1;
    private const int PARTICLE_SMOKE = 2;
    private const int PARTICLE_BULLET = 3;
    private const int PARTICLE_XB35BULLET = 4;
    private const int PARTICLE_ZEPBULLET = 5;
    private const int PARTICLE_UFOBULLET = 6;
    private const int PARTICLE_ELECTRICBULLET = 7;
    private const int PARTICLE_GREENBULLET = 8;
    private const int PARTICLE_REDBULLET = 9;
    /// <summary>
    /// Arming threshold: a bullet's doesharm grows by tm each update, and it can hit only once
    /// doesharm exceeds 3. At 50 fps and timespeed 1 that takes four updates.
    /// </summary>
    private const float DOESHARM = 3.0f;
    private float animdelaymax = 3.0f;
    /// <summary>
    /// Receives the score for hits, and supplies the crash data ParticleManagement uses to place
    /// explosions on screen.
    /// </summary>
    IKillable owner;
    /// <summary>
    /// The last killable target this bullet hit. It is cleared on every reuse and ends the hit
    /// animation early if that target dies.
    /// </summary>
    IKillable myenemy;
    int type;
    bool active;
    Vector2 velocity;
    float speed;
    float angle;
    Vector2 position;
    //animatie
    bool animated;
    /// <summary>
    /// Sprite index handed to the renderer. For bullets it starts at a per-kind flight value and
    /// only advances once a hit has set animated.
    /// </summary>
    int anim;
    int animstart;
    int animend;
    /// <summary>
    /// Accumulates tm. A frame advances when it passes animdelaymax, and it is then reset to zero.
    /// </summary>
    float animdelay;
    bool scaling;
    float scale;
    float scalemax;
    /// <summary>
    /// For smoke this is the growth in scale per second. Bullets reuse it as a count of updates
    /// lived.
    /// </summary>
    float scalespeed;
    int onlayer;
    float doesharm;
    float friction;
    /// <summary>
    /// Starts inactive so ParticleManager.nextParticle can hand it out.
    /// </summary>
    public Particle() {
        active = false;
    }
    /// <summary>
    /// Revives this particle as the given type. Fields that a type's case does not set keep their
    /// values from the particle's previous use.
    /// </summary>
    public void setParticle(IKillable ownerval, int typeval, Vector2 pos, Vector2 vel, float scaleval = 1.0f, float angleval = 1.0f, int onlayerval = 1, float scalemaxval = 2f) {
        // Cleared so that the end-on-death check in update only follows a target hit during this
        // use.
        myenemy = null;
        type = typeval;
        active = true;
        scale = scaleval;
        scalemax = scalemaxval;
        angle = angleval;
        owner = ownerval;
        position = pos;
        onlayer = onlayerval;
        switch (type) {
        case PARTICLE_EXPLOSION:
            animated = true;
            scaling = false;
            animstart = 1;
            anim = animstart;
            animend = 23;
            animdelaymax = 3.0f;
            velocity = vel;
            friction = 0.9f;
            speed = 1.0f;
            break;
        case PARTICLE_PLANEEXPLOSION:
            animated = true;
            scaling = true;
            animstart = 1;
            anim = animstart;
            animend = 23;
            animdelaymax = 3.0f;
            velocity = vel;
            friction = 0.9f;
            speed = 1.0f;
            break;
        case PARTICLE_SMOKE:
            animated = false;
            // Smoke starts 0.6 smaller than requested and grows until it reaches scalemax. With
            // scaleval 1 and scalemax 2 it starts at 0.4 and lives 1.6 / 0.5 = 3.2 seconds.
            scale -= 0.6f;
            scaling = true;
            scalespeed = 0.5f;
            animstart = 23;
            anim = animstart;
            animend = 23;
            animdelaymax = 3.0f;
            velocity = vel;
            friction = 0.9f;
            speed = 1.0f;
            break;
        case PARTICLE_BULLET:
            // doesharm restarts at zero, so every reused bullet must arm again. animstart 24 to
            // animend 27 is the hit animation played after doBulletHit, while anim holds the frame
            // shown in flight.
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            anim = 24;
            animend = 27;
            animdelaymax = 1f;
            speed = 20.0f;
            // Velocity in units per second along the angle. Angle 90 with speed 20 gives about (0,
            // 20).
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            friction = 0.9f;
            break;
        case PARTICLE_GREENBULLET:
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            // The flight frame 36 lies above animend. anim stays there while flying and is reset
            // to animstart by doBulletHit.
            anim = 36;
            animend = 27;
            animdelaymax = 1f;
            speed = 20.0f;
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            friction = 0.9f;
            break;
        case PARTICLE_REDBULLET:
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            anim = 35;
            animend = 27;
            animdelaymax = 1f;
            speed = 20.0f;
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            friction = 0.9f;
            break;
        case PARTICLE_XB35BULLET:
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            anim = 28;
            animend = 27;
            animdelaymax = 1f;
            speed = 13.0f;
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            // Moves the spawn point six frames of travel ahead. At speed 13 and deltaTime 0.02
            // that is 13 × 0.02 × 6 = 1.56 units.
            position += (velocity * Time.deltaTime) * 6.0f;
            friction = 0.9f;
            break;
        case PARTICLE_ZEPBULLET:
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            anim = 29;
            animend = 27;
            animdelaymax = 1f;
            speed = 15.0f;
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            // Four frames of travel ahead. At speed 15 and deltaTime 0.02 that is 1.2 units.
            position += (velocity * Time.deltaTime) * 4.0f;
            friction = 0.9f;
            break;
        case PARTICLE_UFOBULLET:
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            anim = 34;
            animend = 27;
            animdelaymax = 1f;
            speed = 20.0f;
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            // One frame's worth of travel ahead of the given position.
            position += (velocity * Time.deltaTime);
            friction = 0.9f;
            break;
        case PARTICLE_ELECTRICBULLET:
            doesharm = 0f;
            animated = false;
            scaling = false;
            scalespeed = 0f;
            animstart = 24;
            anim = 32;
            animend = 27;
            animdelaymax = 1f;
            speed = 20.0f;
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            position += (velocity * Time.deltaTime);
            friction = 0.9f;
            break;
        }
    }
    /// <summary>
    /// Advances one frame; inactive particles are left untouched. tm rescales deltaTime to 50 steps
    /// per second times timespeed, so at 50 fps and timespeed 1 tm is 1. A 3.0 delay then moves the
    /// animation one frame every fourth update.
    /// </summary>
    public void update(float timespeed) {
        if (active) {
            float tm = Time.deltaTime * 50 * timespeed;
            switch (type) {
            case PARTICLE_PLANEEXPLOSION:
                // Only plane explosions drift. Plain explosions keep their spawn position even
                // though they store vel.
                position += (velocity * Time.deltaTime) * timespeed;
                if (animated) {
                    animdelay += tm;
                    if (animdelay > animdelaymax) {
                        animdelay = 0f;
                        anim++;
                        // The test adds animstart to anim, which also begins at animstart, so with
                        // start 1 and end 23 it ends when anim passes 22, after 22 steps.
                        if (animstart + anim > animend) {
                            active = false;
                            anim = animend - 1;
                        }
                    }
                }
                break;
            case PARTICLE_EXPLOSION:
                if (animated) {
                    animdelay += tm;
                    if (animdelay > animdelaymax) {
                        animdelay = 0f;
                        anim++;
                        if (animstart + anim > animend) {
                            active = false;
                            anim = animend - 1;
                        }
                    }
                }
                break;
            case PARTICLE_SMOKE:
                if (animated) {
                    animdelay += tm;
                    if (animdelay > animdelaymax) {
                        animdelay = 0f;
                        anim++;
                        if (animstart + anim > animend) {
                            active = false;
                            anim = animend - 1;
                        }
                    }
                }
                if (scaling) {
                    // Smoke never moves. Its growth uses raw deltaTime, so its lifetime ignores
                    // timespeed.
                    scale += scalespeed * Time.deltaTime;
                    if (scale >= scalemax) {
                        active = false;
                    }
                }
                break;
            case PARTICLE_BULLET:
            case PARTICLE_GREENBULLET:
            case PARTICLE_REDBULLET:
            case PARTICLE_XB35BULLET:
            case PARTICLE_ZEPBULLET:
            case PARTICLE_UFOBULLET:
            case PARTICLE_ELECTRICBULLET:
                // Arming is counted in tm, so it follows timespeed.
                doesharm += tm;
                position += (velocity * Time.deltaTime) * timespeed;
                // Counts updates rather than time. A bullet that has not hit goes inactive on its
                // 251st update, about five seconds at 50 fps whatever timespeed is.
                scalespeed++;
                if (scalespeed > 250.0f && !animated) {
                    active = false;
                }
                if (animated) {
                    // myenemy is set only by the IKillable collision overload. When that target is
                    // no longer alive, the hit animation stops at once.
                    if (myenemy != null && !myenemy.isAlive()) {
                        active = false;
                        break;
                    }
                    animdelay += tm;
                    if (animdelay > animdelaymax) {
                        animdelay = 0f;
                        anim++;
                        // anim is compared directly here. From 24 it steps through 25, 26 and 27
                        // and ends on reaching 28, with each step taken when animdelay passes 1
                        // (every second update at 50 fps). Resetting scalespeed clears the
                        // lifetime count.
                        if (anim > animend) {
                            active = false;
                            anim = animstart;
                            scalespeed = 0f;
                        }
                    }
                }
                break;
            }
        }
    }
    public bool isActive() {
        return active;
    }
    /// <summary>
    /// Tests this bullet against a killable enemy, with circles of radius 0.5 around both. A touch
    /// counts only when doHit accepts it. The owner then scores 5 and the enemy is remembered.
    /// </summary>
    public void collisionBulletEnemy(IKillable enemy) {
        // Only a live, armed bullet that has not hit yet can hit; one playing its hit animation
        // stays active but does no further damage.
        if (active && !animated && doesharm > DOESHARM) {
            if (CollisionObject.Instance.CircleCircle(0.5f,position.x,position.y,0.5f ,enemy.getPos().x,enemy.getPos().y)) {
                if (enemy.doHit(owner)) {
                    owner.addScore(5);
                    myenemy = enemy;
                    doBulletHit(enemy.getPos(), enemy.getAngle(), owner.isThePlayer());
                }
            }
        }
    }
    /// <summary>
    /// Same test for shootable targets. The target is not stored, so what happens to it later does
    /// not end the hit animation.
    /// </summary>
    public void collisionBulletEnemy(IShootable enemy) {
        if (active && !animated && doesharm > DOESHARM) {
            if (CollisionObject.Instance.CircleCircle(0.5f, position.x, position.y, 0.5f, enemy.getPos().x, enemy.getPos().y)) {
                if (enemy.doHit(owner)) {
                    owner.addScore(5);
                    doBulletHit(enemy.getPos(), enemy.getAngle(), owner.isThePlayer());
                }
            }
        }
    }
    /// <summary>
    /// Turns a flying bullet into its hit animation once. Later calls do nothing because animated
    /// is already set.
    /// </summary>
    public void doBulletHit(Vector2 enemypos, float enemyangle, bool ownerIsPlayer) {
        if (!animated) {
            animated = true;
            anim = animstart;
            speed = 5.0f;
            // Numeric average of the two angles in degrees. A bullet at 0 hitting an enemy at 90
            // gets 45, and the debris then moves that way at speed 5.
            angle = Mathf.Lerp(angle, enemyangle, 0.5f);
            velocity.x = Mathf.Cos(angle * DEG2RAD) * speed;
            velocity.y = Mathf.Sin(angle * DEG2RAD) * speed;
            // Jumps three quarters of the way to the enemy. From (0,0) toward (4,0) it lands at
            // (3,0).
            position = Vector2.Lerp(position, enemypos, 0.75f);
            if (ownerIsPlayer)
            {
                Globals.Instance.bulletshit++;
                // The 1f factor forces float division, so 30 hits from 120 shots logs 25%.
                Debug.Log("shot: " + Globals.Instance.bulletsshot + "hit: " + Globals.Instance.bulletshit+" ac: "+((1f*Globals.Instance.bulletshit/Globals.Instance.bulletsshot)*100)+"%");
            }
        }
    }
    public Vector2 getPos() {
        return position;
    }
    public float getAngle() {
        return angle;
    }
    public int getAnimationFrame() {
        return anim;
    }
    public float getScale() {
        return scale;
    }
    public float getScaleMax() {
        return scalemax;
    }
    public void setOnWhatLayer(int val) {
        onlayer = val;
    }
    public int getOnWhatLayer() {
        return onlayer;
    }
    public IKillable getOwner() {
        return owner;
    }
    /// <summary>
    /// Lets the manager drop a particle early, as it does for the player's bullets that leave the
    /// view.
    /// </summary>
    public void setActive(bool v)
    {
        active = v;
    }
}
