/*
 * On start, shows at most one interstitial unless ads were removed, picking the provider by a
 * counter saved in player prefs, then hides the loading indicator. A coroutine reveals the
 * follow-up panel after half a second either way. Purchase actions report failures to the error
 * text and continue to the next scene on success.
 */
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine;

public class Adsense : MonoBehaviour {
	public GameObject loading;
	public Text txt_error;
	public GameObject afterad;

	void Start() {
		Globals globals = Globals.Instance;
		GooglePlayServicesManagement gps = GooglePlayServicesManagement.Instance;
		afterad.SetActive (false);
		StartCoroutine (ExecuteAfterTime (0.5f));

		string adtype = "no ads";
		if (!globals.removeads) {
			// Counter 0 tries the Google interstitial before Unity Ads; any other value tries
			// Unity Ads first, and if neither is ready the follow-up panel shows at once.
			if (globals.interstitial_id == 0) {
				adtype = "i-id: 0 ";
				if (gps.isInterstitialLoaded ()) {
					gps.showInterstitial (adClosed);
					adtype = "i-id: 0 - admob";
				} else if(Advertisement.IsReady()) {
					adtype = "i-id: 0 - unityads";
					Advertisement.Show ("video");
				}
			} else {
				if(Advertisement.IsReady()) {
					adtype = "i-id: 2 - unityads";
					Advertisement.Show ("video");
				} else if (gps.isInterstitialLoaded ()) {
					gps.showInterstitial (adClosed);
					adtype = "i-id: 2 - admob";
				} else {
					afterad.SetActive (true);
				}
			}
			// Incrementing and wrapping at 2 makes the counter alternate 0, 1, 0, so the preferred
			// provider switches on each visit.
			globals.interstitial_id++;
			if (globals.interstitial_id == 2) {
				globals.interstitial_id = 0;
			}
			globals.SetPlayerPrefInt ("INTERSTITITALID", globals.interstitial_id);

		} else {
			continueFromInterstital ();
		}
		loading.SetActive (false);
	}

	public void adClosed() {
	}

	IEnumerator ExecuteAfterTime(float time) {
		yield return new WaitForSeconds(time);
		afterad.SetActive (true);
	}

	public void continueFromInterstital() {
		gameObject.GetComponent<UIManagement> ().continueToNextScene ();
	}

	// IAP

	public void showError(string s) {
		if (txt_error) {
			txt_error.text = s;
		}
	}

	public void purchasedGood() {
		// The next scene is reached only when the error text is assigned.
		if (txt_error) {
			txt_error.text = "Thank you for your support!";
			continueFromInterstital();
		}
	}
	
	public void BuyRemoveAds() {
		UnityIAP.Instance.BuyRemoveAds(showError, purchasedGood);
	}
	
	public void BuyAll() {
		UnityIAP.Instance.BuyAll(showError, purchasedGood);
	}

	public void restorePurchases(){
		UnityIAP.Instance.RestorePurchases(showError, purchasedGood);
	}

	public void setLoading(){
		loading.SetActive (true);
	}
}
