// The air battle's scene table entry (GAME): the camera with its grey effect, GameManagement with the
// objects it hands to LevelManagement.Init, and the battle's sound effects.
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
		Host.Fill(gm);
		// The level's size is the landscape's scale (LevelManagement.Init); the tutorial's level is 120 by 120.
		gm.landscape.transform.localScale = new Vector3(120f, 120f, 1f);
		// Each HUD number root holds one digit child fewer than PlaneManagement's array for it.
		Host.Children(gm.nr_hull, 4);
		Host.Children(gm.nr_time, 5);
		Host.Children(gm.nr_london, 4);
		Host.Children(gm.nr_boost, 4);
		Host.Children(gm.nr_overheat, 4);
		Host.Children(gm.nr_score, 7);
		Host.Children(gm.nr_enemies, 7);
		Host.Children(gm.nr_allies, 7);
		Host.Children(gm.nr_rockets, 2);
		Host.Children(gm.nr_fps, 3);

		GameObject sound = Host.Object("AudioManagement", typeof(AudioManagement));
		Host.Array(sound.GetComponent<AudioManagement>(), "clip_interactions", 15);
	}
}
