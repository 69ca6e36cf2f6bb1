/*
 * Contracts for 2D game objects and their input. IKillable covers hits, rocket hits, scoring,
 * experience, achievements, crashing and rocket launches between objects. IMovable covers steering
 * commands and camera-relative velocity. IShootable repeats six IKillable members with identical
 * signatures without IKillable extending it, so one class can satisfy both with a single set of
 * methods.
 */
using UnityEngine;

public interface IKillable {
	bool doHit(IKillable enemy);
	bool doRocketHit(IKillable enemy);
	void addExperience(int val);
	void addScore(int val);
	Vector2 getPos();
	float getAngle();
	float getVelocityX();
	float getVelocityY();
	float getVelocityNormalX();
	float getVelocityNormalY();
	bool isAxisPlane ();
	bool isAlive ();
	bool isCrashed();
	bool getActive ();
	bool isBoss();
	bool isaHuman();
	bool isThePlayer ();
	int myId ();
	void setAchievement7 ();
	void setAchievement9 ();
	void queuAchievement(int a);
	/// <summary>
	/// Callers that leave out bighit pass false.
	/// </summary>
	void hasKilled (bool bighit = false);
	float getBulletDamage (); 
	Vector2 getDiePos ();
	float getChrashing();
	bool availableForLaunch();
	void doLaunch(int intellevel, int xb35id, IKillable enemy);
	bool isLaunching();
	void setEnemy(IKillable enemy);
	IKillable getEnemy();
	float getRocketY ();
	float getRocketDamage ();
	void setIndicator ();
	bool getOnCamera();
	bool hasUfoUpgrade();

}
public interface IMovable {
	void MoveHorizontal(float h);
	void MoveVertical(float v);
	void setFire(bool val);
	void doTurn(bool o = false);
	void doLooping();
	void setBoost(bool val);
	Vector2 getPos ();
	Vector2 getFocus();
	float getVelocityX();
	float getVelocityY();
	float getVelocityXCam();
	float getVelocityYCam();
}

/// <summary>
/// In the default value, both axes and zoom are 0 and every button flag is false.
/// </summary>
public struct MInputState {
	public float horizontal;
	public float vertical;
	public bool doubleright;
	public bool doubleleft;
	public bool fire1;
	public bool fire2;
	public bool fire3;
	public bool fire4;
	public bool jump;
	public float zoom;
}

public interface IShootable {
	bool doHit(IKillable enemy);
	bool doRocketHit(IKillable enemy);
	bool isThePlayer ();
	Vector2 getPos();
	float getAngle();
	bool isAlive ();
}
