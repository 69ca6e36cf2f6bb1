/*
 * Owns every particle and draws them each frame with pooled sprites. Five ParticleManager arrays
 * hold the simulation state: allied bullets, axis bullets, smoke, explosions and plane explosions.
 * Four fixed arrays of hidden GameObjects, built once in Init, are what actually get shown.
 * newParticle routes a spawn to one manager. MUpdate hides last frame's sprites, updates active
 * particles, and gives on-camera ones sprites from the start of the matching pool, setting
 * position, depth, scale, rotation or tint and the animation frame. The check methods run
 * bullet-versus-target hit tests, and the static Instance gives other code access.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class ParticleManagement {
    /// <summary>
    /// Sizes of the render pools, not of the particle arrays. At most this many of each kind are
    /// drawn per frame, and allied and axis bullets share the 200 bullet sprites.
    /// </summary>
    private const int A_PARTICLE_EXPLOSION = 10;
    private const int A_PARTICLE_PLANEEXPLOSION = 100;
    private const int A_PARTICLE_SMOKE = 400;
    private const int A_PARTICLE_BULLET = 200;
    /// <summary>
    /// Manager selectors for newParticle. Values 0 to 2 pick explosion, plane explosion and smoke,
    /// and 3 and 4 pick the two bullet sides. They are separate from the Particle type passed
    /// alongside.
    /// </summary>
    private const int ALLIES_BULLET = 3;
    private const int AXIS_BULLET = 4;
    private const int PARTICLE_EXPLOSION = 0;
    private const int PARTICLE_PLANEEXPLOSION = 1;
    private const int PARTICLE_SMOKE = 2;
    private const int PARTICLE_BULLET = 3;
    /// <summary>
    /// Margins passed to onCamera for each kind.
    /// </summary>
    private const float OFFSET_SMOKE = 2f;
    private const float OFFSET_PLANEEXP = 3f;
    private const float OFFSET_BULLET = 1f;
    /// <summary>
    /// Possible onlayer values. MUpdate maps them to the z depth of the matching layer object.
    /// </summary>
    private const int SMOKELAYER = 1;
    private const int EXPLOSIONLAYER = 2;
    private const int PLANEEXPLOSIONLAYER = 3;
    /// <summary>
    /// Number of pool objects shown last frame. MUpdate hides exactly that many before reusing the
    /// pool from index 0.
    /// </summary>
    private int aexplosionactive = 0;
    private int aplaneexplosionactive = 0;
    private int asmokeactive = 0;
    private int abulletactive = 0;
    GameObject prefab_explosion;
    GameObject prefab_smoke;
    GameObject prefab_bullet;
    GameObject layer_explosions;
    float explosionposz;
    GameObject layer_planeexplosions;
    float planeexplosionposz;
    GameObject layer_smoke;
    float smokeposz;
    GameObject layer_bullets;
    float bulletposz;
    /// <summary>
    /// One frame picker is shared by all pools, so it is pointed at a renderer before each frame
    /// change.
    /// </summary>
    AnimationFramePicker afp = new AnimationFramePicker("particles");
    GameObject[] explosionpool = new GameObject[A_PARTICLE_EXPLOSION];
    SpriteRenderer[] sr_explosionpool = new SpriteRenderer[A_PARTICLE_EXPLOSION];
    GameObject[] planeexplosionpool = new GameObject[A_PARTICLE_PLANEEXPLOSION];
    SpriteRenderer[] sr_planeexplosionpool = new SpriteRenderer[A_PARTICLE_PLANEEXPLOSION];
    GameObject[] smokepool = new GameObject[A_PARTICLE_SMOKE];
    SpriteRenderer[] sr_smokepool = new SpriteRenderer[A_PARTICLE_SMOKE];
    GameObject[] bulletpool = new GameObject[A_PARTICLE_BULLET];
    SpriteRenderer[] sr_bulletpool = new SpriteRenderer[A_PARTICLE_BULLET];
    /// <summary>
    /// Simulation capacities; a spawn while all slots are active is dropped. Smoke can hold 500
    /// live particles, but only 400 are drawn.
    /// </summary>
    ParticleManager alliesbullets = new ParticleManager(500);
    ParticleManager axisbullets = new ParticleManager(500);
    ParticleManager smoke = new ParticleManager(500);
    ParticleManager explosion = new ParticleManager(10);
    ParticleManager planeexplosion = new ParticleManager(100);
    public static ParticleManagement Instance
    {
        get;
        private set;
    }
    /// <summary>
    /// Each construction replaces the static Instance, so other code reaches the last one made.
    /// </summary>
    public ParticleManagement() {
        Instance = this;
    }
    public AnimationFramePicker getAFP()
    {
        return afp;
    }
    /// <summary>
    /// Must run before MUpdate. It fills all four pools with hidden instances parented under their
    /// layer objects and caches each SpriteRenderer. It also records each layer's z so repositioned
    /// sprites keep their layer's depth. Plane explosions are built from the explosion prefab.
    /// </summary>
    public void Init(GameObject layer_explosionsval, GameObject layer_planeexplosionsval, GameObject layer_smokeval, GameObject layer_bulletsval, GameObject prefab_explosionval, GameObject prefab_smokeval, GameObject prefab_bulletval) {
        layer_explosions = layer_explosionsval;
        layer_planeexplosions = layer_planeexplosionsval;
        layer_smoke = layer_smokeval;
        layer_bullets = layer_bulletsval;
        prefab_explosion = prefab_explosionval;
        prefab_smoke = prefab_smokeval;
        prefab_bullet = prefab_bulletval;
        afp.Init(true);
        for(int i=0; i< A_PARTICLE_EXPLOSION; i++) {
            explosionpool[i] = (GameObject)UnityEngine.Object.Instantiate(prefab_explosion, new Vector2(0, 0), Quaternion.identity);
            explosionpool[i].transform.parent = layer_explosions.transform;
            explosionpool[i].SetActive(false);
            sr_explosionpool[i] = new SpriteRenderer();
            sr_explosionpool[i] = explosionpool[i].GetComponent<SpriteRenderer>();
        }
        for (int i = 0; i < A_PARTICLE_PLANEEXPLOSION; i++)
        {
            planeexplosionpool[i] = (GameObject)UnityEngine.Object.Instantiate(prefab_explosion, new Vector2(0, 0), Quaternion.identity);
            planeexplosionpool[i].transform.parent = layer_planeexplosions.transform;
            planeexplosionpool[i].SetActive(false);
            sr_planeexplosionpool[i] = new SpriteRenderer();
            sr_planeexplosionpool[i] = planeexplosionpool[i].GetComponent<SpriteRenderer>();
        }
        for(int i=0; i< A_PARTICLE_SMOKE; i++) {
            smokepool[i] = (GameObject)UnityEngine.Object.Instantiate(prefab_smoke, new Vector2(0, 0), Quaternion.identity);
            smokepool[i].transform.parent = layer_smoke.transform;
            smokepool[i].SetActive(false);
            sr_smokepool[i] = new SpriteRenderer();
            sr_smokepool[i] = smokepool[i].GetComponent<SpriteRenderer>();
        }
        for(int i=0; i< A_PARTICLE_BULLET; i++) {
            bulletpool[i] = (GameObject)UnityEngine.Object.Instantiate(prefab_bullet, new Vector2(0, 0), Quaternion.identity);
            bulletpool[i].transform.parent = layer_bullets.transform;
            bulletpool[i].SetActive(false);
            sr_bulletpool[i] = new SpriteRenderer();
            sr_bulletpool[i] = bulletpool[i].GetComponent<SpriteRenderer>();
        }
        // Depths are read once here, so a later change to a layer's z is not picked up.
        explosionposz = layer_explosions.transform.position.z;
        planeexplosionposz = layer_planeexplosions.transform.position.z;
        smokeposz = layer_smoke.transform.position.z;
        bulletposz = layer_bullets.transform.position.z;
    }
    /// <summary>
    /// Runs once per frame. Every kind follows the same scheme: hide what was shown, then walk the
    /// manager's array in index order. Active particles are updated, and any that lands on camera
    /// gets the next free pool sprite. Off-camera particles are still updated, just not drawn.
    /// </summary>
    public void MUpdate() {
        float timespeed = 1f;
        // Without Globals the simulation runs at normal speed.
        if(Globals.Instance!=null) {
            timespeed = Globals.Instance.timespeed;
        }
        for(int j=0; j< aexplosionactive; j++) {
            explosionpool[j].SetActive(false);
        }
        aexplosionactive=0;
        for(int j=0; j< aplaneexplosionactive; j++) {
            planeexplosionpool[j].SetActive(false);
        }
        aplaneexplosionactive=0;
        for(int j=0; j< asmokeactive; j++) {
            smokepool[j].SetActive(false);
        }
        asmokeactive = 0;
        for(int j=0; j< abulletactive; j++) {
            bulletpool[j].SetActive(false);
        }
        abulletactive = 0;
        // This flag also guards the update. Once the pool is full, later explosions in the array
        // freeze for this frame.
        bool explosionroom = true;
        for(int i=0; i< explosion.aparticles; i++) {
            if(explosionroom && explosion.particle[i].isActive()) {
                Particle p = explosion.particle[i];
                p.update(timespeed);
                // Explosions and plane explosions pass the owner's crashing value and die position
                // to the camera transform, so they need a non-null owner.
                Vector2 newpos = CameraManagement.Instance.getRelativePos(p.getPos(), p.getOwner().getChrashing(), p.getOwner().getDiePos());
                // Explosions use the smoke margin of 2.
                if(CameraManagement.Instance.onCamera(newpos,OFFSET_SMOKE)) {
                    explosionpool[aexplosionactive].SetActive(true);
                    explosionpool[aexplosionactive].transform.position = new Vector3(newpos.x,newpos.y,explosionposz);
                    // The shared picker is pointed at this sprite before the frame is chosen, so
                    // the two calls must stay in this order.
                    afp.setSpriteRenderer(sr_explosionpool[aexplosionactive]);
                    afp.ChangeSprite(p.getAnimationFrame());
                    aexplosionactive++;
                    if(aexplosionactive >= A_PARTICLE_EXPLOSION) {
                        explosionroom = false;
                    }
                }
            }
        }
        bool planeexplosionroom = true;
        for (int i = 0; i < planeexplosion.aparticles; i++)
        {
            if (planeexplosionroom && planeexplosion.particle[i].isActive())
            {
                Particle p = planeexplosion.particle[i];
                p.update(timespeed);
                Vector2 newpos = CameraManagement.Instance.getRelativePos(p.getPos(), p.getOwner().getChrashing(), p.getOwner().getDiePos());
                if (CameraManagement.Instance.onCamera(newpos, OFFSET_PLANEEXP))
                {
                    planeexplosionpool[aplaneexplosionactive].SetActive(true);
                    // The particle's onlayer picks the depth it is drawn at, although all these
                    // sprites sit under the plane-explosion layer object.
                    int layer = p.getOnWhatLayer();
                    if(layer== SMOKELAYER) {
                        planeexplosionpool[aplaneexplosionactive].transform.position = new Vector3(newpos.x, newpos.y, smokeposz);
                    } else if(layer == EXPLOSIONLAYER) {
                        planeexplosionpool[aplaneexplosionactive].transform.position = new Vector3(newpos.x, newpos.y, explosionposz);
                    } else if(layer == PLANEEXPLOSIONLAYER) {
                        planeexplosionpool[aplaneexplosionactive].transform.position = new Vector3(newpos.x, newpos.y, planeexplosionposz);
                    }
                        float newscale = p.getScale();
                    // The particle's scale is applied to x and y every frame.
                    planeexplosionpool[aplaneexplosionactive].transform.localScale = new Vector3(newscale, newscale, 0);
                    afp.setSpriteRenderer(sr_planeexplosionpool[aplaneexplosionactive]);
                    afp.ChangeSprite(p.getAnimationFrame());
                    aplaneexplosionactive++;
                    if (aplaneexplosionactive >= A_PARTICLE_PLANEEXPLOSION)
                    {
                        planeexplosionroom = false;
                    }
                }
            }
        }
        bool smokeroom = true;
        int count = 0;
        for (int i = 0; i < smoke.aparticles; i++)
        {
            if (smokeroom && smoke.particle[i].isActive())
            {
                Particle p = smoke.particle[i];
                p.update(timespeed);
                count++;
                IKillable owner = p.getOwner();
                Vector2 relEnemyPos = new Vector2(0,0);
                float relEnemyrash = 0;
                // Smoke may have no owner. It is then placed using a zero die position and
                // crashing value.
                if (owner != null)
                {
                    relEnemyPos = owner.getDiePos();
                    relEnemyrash = owner.getChrashing();
                }
                Vector2 newpos = CameraManagement.Instance.getRelativePos(p.getPos(), relEnemyrash , relEnemyPos);
                if (CameraManagement.Instance.onCamera(newpos, OFFSET_SMOKE))
                {
                    smokepool[asmokeactive].SetActive(true);
                    int layer = p.getOnWhatLayer();
                    if (layer == SMOKELAYER)
                    {
                        smokepool[asmokeactive].transform.position = new Vector3(newpos.x, newpos.y, smokeposz);
                    }
                    else if (layer == EXPLOSIONLAYER)
                    {
                        smokepool[asmokeactive].transform.position = new Vector3(newpos.x, newpos.y, explosionposz);
                    }
                    else if (layer == PLANEEXPLOSIONLAYER)
                    {
                        smokepool[asmokeactive].transform.position = new Vector3(newpos.x, newpos.y, planeexplosionposz);
                    }
                    float smokescale = p.getScale();
                    float scalemax = p.getScaleMax();
                    // Alpha is the room the puff has left to grow, capped at 1. With scalemax 2
                    // the puff is opaque until its scale passes 1, then fades to 0 as scale nears
                    // 2 and the particle ends.
                    float diff = scalemax - smokescale;
                    if(diff > 1) { diff = 1; }
                    smokepool[asmokeactive].transform.localScale = new Vector3(smokescale, smokescale, 0);
                    sr_smokepool[asmokeactive].color = new Color(1,1,1,diff);
                    asmokeactive++;
                    if (asmokeactive >= A_PARTICLE_SMOKE)
                    {
                        smokeroom = false;
                    }
                }

            }
        }
        bool bulletroom = true;
        for(int i=0; i< alliesbullets.aparticles; i++) {
            if(bulletroom && alliesbullets.particle[i].isActive()) {
                Particle p = alliesbullets.particle[i];
                p.update(timespeed);
                // Bullets use the plain camera transform, without owner data.
                Vector2 newpos = CameraManagement.Instance.getRelativePos(p.getPos());
                if(CameraManagement.Instance.onCamera(newpos, OFFSET_BULLET))
                {
                    bulletpool[abulletactive].SetActive(true);
                    bulletpool[abulletactive].transform.position = new Vector3(newpos.x, newpos.y, bulletposz);
                    // The sprite's rotation about z is the bullet angle minus 180 degrees, so an
                    // angle of 90 gives -90.
                    Quaternion quat = Quaternion.Euler(0, 0, p.getAngle()-180);
                    bulletpool[abulletactive].transform.rotation = quat;
                    afp.setSpriteRenderer(sr_bulletpool[abulletactive]);
                    afp.ChangeSprite(p.getAnimationFrame());
                    abulletactive++;
                    if(abulletactive >= A_PARTICLE_BULLET) {
                            bulletroom = false;
                    }
                }
                else
                {
                    // Only allied bullets owned by the player are dropped on leaving the view.
                    // Other allied bullets stay active off screen until they hit or time out.
                    if (p.getOwner().isThePlayer())
                    {
                        p.setActive(false);
                    }
                }
            }
        }
        // Axis bullets continue with the same bulletroom flag and counter, so when allied bullets fill
        // the render pool, axis bullets are not drawn; they still fly on and expire.
        for (int i = 0; i < axisbullets.aparticles; i++)
        {
            if (axisbullets.particle[i].isActive())
            {
                Particle p = axisbullets.particle[i];
                p.update(timespeed);
                Vector2 newpos = CameraManagement.Instance.getRelativePos(p.getPos());
                if (bulletroom && CameraManagement.Instance.onCamera(newpos, OFFSET_BULLET))
                {
                    bulletpool[abulletactive].SetActive(true);
                    bulletpool[abulletactive].transform.position = new Vector3(newpos.x, newpos.y, bulletposz);
                    Quaternion quat = Quaternion.Euler(0, 0, p.getAngle() - 180);
                    bulletpool[abulletactive].transform.rotation = quat;
                    afp.setSpriteRenderer(sr_bulletpool[abulletactive]);
                    afp.ChangeSprite(p.getAnimationFrame());
                    abulletactive++;
                    if (abulletactive >= A_PARTICLE_BULLET)
                    {
                        bulletroom = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// mtype picks the manager, and type picks the particle behaviour in Particle.setParticle. An
    /// unmatched mtype does nothing, and a full manager drops the spawn.
    /// </summary>
    public void newParticle(int mtype, IKillable owner, int type, Vector2 pos, Vector2 vel, float scaleval = 1f, float angleval = 1f, int onlayerval = 1, float scalemaxval = 2f)
    {
        switch (mtype) {
        case PARTICLE_PLANEEXPLOSION:
            planeexplosion.makeParticle(owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
            break;
        case PARTICLE_EXPLOSION:
            explosion.makeParticle(owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
            break;
        case PARTICLE_SMOKE:
            smoke.makeParticle(owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
            break;
        case ALLIES_BULLET:
            alliesbullets.makeParticle(owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
            break;
        case AXIS_BULLET:
            axisbullets.makeParticle(owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
            break;
        }
    }
    /// <summary>
    /// Allied bullets can be tested against both killable and shootable targets; axis bullets only
    /// against killable ones.
    /// </summary>
    public void checkAlliesBullets(IKillable enemy) {
        alliesbullets.collisionBulletsEnemy(enemy);
    }
    public void checkAlliesBullets(IShootable enemy)
    {
        alliesbullets.collisionBulletsEnemy(enemy);
    }
    public void checkAxisBullets(IKillable enemy) {
        axisbullets.collisionBulletsEnemy(enemy);
    }
    public void Destroy()
    {
    }
}
