/*
 * Hides the game-services prompt and the loading indicator, then shows the prompt after a
 * one-second wait. When the player makes a choice, it swaps the prompt for the loader and passes
 * that choice to UIManagement.loginToGameServices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGameServices : MonoBehaviour {
    public GameObject go_connect2gameservices;
    public GameObject go_loading;

    // Use this for initialization
    void Start () {
        go_connect2gameservices.SetActive(false);
        go_loading.SetActive(false);

        StartCoroutine(ExecuteAfterTime(1.0f));
    }

    IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        go_connect2gameservices.SetActive(true);
    }

    public void choiseHandler(bool connect) {
        go_connect2gameservices.SetActive(false);
        go_loading.SetActive(true);
        gameObject.GetComponent<UIManagement>().loginToGameServices(connect);
    }

}
