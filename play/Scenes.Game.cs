// The air battle's scene table entry (GAME): the camera with its grey effect, GameManagement with the
// objects it hands to LevelManagement.Init, its pause menu, and the battle's sound effects.
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	/// <summary>The battle; the level played is Globals.playinglevel.</summary>
	static void GAME()
	{
		GameObject cam = Host.Object("Main Camera", typeof(Camera), typeof(Grayscale));
		GameObject root = Host.Object("GameManagement");
		GameManagement gm = (GameManagement)root.AddComponent(typeof(GameManagement));
		gm.camera = cam.GetComponent<Camera>();
		gm.cv_pausemenu = PauseMenu(root, gm.camera);
		gm.go_pausemenu = gm.cv_pausemenu.gameObject;
		Host.Fill(gm);
		// The level's size is the landscape's scale (LevelManagement.Init); the tutorial's level is 120 by 120.
		gm.landscape.transform.localScale = new Vector3(120f, 120f, 1f);
		// The upgrade menu's buttons and points text are on its panel.
		foreach (Component c in new Component[] { gm.btn_upgrade_hull_strenght, gm.btn_upgrade_hull_regeneration, gm.btn_upgrade_boost_power,
			gm.btn_upgrade_gun_power, gm.btn_upgrade_gun_overheat, gm.btn_upgrade_missile_capacity, gm.txt_nrupgradepointsleft })
			c.transform.SetParent(gm.go_upgrades.transform, false);
		HudDigits(gm.nr_hull, gm.nr_time, gm.nr_london, gm.nr_boost, gm.nr_overheat, gm.nr_score, gm.nr_enemies, gm.nr_allies, gm.nr_rockets, gm.nr_fps);
		Hidden(gm.go_touchinput, gm.go_touchinputMirror, gm.go_touchinputTablet, gm.go_touchinputMirrorTablet, gm.go_touchinputTablet9, gm.go_touchinputMirrorTablet9);

		GameObject sound = Host.Object("AudioManagement", typeof(AudioManagement));
		Host.Array(sound.GetComponent<AudioManagement>(), "clip_interactions", 15);
	}

	/// <summary>The pause menu's canvas, hidden until the game pauses: UIManagement (no quit or continue panel) and UIPauseManager on the battle's camera.</summary>
	static Canvas PauseMenu(GameObject parent, Camera cam)
	{
		GameObject g = new GameObject("PauseMenu");
		g.SetActive(false);
		g.transform.SetParent(parent.transform, false);
		g.AddComponent<Canvas>();
		UIManagement ui = g.AddComponent<UIManagement>();
		UIPauseManager pm = g.AddComponent<UIPauseManager>();
		pm.camera = cam;
		Host.Fill(ui);
		Host.Fill(pm);
		ui.go_reallyquit = null;
		ui.go_continuesession = null;
		NotTutorial(pm);
		return g.GetComponent<Canvas>();
	}

	/// <summary>The touch button sets are hidden until setupTouchButtons shows the one for the device.</summary>
	static void Hidden(params GameObject[] sets)
	{
		foreach (GameObject set in sets) set.SetActive(false);
	}

	/// <summary>Outside the tutorial the pause screen has no tutorial controls (UIPauseManager tests toggle_camrot_tut).</summary>
	static void NotTutorial(UIPauseManager pm)
	{
		pm.toggle_camrot_tut.gameObject.SetActive(false);
		pm.toggle_accelero_tut.gameObject.SetActive(false);
		pm.slider_camerazoom_tut.gameObject.SetActive(false);
		pm.toggle_camrot_tut = null;
		pm.toggle_accelero_tut = null;
		pm.slider_camerazoom_tut = null;
	}

	/// <summary>
	/// The HUD number roots of the battle and the tutorial: each holds one digit child fewer than
	/// (Tutorial)PlaneManagement's array for it.
	/// </summary>
	static void HudDigits(GameObject hull, GameObject time, GameObject london, GameObject boost, GameObject overheat,
		GameObject score, GameObject enemies, GameObject allies, GameObject rockets, GameObject fps)
	{
		Host.Children(hull, 4);
		Host.Children(time, 5);
		Host.Children(london, 4);
		Host.Children(boost, 4);
		Host.Children(overheat, 4);
		Host.Children(score, 7);
		Host.Children(enemies, 7);
		Host.Children(allies, 7);
		Host.Children(rockets, 2);
		Host.Children(fps, 3);
	}
}
