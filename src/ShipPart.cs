using UnityEngine;
using System;
using System.IO;

/// <summary>
/// A gun or an engine of a bomber (Xb35) or a zeppelin. It sits at a fixed offset on its parent,
/// turned with the parent's sprite angle, and is hit on its own by allied bullets and rockets. A
/// gun turns towards the nearest allied plane in range and fires on it with recoil. The parent
/// goes down once all its engines are gone (checkSelfDestruct).
/// </summary>
public class ShipPart : IShootable
{
	const int SHIPPART_GUN = 1;

	const int PARENTTYPE_XB35 = 1;

	const int AXIS_BULLET = 4;
	const int PARTICLE_PLANEEXPLOSION = 1;
	const int PARTICLE_XB35BULLET = 4;
	const int PARTICLE_ZEPBULLET = 5;
	const int PLANEEXPLOSIONLAYER = 3;

	const float DEG2RAD = Mathf.PI / 180f;
	const float RAD2DEG = 180f / Mathf.PI;

	const float LIFESTART = 100f;
	const float playinghitdelaymax = 30f;
	/// <summary>
	/// Radius the part is hit within by a rocket.
	/// </summary>
	const float ROCKETRADIUS = 1f;
	/// <summary>
	/// The gun fires only while its barrel points within this many degrees of its target.
	/// </summary>
	const float AIMANGLE = 10f;
	const float RECOIL = 0.25f;

	int type;
	int parenttype;
	IKillable parent;
	Vector2 offset;
	int intel_level;

	Vector2 pos;
	/// <summary>
	/// The gun's angle on the parent's sprite; 0 points the barrel along the sprite's y axis.
	/// </summary>
	float angle;
	float recoil;
	float life;
	bool beinghit;
	float playinghitdelay;
	float firedelay;
	float firedelaymax;
	float viewrange;
	float turnspeed;
	bool oncamera;

	/// <summary>
	/// intellevel sets how far a gun sees (2 units a level), how fast it turns and how fast it
	/// fires.
	/// </summary>
	public void Init(int typeval, int parenttypeval, IKillable parentval, Vector2 offsetval, int intellevel)
	{
		type = typeval;
		parenttype = parenttypeval;
		parent = parentval;
		offset = offsetval;
		intel_level = intellevel;
		life = LIFESTART;
		angle = 0f;
		recoil = 0f;
		beinghit = false;
		playinghitdelay = 0f;
		firedelay = 0f;
		setIntel();
	}

	void setIntel()
	{
		viewrange = intel_level * 2f;
		turnspeed = intel_level * 0.5f;
		firedelaymax = 12f - intel_level;
	}

	/// <summary>
	/// parentangle is the angle the parent's sprite is drawn at. The part follows the parent, then
	/// takes this frame's hits; a live gun aims and fires.
	/// </summary>
	public void MUpdate(float timespeed, bool oncameraval, Vector2 parentpos, Vector2 parentvel, float parentangle, bool dosfx,
		IKillable[] enemies, int aplanes, int[] alliesPID, int[] axisPID, ParticleManagement particlemanagement, int arocketsactive, Rocket[] rockets)
	{
		float d = Time.deltaTime * 50f * timespeed;
		oncamera = oncameraval;
		pos = parentpos + (Vector2)(Quaternion.Euler(0f, 0f, parentangle) * offset);

		if (beinghit)
		{
			if (dosfx && !Globals.Instance.nosfx)
			{
				Globals.Instance.enemygettinghit = true;
			}
			playinghitdelay += d;
			if (playinghitdelay > playinghitdelaymax)
			{
				beinghit = false;
			}
		}
		else
		{
			playinghitdelay = 0f;
		}

		// The recoil eases back to rest.
		recoil = Mathf.Lerp(recoil, 0f, 0.2f * d);

		if (!isAlive())
		{
			return;
		}

		particlemanagement.checkAlliesBullets(this);
		for (int i = 0; i < arocketsactive; i++)
		{
			rockets[i].checkCollision(this, pos, ROCKETRADIUS);
		}

		if (type == SHIPPART_GUN && parent.isAlive())
		{
			updateGun(d, parentvel, parentangle, enemies, alliesPID, dosfx);
		}
	}

