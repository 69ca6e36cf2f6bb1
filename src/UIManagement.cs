/*
 * Handles UI events shared across the game's scenes. Most handlers play the click sound through
 * playOneShot, show the loading overlay and start an async scene load, often choosing the scene
 * from Globals flags such as newplayer, victory, firsttime and playinglevel. Start caches the
 * AudioSource and hides the quit and continue dialogs. Update turns Escape into the quit flow,
 * whose confirmation loads FACTS and, from FACTS, quits the app. The ad and rating flows carry
 * their state across scene loads in Globals fields (nextscene, startgameafterrating,
 * ratefrommainmenu), which the handler in the next scene reads. The sound and music toggles
 * persist through SetPlayerPrefBool followed by SavePlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class UIManagement : MonoBehaviour
{

	public AudioClip buttonflipup;
	public AudioClip buttonflipdown;
	public AudioClip buttonclick;
	public AudioClip buttonslide;
	/// <summary>
	/// Cached in Start; playOneShot and playFlip stay silent while it is null.
	/// </summary>
	AudioSource audio;
	/// <summary>
	/// Overlay shown while a scene loads; many handlers call SetActive on it without a null check,
	/// so it has to be assigned wherever those handlers are wired.
	/// </summary>
	public GameObject loading;
	public Texture2D mousepointer;
	public Texture2D mousehand;
	public Vector2 hotSpot = Vector2.zero;
	public CursorMode cursorMode = CursorMode.Auto;
	Vector2 xboxpos = Vector2.zero;
	/// <summary>
	/// Both dialogs are optional; the methods that use them check for null, except NewGame.
	/// </summary>
	public GameObject go_continuesession;
	public GameObject go_reallyquit;
	bool initxbox = false;
	Vector2 mousepos;
	bool waitoneframe = false;


	void Start()
	{
		audio = GetComponent<AudioSource>();
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousepointer, hotSpot, cursorMode);
		}
		if (go_reallyquit) {
			go_reallyquit.SetActive (false);
		}
		if (go_continuesession) {
			go_continuesession.SetActive (false);
		}
		initxbox = false;
	}

	void Update()
	{
		// Escape is only handled in scenes that assign the quit dialog.
		if(go_reallyquit){
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				showReallyQuit();
			}
		}
	}

	public void showContinueSession(){
		if (go_continuesession) {
			go_continuesession.SetActive (true);
		}
	}

	/// <summary>
	/// Opens the dialog when it is hidden and the scene is not FACTS. A second Escape while it is
	/// open, or any Escape in FACTS, counts as confirming through reallyQuit(true).
	/// </summary>
	public void showReallyQuit(){
		if (go_reallyquit) {
			string currentsceneactive = SceneManager.GetActiveScene ().name;
			if ((go_reallyquit.activeSelf == false) && (string.Compare(currentsceneactive,"FACTS")!=0)) {
				go_reallyquit.SetActive (true);
			} else {
				reallyQuit(true);
			}
		}
	}

	public void showAchievements(){
		GooglePlayServicesManagement.Instance.showAchievementsUI ();
	}

	public void showLeaderboards(){
		GooglePlayServicesManagement.Instance.showLeaderboardUI ();
	}

	/// <summary>
	/// In FACTS this quits the app whatever v is. Elsewhere, true loads FACTS behind the overlay
	/// and false just closes the dialog.
	/// </summary>
	public void reallyQuit(bool v){
		playOneShot (buttonclick);
		string currentsceneactive = SceneManager.GetActiveScene ().name;
		if (string.Compare(currentsceneactive,"FACTS")==0) {
			reallyreallyQuit ();
		} else {
			if (v) {
				if (loading) {
					loading.SetActive (true);
				}
				SceneManager.LoadSceneAsync ("FACTS");
			} else {
				if (go_reallyquit) {
					go_reallyquit.SetActive (false);
				}
			}
		}
	}

	public void reallyreallyQuit(){
		playOneShot (buttonclick);
		Application.Quit ();
	}

	public void openFacebook(){
		Application.OpenURL ("https://www.facebook.com/examplestudio");
	}

	public void openLink(){
		Application.OpenURL ("http://www.studio.example/wings-of-war-london-squadron/");
	}

	public void openContact(){
		Application.OpenURL ("http://www.studio.example/contact/");
	}

	public void openTwitter(){
		Application.OpenURL ("https://twitter.com/examplestudio");
	}

	public void openWebsite(){
		Application.OpenURL ("http://www.studio.example");
	}

	public void openAdsense(){
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync ("Adsense");
	}

	public void openSettings()
	{
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync ("SETTINGS");
	}

	/// <summary>
	/// Loads NEWPLAYER directly. Setting firsttime means the next openHowToPLay call will show
	/// HOWTOPLAY again.
	/// </summary>
	public void openHelp(){
		playOneShot (buttonclick);
		loading.SetActive(true);
		Globals.Instance.firsttime = true;
		SceneManager.LoadSceneAsync ("NEWPLAYER");
	}

	public void openFeedback(){
		playOneShot (buttonclick);
		loading.SetActive (true);
		SceneManager.LoadSceneAsync ("FEEDBACK");
	}

	public void playStriker(){
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("STRIKER");
		if (loading) {
			loading.SetActive (true);
		}
	}

	public void openGameServices(){
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("GAMESERVICES");
		if (loading) {
			loading.SetActive (true);
		}
	}

	/// <summary>
	/// New players are sent to NEWPLAYER instead of the main menu.
	/// </summary>
	public void openMenu()
	{
		playOneShot (buttonclick);
		if (!Globals.Instance.newplayer) {
			SceneManager.LoadSceneAsync ("MAINMENU");
		} else {
			SceneManager.LoadSceneAsync ("NEWPLAYER");
		}
		loading.SetActive(true);
	}

	public void openGameOver()
	{
		playOneShot (buttonclick);
		if (Globals.Instance.victory) {
			SceneManager.LoadSceneAsync("VICTORY");
		} else {
			SceneManager.LoadSceneAsync("DEFEAT");
		}
		loading.SetActive(true);
	}

	public void openEpisode2()
	{
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("EPISODE2");
		loading.SetActive(true);
	}

	public void openStore()
	{
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("STORE");
		loading.SetActive(true);
	}

	public void openStoreLink(){
		Application.OpenURL ("http://www.studio.example/store/");
	}

	public void openCredits()
	{
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("CREDITS");
		loading.SetActive(true);
	}

	public void openIntroStory()
	{
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync("INTROSTORY");
	}


	public void openLevelSelect()
	{
		// Clearing doloadgame makes the next game start fresh rather than from a save.
		Globals.Instance.doloadgame = false;
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync("LEVELSELECT");
	}

	public void openStory()
	{
		Globals.Instance.doloadgame = false;
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync("STORYMODE");
	}

	public void openBattleRoyal()
	{
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync("BATTLEROYAL");
	}

	public void openLobby()
	{
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync("LOBBY");
	}

	public void openMainMenu()
	{
		playOneShot (buttonclick);
		loading.SetActive(true);
		SceneManager.LoadSceneAsync("MAINMENU");
	}

	/// <summary>
	/// A diehard save takes priority over a normal one. diehardmode is set to match the save found
	/// before the dialog appears; with neither save, nothing happens.
	/// </summary>
	public void checkSaveGame(){
		if (Globals.Instance.gamesaveddiehard) {
			Globals.Instance.diehardmode = true;
			showContinueSession ();
		} else if (Globals.Instance.gamesaved) {
			Globals.Instance.diehardmode = false;
			showContinueSession ();
		}
	}

	/// <summary>
	/// Offers to continue only when a normal save exists and the player came from a game. Otherwise
	/// it goes through openHowToPLay.
	/// </summary>
	public void mainMenuPlay(){
		Globals.Instance.diehardmode = false;
		playOneShot (buttonclick);
		if (Globals.Instance.gamesaved && Globals.Instance.comesfromgame) {
			showContinueSession ();
		} else {
			openHowToPLay ();
			loading.SetActive (true);
		}
	}

	public void mainMenuPlayDieHard(){
		Globals.Instance.diehardmode = true;
		playOneShot (buttonclick);
		if ( Globals.Instance.gamesaveddiehard && Globals.Instance.comesfromgame) {
			showContinueSession ();
		} else {
			openHowToPLay ();
			loading.SetActive (true);
		}
	}

	public void backToMainMenu(){
		loading.SetActive(true);
		playOneShot (buttonclick);
		openMainMenu();
	}

	/// <summary>
	/// The ad scene is skipped when ads are removed, on the first level, or when the random draw is
	/// below 0.2. Otherwise the Adsense scene loads. The target stays in Globals.nextscene so
	/// continueToNextScene can reach it afterwards.
	/// </summary>
	public void openSceneAfterAdsense(string nextscene){
		Globals.Instance.nextscene = nextscene;
		if (Globals.Instance.removeads || 
			(Globals.Instance.playinglevel == Globals.Instance.LEVEL_1_ONPATROL) || 
			(UtilityFunctions.randomNumber (0.0f, 1.0f) < 0.2f)) {
			continueToNextScene ();
		} else {
			openAdsense ();
		}
	}

	/// <summary>
	/// HOWTOPLAY is routed through openHowToPLay so that firsttime still decides; for example,
	/// nextscene "HOWTOPLAY" with firsttime false ends in UPGRADES.
	/// </summary>
	public void continueToNextScene(){
		string nscene = Globals.Instance.nextscene;
		if (string.Compare (nscene, "HOWTOPLAY") == 0) {
			openHowToPLay ();
		} else {
			loading.SetActive (true);
			playOneShot (buttonclick);
			SceneManager.LoadSceneAsync (nscene);
		}
	}
		
	/// <summary>
	/// After the login call, the coroutine waits 3 seconds and then loads INTROSTORY without
	/// checking the login result or showing the overlay.
	/// </summary>
	public void loginToGameServices(bool connect){
		playOneShot (buttonclick);
		GooglePlayServicesManagement.Instance.login2GS(connect);
		StartCoroutine (continueAfterLoggingIn (3));
	}

	IEnumerator continueAfterLoggingIn(float time){
		yield return new WaitForSeconds(time);
		SceneManager.LoadSceneAsync("INTROSTORY");
	}

	public void openOutroStory()
	{
		// The rating prompt appears at most once: the asked flag is persisted before leaving.
		// startgameafterrating is false only for the main battle, which later sends nextRateApp to
		// OUTRO.
		if (Globals.Instance.rateapp && !Globals.Instance.apprated && !Globals.Instance.rateappvictoryasked) {
			Globals.Instance.rateappvictoryasked = true;
			Globals.Instance.SetPlayerPrefBool ("AskedRateAppVictory", Globals.Instance.rateappvictoryasked);
			Globals.Instance.SavePlayerPrefs ();
			if(Globals.Instance.playinglevel == Globals.Instance.LEVEL_6_MAINBATTLE){
				Globals.Instance.startgameafterrating = false;
			}else {
				Globals.Instance.startgameafterrating = true;
			}
			openRateApp ();
		} else {
			// Without the prompt, the main battle goes straight to OUTRO, and other levels go to
			// UPGRADES, possibly through an ad.
			if(Globals.Instance.playinglevel == Globals.Instance.LEVEL_6_MAINBATTLE){
				SceneManager.LoadSceneAsync("OUTRO");
			}else {
				openSceneAfterAdsense ("UPGRADES");
			}
			playOneShot (buttonclick);
			loading.SetActive (true);
		}
	}

	public void openOutroStoryNoRating()
	{
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("OUTRO");
		loading.SetActive(true);
	}

	public void openRateApp()
	{
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("RATEAPP");
		loading.SetActive(true);
	}

	public void openRateAppFromMainMenu(){
		Globals.Instance.ratefrommainmenu = true;
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("RATEAPP");
		loading.SetActive(true);
	}

	/// <summary>
	/// Goes back to the main menu when rating was opened from there. Otherwise it marks the
	/// victory prompt, the one openOutroStory shows, as asked and continues the game or the outro.
	/// </summary>
	public void nextRateApp(){
		if (Globals.Instance.ratefrommainmenu) {
			Globals.Instance.ratefrommainmenu = false;
			SceneManager.LoadSceneAsync ("MAINMENU");
		} else {
			if (Globals.Instance.startgameafterrating) {
				Globals.Instance.rateappvictoryasked = true;
				Globals.Instance.SetPlayerPrefBool ("AskedRateAppVictory", Globals.Instance.rateappvictoryasked);
				Globals.Instance.SavePlayerPrefs ();
			} else {
				Globals.Instance.rateappvictoryasked = true;
				Globals.Instance.SetPlayerPrefBool ("AskedRateAppVictory", Globals.Instance.rateappvictoryasked);
				Globals.Instance.SavePlayerPrefs ();
			}

			// When startgameafterrating is false and the level is not the main battle, this also
			// ends in openHowToPLay.
			if (Globals.Instance.startgameafterrating) {
				openHowToPLay ();
			} else {
				loading.SetActive (true);
				playOneShot (buttonclick);
				if (Globals.Instance.playinglevel == Globals.Instance.LEVEL_6_MAINBATTLE) {
					SceneManager.LoadSceneAsync ("OUTRO");
				} else {
					openHowToPLay ();
				}
			}
		}
	}

	/// <summary>
	/// Persisting this stops openOutroStory from showing the rating prompt again.
	/// </summary>
	public void setAppRated(){
		Globals.Instance.apprated = true;
		Globals.Instance.SetPlayerPrefBool ("AppRated", Globals.Instance.apprated);
		Globals.Instance.SavePlayerPrefs ();
	}

	public void openUpgrades()
	{
		loading.SetActive(true);
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("UPGRADES");
	}

	public void openControls()
	{
		loading.SetActive(true);
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("CONTROLS");
	}

	/// <summary>
	/// The first call consumes firsttime and shows HOWTOPLAY; every later call goes to UPGRADES.
	/// </summary>
	public void openHowToPLay(){
		loading.SetActive(true);
		playOneShot (buttonclick);
		if (Globals.Instance.firsttime) {
			Globals.Instance.setFirstTime (false);
			SceneManager.LoadSceneAsync ("HOWTOPLAY");
		} else {
			SceneManager.LoadSceneAsync ("UPGRADES");
		}
	}

	/// <summary>
	/// The main battle level opens STORYMODE instead of the game scene.
	/// </summary>
	public void StartGameLevelSelect()
	{
		Globals.Instance.doloadgame = false;
		loading.SetActive(true);
		playOneShot (buttonclick);
		if (Globals.Instance.playinglevel == Globals.Instance.LEVEL_6_MAINBATTLE) {
			SceneManager.LoadSceneAsync ("STORYMODE");
		} else {
			SceneManager.LoadSceneAsync ("GAME");
		}
	}

	public void StartGame()
	{
		Globals.Instance.doloadgame = false;
		loading.SetActive(true);
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("GAME");
	}

	/// <summary>
	/// Coming from a game, it clears the saved-game flag and starts over. Otherwise it only closes
	/// the continue dialog.
	/// </summary>
	public void NewGame(){
		if(Globals.Instance.comesfromgame){
			Globals.Instance.doloadgame = false;
			Globals.Instance.setGameSaved (false);
			openHowToPLay ();
		} else {
			go_continuesession.SetActive (false);
		}
	}

	/// <summary>
	/// Sets doloadgame so the game scene loads the save; there is no click sound or overlay here.
	/// </summary>
	public void ContinueGame(){
		Globals.Instance.doloadgame = true;
		Globals.Instance.setFirstTime (false);
		SceneManager.LoadSceneAsync ("GAME");
	}

	public void RestartGame()
	{
		openHowToPLay ();
	}

	public void StartTutorial(bool startatbeginning)
	{
		Globals.Instance.startatbeginning = startatbeginning;
		loading.SetActive(true);
		playOneShot (buttonclick);
		SceneManager.LoadSceneAsync("TUTORIAL");
	}

	public void toggleSinglePlayer()
	{
		Globals.Instance.singleplayer=!Globals.Instance.singleplayer;
		playFlip(Globals.Instance.singleplayer);
	}

	public void toggleStoryMode()
	{
		Globals.Instance.storymode=!Globals.Instance.storymode;
		playFlip(Globals.Instance.storymode);
	}

	public void toggleSide(){
		Globals.Instance.sideallies=!Globals.Instance.sideallies;
		playFlip(Globals.Instance.sideallies);
	}

	/// <summary>
	/// The click plays after the flag flips, so turning sound on gives a click and turning it off
	/// is silent.
	/// </summary>
	public void toggleSfx()
	{
		if ((Globals.Instance == null) || (MusicManagement.Instance == null)) {
			return;
		}
		Globals.Instance.nosfx = !Globals.Instance.nosfx;
		Globals.Instance.SetPlayerPrefBool ("NoSfx", Globals.Instance.nosfx);
		Globals.Instance.SavePlayerPrefs ();
		playOneShot (buttonclick);
	}

	public void toggleMusic()
	{
		if ((Globals.Instance == null) || (MusicManagement.Instance == null)) {
			return;
		}
		// The music itself is paused or resumed to match the new flag.
		Globals.Instance.nomusic = !Globals.Instance.nomusic;
		Globals.Instance.SetPlayerPrefBool ("NoMusic", Globals.Instance.nomusic);
		Globals.Instance.SavePlayerPrefs ();
		playOneShot (buttonclick);
		if (Globals.Instance.nomusic) {
			MusicManagement.Instance.pauseMusic ();
		} else {
			MusicManagement.Instance.playMusic ();
		}
	}

	/// <summary>
	/// Plays the up or down flip sound to match the new state of a toggled setting.
	/// </summary>
	public void playFlip(bool up)
	{
		if(Globals.Instance.nosfx){
			return;
		}
		if( audio!=null)
		{
			if(up){
				playOneShot(buttonflipup);
			} else {
				playOneShot(buttonflipdown);
			}
		}
	}

	/// <summary>
	/// A null clip falls back to the click sound. Nothing plays while sfx are off or before Start
	/// has cached the AudioSource.
	/// </summary>
	public void playOneShot(AudioClip ac){
		if (Globals.Instance == null) {
			return;
		}
		if (audio == null) {
			return;
		}
		if (ac == null) {
			ac = buttonclick;
		}
		if (!Globals.Instance.nosfx) {
			audio.PlayOneShot (ac, 1f);
		}
	}

	public void mouseEnter(){
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousehand, hotSpot, cursorMode);
		}
	}

	/// <summary>
	/// Selecting the control keeps keyboard or controller focus in step with the pointer; the hand
	/// cursor is only set on desktop.
	/// </summary>
	public void mouseEnter(Button btncallback){
		btncallback.Select ();
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousehand, hotSpot, cursorMode);
		}
	}

	public void mouseEnter(Toggle btncallback){
		btncallback.Select();
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousehand, hotSpot, cursorMode);
		}
	}

	public void mouseEnter(Slider btncallback){
		btncallback.Select ();
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousehand, hotSpot, cursorMode);
		}
	}

	public void mouseLeave(){
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousepointer, hotSpot, cursorMode);
		}
	}

	public void setAiDifficulty(float value)
	{
		Globals.Instance.aidifficulty = value;
		playOneShot (buttonslide);
	}

	public void setFieldSize(float value)
	{
		Globals.Instance.fieldsize = value;
		playOneShot (buttonslide);
	}

	/// <summary>
	/// Input that is empty or not a whole number falls back to 10; for example "7" gives 7 and
	/// "abc" gives 10.
	/// </summary>
	public void updateAxis(string text){
		if (!int.TryParse(text,out Globals.Instance.aaxis)) {
			Globals.Instance.aaxis = 10;
		}
	}

	public void updateAllies(string text){
		if (!int.TryParse(text,out Globals.Instance.aallies)) {
			Globals.Instance.aallies = 10;
		}
	}

	public void playSlider(){
		playOneShot (buttonslide);
	}

	/// <summary>
	/// After the reset, play continues from the intro story.
	/// </summary>
	public void resetPlayerPrefs(){
		Globals.Instance.resetPlayerPrefs ();
		openIntroStory ();
	}

	public void openGooglePlay(){
		Application.OpenURL ("http://studio.example/wings-of-war-mission-antarctica/");
	}

}
