/*
 * Fills the battle royale menu controls from the shared Globals settings at startup.
 */
using UnityEngine;
using UnityEngine.UI;



public class UIBattleRoyalManager : MonoBehaviour {

	public Toggle toggle_sfx, toggle_music;
	public Slider slider_difficulty, slider_fieldsize;
	public InputField input_allies, input_axis;

	void Start() {
	
		// Stored flags mark disabling, so they are inverted: nosfx true shows the toggle off.
		toggle_sfx.isOn = Globals.Instance.nosfx == false;
		toggle_music.isOn = Globals.Instance.nomusic == false;

		input_allies.text = Globals.Instance.aallies.ToString();
		input_axis.text = Globals.Instance.aaxis.ToString();

		slider_difficulty.value = Globals.Instance.aidifficulty;
		slider_fieldsize.value = Globals.Instance.fieldsize;

	}

}
