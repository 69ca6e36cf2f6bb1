/*
 * Implements IKillable around two fixed points, handing back the constructor's position and die
 * position from getPos and getDiePos. Every other member does nothing or returns a fixed answer,
 * reporting alive, active, on camera, not crashed, not launching and no enemy.
 */
using UnityEngine;
using ProMouseDll;
using UnityEngine.Advertisements;

public class Bombing : IKillable
{
	
	Vector2 pos;
	Vector2 diepos;

	/// <summary>
	/// Both vectors are stored as given and nothing in the class changes them afterward.
	/// </summary>
	public Bombing(Vector2 p, Vector2 dp){
		pos = p;
		diepos = dp;
	}
	public bool doHit(IKillable enemy)
	{
		return false;
	}

	public bool doRocketHit(IKillable enemy)
	{
		return false;
	}

	public void setIndicator()
	{}
	
	public void addExperience(int val)
	{}
	
	public void addScore(int val)
	{}


	public Vector2 getPos()
	{
		return pos;
	}
	public float getAngle()
	{
		return 0;
	}
	public float getVelocityX()
	{
		return 0;
	}
	public float getVelocityY()
	{
		return 0;
	}
	public float getVelocityNormalX()
	{
		return 0;
	}
	public float getVelocityNormalY()
	{
		return 0;
	}
	public bool isAxisPlane()
	{
		return false;
	}
	
	public bool hasUfoUpgrade()
	{
		return false;
	}

	public bool isAlive()
	{
		return true;
	}

	public bool isCrashed()
	{return false;
	}
	
	public bool getActive()
	{return true;
	}
	
	public bool isBoss()
	{return false;
	}
	public bool isaHuman()
	{return false;
	}
	public bool isThePlayer()
	{return false;
	}
	
	public int myId()
	{return 0;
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
	public void hasKilled(bool bighit = false)
	{
	}
	
	public float getBulletDamage()
	{ return 0;
	}
	public float getRocketDamage()
	{ return 0;
	}
	public float getRocketY()
	{ return 0;
	}

	public Vector2 getDiePos()
	{return diepos;}
	/// <summary>
	/// The crash value is a constant 31 even though isCrashed reports false.
	/// </summary>
	public float getChrashing()
	{return 31;}
	
	public bool availableForLaunch()
	{return false;}
	public void doLaunch(int intellevel, int xb35id, IKillable enemy)
	{}
	public bool isLaunching()
	{return false;}
	public void setEnemy(IKillable enemy)
	{}

	/// <summary>
	/// Returns null, so callers get no enemy from it.
	/// </summary>
	public IKillable getEnemy()
	{return null;}

	public bool getOnCamera()
	{ return true;}
}
