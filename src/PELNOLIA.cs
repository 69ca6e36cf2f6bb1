/*
 * Splash screen that waits 1.5 seconds, shows the loading text, then loads the next scene
 * asynchronously. It opens the game-services prompt until that has been asked, then the main menu
 * for returning players, otherwise the new-player scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PELNOLIA : MonoBehaviour {
  public Text txt_loading;

	void Start () {
    StartCoroutine(ExecuteAfterTime(1.5f));
  }

  IEnumerator ExecuteAfterTime(float time) {
    yield return new WaitForSeconds(time);
    txt_loading.gameObject.SetActive(true);

    if(!Globals.Instance.connect2gameservicesasked) {
      SceneManager.LoadSceneAsync("GAMESERVICES");
    }
    else if(!Globals.Instance.firsttime) {
      SceneManager.LoadSceneAsync("MAINMENU");
    }
    else {
      SceneManager.LoadSceneAsync("NEWPLAYER");
    }
  }

  public void openLink() {
    Application.OpenURL("http://www.pixelforge.example/wings-of-war-london-squadron/");
  }

}
