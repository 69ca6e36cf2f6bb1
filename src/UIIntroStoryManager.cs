/*
 * Syncs the sound toggles with Globals, hides the music toggle when no music is loaded, and starts
 * the intro track unless music is off. toggleSfxStory flips the effects flag and plays a click
 * through the UIManagement component on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIIntroStoryManager : MonoBehaviour {
	public Toggle toggle_sfx;
	public Toggle toggle_music;

    // Use this for initialization
    void Start () {
        toggle_sfx.isOn = !Globals.Instance.nosfx;
        toggle_music.isOn = !Globals.Instance.nomusic;
        toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);
        if (!Globals.Instance.nomusic) {
            MusicManagement.Instance.playIntro();
        }
	}
	
	public void toggleSfxStory() {
		Globals.Instance.nosfx = !Globals.Instance.nosfx;
		gameObject.GetComponent<UIManagement>().playOneShot(null);
	}

    IEnumerator ExecuteAfterTime(float time) {
        yield return new WaitForSeconds(time);
        if (!Globals.Instance.nomusic) {
            MusicManagement.Instance.playNewTomorrow();
        }
    }
}
