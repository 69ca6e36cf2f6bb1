using UnityEngine;

/// <summary>
/// Escape also maps to the Android back button, so back quits the game.
/// </summary>
public class QuitGame : MonoBehaviour {

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
