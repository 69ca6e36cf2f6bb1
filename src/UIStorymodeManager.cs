/*
 * Plays a timed story slideshow before the game. Start syncs the sound toggles with global
 * settings, starts the music and hides the slide objects. Update advances slide as each slide's
 * duration passes. Four seconds after the last slide, loading shows and the game starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIStorymodeManager : MonoBehaviour {

    public Toggle toggle_sfx;
    public Toggle toggle_music;

    public int aslides;

    private float slidetime;
    private int slide;

    public GameObject go_captain;
    public GameObject[] go_reports;
    public Text[] go_textslides;
    public float[] slidesduration;

    public GameObject loading;

    // Use this for initialization
    void Start () {
        toggle_sfx.isOn = !Globals.Instance.nosfx;

        toggle_music.isOn = !Globals.Instance.nomusic;
        toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);
        MusicManagement.Instance.playNewTomorrow();

        slide = 0;
        slidetime = 0f;
        go_captain.SetActive(false);
        for(int i=0; i<aslides; i++)
            go_textslides[i].gameObject.SetActive(false);
        go_reports[0].SetActive(false);
        go_reports[1].SetActive(false);

    }

    /// <summary>
    /// Shows only the text slide at index slide and reveals reports by threshold: report 2 from
    /// slide 5, report 0 from slide 8 and report 1 from slide 9.
    /// </summary>
    void setSlide() {
        if(slide>=0)
            go_captain.SetActive(true);

        for(int i=0; i<aslides; i++)
            go_textslides[i].gameObject.SetActive(false);

        if(slide>=0 && slide<aslides)
            go_textslides[slide].gameObject.SetActive(true);

        if(slide>=5)
            go_reports[2].SetActive(true);
        else
            go_reports[2].SetActive(false);

        if(slide>=8)
            go_reports[0].SetActive(true);
        else
            go_reports[0].SetActive(false);

        if(slide>=9)
            go_reports[1].SetActive(true);
        else
            go_reports[1].SetActive(false);

    }
	
	// Update is called once per frame
	void Update () {
        // slidesduration[i] is the wait before slide i appears; after showing it, the timer resets
        // and the index moves on.
        if((slide>=0 && slide<aslides) && (slidetime>slidesduration[slide])) {
            slidetime = 0f;
            setSlide();
            slide++;
            // True only on the frame the last slide shows; the range check then stops further
            // steps, so the coroutine starts once.
            if(slide==aslides) {
                StartCoroutine(ExecuteAfterTime(4f));
            }
        }
        slidetime += Time.deltaTime;
	}

    IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        loading.SetActive(true);
        gameObject.GetComponent<UIManagement>().StartGame();
    }

    public void toggleSfxStory() {
        Globals.Instance.nosfx = !Globals.Instance.nosfx;
        gameObject.GetComponent<UIManagement>().playOneShot(null);
    }
}
