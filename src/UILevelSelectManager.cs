/*
 * Drives the level select screen. Start mirrors the sound settings into the toggles, shows one
 * button per unlocked level for the current mode, and preselects the furthest unlocked level
 * through setLevel. setLevel stores the choice in playinglevel, marks its button by disabling it,
 * shows the captain's text, and swaps Play for Next on the main battle level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelSelectManager : MonoBehaviour 
{
	/// <summary>
	/// Number of levels. btn_level needs at least this many entries.
	/// </summary>
	const int alevels=6;
	
	public Toggle toggle_sfx;
    public Toggle toggle_music;
    public Button btn_play;
    public Button btn_next;
    public Button[] btn_level;
    public Text txt_captain;

    string[] leveltextcaptain=
    {
        "It all started the 22nd of March.  That's when we first \nnoticed the increase in enemy activity.",
        "A couple of days later they surprised us with a first \nattack on the city. ", 
        "On March 31st we had our first encounter with a new \ntype of advanced German weaponry.  ",
        "A day later they hit us with another fierceful attack. \nWere they testing our lines of defence ?",
        "The 3rd we encountered the highly skilled Blitz Squadron. \nA day that would forever change my life!",
        "On April 4th early in the morning.  The alarms went off in \nthe barracks and we rallied to the briefing room ..."
    };

	void Start()
	{
		// The toggles show the inverse of the nosfx and nomusic flags.
		toggle_sfx.isOn = !Globals.Instance.nosfx;
		toggle_music.isOn = !Globals.Instance.nomusic;
		toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);
        for (int n = 0; n < alevels; n++)
        {
            if (Globals.Instance.diehardmode)
            {
                // Unlock indices are inclusive. With levelunlocked 2, buttons 0, 1 and 2 are
                // shown.
                if (n <= Globals.Instance.levelunlocked_diehard)
                    btn_level[n].gameObject.SetActive(true);
                else
                    btn_level[n].gameObject.SetActive(false);
            }
            else
            {
                if (n <= Globals.Instance.levelunlocked)
                    btn_level[n].gameObject.SetActive(true);
                else
                    btn_level[n].gameObject.SetActive(false);
            }
        }

        // Preselection requires diehardunlocked as well as diehardmode, whereas button visibility
        // above follows diehardmode alone.
        if (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode)
            setLevel(Globals.Instance.levelunlocked_diehard);
        else
            setLevel(Globals.Instance.levelunlocked);
	}
	/// <summary>
	/// Flips nosfx, then plays a one-shot with null through the UIManagement on the same
	/// GameObject.
	/// </summary>
	public void toggleSfxStory()
	{
		Globals.Instance.nosfx=!Globals.Instance.nosfx;
		this.gameObject.GetComponent<UIManagement>().playOneShot(null);
	}
	
	public void setLevel(int id)
    {
        btn_play.gameObject.SetActive(true);
        for (int n = 0; n < alevels; n++)
            btn_level[n].interactable = true;

        // An id of alevels or more leaves every button enabled and the captain's text unchanged,
        // but is still stored as playinglevel.
        if (id < alevels)
        {
            btn_level[id].interactable=false;
            txt_captain.text=leveltextcaptain[id];
        }
        Globals.Instance.playinglevel = id;

        if (id == Globals.Instance.LEVEL_6_MAINBATTLE)
        {
            btn_next.gameObject.SetActive(true);
            btn_play.gameObject.SetActive(false);
        }
        else
        {
            btn_next.gameObject.SetActive(false);
            btn_play.gameObject.SetActive(true);
        }
	}
}
