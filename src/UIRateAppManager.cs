/*
 * Handles the rating prompt's accept action: it saves a rated flag, opens the store page, then
 * shows a thank-you state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRateAppManager : MonoBehaviour {

	public Button btn_sure, btn_no, btn_next;
	public Text txt_morgan;

	public void openMarket() {
		Globals.Instance.apprated = true;
		// The flag is stored and saved before the store page opens.
		Globals.Instance.SetPlayerPrefBool("AppRated", Globals.Instance.apprated);
		Globals.Instance.SavePlayerPrefs();
		Application.OpenURL("market://details?id=com.example.app");

		btn_sure.gameObject.SetActive(false);
		btn_no.gameObject.SetActive(false);
		btn_next.gameObject.SetActive(true);
		txt_morgan.text = "   Thank you !";
	}
}
