using UnityEngine;

/// <summary>
/// Player gun that moves along x within the field limit, aims by indexing a 30 entry angle table,
/// and fires in short timed bursts.
/// </summary>
public class GSGun : GSIKillable {

	/*** this is the top down shooter gun code***/
	
	/*** functions for angle ***/
	private const float RAD2DEG=57.29578f; 
	private const float DEG2RAD=0.017453292f; 
	private const float SHOOTING=0.5f;
	private const float SHOOTRATE=0.15f;
	
	
	/// <summary>
	/// Indexed by frame-1 for frames 1..30. The first and last four entries are -90.
	/// </summary>
	private static readonly float[] GUNANGLE = new float[] {
		-90.0f,-90.0f,-90.0f,-90.0f,
		176.0f, 171.0f, 168.0f, 163.0f,157.0f, 148.0f,140.0f, 135.0f,121.0f, 111.0f,101.0f, 92.0f,84.0f, 76.0f, 66.0f, 54.0f,43.0f, 30.0f,24.0f, 13.0f, 10.0f, 5.0f,
		-90.0f,-90.0f,-90.0f,-90.0f};

	/*** these are all the gun variables ***/
	private float gunvelocity;
	private Vector3 gunpos=new Vector3(0,0,0); //off from the enemy point, that point always points down
	private int gungotoframe;
	private float gunframe=12; //just the frame position of the gun
	private float gunangle;
	private float fieldlimit;
	private Vector3 turretoffset=new Vector3(-0.05f, 1.229231f, 0);
	private Vector3 turretoffset2=new Vector3(0.05f, 1.109231f, 0);
	private bool turretbarrel;

	/*** these are anti auto fire - we measure how long we have been shooting 
	 * if we have been overshooting we stop the gun1
	 ***/
	private float last_move_horizontal;
	private float last_shoot_horizontal;
	private bool doshoot;
	private float shootrate;
	private float shooting=1.5f;
	private Vector2 bulletvelocity=new Vector2(0,0);//its a normalized velocity for bullet energy

	public void setupGun(Vector3 posval, float fieldlimitval){
		gunpos=posval;
		gunframe=12;
		gungotoframe=(int)gunframe;
		fieldlimit=fieldlimitval;
	}
	
	public void MUpdate(float deltatime, float move_horizontal, float shoot_horizontal){

		// Input adds 0.1 per update, capped at ±0.15. SHOOTRATE is also used as the speed cap.
		gunvelocity+=move_horizontal*0.1f;
		if(gunvelocity>SHOOTRATE) gunvelocity=SHOOTRATE;
		else if(gunvelocity<-SHOOTRATE) gunvelocity=-SHOOTRATE;
		
		gunpos.x+=gunvelocity;
		
		// Keeps the gun 3 units inside each side of the field.
		if(gunpos.x<-fieldlimit+3.0f) gunpos.x=-fieldlimit+3.0f;
		else if(gunpos.x>fieldlimit-3.0f) gunpos.x=fieldlimit-3.0f;

		// Friction of 0.05 per update. Values within ±0.05 snap to 0 so the gun stops exactly.
		if(gunvelocity>0.05f) gunvelocity-=0.05f;
		else if (gunvelocity<-0.05f)  gunvelocity+=0.05f;
		else gunvelocity=0; //readjust after x amount

		// Maps an input of -1..1 to frames 10..22, clamped to 1..30 so the table index stays in
		// range.
		gunframe=6.0f*shoot_horizontal+16;
		if(gunframe>30) gunframe=30;
		else if(gunframe<1) gunframe=1;

		int frame=(int)gunframe;
		gunangle=GUNANGLE[frame-1];
		Debug.Log(shoot_horizontal+" "+gunframe+" "+frame+" "+gunangle);

		float rad=gunangle*DEG2RAD;
		bulletvelocity.x=Mathf.Cos(rad);
		bulletvelocity.y=Mathf.Sin(rad);

		// Any aim or position change restarts the burst, so firing only continues within 0.5 s of
		// the last change.
		if(shoot_horizontal!= last_shoot_horizontal || gunpos.x != last_move_horizontal ){
			last_move_horizontal=gunpos.x;
			last_shoot_horizontal=shoot_horizontal;
			shooting=0;
		}
		doshoot=false;
		// About one shot every 0.15 s during the burst, with the turret barrel alternating on each
		// shot.
		if(shooting< SHOOTING){
			shooting+=deltatime;
			shootrate+=deltatime;
			if(shootrate>SHOOTRATE){
				shootrate=0;
				doshoot=true;
				turretbarrel=!turretbarrel;
			}
		}

	}

	public bool getShoot(){
		return doshoot;
	}
	public bool doHit(GSIKillable enemy){ return false; } //interface
	public void addScore(int val){ GunStriker.Instance.score+=val; }

	public Vector3 getPos(){ return gunpos; }

	public Vector3 getTurretPos(){
		if(turretbarrel) return gunpos+turretoffset;
		return gunpos+turretoffset2;
	}

	public float getVelocity(){ return gunvelocity; }
	public float getAngle() { return gunangle; }
	public Vector2 getBulletVelocity() { return bulletvelocity; }
	public int getFrame() { return (int)gunframe;}
	
	public bool isAlive(){return  true;}
	public bool getActive() {  return true; }
	public bool isThePlayer(){ return true; }
	public void hasKilled(bool bighit=false){}
	public float getBulletDamage(){ return 1.0f; }

}
