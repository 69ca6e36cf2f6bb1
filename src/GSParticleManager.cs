/*
 * Holds a fixed array of reusable particles whose active flag marks them as in use, so creating a
 * particle reactivates the first free slot instead of allocating a new one.
 */
using UnityEngine;

public class GSParticleManager
{
	// particletypes
	private const int PARTICLE_EXPLOSION = 0;
	private const int PARTICLE_SMOKE = 2;
	private const int ALLIES_BULLET = 3;
	private const int AXIS_SMALLBOMB = 4;
    private const int AXIS_MEDIUMBOMB = 5;
    private const int AXIS_BIGBOMB = 6;
    // Used for pooling

	public GSParticle[] particle;
	public int aparticles;
	private float delay;

	/// <summary>
	/// Every particle is allocated here once. aparticles is the array length, serving both as
	/// capacity and as the loop bound used by callers.
	/// </summary>
	public GSParticleManager (int aantal)
	{
		this.delay = 0;

        this.aparticles = aantal;
        this.particle = new GSParticle[aparticles];
        for (int i = 0; i < aparticles; i++)
        {
            particle[i] = new GSParticle();
        }
	}

    /// <summary>
    /// Updates every slot, active or not. MUpdate does not call this; it updates only the active
    /// particles itself.
    /// </summary>
    public void update(float deltatime,
        float timespeed, GSCamera cam, GSUtility gsutility)
    {
        foreach (GSParticle p in particle)
        {
            p.update(deltatime, timespeed, cam, gsutility);
        }
    }

    /// <summary>
    /// Linear scan for the first inactive slot. Returns -1 when all are in use, for example with
    /// all 50 allied bullets in flight.
    /// </summary>
    public int nextParticle()
    {
        for (int i = 0; i < aparticles; i++)
        {
            if (particle[i].isActive() == false)
            { 
                return i; }
        }
        return -1;
    }

    public void makeParticle(GSUtility gsutitlity, GSIKillable owner, int type, Vector2 pos, Vector2 vel, float scaleval = 1f, float angleval =1f, int onlayerval = 1, float scalemaxval = 2f)
    {
        int number = this.nextParticle();
        if (number != -1)
        {
            this.particle[number].setParticle(gsutitlity, owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
        }
    }

    public void collisionBulletsEnemy(GSIKillable enemy, GSCollisionObject gscollision)
    {
        foreach (GSParticle p in particle)
        {
            p.collisionBulletEnemy(enemy, gscollision);
        }
    }

    /// <summary>
    /// Pairwise test of active bullets against active bombs: with 50 of each active, this makes
    /// 2500 collisionBulletBomb calls per frame.
    /// </summary>
    public void collisionBulletsBombs(GSParticleManager bombs, GSCollisionObject gscollision)
    {
        foreach (GSParticle p in particle)
        {
            if (p.isActive() == true) {
                foreach (GSParticle b in bombs.getParticleArray())
                {
                    if (b.isActive() == true) {
                        p.collisionBulletBomb(b, gscollision);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the live array rather than a copy, so callers see and can change the same particles.
    /// </summary>
    public GSParticle[] getParticleArray()
    {
        return this.particle; 
    }
}
