// The tutorial's scene table entry (TUTORIAL): the camera, TutorialGameManagement with the objects it hands
// to TutorialLevelManagement.Init, its pause menu (UIManagement and UIPauseManager with the tutorial's own
// controls) and the battle's sound effects.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The tutorial; Globals.startatbeginning (set by UIManagement.StartTutorial) picks the first step.</summary>
	static void TUTORIAL()
	{
		GameObject cam = Host.Object("Main Camera", typeof(Camera));
		GameObject root = Host.Object("TutorialGameManagement");
		TutorialGameManagement gm = root.AddComponent<TutorialGameManagement>();
		gm.camera = cam.GetComponent<Camera>();
		// The pause menu starts hidden; PauseGame shows it, and its Start then fills its controls.
		GameObject menu = new GameObject("PauseMenu");
		menu.SetActive(false);
		menu.transform.SetParent(root.transform, false);
		gm.go_pausemenu = menu;
		Host.Fill(gm);
		Hidden(gm.go_touchinput, gm.go_touchinputMirror, gm.go_touchinputTablet, gm.go_touchinputMirrorTablet, gm.go_touchinputTablet9, gm.go_touchinputMirrorTablet9);
		HudDigits(gm.nr_hull, gm.nr_time, gm.nr_london, gm.nr_boost, gm.nr_overheat, gm.nr_score, gm.nr_enemies, gm.nr_allies, gm.nr_rockets, gm.nr_fps);

		UIManagement ui = menu.AddComponent<UIManagement>();
		UIPauseManager pm = menu.AddComponent<UIPauseManager>();
		pm.camera = gm.camera;
		pm.go_joystick = gm.go_joystick;
		Host.Fill(ui);
		Host.Fill(pm);
		// Escape pauses and resumes here; the menu's own quit panel is UIPauseManager's.
		ui.go_reallyquit = null;
		ui.go_continuesession = null;

		GameObject sound = Host.Object("AudioManagement", typeof(AudioManagement));
		Host.Array(sound.GetComponent<AudioManagement>(), "clip_interactions", 15);
	}
}
