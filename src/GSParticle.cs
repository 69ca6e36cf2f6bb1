/*
 * Holds one reusable particle, which can be an explosion, a smoke puff, a player bullet or a
 * falling bomb of four sizes. setParticle reinitialises it for a type, and update advances it each
 * frame with behaviour chosen by type. Bullets test against enemies and bombs and switch into an
 * impact animation through doBulletHit. A bomb that reaches near the bottom of the screen calls
 * doExplode, which spawns an explosion through GSParticleManagement and tells GunStriker. Clearing
 * active ends the particle's life, and update then skips it.
 */
using UnityEngine;

public class GSParticle {
	private const float DEG2RAD=0.017453292f;

	private const int PARTICLE_EXPLOSION=0;
	private const int PARTICLE_SMOKE=2;

	private const int ALLIES_BULLET=3;
	private const int AXIS_SMALLBOMB=4;
	private const int AXIS_MEDIUMBOMB=5;
	private const int AXIS_BIGBOMB=6;
	private const int AXIS_HUGEBOMB=7;

	/// <summary>
	/// A bullet collides only after doesharm passes 3; it gains about 50 per second at timespeed 1,
	/// so that takes roughly 0.06 s. DOCOLOR is the time in seconds a bomb stays flagged after
	/// surviving a hit.
	/// </summary>
	const float DOESHARM=3.0f;
	const float DOCOLOR=0.15f;

	private GSIKillable owner;
	private int type;

	private bool active;

	/**** Movement ****/
	private Vector2 velocity;
	/// <summary>
	/// Bullet speed: 20 in flight, cut to a tenth on impact.
	/// </summary>
	private float speed;
	private float angle;

	/*** position ***/
	private Vector2 position;

	/*** Animation Details ***/
	private bool animated;
	/// <summary>
	/// Sprite frame number returned by getAnimationFrame.
	/// </summary>
	private int anim;
	private int animstart;
	private int animend;
	private float animdelay;
	/// <summary>
	/// The frame advances once animdelay accumulates past this value.
	/// </summary>
	private float animdelaymax=3.0f;

	/*** Size and Scaling - not all particles use scaling ***/
	private bool scaling;
	private float scale;
	private float scalemax;
	private float scalespeed;

	/*** Where on the layer the particle is ***/
	private int onlayer;

	private float doesharm;
	private float docolor;

	private float friction;
	/// <summary>
	/// Number of hits a bomb survives; it is set only for bomb types.
	/// </summary>
	private int lives=1;

	public GSParticle() {
		active=false;
	}

	/// <summary>
	/// A field that a type's case does not set keeps its value from the object's previous use; for
	/// example, animdelay is never reset here.
	/// </summary>
	public void setParticle(GSUtility gsutitlity, GSIKillable ownerval, int typeval, Vector2 pos, Vector2 vel, float scaleval = 1.0f, float angleval = 1.0f, int onlayerval=1, float scalemaxval = 2.0f ) {
		docolor=0;
		type=typeval;
		active=true;
		scale=scaleval;
		scalemax=scalemaxval;
		angle=angleval;
		owner=ownerval;
		position=pos;
		onlayer=onlayerval;
		switch(type){

			case PARTICLE_EXPLOSION:
				animated=true;
				scaling=false;
				animstart=74;
				anim=animstart;
				animend=85;
				animdelaymax=3;
				velocity=vel;
				friction=0.9f;
				speed=1;
			break;
			case PARTICLE_SMOKE:
				animated=false;
				// Smoke starts 0.6 below the given scale and grows from there.
				scale-=0.6f;
				scaling=true;
				scalespeed=0.5f;
				animstart=23;
				anim=animstart;
				animend=23;
				animdelaymax=3;
				velocity=vel;
				friction=0.9f;
				speed=1;
			break;
			case ALLIES_BULLET:
				doesharm=0;
				animated=false;
				scaling=false;
				scalespeed=0;
				animstart=69;
				// A bullet in flight shows frame 50; on impact doBulletHit switches it to frames
				// 69 to 72.
				anim=50;
				animend=72;
				animdelaymax=1;
				speed=20;
				// The angle is in degrees; 90 gives a velocity of (0,20), straight up.
				velocity.x=(Mathf.Cos(angle*DEG2RAD)*speed);
				velocity.y=(Mathf.Sin(angle*DEG2RAD)*speed);
				// Moves the spawn point ahead by 0.05 of the velocity, one unit at speed 20.
				position+=(velocity*0.05f);
				friction=0.9f;
			break;
			case AXIS_SMALLBOMB:
			case AXIS_MEDIUMBOMB:
			case AXIS_BIGBOMB:
			case AXIS_HUGEBOMB:
				animated=false;
				scaling=false;
				if(type==AXIS_SMALLBOMB){
					anim=66;
					lives=1;
				}else if(type==AXIS_MEDIUMBOMB){
					anim=73;
					lives=2;
				}else if(type==AXIS_BIGBOMB){
					anim=67;
					lives=3;
				}else{
					anim=68;
					lives=5;
				}
				// For bombs, scale holds a random 0 to 25 that update uses as the rate at which
				// the angle tilts toward 90.
				scale=gsutitlity.randomNumber(0.0f,25.0f);
				speed=1;
				velocity=vel;
				friction=0.9f;
			break;
		}

	}
	
