/*
 * Keeps a fixed array of reusable Particle objects. makeParticle revives the first inactive slot.
 * The update and collision loops visit every slot and leave it to Particle to skip inactive ones.
 */
using UnityEngine;
using UnityEngine.UI;
public class ParticleManager
{
    private const int PARTICLE_EXPLOSION = 0;
    private const int PARTICLE_PLANEEXPLOSION = 1;
    private const int PARTICLE_SMOKE = 2;
    private const int PARTICLE_BULLET = 3;
    public Particle[] particle;
    public int aparticles;
    float delay = 0f;
    /// <summary>
    /// All slots are allocated up front, so aantal is the fixed capacity.
    /// </summary>
    public ParticleManager(int aantal)
    {
        aparticles = aantal;
        particle = new Particle[aparticles];
        for (int i = 0; i < aparticles; i++)
        {
            particle[i] = new Particle();
        }
    }

    public void update(float timespeed)
    {
        for (int i = 0; i < aparticles; i++)
        {
            particle[i].update(timespeed);
        }
    }
    /// <summary>
    /// Linear scan for the lowest free slot, so a spawn can cost up to aparticles checks. Returns
    /// -1 when all slots are active.
    /// </summary>
    public int nextParticle()
    {
        for (int i = 0; i < aparticles; i++)
        {
            if (!particle[i].isActive())
            {
                return i;
            }
        }
        return -1;
    }

    public void makeParticle(IKillable owner, int type, Vector2 pos, Vector2 vel, float scaleval = 1f, float angleval = 1f, int onlayerval = 1, float scalemaxval = 2f)
    {
        // When every slot is active, the request is dropped without any error.
        int newone = nextParticle();
        if (newone != -1)
        {
            particle[newone].setParticle(owner, type, pos, vel, scaleval, angleval, onlayerval, scalemaxval);
        }
    }
    public void collisionBulletsEnemy(IKillable enemy)
    {
        for (int j = 0; j < aparticles; j++)
        {
            particle[j].collisionBulletEnemy(enemy);
        }
    }
    public void collisionBulletsEnemy(IShootable enemy)
    {
        for (int j = 0; j < aparticles; j++)
        {
            particle[j].collisionBulletEnemy(enemy);
        }
    }
}
