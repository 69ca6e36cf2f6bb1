/*
 * Owns the tutorial's managers and runs them in a fixed order. Init marks tutorial mode, fixes the
 * level at 120 by 120 and initialises the camera, environment, particles and planes. SetupLevel
 * then fixes the size and plane counts, computes the field limits and spawns the planes. MUpdate
 * runs every frame: it always checks for window resizes, and unless paused it advances input,
 * particles, planes and then the environment.
 */
using UnityEngine;

public class TutorialLevelManagement {
	private const int SIDE_ALLIES = 0;
	private const int SIDE_AXIS = 1;

	private const int SIZE_SMALL = 0;
	private const int SIZE_MEDIUM = 1;
	private const int SIZE_LARGE = 2;
	/// <summary>
	/// Indexed by the SIZE_* constants; it scales only the level height when field limits are
	/// computed.
	/// </summary>
	private static readonly float[] FIELDSIZE = new float[] {
		0.45f, 0.66f, 1f
	};
	
	public int levelSize;
	public float fieldsize;
	public float fieldxlimit;
	public float fieldylimit;

	public float levelWidth;
	public float levelHeight;



	bool pause;

	public CollisionObject collisionobject = new CollisionObject();
	public InputManagement inputmanagement = new InputManagement();
	public CameraManagement cameramanagement = new CameraManagement();
	public EnvironmentManagement environmentmanagement = new EnvironmentManagement();
	public ParticleManagement particlemanagement = new ParticleManagement();
	public TutorialPlaneManagement planemanagement = new TutorialPlaneManagement();

	public static TutorialLevelManagement Instance { get; private set; }
	/// <summary>
	/// The most recently constructed instance becomes Instance.
	/// </summary>
	public TutorialLevelManagement() {
		if( Instance != null && Instance != this ) {

		}
		
		Instance = this;
	}

	public void Init(GameObject prefab_plane, GameObject layer_planes, GameObject layer_shadows, GameObject layer_shadows_gr, GameObject layer_explosions, GameObject layer_planeexplosions, GameObject layer_smoke, GameObject layer_crash, GameObject layer_bullets, GameObject prefab_explosion, GameObject prefab_smoke, GameObject prefab_bullet, GameObject landscape, GameObject clouds, GameObject clouds2, Material cloudsmaterial, GameObject prefab_locator, GameObject layer_locator, GameObject go_hud, GameObject go_time, GameObject go_london, GameObject go_message, GameObject go_warning, GameObject go_eofleft, GameObject go_eofright, GameObject go_eoftop, GameObject go_eofbottom, GameObject go_interaction, GameObject prefab_rockets, GameObject layer_rockets, GameObject nr_hull, GameObject nr_time, GameObject nr_london, GameObject nr_boost, GameObject nr_overheat, GameObject nr_score, GameObject nr_enemies, GameObject nr_allies, GameObject nr_rockets, GameObject nr_fps, GameObject worldval, GameObject hudval, Camera cameraval) {
		Globals.Instance.istutorial = true;
		cameramanagement.Init();

		levelWidth = 120;
		levelHeight = 120;

		environmentmanagement.Init(landscape, 0.5f, clouds, 2.0f, clouds2, 1.0f, cloudsmaterial);

		particlemanagement.Init(layer_explosions, layer_planeexplosions, layer_smoke, layer_bullets, prefab_explosion, prefab_smoke, prefab_bullet);
		planemanagement.Init(prefab_plane, layer_planes, layer_shadows, layer_shadows_gr, layer_crash, prefab_locator, layer_locator, go_hud, go_time, go_london, go_message, go_warning, go_eofleft, go_eofright, go_eoftop, go_eofbottom, go_interaction, prefab_rockets, layer_rockets, nr_hull, nr_time, nr_london, nr_boost, nr_overheat, nr_score, nr_enemies, nr_allies, nr_rockets, nr_fps, worldval, hudval, cameraval);

	}
	

	public void SetupLevel() {
		int alliesplanes = Globals.Instance.aallies;
		int axisplanes = Globals.Instance.aaxis;

		// A single local player; the zero-filled side array puts player1 on side 0, the value of
		// SIDE_ALLIES.
		int actplayers = 1;
		string[] plname = new string[] {"player1"};
		int[] plside = new int[1];
		int iam = 0;

		int intellevel = 0;

		// The tutorial always uses the large field with one allied plane.
		levelSize = SIZE_LARGE;
		alliesplanes = 1;
		axisplanes = 2;
		// When not starting at the beginning, the axis planes go from 2 to 3.
		if(!Globals.Instance.startatbeginning) axisplanes = 3;

		// levelSize must be set first, because setFieldLimits uses it to index FIELDSIZE.
		setFieldLimits();
	
		environmentmanagement.setCloudlayer2active(false);
		planemanagement.SetupPlanes(alliesplanes, axisplanes, actplayers, plname, plside, iam, levelSize, intellevel);

	}

	/// <summary>
	/// Also called from addCameraZoom after a zoom change. With the 120 by 120 level, fieldxlimit
	/// is 60 * 2 = 120 and fieldylimit is 120 * 1 / 2 * 2 = 120 for the large size, or 54 for the
	/// small size.
	/// </summary>
	public void setFieldLimits() {

		cameramanagement.Init();

		fieldsize = FIELDSIZE[levelSize];
				
		fieldxlimit = (levelWidth / 2) * 2f;
		fieldylimit = (levelHeight * fieldsize / 2) * 2f;
		//do recalculation of zoomlimits if the fieldlimits were already set
		if(fieldxlimit > 0) {
			environmentmanagement.recalculateLandscapeSpeed();
			cameramanagement.copyFieldLimitsAndLandscapeSpeed();
			planemanagement.copyFieldLimits();
		}
	}

	/// <summary>
	/// Window resizes are checked even while paused.
	/// </summary>
	public void MUpdate() {

		cameramanagement.checkWindowResize();

		if(!pause) {
			// Input is read before the planes update, because planes consume getInputState.
			inputmanagement.MUpdate();

			particlemanagement.MUpdate();
			planemanagement.MUpdate(inputmanagement.getInputState(), particlemanagement);
			Vector2 cameraPos = cameramanagement.getRelativePos(Vector2.zero, 0, Vector2.zero, false);
			Vector2 rumblePos = cameramanagement.getRumblePos();
			// The environment is updated last, with the camera position and rumble offset produced
			// after the planes have moved.
			environmentmanagement.MUpdate(cameraPos, rumblePos);
		}
	}


	/// <summary>
	/// Tears down only the particle and plane managers.
	/// </summary>
	public void Destroy() {
		particlemanagement.Destroy();
		planemanagement.Destroy();
	}





	public void PauseGame(bool val) {
		// Read by MUpdate on the next frame.
		pause = val;
	}

	public void doNextTutorial() {
		planemanagement.doNextTutorial();
	}
}
