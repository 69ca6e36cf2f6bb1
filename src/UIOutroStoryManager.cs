/*
 * Runs the outro screen: it syncs the audio toggles, hides the music toggle when music isn't
 * loaded and plays outro music unless muted. toggleSfxStory flips sfx unsaved and clicks through
 * UIManagement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIOutroStoryManager : MonoBehaviour
{
	public Toggle toggle_sfx;
	public Toggle toggle_music;

	void Start()
	{
		toggle_sfx.isOn = !Globals.Instance.nosfx;
		toggle_music.isOn = !Globals.Instance.nomusic;
		toggle_music.gameObject.SetActive (Globals.Instance.musicloaded);
		if (!Globals.Instance.nomusic) {
			MusicManagement.Instance.playOutro ();
		}
	}

	public void toggleSfxStory()
	{
		Globals.Instance.nosfx = !Globals.Instance.nosfx;
		this.gameObject.GetComponent<UIManagement> ().playOneShot (null);
	}
}
