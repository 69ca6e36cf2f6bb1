/*
 * Drives a rotating promo panel for episode two. Start syncs the sound toggles with the shared
 * Globals flags, starts the track from MusicManagement when music is on, and shows the panel.
 * Update then moves a counter from 1 to 4 on a timer, and updateBuyTexts turns on the text and dot
 * images that match it. The state lives in textcntr, textanimcntr and slidetime, and only Update
 * changes them after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEpisode2Manager : MonoBehaviour {
    public Toggle toggle_sfx;
    public Toggle toggle_music;
    public GameObject episode2texts;
    /// <summary>
    /// Seconds since the last slide change. It is reset to zero on every change, so any time beyond
    /// slidetime is dropped rather than carried over.
    /// </summary>
    private float textanimcntr = 0f;
    /// <summary>
    /// Gates both the timer in Update and the per-slide branch of updateBuyTexts. It stays false
    /// when episode2texts is not assigned, so the panel never animates in that case.
    /// </summary>
    private bool episode2btnactive = false;
    public Image episode2text2;
    public Image episode2text3;
    public Image episode2text4;
    public Image image_episode2bolletjeklein;
    public Image image_episode2bolletjegroot2;
    public Image image_episode2bolletjegroot3;
    public Image image_episode2bolletjegroot4;
    int textcntr = 1;
    /// <summary>
    /// The first change waits 2 seconds, after which Update sets this to 5. Slides therefore change
    /// at about 2, 7, 12 and 17 seconds, and the last of those wraps back to slide 1.
    /// </summary>
    float slidetime = 2.0f;


    // Use this for initialization
    void Start () {
        toggle_sfx.isOn = !Globals.Instance.nosfx;
        toggle_music.isOn = !Globals.Instance.nomusic;
        // The music toggle is hidden entirely when no music was loaded, so it cannot be switched
        // on.
        toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);
        if (!Globals.Instance.nomusic) {
            MusicManagement.Instance.playNewTomorrow();
        }
        if(episode2texts) {
            textcntr = 1;
            episode2texts.SetActive(true);
            // This runs before episode2btnactive is set, so the call takes the else branch and
            // hides every text and dot, which gives the same result as slide 1.
            updateBuyTexts();
            episode2btnactive = true;
        }
	}

    // Update is called once per frame
    void Update() {
        if (episode2texts && episode2btnactive) {
            textanimcntr += Time.deltaTime;
            if (textanimcntr > slidetime) {
                slidetime = 5f;
                textanimcntr = 0f;
                textcntr += 1;
                // Wraps 4 back to 1, so the cycle runs 1, 2, 3, 4, 1 and repeats for as long as
                // the object is alive.
                if (textcntr > 4) {
                    textcntr = 1;
                }
                updateBuyTexts();
            }
        }
    }

    /// <summary>
    /// Slide 1 shows none of the three texts or dots. Slides 2 to 4 show the text and the large dot
    /// with the same number, plus the small dot. Any other counter value matches no case and leaves
    /// the images as they were.
    /// </summary>
    void updateBuyTexts() {
        if (episode2btnactive) { 
            switch (textcntr) {
                case 1:
                    episode2text2.gameObject.SetActive(false);
                    episode2text3.gameObject.SetActive(false);
                    episode2text4.gameObject.SetActive(false);

                    image_episode2bolletjegroot2.gameObject.SetActive(false);
                    image_episode2bolletjegroot3.gameObject.SetActive(false);
                    image_episode2bolletjegroot4.gameObject.SetActive(false);
                    image_episode2bolletjeklein.gameObject.SetActive(false);
                    break;
                case 2:
                    episode2text2.gameObject.SetActive(true);
                    episode2text3.gameObject.SetActive(false);
                    episode2text4.gameObject.SetActive(false);

                    image_episode2bolletjegroot2.gameObject.SetActive(true);
                    image_episode2bolletjegroot3.gameObject.SetActive(false);
                    image_episode2bolletjegroot4.gameObject.SetActive(false);
                    image_episode2bolletjeklein.gameObject.SetActive(true);
                    break;
                case 3:
                    episode2text2.gameObject.SetActive(false);
                    episode2text3.gameObject.SetActive(true);
                    episode2text4.gameObject.SetActive(false);

                    image_episode2bolletjegroot2.gameObject.SetActive(false);
                    image_episode2bolletjegroot3.gameObject.SetActive(true);
                    image_episode2bolletjegroot4.gameObject.SetActive(false);
                    image_episode2bolletjeklein.gameObject.SetActive(true);
                    break;
                case 4:
                    episode2text2.gameObject.SetActive(false);
                    episode2text3.gameObject.SetActive(false);
                    episode2text4.gameObject.SetActive(true);

                    image_episode2bolletjegroot2.gameObject.SetActive(false);
                    image_episode2bolletjegroot3.gameObject.SetActive(false);
                    image_episode2bolletjegroot4.gameObject.SetActive(true);
                    image_episode2bolletjeklein.gameObject.SetActive(true);
                    break;
            }
        } else {
            episode2text2.gameObject.SetActive(false);
            episode2text3.gameObject.SetActive(false);
            episode2text4.gameObject.SetActive(false);

            image_episode2bolletjegroot2.gameObject.SetActive(false);
            image_episode2bolletjegroot3.gameObject.SetActive(false);
            image_episode2bolletjegroot4.gameObject.SetActive(false);
            image_episode2bolletjeklein.gameObject.SetActive(false);
        }
    }

}
