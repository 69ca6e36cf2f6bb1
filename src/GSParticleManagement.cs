/*
 * Draws pooled particle effects and bullets each frame by copying the state of logical particles
 * onto a fixed set of reused sprite objects. Four GSParticleManager instances hold the simulation
 * state for explosions, smoke, allied bullets and axis bombs, and newParticle routes each new
 * particle to one of them by type code. Init must run before MUpdate, because it fills the three
 * GameObject pools and their cached SpriteRenderers and records each layer's z depth. Each MUpdate
 * first resolves allied bullets against axis bombs, then hides every pool object used in the
 * previous frame and hands out pool slots to particles that are active and within camera range.
 */
using UnityEngine;

public class GSParticleManagement
{
    /// <summary>
    /// Type codes passed to newParticle. The bomb codes 4 to 7 all go to the axis manager, and a
    /// code with no case in the switch, such as 1, creates nothing.
    /// </summary>
    private const int PARTICLE_EXPLOSION = 0;
    private const int PARTICLE_SMOKE = 2;
    private const int ALLIES_BULLET = 3;
    private const int AXIS_SMALLBOMB = 4;
    private const int AXIS_MEDIUMBOMB = 5;
    private const int AXIS_BIGBOMB = 6;
    private const int AXIS_HUGEBOMB = 7;

    /// <summary>
    /// Each constructor call sets this to the newest instance, so a second construction replaces
    /// the first as the shared one.
    /// </summary>
    public static GSParticleManagement Instance { get; private set; }
    private AnimationFramePicker afp;
    // Pooling
    private const int A_PARTICLE_EXPLOSION = 10;
    private const int A_PARTICLE_SMOKE = 100;
    private const int A_PARTICLE_BULLET = 100;
    /// <summary>
    /// Count of pool slots handed out this frame. Slots 0 up to this count are the visible ones,
    /// and the next MUpdate hides them again.
    /// </summary>
    int aexplosionactive;
    int asmokeactive;
    int abulletactive;
    GameObject[] explosionpool = new GameObject[A_PARTICLE_EXPLOSION];
    SpriteRenderer[] sr_explosionpool = new SpriteRenderer[A_PARTICLE_EXPLOSION];
    GameObject[] smokepool = new GameObject[A_PARTICLE_SMOKE];
    SpriteRenderer[] sr_smokepool = new SpriteRenderer[A_PARTICLE_SMOKE];
    GameObject[] bulletpool = new GameObject[A_PARTICLE_BULLET];
    SpriteRenderer[] sr_bulletpool = new SpriteRenderer[A_PARTICLE_BULLET];
    GameObject prefab_explosion;
    GameObject prefab_smoke;
    GameObject prefab_bullet;
    GameObject layer_explosions;
    GSParticleManager alliesbullets = new GSParticleManager(50);
    GSParticleManager axisbullets = new GSParticleManager(50);
    GSParticleManager smoke = new GSParticleManager(A_PARTICLE_SMOKE);
    GSParticleManager explosion = new GSParticleManager(A_PARTICLE_EXPLOSION);
    // We currently use a global position for the particles.
    float explosionposz;
    GameObject layer_smoke;
    float smokeposz;
    GameObject layer_bullets;
    float bulletposz;

    public GSParticleManagement()
    {
        if (GSParticleManagement.Instance != null && GSParticleManagement.Instance != this)
        {
        }
        GSParticleManagement.Instance = this;
    }

    public AnimationFramePicker getAFP()
    {
        return this.afp;
    }

    /// <summary>
    /// One prefab serves all three pools. Each instance is parented under its layer and
    /// deactivated, and its SpriteRenderer is cached so MUpdate can set frames and colours without
    /// a component lookup every frame.
    /// </summary>
    public void Init(GameObject layer_explosionsval, GameObject layer_smokeval, GameObject layer_bulletsval,
            GameObject prefab_particleval, AnimationFramePicker afpval)
    {
        this.layer_explosions = layer_explosionsval;
        this.layer_smoke = layer_smokeval;
        this.layer_bullets = layer_bulletsval;
        this.prefab_explosion = prefab_particleval;
        this.prefab_smoke = prefab_particleval;
        this.prefab_bullet = prefab_particleval;

        this.afp = afpval;
        // Pooling!
        for (int i = 0; i < A_PARTICLE_EXPLOSION; i++)
        {
            explosionpool[i] = (GameObject)Object.Instantiate(prefab_explosion, new Vector3(0, 0), Quaternion.identity);
            explosionpool[i].transform.parent = layer_explosions.transform;
            explosionpool[i].SetActive(false);
            sr_explosionpool[i] = new SpriteRenderer();
            sr_explosionpool[i] = explosionpool[i].GetComponent<SpriteRenderer>();
        }
        for (int i = 0; i < A_PARTICLE_SMOKE; i++)
        {
            smokepool[i] = (GameObject)Object.Instantiate(prefab_smoke, new Vector3(0, 0), Quaternion.identity);
            smokepool[i].transform.parent = layer_smoke.transform;
            smokepool[i].SetActive(false);
            sr_smokepool[i] = new SpriteRenderer();
            sr_smokepool[i] = smokepool[i].GetComponent<SpriteRenderer>();
        }
        for (int i = 0; i < A_PARTICLE_BULLET; i++)
        {
            bulletpool[i] = (GameObject)Object.Instantiate(prefab_bullet, new Vector3(0, 0), Quaternion.identity);
            bulletpool[i].transform.parent = layer_bullets.transform;
            bulletpool[i].SetActive(false);
            sr_bulletpool[i] = new SpriteRenderer();
            sr_bulletpool[i] = bulletpool[i].GetComponent<SpriteRenderer>();
        }
        // These depths are read once, after pooling. A layer moved in z later is not picked up.
        this.explosionposz = layer_explosions.transform.position.z;
        this.smokeposz = layer_smoke.transform.position.z;
        this.bulletposz = layer_bullets.transform.position.z;
    }

