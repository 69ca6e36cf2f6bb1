/// <summary>
/// Contract for a hittable object with a 3D position, one scalar velocity, a score and kill
/// reporting.
/// </summary>
public interface GSIKillable {
	bool doHit (GSIKillable enemy);
	void addScore (int val);
	UnityEngine.Vector3 getPos ();
	float getVelocity ();
	float getAngle ();
	bool isAlive ();
	bool getActive ();
	bool isThePlayer ();
	void hasKilled (bool bighit=false);
	float getBulletDamage ();
}
