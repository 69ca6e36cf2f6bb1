using UnityEngine;

/// <summary>
/// The mini-game's helpers, its counterpart of the Globals and UtilityFunctions ones: a random
/// number in a range and the on/off settings kept in PlayerPrefs (GSSFX, GSMUSIC, GSACCELERO).
/// </summary>
public class GSUtility : MonoBehaviour {
	public static GSUtility Instance { get; private set;}

	public GSUtility(){
		Instance = this;
	}

	public float randomNumber(float low, float high){
		return Random.Range(low, high);
	}

	/// <summary>
	/// A stored 1 reads as true, any other stored value as false; a missing key gives the default.
	/// </summary>
	public bool GetPlayerPrefBool(string name, bool defaultValue){
		if (PlayerPrefs.HasKey(name)) {
			return PlayerPrefs.GetInt(name) == 1;
		}
		return defaultValue;
	}

	public void SetPlayerPrefBool(string name, bool booleanValue){
		PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
	}
}