    public void MUpdate(float deltatime, float timespeed,
                        GSCamera cam, GSCollisionObject gscollision, GSUtility gsutility)
    {
        // Collision detection
        checkAlliesBulletsAgainstBombs(gscollision);

        // Pooling
        for (int i = 0; i < aexplosionactive; i++)
        {
            explosionpool[i].SetActive(false);
        }
        aexplosionactive = 0;
        for (int i = 0; i < asmokeactive; i++)
        {
            smokepool[i].SetActive(false);
        }
        asmokeactive = 0;
        for (int i = 0; i < abulletactive; i++)
        {
            bulletpool[i].SetActive(false);
        }
        abulletactive = 0;
        // Explosion array
        bool unusedpool = true;
        for (int i = 0; i < explosion.aparticles; i++)
        {
            if (unusedpool == true)
            {
                if (explosion.particle[i].isActive())
                {
                    GSParticle pexp = explosion.particle[i];

                    pexp.update(deltatime, timespeed, cam, gsutility);

                    Vector2 expv = pexp.getPos();
                    // Off-camera explosions are still updated but take no pool slot. The second
                    // argument is the margin given to onCamera: 2 here, 1 for bullets.
                    if (GSCamera.Instance.onCamera(expv, 2f))
                    {
                        // Pooling of particles
                        explosionpool[aexplosionactive].SetActive(true);
                        float scale = pexp.getScale();
                        explosionpool[aexplosionactive].transform.position = new Vector3(expv.x, expv.y, explosionposz);
                        explosionpool[aexplosionactive].transform.localScale = new Vector3(scale, scale, 0);
                        // The shared frame picker is pointed at this slot's renderer before
                        // ChangeSprite, so the frame is set on the right sprite.
                        afp.setSpriteRenderer(sr_explosionpool[aexplosionactive]);
                        afp.ChangeSprite(pexp.getAnimationFrame());
                        // Pooling of particles

                        aexplosionactive++;
                        // With 10 slots, the tenth on-camera explosion sets the flag, and any
                        // later active explosions are skipped until a following frame.
                        if (aexplosionactive >= A_PARTICLE_EXPLOSION)
                        {
                            unusedpool = false;
                        }
                    }
                }
            }
        }
        // Smoke array
        unusedpool = true;
        int ecounter = 0;
        for (int i = 0; i < smoke.aparticles; i++)
        {
            if (unusedpool == true)
            {
                if (smoke.particle[i].isActive())
                {
                    GSParticle psmo = smoke.particle[i];
                    psmo.update(deltatime, timespeed, cam, gsutility);
                    ecounter++;
                    GSIKillable owner = psmo.getOwner();
                    Vector2 smov = psmo.getPos();

                    if (GSCamera.Instance.onCamera(smov, 2f))
                    {
                        // Pooling of particles
                        smokepool[asmokeactive].SetActive(true);
                        int onWhatLayer = psmo.getOnWhatLayer();
                        smokepool[asmokeactive].transform.position = new Vector3(smov.x, smov.y, smokeposz);
                        float cscale = psmo.getScale();
                        float cscalemax = psmo.getScaleMax();
                        // Opacity falls as scale nears its maximum. With scale 1.5 and max 2,
                        // alpha is 0.5; scale 0.5 gives 1.5, which the next line caps at fully
                        // opaque.
                        float calpha = cscalemax - cscale;
                        if (calpha > 1) { calpha = 1f; }
                        smokepool[asmokeactive].transform.localScale = new Vector3(cscale, cscale, 0);
                        sr_smokepool[asmokeactive].color = new Color(1f, 1f, 1f, calpha);
                        // Pooling of particles					

                        asmokeactive++;
                        if (asmokeactive >= A_PARTICLE_SMOKE)
                        {
                            unusedpool = false;
                        }
                    }
                }
            }
        }
        // Allies bullets array
        unusedpool = true;
        for (int i = 0; i < alliesbullets.aparticles; i++)
        {
            if (unusedpool == true)
            {
                if (alliesbullets.particle[i].isActive())
                {
                    GSParticle pexp = alliesbullets.particle[i];
                    pexp.update(deltatime, timespeed, cam, gsutility);
                    Vector2 expv = pexp.getPos();

                    if (GSCamera.Instance.onCamera(expv, 1f))
                    {
                        // Pooling of particles
                        bulletpool[abulletactive].SetActive(true);
                        bulletpool[abulletactive].transform.position = new Vector3(expv.x, expv.y, bulletposz);
                        // The sprite is rotated about z by the particle angle minus 180 degrees,
                        // so an angle of 180 shows it unrotated.
                        Quaternion q = Quaternion.Euler(0f, 0f, pexp.getAngle() - 180f);
                        bulletpool[abulletactive].transform.rotation = q;
                        afp.setSpriteRenderer(sr_bulletpool[abulletactive]);
                        afp.ChangeSprite(pexp.getAnimationFrame());
                        (sr_bulletpool[abulletactive]).material.SetColor("_Color", Color.white);
                        // Pooling of particles
                        abulletactive++;
                        if (abulletactive >= A_PARTICLE_BULLET)
                        {
                            unusedpool = false;
                        }
                    }
                    else
                    {
                        // Only player-owned allied bullets are retired when they leave camera
                        // range. Other allied bullets stay active off screen.
                        if (pexp.getOwner().isThePlayer() == true)
                        {
                            pexp.setActive(false);
                        }
                    }

                }
            }
        }

        // Axis bullets array
        for (int i = 0; i < axisbullets.aparticles; i++)
        {
            // unusedpool is not reset here, so axis bombs keep filling the same bullet pool after
            // the allied bullets. If allied bullets had filled it, no bomb would be drawn or
            // updated.
            if (unusedpool == true)
            {
                if (axisbullets.particle[i].isActive())
                {
                    GSParticle pexp = axisbullets.particle[i];
                    pexp.update(deltatime, timespeed, cam, gsutility);
                    Vector2 expv = pexp.getPos();

                    if (GSCamera.Instance.onCamera(expv, 1f))
                    {
                        // Pooling of particles
                        bulletpool[abulletactive].SetActive(true);
                        bulletpool[abulletactive].transform.position = new Vector3(expv.x, expv.y, bulletposz);
                        Quaternion q = Quaternion.Euler(0f, 0f, pexp.getAngle() - 180f);
                        bulletpool[abulletactive].transform.rotation = q;
                        afp.setSpriteRenderer(sr_bulletpool[abulletactive]);
                        afp.ChangeSprite(pexp.getAnimationFrame());
                        // doColor picks a red tint, otherwise white. The colour is set every time
                        // because slots are reused.
                        if (pexp.doColor())
                        {
                            (sr_bulletpool[abulletactive]).material.SetColor("_Color", Color.red);
                        }
                        else
                        {
                            (sr_bulletpool[abulletactive]).material.SetColor("_Color", Color.white);
                        }
                        // Pooling of particles
                        abulletactive++;
                        if (abulletactive >= A_PARTICLE_BULLET)
                        {
                            unusedpool = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Routes the request by type to one manager. If that manager has no free slot, the particle is
    /// dropped without notice.
    /// </summary>
    public void newParticle(GSUtility gsutitlity, GSIKillable owner, int type, Vector2 pos, Vector2 vel, float scaleval = 1f, float angleval = 1f, int onlayerval = 1, float scalemaxval = 2f)
    {
        switch (type)
        {
            case PARTICLE_EXPLOSION:
                explosion.makeParticle(gsutitlity, owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
                break;
            case PARTICLE_SMOKE:
                smoke.makeParticle(gsutitlity, owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
                break;
            case ALLIES_BULLET:
                alliesbullets.makeParticle(gsutitlity, owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
                break;
            case AXIS_SMALLBOMB:
            case AXIS_MEDIUMBOMB:
            case AXIS_BIGBOMB:
            case AXIS_HUGEBOMB:
                axisbullets.makeParticle(gsutitlity, owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
                break;
        }
    }

    public void checkAlliesBullets(GSIKillable enemy, GSCollisionObject gscollision)
    {
        alliesbullets.collisionBulletsEnemy(enemy, gscollision);
    }

    public void checkAxisBullets(GSIKillable enemy, GSCollisionObject gscollision)
    {
        axisbullets.collisionBulletsEnemy(enemy, gscollision);
    }

    /// <summary>
    /// Tests every active allied bullet against every active axis bomb. MUpdate calls this itself,
    /// while checkAlliesBullets and checkAxisBullets are left for callers to run once per enemy.
    /// </summary>
    public void checkAlliesBulletsAgainstBombs(GSCollisionObject gscollision)
    {
        alliesbullets.collisionBulletsBombs(axisbullets, gscollision);
    }

    public void Destroy()
    {

    }
}
