using System;
using UnityEngine;
using GooglePlayGames;
using GoogleMobileAds.Api;

/// <summary>
/// The game-services singleton, created in the boot scene and kept across scenes: sign-in,
/// achievements, events, leaderboards and the interstitial ad. Achievements, events and scores
/// reach the service only when the player is signed in.
/// </summary>
public class GooglePlayServicesManagement : MonoBehaviour {
	public static GooglePlayServicesManagement Instance { get; private set; }

	private const string INTERSTITIAL_ID = "interstitial";

	private InterstitialAd interstitial;
	private Action interstitialClosed;

	void Awake() {
		// A second copy in a newly loaded scene removes itself, as MusicManagement does.
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		PlayGamesPlatform.Activate();
	}

	void Start() {
		// A player who chose to connect earlier is signed in again at start.
		if(Globals.Instance.connect2gameservices) {
			signIn();
		}
		requestInterstitial();
	}

	/// <summary>
	/// Records the player's answer to the game-services prompt, so the prompt is not shown
	/// again, and signs in when the answer is yes.
	/// </summary>
	public void login2GS(bool connect) {
		Globals.Instance.connect2gameservices = connect;
		Globals.Instance.connect2gameservicesasked = true;
		Globals.Instance.SetPlayerPrefBool("CoonnectGameServices", connect);
		Globals.Instance.SetPlayerPrefBool("CoonnectGameServicesAsked", true);
		Globals.Instance.SavePlayerPrefs();
		if(connect) {
			signIn();
		}
	}

	private void signIn() {
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			Globals.Instance.googleplayauthenticated = success;
		});
	}

	private bool signedIn() {
		return Globals.Instance.googleplayauthenticated && PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void showAchievementsUI() {
		if(signedIn()) {
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}
	}

	public void showLeaderboardUI() {
		if(signedIn()) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard());
		}
	}

	public void incrementEvent(string eventId) {
		if(signedIn()) {
			PlayGamesPlatform.Instance.IncrementEvent(eventId, 1);
		}
	}

	public void unlockAchievement(string achievementId) {
		if(signedIn()) {
			PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, (bool success) => { });
		}
	}

	public void doAchievementAndEvent(string achievementId, string eventId) {
		unlockAchievement(achievementId);
		incrementEvent(eventId);
	}

	/// <summary>
	/// Posts to the die-hard leaderboard in die-hard mode, else to the normal one.
	/// </summary>
	public void postScore(int score) {
		if(signedIn()) {
			PlayGamesPlatform.Instance.ReportScore(score, leaderboard(), (bool success) => { });
		}
	}

	private string leaderboard() {
		if(Globals.Instance.diehardmode) {
			return GPC.leaderboard_wings_of_war__london_squadron_die_hard;
		}
		return GPC.leaderboard_wings_of_war__london_squadron;
	}

	private void requestInterstitial() {
		interstitial = new InterstitialAd(INTERSTITIAL_ID);
		interstitial.OnAdClosed += interstitialHasClosed;
		interstitial.LoadAd(new AdRequest());
	}

	private void interstitialHasClosed(object sender, EventArgs args) {
		if(interstitialClosed != null) {
			interstitialClosed();
		}
		requestInterstitial();
	}

	public bool isInterstitialLoaded() {
		return interstitial != null && interstitial.IsLoaded();
	}

	/// <summary>
	/// Shows the loaded interstitial; onClosed runs when the player closes it.
	/// </summary>
	public void showInterstitial(Action onClosed) {
		if(isInterstitialLoaded()) {
			interstitialClosed = onClosed;
			interstitial.Show();
		}
	}
}
