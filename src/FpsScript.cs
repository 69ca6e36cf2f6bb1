/*
 * Logs the frame rate about four times a second, dividing the frames counted by the time
 * accumulated since the last report.
 */
using UnityEngine;

public class FpsScript : MonoBehaviour {
	int frameCount = 0;
	float dt = 0.0f;
	float fps = 0.0f;
	float updateRate = 4.0f;  // 4 updates per sec.
	
	void Update () {
		frameCount++;
		dt += Time.deltaTime;
		if (dt > 1.0f/updateRate) {
			fps = frameCount / dt ;
			Debug.Log("fps: "+fps);
			frameCount = 0;
			dt -= 1.0f/updateRate;
		}
	}
}
