/*
 * Moves a landscape layer and up to two cloud layers as parallax layers, and scrolls the cloud
 * texture vertically. Each layer's position is a shared relative position times that layer's own
 * speed factor, plus a shared shake offset. Init must run before MUpdate, because MUpdate reads
 * the landscape, cloud objects and material it stores. recalculateLandscapeSpeed later replaces
 * the landscape speeds with values derived from the level size and the camera view, reading
 * whichever level manager exists.
 */
using UnityEngine;

public class EnvironmentManagement {
	private GameObject landscape;

	private GameObject clouds;
	private GameObject clouds2;

	/// <summary>
	/// Multipliers applied to the relative position in MUpdate; Init gives both the same value
	/// until recalculateLandscapeSpeed sets them per axis.
	/// </summary>
	public float speedlandscapex, speedlandscapey;
	private float speedclouds, speedclouds2;

	private Material cloudsmaterial;

	/// <summary>
	/// Vertical texture offset of the cloud material, kept in the range 0 to 1 by MUpdate.
	/// </summary>
	private float scroll;
	private bool cloudlayer2active;

	/// <summary>
	/// Set by the constructor, so each new instance replaces the previous one.
	/// </summary>
	public static EnvironmentManagement Instance { get; private set;}
	
	public EnvironmentManagement() {
		if (Instance != null && Instance != this) {
		}
		Instance = this;
	}
	
	public void Init(GameObject landscapeval, float lspeed,
		GameObject cloudsval, float cspeed, GameObject cloudsval2, float cspeed2,
		Material cloudsmaterialval) {
		// Layer 2 is marked active here without calling SetActive on its GameObject.
		cloudlayer2active=true;
		landscape = landscapeval;
		speedlandscapex = lspeed;
		speedlandscapey = lspeed;
		clouds = cloudsval;
		speedclouds = cspeed;
		clouds2 = cloudsval2;
		speedclouds2 = cspeed2;
		cloudsmaterial = cloudsmaterialval;
		scroll=0.0f;
	}

	/// <summary>
	/// LevelManagement takes precedence over TutorialLevelManagement; if neither exists, the speeds
	/// stay unchanged. Example without rotation: levelWidth 40, ScreenWidth 20, fieldxlimit 5 gives
	/// (40-20)/2/5 = 2.
	/// </summary>
	public void recalculateLandscapeSpeed(){

		if(LevelManagement.Instance!=null){
			if(Globals.Instance.camerarotate){
				// With camera rotation the widest camera extent plus a 3-unit margin is the view
				// size on both axes.
				float extra=3.0f;
				speedlandscapex=(LevelManagement.Instance.levelWidth-(CameraManagement.Instance.widest+extra))/2.0f/LevelManagement.Instance.fieldxlimit;//should be divide by 2 because have more to travel
				speedlandscapey=(LevelManagement.Instance.levelHeight-(CameraManagement.Instance.widest+extra))/2.0f/LevelManagement.Instance.fieldylimit;
			}else{
				float extra=0.0f;
				speedlandscapex=(LevelManagement.Instance.levelWidth-(CameraManagement.Instance.ScreenWidth+extra))/2.0f/LevelManagement.Instance.fieldxlimit;//should be divide by 2 because have more to travel
				speedlandscapey=(LevelManagement.Instance.levelHeight-(CameraManagement.Instance.ScreenHeight+extra))/2.0f/LevelManagement.Instance.fieldylimit;
			}
		}else if(TutorialLevelManagement.Instance!=null){
			if(Globals.Instance.camerarotate){
				float extra=3.0f;
				speedlandscapex=(TutorialLevelManagement.Instance.levelWidth-(CameraManagement.Instance.widest+extra))/2.0f/TutorialLevelManagement.Instance.fieldxlimit;//should be divide by 2 because have more to travel
				speedlandscapey=(TutorialLevelManagement.Instance.levelHeight-(CameraManagement.Instance.widest+extra))/2.0f/TutorialLevelManagement.Instance.fieldylimit;
			}else{
				float extra=0.0f;
				speedlandscapex=(TutorialLevelManagement.Instance.levelWidth-(CameraManagement.Instance.ScreenWidth+extra))/2.0f/TutorialLevelManagement.Instance.fieldxlimit;//should be divide by 2 because have more to travel
				speedlandscapey=(TutorialLevelManagement.Instance.levelHeight-(CameraManagement.Instance.ScreenHeight+extra))/2.0f/TutorialLevelManagement.Instance.fieldylimit;
			}
		}
		Debug.Log("speedlandscapex : "+speedlandscapex+" speedlandscapey : "+speedlandscapey);

	}
	
	/// <summary>
	/// Called once per frame. z is kept from each object's current position, so only x and y move.
	/// </summary>
	public void MUpdate(Vector2 relativepos, Vector2 rumblepos) {

		//relative position
		Vector3 pos=new Vector3((relativepos.x*speedlandscapex)+rumblepos.x,(relativepos.y*speedlandscapey)+rumblepos.y, landscape.transform.position.z);
		landscape.transform.position=pos;
		Vector3 posc=new Vector3((relativepos.x*speedclouds)+rumblepos.x,(relativepos.y*speedclouds)+rumblepos.y, clouds.transform.position.z);
		clouds.transform.position=posc;
		// The second layer is moved only while enabled, matching the flag kept by
		// setCloudlayer2active.
		if(cloudlayer2active){
			Vector3 posc2=new Vector3((relativepos.x*speedclouds2)+rumblepos.x,(relativepos.y*speedclouds2)+rumblepos.y, clouds2.transform.position.z);
			clouds2.transform.position=posc2;
		}
		
		cloudsmaterial.SetTextureOffset("_MainTex", new Vector2(0,scroll));
		// Advances per call rather than per second, so a full wrap takes 4000 calls.
		scroll+=0.00025f;
		if(scroll>1.0f) scroll=0.0f;

	}

	/// <summary>
	/// Level size comes from the landscape object's local scale, not from the level managers.
	/// </summary>
	public float getLevelWidth(){
		return landscape.transform.localScale.x;
	}

	
	public float getLevelHeight(){
		return landscape.transform.localScale.y;
	}
	
	
	/// <summary>
	/// Keeps the flag and the GameObject's active state in step.
	/// </summary>
	public void setCloudlayer2active(bool v){
		cloudlayer2active=v;
		clouds2.SetActive(v);
	}
	public float getlandscapespeedX(){
		return speedlandscapex;
	}
	
	public float getlandscapespeedY(){
		return speedlandscapey;
	}
}
