/*
 * Owns one input, camera, environment, particle and plane manager, and drives them as one level.
 * Init hands the scene's prefabs, layers, HUD objects and camera to the managers. SetupLevel then
 * picks size, AI level and plane counts, sets field limits, passes the counts to
 * planemanagement.SetupPlanes and unpauses. While unpaused, MUpdate ticks the managers in a fixed
 * order. Input comes first, then particles, then planes, which receive the input record and the
 * particle manager. Last comes the environment, which gets the camera position and shake offset.
 */
using UnityEngine;

public class LevelManagement {
  /// <summary>
  /// Vertical scale of the field, indexed by levelSize (SIZE_SMALL 0, SIZE_MEDIUM 1, SIZE_LARGE 2);
  /// setFieldLimits multiplies the landscape height by it.
  /// </summary>
  private static readonly float[] FIELDSIZE = { 0.45f, 0.66f, 1.0f };

  /// <summary>
  /// Index into FIELDSIZE; it must be 0 to 2 before setFieldLimits runs, and SetupLevel always
  /// assigns one of those.
  /// </summary>
  public int levelSize;
  public float fieldsize;
  /// <summary>
  /// Half-extents of the playable field, set in setFieldLimits to 1.5 times the landscape width and
  /// 1.5 times the scaled height.
  /// </summary>
  public float fieldxlimit;
  public float fieldylimit;

  /// <summary>
  /// Read from the landscape's scale in Init, so SetupLevel must not run before Init.
  /// </summary>
  public float levelWidth;
  public float levelHeight;

  public static LevelManagement Instance { get; private set; }

  public CollisionObject collisionobject = new CollisionObject();

  private const int SIDE_ALLIES = 0;
  private const int SIDE_AXIS = 1;

  private const int SIZE_SMALL = 0;
  private const int SIZE_MEDIUM = 1;
  private const int SIZE_LARGE = 2;

  public InputManagement inputmanagement = new InputManagement();
  public CameraManagement cameramanagement = new CameraManagement();
  public EnvironmentManagement environmentmanagement = new EnvironmentManagement();
  public ParticleManagement particlemanagement = new ParticleManagement();
  public PlaneManagement planemanagement = new PlaneManagement();

  /// <summary>
  /// Starts true so MUpdate ticks nothing until SetupLevel finishes; PauseGame toggles it
  /// afterwards.
  /// </summary>
  public bool pause = true;
  
  public LevelManagement() {
    Instance = this;
  }

  public void Init(
    GameObject prefab_plane,
    GameObject layer_planes,
    GameObject layer_shadows,
    GameObject layer_shadows_gr,
    GameObject layer_explosions,
    GameObject layer_planeexplosions,
    GameObject layer_smoke,
    GameObject layer_crash,
    GameObject layer_bullets,
    GameObject prefab_explosion,
    GameObject prefab_smoke,    
    GameObject prefab_bullet,
    GameObject landscape,
    GameObject clouds,
    GameObject clouds2,
    Material cloudsmaterial,
    GameObject prefab_locator,
    GameObject layer_locator,
    GameObject go_hud,
    GameObject go_time,
    GameObject go_london,
    GameObject go_message,
    GameObject go_warning,
    GameObject go_eofleft,
    GameObject go_eofright,
    GameObject go_eoftop,
    GameObject go_eofbottom,
    GameObject go_achievement,
    GameObject go_interaction,
    GameObject layer_xb35,
    GameObject prefab_xb35,
    GameObject prefab_xb35_airstrip,
    GameObject prefab_xb35_gun,
    GameObject prefab_xb35_gun_kaput,
    GameObject prefab_xb35_engine_hit,
    GameObject prefab_xb35_engine_kaput,
    GameObject prefab_xb35_propeller,
    GameObject prefab_xb35_propeller2,
    GameObject layer_zep,
    GameObject prefab_zep,
    GameObject prefab_zep_gun,
    GameObject prefab_zep_gun_kaput,
    GameObject prefab_zep_engine_hit,
    GameObject prefab_zep_engine_kaput,
    GameObject prefab_zep_propeller,
    GameObject prefab_zep_propeller2,
    GameObject prefab_ufo,
    GameObject prefab_lighting,
    GameObject prefab_electrocute,
    GameObject prefab_rockets,
    GameObject layer_rockets,
    GameObject prefab_v2,
    GameObject layer_v2,
    GameObject nr_hull,
    GameObject nr_time,
    GameObject nr_london,
    GameObject nr_boost,
    GameObject nr_overheat,
    GameObject nr_score,
    GameObject nr_enemies,
    GameObject nr_allies,
    GameObject nr_rockets,
    GameObject nr_fps,
    GameObject worldval,
    GameObject hudval,
    Camera cameraval
    ) {

    // A battle after the tutorial is no longer the tutorial.
    Globals.Instance.istutorial = false;

    levelWidth = landscape.transform.localScale.x;
    levelHeight = landscape.transform.localScale.y;

    environmentmanagement.Init(landscape, 0.5f, clouds, 2, clouds2, 1, cloudsmaterial);
    Globals.Instance.setClouds(clouds2);
    // setGraphicDetail is called with its own stored value, reapplying the detail level now that
    // the landscape and clouds are set up.
    Globals.Instance.setGraphicDetail(Globals.Instance.graphicdetail);
    particlemanagement.Init(layer_explosions, layer_planeexplosions, layer_smoke, layer_bullets, prefab_explosion, prefab_smoke, prefab_bullet);
    planemanagement.Init(prefab_plane, layer_planes, layer_shadows, layer_shadows_gr, layer_crash, prefab_locator, layer_locator, go_hud, go_time, go_london, go_message, go_warning, go_eofleft, go_eofright, go_eoftop, go_eofbottom, go_achievement, go_interaction, layer_xb35, prefab_xb35, prefab_xb35_airstrip, prefab_xb35_gun, prefab_xb35_gun_kaput, prefab_xb35_engine_hit, prefab_xb35_engine_kaput, prefab_xb35_propeller, prefab_xb35_propeller2, layer_zep, prefab_zep, prefab_zep_gun, prefab_zep_gun_kaput, prefab_zep_engine_hit, prefab_zep_engine_kaput, prefab_zep_propeller, prefab_zep_propeller2, prefab_ufo, prefab_lighting, prefab_electrocute, prefab_rockets, layer_rockets, prefab_v2, layer_v2, nr_hull, nr_time, nr_london, nr_boost, nr_overheat, nr_score, nr_enemies, nr_allies, nr_rockets, nr_fps, worldval, hudval, cameraval);
  }
 
