/*
 * Syncs the sound and music toggles with the shared Globals flags and hides the music toggle when
 * no music is loaded. toggleSfxStory flips the effects flag and plays a click through
 * UIManagement.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverManager : MonoBehaviour
{
    public Toggle toggle_sfx;
    public Toggle toggle_music;
    // Use this for initialization
    void Start()
    {
        toggle_sfx.isOn = !Globals.Instance.nosfx;
        toggle_music.isOn = !Globals.Instance.nomusic;
        toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);
    }

    public void toggleSfxStory() {
        Globals.Instance.nosfx = !Globals.Instance.nosfx;
        gameObject.GetComponent<UIManagement>().playOneShot(null);
    }
}
