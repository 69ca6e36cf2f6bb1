/*
 * Runs the main menu screen: it syncs the sound and music toggles from Globals, starts the menu
 * music and swaps the play and buy buttons between their idle and highlighted images. While the
 * buy button is highlighted it also cycles a four-step promo slideshow. toggleBtnBuy(true) starts
 * the slideshow by resetting textcntr and setting episode2btnactive. Update then advances it on a
 * timer, and toggleBtnPlay or mouseLeaveBuy stop it. updateBuyTexts reads those two fields to pick
 * which text and dot images are visible, so they must be set before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIMainMenuManager : MonoBehaviour
{
	public Toggle toggle_sfx;
	public Toggle toggle_music;
	public Button btn_play;
	public Button btn_play_active;
	public Button btn_buy;
	public Button btn_buy_active;
	public Button btn_outro;
	public Texture2D mousepointer;
	public Texture2D mousehand;
	/// <summary>
	/// Offset passed to Cursor.SetCursor with both cursor textures; zero puts the click point at
	/// the texture's top-left corner.
	/// </summary>
	public Vector2 hotSpot = Vector2.zero;
	public CursorMode cursorMode = CursorMode.Auto;
	public GameObject episode2texts;
	/// <summary>
	/// Seconds since the last slide change; Update resets it each time the slide advances.
	/// </summary>
	float textanimcntr = 0;
	/// <summary>
	/// Current slide, kept in the range 1 to 4; slide 1 shows none of the slide images.
	/// </summary>
	int textcntr = 1;
	/// <summary>
	/// The first slide is held for 2 seconds, after which this becomes 5 and stays 5 for the rest
	/// of this object's life. For example, with the buy button highlighted from 0s: slide 2 at
	/// about 2s, slide 3 at about 7s, slide 4 at about 12s, back to 1 at about 17s.
	/// </summary>
	float slidetime = 2;
	/// <summary>
	/// Gates both the slideshow timer in Update and which branch updateBuyTexts takes.
	/// </summary>
	bool episode2btnactive = false;
	public Image episode2text2;
	public Image episode2text3;
	public Image episode2text4;
	public Image image_episode2bolletjeklein;
	public Image image_episode2bolletjegroot2;
	public Image image_episode2bolletjegroot3;
	public Image image_episode2bolletjegroot4;
	public Button btn_pelnolia;
	public Button btn_diehard;
	public Button btn_leaderboards;
	public Button btn_achievments;
	public Button btn_rate;

	void Start()
	{
		// Reaching the menu clears the new-player flag and persists it at once.
		Globals.Instance.newplayer = false;
		Globals.Instance.SetPlayerPrefBool("NewPlayer", false);
		Globals.Instance.SavePlayerPrefs ();

		toggle_sfx.isOn = !Globals.Instance.nosfx;
		toggle_music.isOn = !Globals.Instance.nomusic;
		MusicManagement.Instance.playNewTomorrow();
		// Both calls leave play and buy in their idle images; toggleBtnBuy(false) also clears
		// episode2btnactive.
		toggleBtnPlay(false);
		toggleBtnBuy(false);

		// btn_pelnolia is only assigned in the full menu layout; without it the screen is treated as a
		// first run and the first-time flag is set instead.
		if (btn_pelnolia) {

			// Once diehard is unlocked, the pelnolia button is replaced by the diehard and outro
			// buttons.
			if (Globals.Instance.diehardunlocked) {
				btn_pelnolia.gameObject.SetActive (false);
				btn_diehard.gameObject.SetActive (true);
				btn_outro.gameObject.SetActive (true);
			} else {
				btn_pelnolia.gameObject.SetActive (true);
				btn_diehard.gameObject.SetActive (false);
				btn_outro.gameObject.SetActive (false);
			}

			// A saved session is offered only when the menu was not reached from a game;
			// checkSaveGame runs on the UIManagement component of this same GameObject.
			if (!Globals.Instance.comesfromgame) {
				this.gameObject.GetComponent<UIManagement> ().checkSaveGame ();
			}
			btn_leaderboards.gameObject.SetActive (true);
			btn_achievments.gameObject.SetActive (true);
			btn_rate.gameObject.SetActive (true);
		} else {
			Globals.Instance.setFirstTime (true);
		}
	}
	
    void Update()
	{
		// The timer only runs when the slideshow container is assigned and the buy button is
		// highlighted.
		if (episode2texts && episode2btnactive) {
			textanimcntr += Time.deltaTime;
			if (textanimcntr > slidetime) {
				slidetime = 5;
				textanimcntr = 0;
				textcntr ++;
				// Wraps 4 back to 1, so the cycle is 1, 2, 3, 4, 1, and so on.
				if (textcntr > 4) {
					textcntr = 1;
				}
				updateBuyTexts ();
			}
		}
    }

	/// <summary>
	/// Highlights or un-highlights play. In every case it resets buy to idle and stops the
	/// slideshow, and the updateBuyTexts call then hides all slide images while leaving the
	/// container itself active.
	/// </summary>
	public void toggleBtnPlay(bool v){
		if (v) {
			btn_play_active.gameObject.SetActive (true);
			btn_play.gameObject.SetActive (false);
		} else {
			btn_play_active.gameObject.SetActive (false);
			btn_play.gameObject.SetActive (true);
		}
		btn_buy_active.gameObject.SetActive (false);
		btn_buy.gameObject.SetActive (true);
		if (episode2texts) {
			episode2btnactive = false;
			updateBuyTexts ();
		}
	}

	/// <summary>
	/// When highlighting, updateBuyTexts runs before episode2btnactive is set, so it takes the
	/// hide-all branch. That gives the same result as slide 1. In both cases play is reset to idle.
	/// </summary>
	public void toggleBtnBuy(bool v){
		if (v) {
			btn_buy_active.gameObject.SetActive (true);
			btn_buy.gameObject.SetActive (false);
			if (episode2texts) {
				textcntr = 1;
				episode2texts.SetActive (true);
				updateBuyTexts ();
				episode2btnactive = true;
			}
		} else {
			btn_buy_active.gameObject.SetActive (false);
			btn_buy.gameObject.SetActive (true);
			episode2btnactive = false;
		}
		btn_play_active.gameObject.SetActive (false);
		btn_play.gameObject.SetActive (true);
	}

	/// <summary>
	/// Slide 1 hides everything. Slides 2 to 4 show the matching text and large dot, plus the small
	/// dot. With the slideshow inactive, every slide image is hidden.
	/// </summary>
	void updateBuyTexts()
	{
		if (episode2btnactive) {
			switch (textcntr) {
			case 1:
				episode2text2.gameObject.SetActive (false);
				episode2text3.gameObject.SetActive (false);
				episode2text4.gameObject.SetActive (false);
				image_episode2bolletjegroot2.gameObject.SetActive (false);
				image_episode2bolletjegroot3.gameObject.SetActive (false);
				image_episode2bolletjegroot4.gameObject.SetActive (false);
				image_episode2bolletjeklein.gameObject.SetActive (false);
				break;
			case 2:
				episode2text2.gameObject.SetActive (true);
				episode2text3.gameObject.SetActive (false);
				episode2text4.gameObject.SetActive (false);
				image_episode2bolletjegroot2.gameObject.SetActive (true);
				image_episode2bolletjegroot3.gameObject.SetActive (false);
				image_episode2bolletjegroot4.gameObject.SetActive (false);
				image_episode2bolletjeklein.gameObject.SetActive (true);
				break;
			case 3:
				episode2text2.gameObject.SetActive (false);
				episode2text3.gameObject.SetActive (true);
				episode2text4.gameObject.SetActive (false);
				image_episode2bolletjegroot2.gameObject.SetActive (false);
				image_episode2bolletjegroot3.gameObject.SetActive (true);
				image_episode2bolletjegroot4.gameObject.SetActive (false);
				image_episode2bolletjeklein.gameObject.SetActive (true);
				break;
			case 4:
				episode2text2.gameObject.SetActive (false);
				episode2text3.gameObject.SetActive (false);
				episode2text4.gameObject.SetActive (true);
				image_episode2bolletjegroot2.gameObject.SetActive (false);
				image_episode2bolletjegroot3.gameObject.SetActive (false);
				image_episode2bolletjegroot4.gameObject.SetActive (true);
				image_episode2bolletjeklein.gameObject.SetActive (true);
				break;
			}
		} else {
			episode2text2.gameObject.SetActive (false);
			episode2text3.gameObject.SetActive (false);
			episode2text4.gameObject.SetActive (false);
			image_episode2bolletjegroot2.gameObject.SetActive (false);
			image_episode2bolletjegroot3.gameObject.SetActive (false);
			image_episode2bolletjegroot4.gameObject.SetActive (false);
			image_episode2bolletjeklein.gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Restores the idle play image and, on desktop only, the pointer cursor.
	/// </summary>
	public void mouseLeavePlay(){
		btn_play_active.gameObject.SetActive (false);
		btn_play.gameObject.SetActive (true);
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousepointer, hotSpot, cursorMode);
		}
	}

	/// <summary>
	/// Besides restoring the idle image and cursor, it hides the whole slideshow container and
	/// stops the timer.
	/// </summary>
	public void mouseLeaveBuy(){
		btn_buy_active.gameObject.SetActive (false);
		btn_buy.gameObject.SetActive (true);
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			Cursor.SetCursor (mousepointer, hotSpot, cursorMode);
		}
		if (episode2texts) {
			episode2texts.SetActive (false);
			episode2btnactive = false;
		}
	}
}