  /// <summary>
  /// storymode is forced true first, so the story branch below always runs: AI level 2, size index
  /// 2, 14 allied and 130 axis planes, and the fieldsize thresholds are never reached.
  /// </summary>
  public void SetupLevel() {
    Globals.Instance.storymode = true;
    int alliesplanes = Globals.Instance.aallies;
    int axisplanes = Globals.Instance.aaxis;
    int actplayers = 1;
    // Nine name slots but only one active player; only plside[0] is assigned, and the rest stay 0,
    // which equals SIDE_ALLIES.
    string[] plname = { "player1", "player2", "player3", "player4", "player5", "player6", "player7", "player8", "player9" };
    int[] plside = new int[9];
    if(Globals.Instance.sideallies)
      plside[0] = SIDE_ALLIES;
    else
      plside[0] = SIDE_AXIS;
    int iam = 0;

    // With aidifficulty 500 this gives AI level round(2) + 3 = 5.
    int intellevel = Mathf.RoundToInt(Globals.Instance.aidifficulty / 250f) + 3;
    if(Globals.Instance.storymode) {
      intellevel = 2;
      levelSize = SIZE_LARGE;
      alliesplanes = 14;
      axisplanes = 130;
    }
    else if(Globals.Instance.fieldsize >= 350f) {
      levelSize = SIZE_LARGE;
    }
    else if(Globals.Instance.fieldsize >= 150f) {
      levelSize = SIZE_MEDIUM;
    }
    else {
      levelSize = SIZE_SMALL;
    }

    // Runs before SetupPlanes, so the camera, environment and plane managers already hold the
    // limits for the chosen size.
    setFieldLimits();
    
    planemanagement.SetupPlanes(alliesplanes, axisplanes, actplayers, plname, plside, iam, levelSize, intellevel);
    // loadState runs after SetupPlanes, on top of the freshly set-up planes.
    if(Globals.Instance.doloadgame) {
      planemanagement.loadState();
    }

    // Each started round counts one Play Games event: the diehard event in diehard mode, otherwise
    // the regular round event.
    if(Globals.Instance.diehardmode)
      GooglePlayServicesManagement.Instance.incrementEvent("YOUR_DIEHARD_EVENT_ID");
    else
      GooglePlayServicesManagement.Instance.incrementEvent("YOUR_ROUND_EVENT_ID");

    // Unpausing comes last, so MUpdate only ticks the managers once setup is complete.
    pause = false;
  }

  /// <summary>
  /// With a landscape 100 wide and 60 tall at SIZE_LARGE (1.0), fieldxlimit is 150 and fieldylimit
  /// 90; at SIZE_SMALL (0.45) fieldylimit becomes 40.5. The camera is re-initialised first, and the
  /// landscape speed is recalculated before the camera and planes copy the new values.
  /// </summary>
  public void setFieldLimits() {
    cameramanagement.Init();
    fieldsize = FIELDSIZE[levelSize];
    fieldxlimit = levelWidth / 2 * 3;
    fieldylimit = (levelHeight * fieldsize) / 2 * 3;
    environmentmanagement.recalculateLandscapeSpeed();
    cameramanagement.copyFieldLimitsAndLandscapeSpeed();
    planemanagement.copyFieldLimits();
  }

  public void MUpdate() {

    // The window-resize check runs even while paused; everything else is skipped.
    cameramanagement.checkWindowResize();

    if(!pause) {
      inputmanagement.MUpdate();
      particlemanagement.MUpdate();
      planemanagement.MUpdate(inputmanagement.getInputState(), particlemanagement);

      // The environment is updated after the planes move, from the camera's position relative to
      // the origin plus the rumble offset.
      Vector2 campos = cameramanagement.getRelativePos(Vector2.zero, 0, Vector2.zero, false);
      Vector2 shakepos = cameramanagement.getRumblePos();
      environmentmanagement.MUpdate(campos, shakepos);
    }
    
  }

  /// <summary>
  /// Only the particle and plane managers are torn down here.
  /// </summary>
  public void Destroy() {
    particlemanagement.Destroy();
    planemanagement.Destroy();
  }

  public void PauseGame(bool val) {
    pause = val;
  }

  public void activateUfo() {
    planemanagement.activateUfo();
  }

  public void doGameOver() {
    planemanagement.doGameOver();
  }

}
