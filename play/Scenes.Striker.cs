// The host's table: the GunStriker mini-game's scene.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The GunStriker mini-game: one object with the camera, the music and GunStriker with its helpers; six layers,
	/// the eight london buildings on the city layer across x -10.5..10.5 (the ranges bombHitGround tests), the gun
	/// in its base, the HUD digit roots with their digits (mm:ss, seven score digits, three fps digits) and the
	/// settings texts in the options menu.
	/// </summary>
	static void STRIKER()
	{
		GameObject g = Host.Object("GunStriker", typeof(Camera), typeof(GunStriker), typeof(GSAudio), typeof(GSUtility), typeof(GSCamera), typeof(GSCollisionObject));
		AudioSource music = g.GetComponent<AudioSource>();
		music.clip = new AudioClip { name = "music" };
		music.loop = true;
		GunStriker gs = g.GetComponent<GunStriker>();
		Host.Array(gs, "layers", 6);
		Host.Array(gs, "cloudsback", 12);
		Host.Array(gs, "cloudsfront", 6);
		Host.Array(gs, "london", 8);
		float[] londonx = { -8.2f, -4.96f, -3.38f, -1.47f, 0.44f, 1.79f, 5.36f, 9.33f };
		for (int i = 0; i < 8; i++)
		{
			gs.london[i].transform.SetParent(gs.layers[1].transform, false);
			gs.london[i].transform.localPosition = new Vector3(londonx[i], 0, 0);
		}
		gs.gunbase.transform.position = new Vector3(0, -3.5f, 0);
		gs.gun.transform.SetParent(gs.gunbase.transform, false);
		Host.Array(gs, "nr_time", 6);
		Host.Children(gs.nr_time[0], 5);
		Host.Array(gs, "nr_score", 8);
		Host.Children(gs.nr_score[0], 7);
		Host.Array(gs, "nr_fps", 4);
		Host.Children(gs.nr_fps[0], 3);
		gs.txt_sfx.transform.SetParent(gs.optionsmenu.transform, false);
		gs.txt_music.transform.SetParent(gs.optionsmenu.transform, false);
		gs.txt_accelero.transform.SetParent(gs.optionsmenu.transform, false);
	}
}
