// The host's table: the settings screen, whose toggles and sliders call UIPauseManager's handlers.
using UnityEngine;

public static partial class Scenes
{
	static void SETTINGS() { NotTutorial(Menu("SETTINGS", false, typeof(UIPauseManager)).GetComponent<UIPauseManager>()); }
}
