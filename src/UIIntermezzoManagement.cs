/*
 * Sets the sound-effect and music toggles on start to the inverse of the nosfx and nomusic flags
 * in Globals.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIntermezzoManagement : MonoBehaviour {
    public Toggle toggle_sfx;
    public Toggle toggle_music;
    public Text txt_upgradepoints;

    // Use this for initialization
    void Start () {
        toggle_sfx.isOn = !Globals.Instance.nosfx;
        toggle_music.isOn = !Globals.Instance.nomusic;
    }

}
