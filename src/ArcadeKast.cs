/*
 * Holds a character object and a play button; its handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeKast : MonoBehaviour {

	public GameObject morgan;
	public Button btn_play;

	void Start () {
	}
	
	public void hitGround(){
	}

    public void smokeSettled()
    {
    }

}
