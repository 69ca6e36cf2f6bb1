// The host's scene table: one method a scene, named after it (compared without regard to case).
// Each makes the scene's root objects with the game's components and sets what the scene file would have
// set that the code depends on; every other inspector field is a placeholder (Host.Fill).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The boot scene, with the persistent singletons.</summary>
	static void PELNOLIA()
	{
		Host.Object("Globals", typeof(Globals));
		Host.Object("MusicManagement", typeof(MusicManagement));
		Host.Object("GooglePlayServicesManagement", typeof(GooglePlayServicesManagement));
		Host.Object("UnityIAP", typeof(UnityIAP));
		GameObject splash = Host.Object("PELNOLIA", typeof(PELNOLIA), typeof(FpsScript), typeof(QuitGame));
		splash.GetComponent<PELNOLIA>().txt_loading.text = "Loading...";
		splash.GetComponent<PELNOLIA>().txt_loading.gameObject.SetActive(false);
	}

	/// <summary>The game-services prompt.</summary>
	static void GAMESERVICES()
	{
		Menu("GAMESERVICES", false, typeof(UIGameServices));
	}

	/// <summary>The ad screen between levels.</summary>
	static void ADSENSE()
	{
		Menu("Adsense", false, typeof(Adsense));
	}
}
