using UnityEngine;

/// <summary>
/// The mini-game's music, on this object's AudioSource (its clip is set in the scene). GunStriker
/// starts and stops it as the GSMUSIC setting is on or off.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GSAudio : MonoBehaviour {
	private AudioSource audio;

	void Awake(){
		audio = gameObject.GetComponent<AudioSource>();
	}

	public void playMusic(){
		if (!audio.isPlaying) {
			audio.Play();
		}
	}

	public void stopMusic(){
		audio.Stop();
	}
}
