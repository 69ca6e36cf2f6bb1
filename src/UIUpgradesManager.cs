/*
 * Drives the upgrade screen. It reads and writes upgrade levels and unlocked point totals held on
 * Globals.Instance, shows them as rotated gauge needles and text, and enables or disables the
 * per-stat buttons. Two parallel sets of levels exist, a normal one and a diehard one, and each
 * method picks the set with the same test of diehardunlocked and diehardmode. Start snapshots the
 * current levels for undo and then calls updateScreen, which redraws everything and ends in
 * updatePointsLeft. A rewarded ad or a share adds one unlocked point, a delayed coroutine redraws
 * the screen, and Globals.Instance.cta tracks whether the reward offer has been used.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIUpgradesManager : MonoBehaviour {
	/// <summary>
	/// The share panel appears only when more than this many points are unlocked; the test is &gt;,
	/// so 10 or more.
	/// </summary>
	private const int facebookshareunlockfrom = 9;
	public Toggle toggle_sfx;
	public Toggle toggle_music;
	public AudioClip buttonclick;
	public GameObject loading;
	public Text coloneltext;
	public GameObject needle_gunoverheat;
	public GameObject needle_hullstrenght;
	public GameObject needle_boostpower;
	public GameObject needle_regenerationspeed;
	public GameObject needle_gunpower;
	public GameObject needle_missilecapacity;

	public Button btn_undo;
	public Button btn_regenerationspeed;
	public Button btn_hullstrenght;
	public Button btn_boostpower;
	public Button btn_gunpower;
	public Button btn_gunoverheat;
	public Button btn_missilecapacity;

	/// <summary>
	/// Local snapshot of the active mode's six levels that undoUpgrades writes back. It is filled
	/// by backupUpgrades in Start and, when Globals holds a differing backup, by
	/// updateScreen(true).
	/// </summary>
	private int bu_upgrade_hullstrenght;
	private int bu_upgrade_regenerationspeed;
	private int bu_upgrade_boostpower;
	private int bu_upgrade_gunpower;
	private int bu_upgrade_gunoverheat;
	private int bu_upgrade_missilecapacity;
	public Text txt_unlockedupgradepoints;
	public Text txt_unlockedupgradepointsgoal;
	public Text txt_upgradeinfocaptain;

	/// <summary>
	/// The three reward panels; updateScreen hides all three and then shows at most one.
	/// </summary>
	public GameObject go_fbshare;
	public GameObject go_watchvideo;
	public GameObject go_thankyou;

	/// <summary>
	/// Callback from the ad service. Only a finished view grants the reward; skipped or failed
	/// views leave all state unchanged.
	/// </summary>
	void HandleShowResult (ShowResult result){
		switch (result)
		{
		case ShowResult.Finished:
			hasWatchedAd();
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}

	public void watchAd()
	{
		// The ad is shown only when the placement is ready, with HandleShowResult as its result
		// callback.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show("rewardedVideo", options);
		}
		// change random vid
		Globals.Instance.rewarded_id = Globals.Instance.rewarded_id + 1;
		if (Globals.Instance.rewarded_id == 2){
			Globals.Instance.rewarded_id = 0;
		}
		Globals.Instance.SetPlayerPrefInt("REWARDEDID", Globals.Instance.rewarded_id);

	}

	/// <summary>
	/// Grants the ad reward once. cta must be 0, and setting it to 1 makes the next updateScreen
	/// show the thank-you panel; calls made while cta is 1 or 2 do nothing.
	/// </summary>
	public void hasWatchedAd(){
		if (Globals.Instance.cta != 0)
		{
			return;
		}
		Globals.Instance.cta = 1;
		addUpgradePoints(1);
		// Redraws after one second with backup false, so the undo button state is left as it is.
		StartCoroutine (ExecuteAfterTime (1));

	}

	/// <summary>
	/// Opens the share page in the browser and grants one point straight away, so the reward does
	/// not wait for the share to be completed.
	/// </summary>
	public void ShareOnFacebook(){
		string media = "http://publisher.example/wings-of-war-london-squadron/";

		// with Uri.EscapeUriString
		string eu = "https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeUriString (media);

		// Records the share on Globals before the browser is opened.
		Globals.Instance.setFacebookShared (181);

		// Setting cta to 1 makes the delayed redraw show the thank-you panel instead of another
		// offer.
		Globals.Instance.cta = 1;

		Application.OpenURL (eu);
		addUpgradePoints(1);
		// Redraws after two seconds rather than the one second used after an ad.
		StartCoroutine (ExecuteAfterTime (2));
	}

	/// <summary>
	/// Waits the given number of seconds, then redraws with backup false. Overlapping coroutines
	/// each redraw once.
	/// </summary>
	IEnumerator ExecuteAfterTime(float time) {
		yield return new WaitForSeconds(time);
		updateScreen(false);
	}

	/// <summary>
	/// Adds to the pool of the active mode, either the diehard pool or the normal pool, and caps
	/// that pool at 24 before saving. For example, 23 + 1 = 24, while 24 + 1 stays 24.
	/// </summary>
	private void addUpgradePoints(int points){
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode)
		{
			Globals.Instance.unlockedupgradepointdiehardmode = Globals.Instance.unlockedupgradepointdiehardmode + points;
			if (Globals.Instance.unlockedupgradepointdiehardmode > 24)
			{
				Globals.Instance.unlockedupgradepointdiehardmode = 24;
			}
		}
		else
		{
			Globals.Instance.unlockedupgradepoint = Globals.Instance.unlockedupgradepoint + points;
			if (Globals.Instance.unlockedupgradepoint > 24)
			{
				Globals.Instance.unlockedupgradepoint = 24;
			}
		}
		Globals.Instance.saveUpgradePoints(true);
	}
	
	/// <summary>
	/// Remaining points equal the unlocked total minus the six spent levels of the active mode. In
	/// normal mode the total is unlockedupgradepoint and the result is capped at 24; in diehard
	/// mode both pools are summed and the cap is 48. Example: 12 unlocked with levels 3, 2, 1, 0,
	/// 4, 0 gives 12 − 10 = 2. There is no lower clamp, so the result can be negative.
	/// </summary>
	public int getPointsLeft(){
		int upgradepoints = Globals.Instance.unlockedupgradepoint;
		// Computed first for normal mode; the diehard branch below overwrites both values.
		int p = upgradepoints - Globals.Instance.upgrade_gunoverheat - Globals.Instance.upgrade_hullstrenght - Globals.Instance.upgrade_boostpower - Globals.Instance.upgrade_regenerationspeed - Globals.Instance.upgrade_gunpower - Globals.Instance.upgrade_missilecapacity;
		if(Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			upgradepoints= Globals.Instance.unlockedupgradepoint + Globals.Instance.unlockedupgradepointdiehardmode;
			p = upgradepoints - Globals.Instance.upgrade_gunoverheat_dh - Globals.Instance.upgrade_hullstrenght_dh - Globals.Instance.upgrade_boostpower_dh - Globals.Instance.upgrade_regenerationspeed_dh - Globals.Instance.upgrade_gunpower_dh - Globals.Instance.upgrade_missilecapacity_dh;
			if (p > 48){
				p = 48;
			}
		}else{
			if(p > 24){
				p = 24;
			}
		}

		return p;
	}
	/// <summary>
	/// Makes every assigned button clickable, undo included, without rechecking points or level
	/// limits. The Unity object test skips references that are unassigned or destroyed.
	/// </summary>
	public void bugfix(){
		if (btn_hullstrenght) btn_hullstrenght.interactable = true;
		if (btn_regenerationspeed) btn_regenerationspeed.interactable = true;
		if (btn_boostpower) btn_boostpower.interactable = true;
		if (btn_gunpower) btn_gunpower.interactable = true;
		if (btn_gunoverheat) btn_gunoverheat.interactable = true;
		if (btn_missilecapacity) btn_missilecapacity.interactable = true;
		if (btn_undo) btn_undo.interactable = true;
	}

	/// <summary>
	/// Writes the colonel message and sets each stat button clickable only when p &gt; 0 and that
	/// stat's level in the active mode is below 8. Returns the same p as getPointsLeft.
	/// </summary>
	public int updatePointsLeft(){
		int p = getPointsLeft();
		
		// Exactly 1 gets the singular wording; zero or a negative p falls through to the "spent
		// all" message.
		if (p == 1){
			coloneltext.text = "You have 1 upgrade point left to spend.\nChoose your upgrade well pilot!";
		}else if (p > 0){
			coloneltext.text = "You have " + p + " upgrade points left to spend.\nChoose your upgrades well pilot!";
		}else{
			coloneltext.text = "You have spend all your upgrade points!\nReady for lift off!";
		}

		// Both branches apply the same rule and differ only in which level fields they read.
		if(Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			if (p > 0 && Globals.Instance.upgrade_hullstrenght_dh < 8){
				btn_hullstrenght.interactable = true;
			}else{
				btn_hullstrenght.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_regenerationspeed_dh < 8){
				btn_regenerationspeed.interactable = true;
			}else{
				btn_regenerationspeed.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_boostpower_dh < 8){
				btn_boostpower.interactable = true;
			}else{
				btn_boostpower.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_gunpower_dh < 8){
				btn_gunpower.interactable = true;
			}else{
				btn_gunpower.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_gunoverheat_dh < 8){
				btn_gunoverheat.interactable = true;
			}else{
				btn_gunoverheat.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_missilecapacity_dh < 8){
				btn_missilecapacity.interactable = true;
			}else{
				btn_missilecapacity.interactable = false;
			}
		}else{
			if (p > 0 && Globals.Instance.upgrade_hullstrenght < 8){
				btn_hullstrenght.interactable = true;
			}else{
				btn_hullstrenght.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_regenerationspeed < 8){
				btn_regenerationspeed.interactable = true;
			}else{
				btn_regenerationspeed.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_boostpower < 8){
				btn_boostpower.interactable = true;
			}else{
				btn_boostpower.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_gunpower < 8){
				btn_gunpower.interactable = true;
			}else{
				btn_gunpower.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_gunoverheat < 8){
				btn_gunoverheat.interactable = true;
			}else{
				btn_gunoverheat.interactable = false;
			}
			
			if (p > 0 && Globals.Instance.upgrade_missilecapacity < 8){
				btn_missilecapacity.interactable = true;
			}else{
				btn_missilecapacity.interactable = false;
			}
		}
		return p;
	}

	/// <summary>
	/// Full redraw. With backup true it also compares Globals' stored backup against the current
	/// levels to set undo; with false, undo and the local snapshot are left untouched.
	/// </summary>
	private void updateScreen(bool backup = true){
		int maxupgradepoints = 24;
		// The normal pool is clamped to 24 and written back to Globals before use.
		if(Globals.Instance.unlockedupgradepoint > 24){
			Globals.Instance.unlockedupgradepoint = 24;
		}
		
		int upgradepoints = Globals.Instance.unlockedupgradepoint;
		if(Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			if(Globals.Instance.unlockedupgradepointdiehardmode > 24){
				Globals.Instance.unlockedupgradepointdiehardmode = 24;
			}
			// Diehard mode shows the combined pools out of 48; for example, 24 + 5 shows as 29 of
			// 48.
			upgradepoints= Globals.Instance.unlockedupgradepoint + Globals.Instance.unlockedupgradepointdiehardmode;
			maxupgradepoints= 48;
		}
		
		txt_unlockedupgradepoints.text = "" + upgradepoints + " of " + maxupgradepoints + " upgrade"
			+ "\npoints unlocked";
		
		
		// what to show
		if (go_fbshare.activeSelf){
			// Each panel is hidden first, so a panel shown by an earlier redraw does not linger.
			go_fbshare.SetActive(false);
		}
		if (go_watchvideo.activeSelf){
			go_watchvideo.SetActive(false);
		}
		if (go_thankyou.activeSelf){
			go_thankyou.SetActive(false);
		}
		
		// if video did not help -> allow to wath ad again
		// show: watch ad,share on fb, thank you
		
		if (upgradepoints < maxupgradepoints){
			// Panels are tried in priority order: share, then video, then thank-you. Share needs
			// cta 0, the facebookshared value tested here, more than 9 points unlocked, and
			// victory. Video needs cta 0 and a ready ad. No panel shows once the total reaches its
			// maximum.
			if (Globals.Instance.cta == 0 && Globals.Instance.facebookshared == 156 && upgradepoints > facebookshareunlockfrom && Globals.Instance.victory){
				go_fbshare.SetActive(true);
			}else if (Globals.Instance.cta == 0 && Advertisement.IsReady("rewardedVideo")){
				go_watchvideo.SetActive(true);
			}else if(Globals.Instance.cta == 1){
				go_thankyou.SetActive(true);
				// The thank-you panel shows once: cta moves from 1 to 2, and both offers need cta
				// 0, so later redraws show no panel.
				Globals.Instance.cta = 2;
			}
		}
		
		
		// The goal is stored in nextunlockedupgradegoal. The message shows the goal minus
		// aunlockedupgradekills, raised to at least 1.
		int newgoal  = 35; // highest value for diehard mode
		if(Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			int kills = newgoal-Globals.Instance.aunlockedupgradekills;
			if (kills < 1){
				kills = 1;
			}
			Globals.Instance.nextunlockedupgradegoal = newgoal;
			if (upgradepoints < 48){
				txt_unlockedupgradepointsgoal.text = "Gun down " + kills + " planes to unlock the next upgrade point";
			} else {
				txt_unlockedupgradepointsgoal.text = "All upgrade points unlocked";
			}
		}else{
			// The normal goal grows by 5 per unlocked point from 3 onward: 3 → 5, 4 → 10, 5 → 15,
			// and 9 → 35. Above that it is capped, so 10 would give 40 but stays 35.
			newgoal  = 5 + (Globals.Instance.unlockedupgradepoint-3)*5;
			if (newgoal > 35){
				newgoal = 35;
			}
			Globals.Instance.nextunlockedupgradegoal = newgoal;
			int kills = newgoal-Globals.Instance.aunlockedupgradekills;
			if (kills < 1){
				kills = 1;
			}
			// Here upgradepoints is the normal pool only, already clamped to 24, so a full pool of
			// 24 gets the diehard hint.
			if (upgradepoints < 24){
				txt_unlockedupgradepointsgoal.text = "Gun down " + kills + " planes to unlock the next upgrade point";
			}else if (upgradepoints < 48){
				txt_unlockedupgradepointsgoal.text = "Play diehard mode to unlock the next upgrade point";
			} else {
				txt_unlockedupgradepointsgoal.text = "All upgrade points unlocked";
			}
		}
		//starting x = 135; end at minus 135
		//step = 33.75
		Quaternion _q;
		// Needle angle about z is 135 − level × 33.75 degrees. Level 0 points at +135, level 4 at
		// 0 and level 8 at −135, so the 270-degree sweep is split into 8 steps.
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunoverheat_dh*33.75f);
		}else{
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunoverheat*33.75f);
		}
		
		needle_gunoverheat.transform.localRotation = _q;
		
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_hullstrenght_dh*33.75f);
		}else{
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_hullstrenght*33.75f);
		}
		needle_hullstrenght.transform.localRotation = _q;
		
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_boostpower_dh*33.75f);
		}else{
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_boostpower*33.75f);
		}
		needle_boostpower.transform.localRotation = _q;
		
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_regenerationspeed_dh*33.75f);
		}else{
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_regenerationspeed*33.75f);
		}
		needle_regenerationspeed.transform.localRotation = _q;
		
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunpower_dh*33.75f);
		}else{
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunpower*33.75f);
		}
		needle_gunpower.transform.localRotation = _q;
		
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_missilecapacity_dh*33.75f);
		}else{
			_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_missilecapacity*33.75f);
		}
		needle_missilecapacity.transform.localRotation = _q;
		
		if (backup){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				// If Globals' stored diehard backup equals the current diehard levels, there is
				// nothing to undo. Otherwise undo is enabled and the stored backup replaces the
				// local snapshot.
				if ((Globals.Instance.bu_upgrade_hullstrenght_dh == Globals.Instance.upgrade_hullstrenght_dh) && (Globals.Instance.bu_upgrade_regenerationspeed_dh == Globals.Instance.upgrade_regenerationspeed_dh) && (Globals.Instance.bu_upgrade_boostpower_dh == Globals.Instance.upgrade_boostpower_dh) && (Globals.Instance.bu_upgrade_gunpower_dh == Globals.Instance.upgrade_gunpower_dh) && (Globals.Instance.bu_upgrade_gunoverheat_dh == Globals.Instance.upgrade_gunoverheat_dh) && (Globals.Instance.bu_upgrade_missilecapacity_dh == Globals.Instance.upgrade_missilecapacity_dh)){
					btn_undo.interactable = false;
				}else{
					btn_undo.interactable = true;
					bu_upgrade_hullstrenght = Globals.Instance.bu_upgrade_hullstrenght_dh;
					bu_upgrade_regenerationspeed = Globals.Instance.bu_upgrade_regenerationspeed_dh;
					bu_upgrade_boostpower = Globals.Instance.bu_upgrade_boostpower_dh;
					bu_upgrade_gunpower = Globals.Instance.bu_upgrade_gunpower_dh;
					bu_upgrade_gunoverheat = Globals.Instance.bu_upgrade_gunoverheat_dh;
					bu_upgrade_missilecapacity = Globals.Instance.bu_upgrade_missilecapacity_dh;
				}
			}else{
				// Same comparison as above for the normal levels and their stored backup.
				if ((Globals.Instance.bu_upgrade_hullstrenght == Globals.Instance.upgrade_hullstrenght) && (Globals.Instance.bu_upgrade_regenerationspeed == Globals.Instance.upgrade_regenerationspeed) && (Globals.Instance.bu_upgrade_boostpower == Globals.Instance.upgrade_boostpower) && (Globals.Instance.bu_upgrade_gunpower == Globals.Instance.upgrade_gunpower) && (Globals.Instance.bu_upgrade_gunoverheat == Globals.Instance.upgrade_gunoverheat) && (Globals.Instance.bu_upgrade_missilecapacity == Globals.Instance.upgrade_missilecapacity)){
					btn_undo.interactable = false;
				}else{
					btn_undo.interactable = true;
					bu_upgrade_hullstrenght = Globals.Instance.bu_upgrade_hullstrenght;
					bu_upgrade_regenerationspeed = Globals.Instance.bu_upgrade_regenerationspeed;
					bu_upgrade_boostpower = Globals.Instance.bu_upgrade_boostpower;
					bu_upgrade_gunpower = Globals.Instance.bu_upgrade_gunpower;
					bu_upgrade_gunoverheat = Globals.Instance.bu_upgrade_gunoverheat;
					bu_upgrade_missilecapacity = Globals.Instance.bu_upgrade_missilecapacity;
				}
			}
		}
		
		// Called last, so the counter text and stat buttons reflect the final state after
		// clamping.
		updatePointsLeft();
	}

	/// <summary>
	/// Copies the active mode's six current levels into the local snapshot. Start calls this before
	/// updateScreen, so undo has a baseline even when Globals holds no differing backup.
	/// </summary>
	private void backupUpgrades(){
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			bu_upgrade_hullstrenght = Globals.Instance.upgrade_hullstrenght_dh;
			bu_upgrade_regenerationspeed = Globals.Instance.upgrade_regenerationspeed_dh;
			bu_upgrade_boostpower = Globals.Instance.upgrade_boostpower_dh;
			bu_upgrade_gunpower = Globals.Instance.upgrade_gunpower_dh;
			bu_upgrade_gunoverheat = Globals.Instance.upgrade_gunoverheat_dh;
			bu_upgrade_missilecapacity = Globals.Instance.upgrade_missilecapacity_dh;
		}else{
			bu_upgrade_hullstrenght = Globals.Instance.upgrade_hullstrenght;
			bu_upgrade_regenerationspeed = Globals.Instance.upgrade_regenerationspeed;
			bu_upgrade_boostpower = Globals.Instance.upgrade_boostpower;
			bu_upgrade_gunpower = Globals.Instance.upgrade_gunpower;
			bu_upgrade_gunoverheat = Globals.Instance.upgrade_gunoverheat;
			bu_upgrade_missilecapacity = Globals.Instance.upgrade_missilecapacity;
		}
	}

	/// <summary>
	/// Restores the snapshot into the active mode's levels and saves. The snapshot itself is kept,
	/// so a later undo returns to the same baseline.
	/// </summary>
	public void undoUpgrades(){
		if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
			Globals.Instance.upgrade_hullstrenght_dh = bu_upgrade_hullstrenght;
			Globals.Instance.upgrade_regenerationspeed_dh = bu_upgrade_regenerationspeed;
			Globals.Instance.upgrade_boostpower_dh = bu_upgrade_boostpower;
			Globals.Instance.upgrade_gunpower_dh = bu_upgrade_gunpower;
			Globals.Instance.upgrade_gunoverheat_dh = bu_upgrade_gunoverheat;
			Globals.Instance.upgrade_missilecapacity_dh = bu_upgrade_missilecapacity;
			Globals.Instance.saveUpgradePoints(true);
		}else{
			Globals.Instance.upgrade_hullstrenght = bu_upgrade_hullstrenght;
			Globals.Instance.upgrade_regenerationspeed = bu_upgrade_regenerationspeed;
			Globals.Instance.upgrade_boostpower = bu_upgrade_boostpower;
			Globals.Instance.upgrade_gunpower = bu_upgrade_gunpower;
			Globals.Instance.upgrade_gunoverheat = bu_upgrade_gunoverheat;
			Globals.Instance.upgrade_missilecapacity = bu_upgrade_missilecapacity;
			Globals.Instance.saveUpgradePoints(true);
		}
		btn_undo.interactable = false;
		// backup false keeps the comparison in updateScreen from re-enabling the undo button just
		// disabled.
		updateScreen(false);
	}

	// Use this for initialization
	void Start (){
		// The toggles show the inverse of nosfx and nomusic, and the music toggle is hidden unless
		// music is loaded.
		toggle_sfx.isOn = !Globals.Instance.nosfx;
		toggle_music.isOn = !Globals.Instance.nomusic;
		toggle_music.gameObject.SetActive (Globals.Instance.musicloaded);
		
		MusicManagement.Instance.playNewTomorrow();
		
		// Order matters: the snapshot is taken first, and updateScreen(true) may then replace it
		// with Globals' stored backup.
		backupUpgrades();
		updateScreen(true);
	}

	/// <summary>
	/// Spends one point on a stat. It needs p &gt; 0, then adds 1 to the active mode's level,
	/// saves, refreshes the counter and buttons, turns this needle, enables undo and plays the
	/// click. This method checks only points; the limit of 8 per stat comes from updatePointsLeft
	/// disabling the button.
	/// </summary>
	public void upgradetGunOverheat(){
		int p = getPointsLeft();
		if (p > 0){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				Globals.Instance.upgrade_gunoverheat_dh = Globals.Instance.upgrade_gunoverheat_dh + 1;
			}else{
				Globals.Instance.upgrade_gunoverheat = Globals.Instance.upgrade_gunoverheat + 1;
			}
			Globals.Instance.saveUpgradePoints(true);
			// Runs after the increment, so a button whose level just reached 8, or all buttons
			// once the last point is spent, are disabled at once.
			updatePointsLeft();
			Quaternion _q;
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunoverheat_dh*33.75f);
			}else{
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunoverheat*33.75f);
			}
			needle_gunoverheat.transform.localRotation = _q;
			// Enabled directly because a point was just spent, without comparing against the
			// snapshot.
			btn_undo.interactable = true;
			playOneShot(buttonclick);
		}
	}
	
	/// <summary>
	/// Same steps as upgradetGunOverheat, applied to the hull level and its needle.
	/// </summary>
	public void upgradeHullStrenght(){
		int p = getPointsLeft();
		if (p > 0){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				Globals.Instance.upgrade_hullstrenght_dh = Globals.Instance.upgrade_hullstrenght_dh + 1;
			}else{
				Globals.Instance.upgrade_hullstrenght = Globals.Instance.upgrade_hullstrenght + 1;
			}
			Globals.Instance.saveUpgradePoints(true);
			updatePointsLeft();
			Quaternion _q;
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_hullstrenght_dh*33.75f);
			}else{
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_hullstrenght*33.75f);
			}
			needle_hullstrenght.transform.localRotation = _q;
			btn_undo.interactable = true;
			playOneShot(buttonclick);
		}
	}
	
	/// <summary>
	/// Same steps as upgradetGunOverheat, applied to the boost level and its needle.
	/// </summary>
	public void upgradeBoostPower(){
		int p = getPointsLeft();
		if (p > 0){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				Globals.Instance.upgrade_boostpower_dh = Globals.Instance.upgrade_boostpower_dh + 1;
			}else{
				Globals.Instance.upgrade_boostpower = Globals.Instance.upgrade_boostpower + 1;
			}
			Globals.Instance.saveUpgradePoints(true);
			updatePointsLeft();
			Quaternion _q;
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_boostpower_dh*33.75f);
			}else{
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_boostpower*33.75f);
			}
			needle_boostpower.transform.localRotation = _q;
			btn_undo.interactable = true;
			playOneShot(buttonclick);
		}
	}
	
	/// <summary>
	/// Same steps as upgradetGunOverheat, applied to the regeneration level and its needle.
	/// </summary>
	public void upgradeRegenerationSpeed(){
		int p = getPointsLeft();
		if (p > 0){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				Globals.Instance.upgrade_regenerationspeed_dh = Globals.Instance.upgrade_regenerationspeed_dh + 1;
			}else{
				Globals.Instance.upgrade_regenerationspeed = Globals.Instance.upgrade_regenerationspeed + 1;
			}
			Globals.Instance.saveUpgradePoints(true);
			updatePointsLeft();
			Quaternion _q;
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_regenerationspeed_dh*33.75f);
			}else{
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_regenerationspeed*33.75f);
			}
			needle_regenerationspeed.transform.localRotation = _q;
			btn_undo.interactable = true;
			playOneShot(buttonclick);
		}
	}
	
	/// <summary>
	/// Same steps as upgradetGunOverheat, applied to the gun power level and its needle.
	/// </summary>
	public void upgradeGunPower(){
		int p = getPointsLeft();
		if (p > 0){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				Globals.Instance.upgrade_gunpower_dh = Globals.Instance.upgrade_gunpower_dh + 1;
			}else{
				Globals.Instance.upgrade_gunpower = Globals.Instance.upgrade_gunpower + 1;
			}
			Globals.Instance.saveUpgradePoints(true);
			updatePointsLeft();
			Quaternion _q;
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunpower_dh*33.75f);
			}else{
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_gunpower*33.75f);
			}
			needle_gunpower.transform.localRotation = _q;
			btn_undo.interactable = true;
			playOneShot(buttonclick);
		}
	}
	
	/// <summary>
	/// Same steps as upgradetGunOverheat, applied to the missile level and its needle.
	/// </summary>
	public void upgradeMissileCapacity(){
		int p = getPointsLeft();
		if (p > 0){
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				Globals.Instance.upgrade_missilecapacity_dh = Globals.Instance.upgrade_missilecapacity_dh + 1;
			}else{
				Globals.Instance.upgrade_missilecapacity = Globals.Instance.upgrade_missilecapacity + 1;
			}
			Globals.Instance.saveUpgradePoints(true);
			updatePointsLeft();
			Quaternion _q;
			if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode){
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_missilecapacity_dh*33.75f);
			}else{
				_q = Quaternion.Euler(0f, 0f, 135.0f - Globals.Instance.upgrade_missilecapacity*33.75f);
			}
			needle_missilecapacity.transform.localRotation = _q;
			btn_undo.interactable = true;
			playOneShot(buttonclick);
		}
	}
	
	/// <summary>
	/// Plays a clip at full volume on this object's AudioSource unless sound effects are off. It
	/// returns quietly when no AudioSource is attached, and a null clip falls back to buttonclick.
	/// </summary>
	public void playOneShot(AudioClip ac){
		if (GetComponent<AudioSource>() == null) {
			return;
		}
		if (ac == null){
			ac = buttonclick;
		}
		if (Globals.Instance.nosfx==false){
			GetComponent<AudioSource>().PlayOneShot(ac, 1);
		}
	}
}