	public void update(float deltatime, float timespeed, GSCamera cam, GSUtility gsutitlity) {
		if (active) {
			// Animation timers use Time.deltaTime scaled by 50, while movement uses the deltatime
			// argument.
			float smoothf=Time.deltaTime*50*timespeed;
			switch(type){
				case PARTICLE_EXPLOSION:
					if(animated){
						animdelay+=smoothf;
						if(animdelay>animdelaymax) {
							animdelay=0;
							anim++;
							// anim starts at animstart, so the explosion shows frames 74..85.
							if(anim>animend) {
								active=false;
								anim=animend-1;
							}
						}
					}
					break;
				case PARTICLE_SMOKE:
					if(animated){
						animdelay+=smoothf;
						if(animdelay>animdelaymax) {
							animdelay=0;
							anim++;
							if(animstart+anim>animend) {
								active=false;
								anim=animend-1;
							}
						}
					}

					if(scaling) {
						// Grows 0.5 per second; with the defaults it starts at 0.4 and ends at
						// scalemax 2 after 3.2 s.
						scale+=scalespeed*deltatime;
						if(scale>=scalemax){
							active=false;
						}
					}
					break;
				case ALLIES_BULLET:
					doesharm+=smoothf;
					position+=velocity*deltatime*timespeed;
					// For bullets, scalespeed counts updates in flight; after 250 updates a bullet
					// that has hit nothing deactivates.
					scalespeed++;
					if(scalespeed>250 && animated==false) {
						active=false;
					}else if(animated) {
						animdelay+=smoothf;
						if(animdelay>animdelaymax) {
							animdelay=0;
							anim++;
							if(anim>animend) {
								// After the last impact frame the bullet deactivates, and its
								// counters are reset for reuse.
								active=false;
								anim=animstart;
								scalespeed=0;
							}
						}
					}
					break;
				case AXIS_SMALLBOMB:
				case AXIS_MEDIUMBOMB:
				case AXIS_BIGBOMB:
				case AXIS_HUGEBOMB:
					// Gravity is applied per update call, not per second.
					velocity.y-=(0.05f);
					position+=velocity*deltatime*timespeed;
					// doExplode clears active, so the ground hit fires only once.
					if(position.y <(cam.bottomSideOfScreen+3.49f)) {
						doExplode();
						GunStriker.Instance.bombHitGround(position);
					}
					if(angle<90) angle+=(deltatime*scale);
					if(docolor >0) docolor-=deltatime;
				break;
			}
		}
	}

	public bool isActive(){
		return active;
	}
	public bool doColor(){
		return docolor>0;
	}
	/// <summary>
	/// Example: a medium bomb has 2 lives, so the first hit returns false and flags docolor for
	/// 0.15 s, and the second hit returns true.
	/// </summary>
	public bool doHit() {
		lives--;
		if(lives<=0){
			docolor=0;
			return true;
		}
		docolor=DOCOLOR;
		return false;
	}
	public bool doExplode(){
		// The explosion scale follows the bomb size; other types use 1.
		float compscale=1;
		switch(type){
			case AXIS_SMALLBOMB:
				compscale=0.5f;
				break;
			case AXIS_MEDIUMBOMB:
				compscale=1;
				break;
			case AXIS_BIGBOMB:
				compscale=1.5f;
				break;
			case AXIS_HUGEBOMB:
				compscale=2.5f;
				break;
		}
		// The explosion is spawned on layer 1 with scalemax 2, taking this particle's position,
		// velocity and angle.
		GSParticleManagement.Instance.newParticle(GSUtility.Instance,owner,PARTICLE_EXPLOSION,position,velocity,compscale,angle,1,2);
		active=false;
		return true;
	}

	public void collisionBulletEnemy(GSIKillable enemy, GSCollisionObject gscollision){
		// Once animated, a bullet is in its impact animation and hits no more enemies.
		if(animated==false && active && doesharm>DOESHARM) {
			// Both shapes are circles of radius 0.5. The owner scores 5 only when enemy.doHit
			// accepts the hit.
			if(gscollision.CircleCircle(0.5f,position.x,position.y ,0.5f,enemy.getPos().x,enemy.getPos().y)
			   && enemy.doHit(owner)) {
				owner.addScore(5);
				doBulletHit(enemy.getPos()
				            ,enemy.getAngle()
				            ,owner.isThePlayer());
			}
		}
	}

	public bool collisionBulletBomb(GSParticle bomb, GSCollisionObject gscollision){
		if(animated==false && active && doesharm>DOESHARM) {
			// The bomb counts as radius 1.0. Any contact scores, but the bomb explodes only when
			// its lives run out; true tells the caller a hit happened.
			if(gscollision.CircleCircle(0.5f,position.x,position.y ,1.0f,bomb.getPos().x,bomb.getPos().y)) {
				if(bomb.doHit()) bomb.doExplode();
				owner.addScore(5);
				doBulletHit(bomb.getPos()
				            ,bomb.getAngle()
				            ,owner.isThePlayer());
				return true;
			}
		}
		return false;
	}

	public void doBulletHit(Vector2 enemypos, float enemyangle, bool ownerIsPlayer) {
		// This guard makes the impact start only once per bullet.
		if(animated) return; //bullet already doing stuff
		animated=true;
		anim=animstart;
		speed*=0.1f;
		velocity.x=(Mathf.Cos(angle*DEG2RAD)*speed);
		velocity.y=(Mathf.Sin(angle*DEG2RAD)*speed);
		// Moves the bullet 75% of the way to the target's centre, so the impact frames appear on
		// the target.
		position=Vector2.Lerp(position,enemypos,0.75f);
		if(ownerIsPlayer){
		}
	}
	

	public Vector2 getPos() { return position;	}
	public float getAngle() { return angle;		}
	public int getAnimationFrame() {	return anim;	}
	public float getScale() {	return scale;	}
	public float getScaleMax() {	return scalemax;	}

	/************************/
	public void setOnWhatLayer(int val){
		onlayer=val;
	}
	
	public int getOnWhatLayer(){
		return onlayer;
	}

	public GSIKillable getOwner() {
		return owner;
	}

	public void setActive(bool v){
		active=v;
	}
}