	void updateGun(float d, Vector2 parentvel, float parentangle, IKillable[] enemies, int[] alliesPID, bool dosfx)
	{
		IKillable target = null;
		float nearest = viewrange;
		for (int i = 0; i < alliesPID.Length; i++)
		{
			IKillable e = enemies[alliesPID[i]];
			if (e.getActive() && e.isAlive() && !e.isCrashed())
			{
				float distance = Vector2.Distance(pos, e.getPos());
				if (distance < nearest)
				{
					nearest = distance;
					target = e;
				}
			}
		}
		if (target == null)
		{
			firedelay = 0f;
			return;
		}

		// The barrel lies along the sprite's y axis, 90 degrees on from the sprite's angle.
		Vector2 dir = target.getPos() - pos;
		float barrel = parentangle + angle + 90f;
		float diff = Mathf.Atan2(dir.y, dir.x) * RAD2DEG - barrel;
		while (diff > 180f) diff -= 360f;
		while (diff <= -180f) diff += 360f;
		float turn = Mathf.Clamp(diff, -turnspeed * d, turnspeed * d);
		angle += turn;
		if (angle > 360f) angle -= 360f;
		else if (angle < 0f) angle += 360f;
		barrel += turn;

		if (Mathf.Abs(diff - turn) > AIMANGLE)
		{
			return;
		}
		if (firedelay == 0f)
		{
			int bullet = PARTICLE_ZEPBULLET;
			if (parenttype == PARENTTYPE_XB35)
			{
				bullet = PARTICLE_XB35BULLET;
			}
			ParticleManagement.Instance.newParticle(AXIS_BULLET, parent, bullet, pos, parentvel, 1f, barrel, 1, 2f);
			recoil = -RECOIL;
			if (dosfx)
			{
				Globals.Instance.enemycanon = true;
			}
		}
		firedelay += d;
		if (firedelay > firedelaymax)
		{
			firedelay = 0f;
		}
	}

	/// <summary>
	/// The part that loses its last life explodes and counts as a boss hit for the shooter.
	/// </summary>
	void takeDamage(IKillable enemy, float damage)
	{
		beinghit = true;
		life -= damage;
		if (life <= 0f)
		{
			enemy.hasKilled(true);
			enemy.addExperience(2);
			ParticleManagement.Instance.newParticle(PARTICLE_PLANEEXPLOSION, parent, PARTICLE_PLANEEXPLOSION, pos, Vector2.zero, 3f, 1f, PLANEEXPLOSIONLAYER, 2f);
			if (oncamera)
			{
				CameraManagement.Instance.setRumble(2, 0);
				if (!Globals.Instance.nosfx)
				{
					AudioManagement.Instance.playExplosion();
				}
			}
		}
	}

	/// <summary>
	/// A bullet's shooter becomes the ship's enemy, whom its escorts are called against.
	/// </summary>
	public bool doHit(IKillable enemy)
	{
		if (!isAlive())
		{
			return false;
		}
		parent.setEnemy(enemy);
		takeDamage(enemy, enemy.getBulletDamage());
		return true;
	}

	public bool doRocketHit(IKillable enemy)
	{
		if (!isAlive())
		{
			return false;
		}
		takeDamage(enemy, enemy.getRocketDamage());
		return true;
	}

	public bool isThePlayer()
	{
		return false;
	}

	public Vector2 getPos()
	{
		return pos;
	}

	public float getAngle()
	{
		return angle;
	}

	public float getRecoil()
	{
		return recoil;
	}

	public bool isAlive()
	{
		return life > 0f;
	}

	/// <summary>
	/// True only for the first 3 frame units of a hit, so a hit shows as one short flash.
	/// </summary>
	public bool beingHit()
	{
		return playinghitdelay > 0f && playinghitdelay < 3f;
	}

	/// <summary>
	/// The field order must match loadShippartVars; the checksum covers type, life and angle.
	/// </summary>
	public void saveShippartVars(BinaryWriter bw)
	{
		bw.Write(type);
		bw.Write(parenttype);
		bw.Write(offset.x);
		bw.Write(offset.y);
		bw.Write(intel_level);
		bw.Write(life);
		bw.Write(angle);
		bw.Write(recoil);
		bw.Write(firedelay);

		string checksum = "sh" + type + "ip" + life + "pa" + angle + "rt";
		bw.Write(UtilityFunctions.Md5Sum(checksum));
	}

	public bool loadShippartVars(BinaryReader br)
	{
		type = br.ReadInt32();
		parenttype = br.ReadInt32();
		offset.x = br.ReadSingle();
		offset.y = br.ReadSingle();
		intel_level = br.ReadInt32();
		life = br.ReadSingle();
		angle = br.ReadSingle();
		recoil = br.ReadSingle();
		firedelay = br.ReadSingle();
		setIntel();

		string checksummed = br.ReadString();
		string checksum = "sh" + type + "ip" + life + "pa" + angle + "rt";
		if (String.Compare(checksummed, UtilityFunctions.Md5Sum(checksum)) != 0)
		{
			Globals.Instance.SaveFileCorrupt();
			return false;
		}
		return true;
	}
}
