/*
 * Runs a single-scene gun game as a singleton MonoBehaviour. Awake claims the static Instance and
 * fetches sibling helper components. Start loads settings, shows the main menu and prepares sprite
 * sheets, and startGame lays out the layers, city blocks, HUD, gun and clouds. Each unpaused
 * frame, Update reads input, fades city hit tints, moves the gun and spawns its bullets, scrolls
 * clouds, drops bombs on a random timer, advances particles and redraws the HUD digits.
 * bombHitGround maps a ground impact x to the city blocks it covers and lowers their life, while
 * menus set the pause flag that freezes every per-frame step.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class GunStriker : MonoBehaviour
{
    /// <summary>
    /// Frame indices on the gun sprite sheet, passed to newParticle: ALLIES_BULLET for gun shots
    /// and the bomb values for drops.
    /// </summary>
    const int PARTICLE_EXPLOSION = 0;
    const int PARTICLE_SMOKE     = 2;   
    const int ALLIES_BULLET      = 3;
 const int AXIS_SMALLBOMB     = 4;
    const int AXIS_MEDIUMBOMB    = 5;
    const int AXIS_BIGBOMB       = 6; 
    const int AXIS_HUGEBOMB      = 7;
    /// <summary>
    /// Cloud counts. The inspector arrays cloudsback and cloudsfront need at least this many
    /// entries, or setupClouds and animateClouds index past their end.
    /// </summary>
    const int ACLOUDSBACK        = 12;
    const int ACLOUDSFRONT       = 6;
    /// <summary>
    /// Seconds a hit city block stays tinted red, counted down in updateLondon.
    /// </summary>
    const float DOCOLOR          = 0.15f;
    private GSUtility gsutility; 
    private GSCollisionObject gscollision;
    private GSCamera gscamera;
    private Vector2 joystickMovePosition;
    private Vector2 joystickShootPosition;
    private GSInputState inputstate;
     
   private GSAudio gsaudio; 
 
    public static GunStriker Instance { get; private set; }

    public GameObject prefab_partice; 
    
    private bool pause = false;
    public GameObject mainmenu; 
    public GameObject optionsmenu;

    public Text txt_sfx;
    public Text txt_music;
    public Text txt_accelero; 
    public GameObject controlsinterface;
    public GameObject hud;
    private int frameCount = 0;
    private float dt = 0.0f;
    private float fps = 0.0f;        
    private bool playinggame; 
    private float deltatime;
    private float playtime;
    internal int score;    
    public GameObject game;
    public GameObject[] layers;
    /// <summary>
    /// Only element 0 needs assigning; setupHud fills index 1 upward from that object's children.
    /// fillDigits writes minutes to 1-2 and seconds to 4-5, so index 3 is never touched.
    /// </summary>
    public GameObject[] nr_time = new GameObject[6];//mm:ss
    public GameObject[] nr_score = new GameObject[8];    
    public GameObject[] nr_fps = new GameObject[4];//**.* 
    public GameObject[] cloudsback;    
    public GameObject[] cloudsfront;
    public GameObject[] london;    
    public GameObject gunbase;    
    public GameObject gun;    

    /// <summary>
    /// The fps value is recomputed once more than 1/4 second of frame time has accumulated.
    /// </summary>
    private float updateRate = 4.0f;  // 4 updates per sec.
    float timespeed = 1.0f;
    /// <summary>
    /// Working copies of cloud positions, advanced each frame and written back to the transforms.
    /// </summary>
    Vector3[] o_cloudsback = new Vector3[ACLOUDSBACK];
    Vector3[] o_cloudsfront = new Vector3[ACLOUDSFRONT];



    AnimationFramePicker afpgs = new AnimationFramePicker("spritesheetgunstriker");
    AnimationFramePicker afpnumbers = new AnimationFramePicker("numbers");

     //Globals   
        GSGun gsgun = new GSGun();
        /// <summary>
        /// The first bomb falls after 3 seconds; later gaps are drawn between bombfrequencymin and
        /// bombfrequencymax.
        /// </summary>
        float nextbombdrop = 3f; 
        float bombdrop = 0.0f; //To countup  
        float bombfrequencymin = 0f;
        float bombfrequencymax = 4f;
        Vector2 bombdroppos = new Vector2(0.0f, 0.0f);
        Vector2 bombdropvelocity = new Vector2(0.0f, -0.5f);
    //Globals End
    
    GSParticleManagement gsparticle = new GSParticleManagement(); 
    private SpriteRenderer gunsr;
    
    private bool sfx = true;
    private bool music = true;
    private bool accelero = true;
 
    private float maxTiltDeviceAngle = 0.9f;

    /// <summary>
    /// Each block starts at 100 and loses 34 per hit, so the third hit takes it to -2 and destroys
    /// it.
    /// </summary>
    private float[] londonlife = {
        100f, 100f, 100f, 100f, 100f, 100f, 100f, 100f
    };

    /// <summary>
    /// Remaining red-tint seconds per block; 0 means no tint change is pending.
    /// </summary>
    private float[] londoncolor = new float[8];
    private SpriteRenderer[] londonsr = new SpriteRenderer[8];


    //*******************************************************
    void Awake()
    {
        // A second copy of this component destroys its own GameObject, keeping Instance pointing
        // at the first.
        if( Instance != null && Instance != this ){
            GameObject.Destroy( this.gameObject );
            return;
        }
        Instance = this;

        gsaudio = this.gameObject.GetComponent<GSAudio>();
        gsutility = this.gameObject.GetComponent<GSUtility>();
        gscamera  = this.gameObject.GetComponent<GSCamera>();
        gscollision = this.gameObject.GetComponent<GSCollisionObject>();
         
        //Lower Frame Rate for mobile and limit screen updates'
        QualitySettings.vSyncCount = 1; 
        // With vSyncCount at 1 the display refresh also limits the frame rate; handhelds ask for
        // 30 fps, other devices 60.
        if ( SystemInfo.deviceType == DeviceType.Handheld ){
            Application.targetFrameRate = 30;    			
    	}else{
            Application.targetFrameRate = 60;  
        }
    }

    void Start() 
    { 
        bootGame();
    }

    void Update()
    {       
        // While paused nothing advances, including the playtime clock and the Escape check, so
        // only menu buttons can resume.
        if( !pause ){

            // smoothDeltaTime drives every per-frame motion, timer and the game clock.
            deltatime  = Time.smoothDeltaTime;    
            playtime  += deltatime; 


            // Input is read first so updateGun uses this frame's stick or tilt values.
            getInput();
            updateLondon();
            updateGun();  
            animateClouds(); 
            updateBombs(); 
            gsparticle.MUpdate(deltatime, timespeed, gscamera, gscollision,gsutility);
            renderHud(); 
            if( Input.GetKeyDown(KeyCode.Escape) ){//ANDROID BACK BUTTON
                pauseGame();
            }             
        }             
    }

    private void bootGame()
    {
        playinggame = false;
        loadSettings();       
        //---
        hideControls();  
        openMainMenu();
        initSpriteSheets();

        // The first layer is passed for all three layer arguments of the particle system.
        gsparticle.Init(layers[0],layers[0],layers[0],prefab_partice,  afpgs);
    }

    private void showGame(){
        game.SetActive(true);
    }
    private void hideGame(){
        game.SetActive(false);
    }
    /// <summary>
    /// Resets the clock and the pause flag but not londonlife, score or the bomb timer.
    /// </summary>
    public void startGame(){ 
        playinggame = true;
        playtime = 0f; 
        hideMenu(); 
        showControls();            
        showGame();        
        positionGameObjects();
        setupLondon();
        setupHud();
        setupGun(); 
        setupClouds();
        pause = false;        
    } 
    private void positionGameObjects(){
        //.z
        layers[0].transform.position = new Vector3(0f, gscamera.bottomSideOfScreen+3.49f, 0); //BACK SKYCLOUD 
        layers[1].transform.position = new Vector3(0f, gscamera.bottomSideOfScreen+0.69f, 1); //City 
        layers[2].transform.position = new Vector3(0f, gscamera.bottomSideOfScreen+8f, 2);//FRONT SKYCLOUD
        layers[5].transform.position = new Vector3(0f, gscamera.bottomSideOfScreen+8f, 5); //GUNSTRIKER
 
    }
    private void setupGun(){
        // Passes the gun base's current position and the x of the last city block.
        gsgun.setupGun(gunbase.transform.position, london[7].transform.position.x);
        gunsr = gun.GetComponent<SpriteRenderer>();             
        afpgs.setSpriteRenderer(gunsr);        
    }
    private void updateGun(){
        gsgun.MUpdate(deltatime, inputstate.move_horizontal, inputstate.shoot_horizontal);  
        gunbase.transform.position = gsgun.getPos();
        // afpgs is shared with hitLondon, which points it at a block's renderer, so the gun
        // renderer is set again before each sprite change.
        afpgs.setSpriteRenderer(gunsr);      
        afpgs.ChangeSprite(gsgun.getFrame()); 
        if( gsgun.getShoot() ){         
            gsparticle.newParticle(gsutility, gsgun, ALLIES_BULLET, gsgun.getTurretPos(), gsgun.getBulletVelocity(),1f, gsgun.getAngle(), 1, 2f); 
        }
    }

    private void updateBombs(){
        // Once the counter passes the target it resets to 0, dropping any overshoot, and a new
        // random gap is drawn.
        bombdrop += deltatime;
        if( bombdrop > nextbombdrop ){
            bombdrop = 0.0f;
            bombdroppos.y = gscamera.topSideOfScreen+2f; 
            // Bombs spawn 2 units above the top edge at a random x between the first and last city
            // blocks.
            bombdroppos.x = gsutility.randomNumber( london[0].transform.position.x, london[7].transform.position.x );
            nextbombdrop = gsutility.randomNumber( bombfrequencymin, bombfrequencymax );
            int frame = AXIS_MEDIUMBOMB;
        
         
            // Random values above 70 on the 0-100 range pick the big bomb, otherwise the medium
            // one.
            if( gsutility.randomNumber(0f,100f) > 70f ){ 
               frame = AXIS_BIGBOMB;
            }
              gsparticle.newParticle(gsutility, gsgun, frame, bombdroppos, bombdropvelocity,1f, 0f, 1, 2f);
        }
    }

    public void bombHitGround(Vector2 pos){
        float allowedarea = 0.5f;  
        // Each block's x span is widened by 0.5 on both sides, so the spans overlap. For example,
        // x = -6.2 lies in block 0 (-11 to -5.45) and block 1 (-6.45 to -3.46) and hits both.
        // Destroyed blocks are skipped.
        if( londonlife[0] > 0 && pos.x > (-10.5f -allowedarea) && pos.x < (-5.95f +allowedarea) ){
                hitLondon(0);
        }
        if( londonlife[1] > 0 && pos.x > (-5.95f -allowedarea) && pos.x < (-3.96f +allowedarea) ){
                hitLondon(1);
        }
        if( londonlife[2] > 0 && pos.x > (-3.96f -allowedarea) && pos.x < (-2.79f +allowedarea) ){
                hitLondon(2);
        }
        if( londonlife[3] > 0 && pos.x > (-2.79f  -allowedarea) && pos.x < (-0.14f +allowedarea) ){
                hitLondon(3);
        }
        if( londonlife[4] > 0 && pos.x > (-0.14f -allowedarea) && pos.x < ( 1.02f+allowedarea) ){
                hitLondon(4);
        }
        if( londonlife[5] > 0 && pos.x > ( 1.02f-allowedarea) && pos.x < ( 2.56f+allowedarea) ){
                hitLondon(5);
        }
        if( londonlife[6] > 0 && pos.x > ( 2.56f-allowedarea) && pos.x < ( 8.15f+allowedarea) ){
                hitLondon(6);
        }
        if( londonlife[7] > 0 && pos.x > ( 8.15f-allowedarea) && pos.x < (10.50f+allowedarea) ){
                hitLondon(7);
        }
    }
    public void hitLondon(int index){
        londonlife[index] -= 34;//Just Three hits to destroy
        if( londonlife[index] <= 0 ){ 
            afpgs.setSpriteRenderer( london[index].GetComponent<SpriteRenderer>() );      
            // Destroyed blocks switch to frame 39 plus their index. afpgs stays pointed at this
            // renderer until updateGun resets it.
            afpgs.ChangeSprite(39+index);   
        }
        // Restarts the red tint on every hit, including the one that destroys the block.
        londoncolor[index] = DOCOLOR;
    }
    public void setupLondon(){
        for(int i = 0; i < 8; i++){
            londonsr[i] = london[i].GetComponent<SpriteRenderer>();   
        }
    }
    public void updateLondon(){
        for( int i = 0; i < 8; i++){
            if( londoncolor[i] > 0.0f ){
                londoncolor[i] -= deltatime;               
                // The material is written only while a timer is running; the frame the timer
                // crosses zero sets white once, then the block is left alone.
                if( londoncolor[i] > 0.0f ){
                    londonsr[i].material.SetColor("_Color", Color.red); 
                }else{
                    londonsr[i].material.SetColor("_Color", Color.white); 
                }
            }
        }
    }
    private void openMenu(string menu){
        pause = true; 
        hideControls();
        hideGame();
        // Any other menu name still pauses and hides the game but leaves both menus as they were.
        if( string.Compare(menu, "main") == 0 ){            
            optionsmenu.SetActive(false);             
            mainmenu.SetActive(true); 
        }else if( string.Compare( menu, "options") == 0 ){
            optionsmenu.SetActive(true);            
            mainmenu.SetActive(false);             
        }
    }
    private void hideMenu(){         
        optionsmenu.SetActive(false); 
        mainmenu.SetActive(false);        
    }
     public void openMainMenu(){
        openMenu("main");        
    }
           public void openFullGame(){
            Application.OpenURL("http://www.developer.example");
        }
        public void quitGame(){
            // Loads another scene asynchronously instead of exiting the application.
            SceneManager.LoadSceneAsync("ADSENSE"); //AND CLEAN SCENE TO REDUCE Quit ADSENSE SCENE     
        }
     public void openOptions(){
        openMenu("options");        
    }  
    public void switchSfx(bool doswitch=true){
        // With doswitch false only the label is refreshed, so loadSettings can show stored values
        // without flipping or re-saving them.
        if( doswitch ){
            sfx = !sfx;
            gsutility.SetPlayerPrefBool("GSSFX", sfx);
        }
        if(sfx){             
            txt_sfx.text = "SFX ON";        
        }else{     
            txt_sfx.text = "SFX OFF";            
        }
        
    }
    public void switchMusic(bool doswitch=true){
        if( doswitch ){
            music = !music;
            gsutility.SetPlayerPrefBool("GSMUSIC", music);
        }
        // Unlike the other toggles, this one also starts or stops playback through GSAudio.
        if(music){             
            txt_music.text = "MUSIC ON";   
              gsaudio.playMusic();      
        }else{             
            txt_music.text = "MUSIC OFF";     
            gsaudio.stopMusic();       
            
        }
    } 
    public void switchAccelero(bool doswitch=true){
        if( doswitch ){
            accelero = !accelero;
            gsutility.SetPlayerPrefBool("GSACCELERO", accelero);
        }
        if(accelero){             
            txt_accelero.text = "ACCELERO ON";        
        }else{    
            txt_accelero.text = "ACCELERO OFF";           
        }
        
    }
    private void pauseGame(){ 
        pause = true; 
        openOptions();           
    }
    private void unPauseGame(){ 
        pause = true; 
        openOptions();           
    }
    public void backToGame(){
        // Before any game has started, there is nothing to return to, so the main menu opens
        // instead.
        if( playinggame ){ 
            hideMenu();  
            pause = false; 
            showControls(); 
            showGame();
        }else{
            openMainMenu();
        } 
    }
    private void hideControls(){
        controlsinterface.SetActive(false);
    }
    private void showControls(){ 
        controlsinterface.SetActive(true);
    }

    private void loadSettings(){
        // Each setting defaults to on when nothing is stored yet.
        sfx =     gsutility.GetPlayerPrefBool("GSSFX", true);
        switchSfx(false);
        music =   gsutility.GetPlayerPrefBool("GSMUSIC", true);
        switchMusic(false);
        accelero = gsutility.GetPlayerPrefBool("GSACCELERO", true);
        switchAccelero(false);
    }

    private void initSpriteSheets(){ 
        afpnumbers.Init(true);
        afpgs.Init(true); 
    }
 
    //HUD 
    private void setupHud(){ 

      // Children fill from index 1 in hierarchy order. More children than the array has slots
      // beyond 0 (5, 7 and 3) would run past its end.
      int i = 0; 
      //Need to Find all the elements behind in the hiearchy
      foreach(Transform child in nr_time[0].transform){
        i++;
        nr_time[i] = child.gameObject;
      }
      i = 0; 
      foreach(Transform child in nr_score[0].transform){
        i++;
        nr_score[i] = child.gameObject;
      }
      i = 0; 
      foreach(Transform child in nr_fps[0].transform){
        i++;
        nr_fps[i] = child.gameObject; 
      }
      // After reparenting under the HUD, each group is placed relative to it using the camera's
      // screen edges.
      nr_time[0].transform.parent = hud.transform;
      nr_time[0].transform.position = hud.transform.position ;
      nr_time[0].transform.localPosition =  new Vector3( gscamera.rightSideOfScreen-4f, gscamera.topSideOfScreen-0.6f, 0f);        
      nr_score[0].transform.parent = hud.transform;
      nr_score[0].transform.position = hud.transform.position ;
      nr_score[0].transform.localPosition =  new Vector3(gscamera.rightSideOfScreen-2f, gscamera.topSideOfScreen-0.6f, 0f);   
      nr_fps[0].transform.parent = hud.transform;
      nr_fps[0].transform.position = hud.transform.position ;
      nr_fps[0].transform.localPosition =  new Vector3(gscamera.rightSideOfScreen-0.4f, gscamera.bottomSideOfScreen+0.6f, 0f);  
      
    }
    private void renderHud(){
        //FPS
        frameCount++;
        dt += deltatime;
        // For example, 8 frames over 0.26 s gives about 30.8 fps, and 0.01 s carries into the next
        // window while the frame count restarts at 0.
        if ( dt > 1.0f/updateRate )
        {
            fps = frameCount / dt ;
            frameCount = 0;
            dt -= 1.0f/updateRate;
        }       
        int fpsinteger = (int)fps;
        // Only three digits are drawn, so values above 999 show as 0.
        if( fpsinteger > 999 ){
                fpsinteger = 0;
        } 
        fillDigits(fpsinteger, nr_fps, 0, 3);
        //TIme 
        int timeminutes = (int) playtime / 60;            
        int timeseconds = (int) playtime - timeminutes * 60;
        if( timeminutes < 0 ){ timeminutes = 0; }
        if( timeseconds < 0 ){ timeseconds = 0; }
        fillDigits(timeminutes, nr_time, 0, 2);
        fillDigits(timeseconds, nr_time, 3, 2);
 
        int finalscore = score;
        // Scores beyond seven digits, or negative ones, display as 0.
        if( finalscore > 9999999 ){
            finalscore = 0;
        }
        if( finalscore < 0 ){
            finalscore = 0;
        }
        fillDigits(finalscore, nr_score, 0, 7);
    }
 
    /// <summary>
    /// Writes the least significant digit to go[start+adigits] and walks left to go[start+1]; frame
    /// digit+1 means digit 0 uses frame 1. Higher digits that don't fit are dropped, e.g. 1234 in
    /// three digits shows 234.
    /// </summary>
    private void fillDigits(int value, GameObject[] go, int start, int adigits){ 
        while( adigits > 0 ){
            int digit = value % 10; 
            afpnumbers.setSpriteRenderer(go[start+adigits].GetComponent<SpriteRenderer>() );      
            afpnumbers.ChangeSprite(digit+1);   
            adigits--;
            value /= 10;
        }
        
    }

    //BACKGROUND 

    private void setupClouds(){
        for(int i = 0; i < ACLOUDSBACK; i++){
            this.o_cloudsback[i] = cloudsback[i].transform.position;             
            // Fixed depths keep the back clouds at z 98 behind the front ones at 95, whatever
            // their scene z was.
            this.o_cloudsback[i].z = 98;
        }
        for(int i = 0; i < ACLOUDSFRONT; i++){
            this.o_cloudsfront[i] = cloudsfront[i].transform.position;             
            this.o_cloudsfront[i].z = 95; 
        }
 
    }

    private void animateClouds(){
        float speedFactorFront;
        float speedFactorBack;

            // Back clouds move 0.3 and front clouds 0.9 units per second to the right. Passing 5
            // units beyond the right edge wraps them to 5 units left of the left edge, keeping
            // their height.
            speedFactorFront = 0.9f;
            speedFactorBack = 0.3f;
            for(int j = 0; j < ACLOUDSBACK; j++){
                o_cloudsback[j].x +=  deltatime * speedFactorBack;     
                if( o_cloudsback[j].x > gscamera.rightSideOfScreen+5 ){
                    o_cloudsback[j].x = gscamera.leftSideOfScreen-5;
                }
                cloudsback[j].transform.position = this.o_cloudsback[j];
            }
            for(int j = 0; j < ACLOUDSFRONT; j++){
                o_cloudsfront[j].x +=  deltatime * speedFactorFront;     
                if( o_cloudsfront[j].x > gscamera.rightSideOfScreen+5 ){
                    o_cloudsfront[j].x = gscamera.leftSideOfScreen-5;
                }
                cloudsfront[j].transform.position = this.o_cloudsfront[j];
            }
    }

    private void getInput(){
        // Non-handheld devices read the Horizontal and Horizontal2 input axes for movement and
        // aiming.
        if( SystemInfo.deviceType != DeviceType.Handheld )
        {
            inputstate.move_horizontal = Input.GetAxis("Horizontal");
            inputstate.shoot_horizontal = Input.GetAxis("Horizontal2");               
        }else{
            if( accelero ) {
                // Tilt is clamped to ±0.9 of the normalized acceleration and scaled by 5, so
                // movement ranges from -4.5 to 4.5.
                float tilt = Mathf.Clamp(Input.acceleration.normalized.x, -maxTiltDeviceAngle, maxTiltDeviceAngle);
                inputstate.move_horizontal = tilt*5;
            } else { 
                joystickMovePosition = UltimateJoystick.GetPosition( "JoyStickStrikerMove" );                
                inputstate.move_horizontal = joystickMovePosition.x;
            }
            // On handhelds, aiming always comes from the shoot joystick, whichever movement mode
            // is chosen.
            joystickShootPosition = UltimateJoystick.GetPosition( "JoyStickStrikerShoot" );                
            inputstate.shoot_horizontal = joystickShootPosition.x;
        }
    }
    /// <summary>
    /// Value type held in the inputstate field and updated in place each frame; nothing in this
    /// class sets or reads shoot_vertical.
    /// </summary>
    public struct GSInputState {
        public float shoot_horizontal;
        public float shoot_vertical;
        public float move_horizontal;
    }
}
