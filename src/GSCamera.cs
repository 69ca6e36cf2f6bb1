using UnityEngine;

/// <summary>
/// The mini-game's view, its counterpart of CameraManagement: the screen edges in world units
/// from the main camera, and whether a point lies on screen.
/// </summary>
public class GSCamera : MonoBehaviour {
	public static GSCamera Instance { get; private set;}

	public float leftSideOfScreen;
	public float rightSideOfScreen;
	public float topSideOfScreen;
	public float bottomSideOfScreen;

	public GSCamera(){
		Instance = this;
	}

	void Awake(){
		// Half-width is orthographicSize times the aspect ratio.
		Camera cam = Camera.main;
		leftSideOfScreen = cam.transform.position.x - cam.orthographicSize * Screen.width/Screen.height;
		rightSideOfScreen = cam.transform.position.x + cam.orthographicSize * Screen.width/Screen.height;
		topSideOfScreen = cam.transform.position.y + cam.orthographicSize;
		bottomSideOfScreen = cam.transform.position.y - cam.orthographicSize;
	}

	/// <summary>
	/// True when the point lies within the screen widened by objectSize on every side.
	/// </summary>
	public bool onCamera(Vector2 point, float objectSize){
		return point.x > leftSideOfScreen - objectSize && point.x < rightSideOfScreen + objectSize &&
		       point.y < topSideOfScreen + objectSize && point.y > bottomSideOfScreen - objectSize;
	}
}
