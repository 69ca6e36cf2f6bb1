// Around the battle: pause and the pause menu's settings, the SETTINGS screen, upgrades during the battle,
// saving and continuing a session from the main menu, a level played to its debrief, touch play.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AroundTests : GameTest
{
	Globals G { get { return Globals.Instance; } }
	PlaneManagement PM { get { return PlaneManagement.Instance; } }
	GameManagement GM { get { return GameManagement.Instance; } }
	Plane Player { get { return PM.getPlayer(); } }
	UIPauseManager Pause { get { return (UIPauseManager)Host.Find("UIPauseManager"); } }

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>Past the services prompt to the intro story, then level n (1..6) started as the level select does.</summary>
	void Play(int level)
	{
		Run("wait 2.7", "click UIGameServices.choiseHandler true", "wait 0.1");
		G.playinglevel = level - 1;
		Run("load GAME", "wait 0.5");
		Assert.Equal("GAME", Scene);
	}

	string Light(Graphic light) { return light.GetComponent<Image>().sprite.name; }

	// Job 1: Escape pauses (battle stopped, pause menu shown, engine silent, session saved), Escape again
	// resumes where it stopped, and Quit in the pause menu goes to the main menu.
	[Fact]
	public void EscapePausesSavesAndResumesAndQuitGoesToTheMainMenu()
	{
		Play(1);
		Run("axis Horizontal 1", "key Escape", "wait 1");
		float time = (float)Field(PM, "playtime");
		Vector2 pos = Player.getPos();
		Assert.True(LevelManagement.Instance.pause);
		Assert.True(GM.cv_pausemenu.gameObject.activeInHierarchy && GM.go_pausemenu.activeSelf);
		Assert.False(AudioManagement.Instance.engine.isPlaying);
		Assert.True(G.gamesaved && File.Exists(Path.Combine(Application.persistentDataPath, "wow.dat")));
		Assert.Contains("  toggle toggle_sfx: True", Host.Show());
		Assert.Equal(time, (float)Field(PM, "playtime"));
		Assert.Equal(pos, Player.getPos());
		Run("key Escape", "wait 0.5");
		Assert.False(GM.cv_pausemenu.gameObject.activeInHierarchy);
		Assert.True(AudioManagement.Instance.engine.isPlaying);
		Assert.InRange((float)Field(PM, "playtime"), time + 0.4f, time + 0.6f);
		Assert.NotEqual(pos, Player.getPos());
		Run("key Escape", "click UIPauseManager.reallyQuit true");
		Assert.True(Pause.go_reallyquit.activeSelf);
		Run("click GameManagement.QuitGame", "wait 0.1");
		Assert.Equal("MAINMENU", Scene);
	}

	// Job 2: the pause menu's and the SETTINGS screen's settings show the current values, change Globals
	// and the camera, and are saved under their keys; the next start reads them back.
	[Fact]
	public void PauseMenuSettingsChangeTheGameAndAreReadBackAtTheNextStart()
	{
		Play(1);
		Run("key Escape", "wait 0.1");
		UIPauseManager p = Pause;
		Assert.Equal("light_on", Light(p.light_sfx));
		Run("click UIPauseManager.toggleSfxPause", "click UIPauseManager.toggleMusicPause", "click UIPauseManager.toggleBatteryPause",
			"click UIPauseManager.toggleCamRotPause", "click UIPauseManager.toggleTouchButtonsPause", "click UIPauseManager.toggleAcceleroPause",
			"click UIPauseManager.setCameraZoom 100", "click UIPauseManager.setGraphicDetail 50");
		Assert.True(G.nosfx && G.nomusic && !G.battery && !G.camerarotate && G.touchbuttons && G.useaccelero);
		Assert.Equal("light_off", Light(p.light_sfx));
		Assert.Equal("light_on", Light(p.light_touch));
		Assert.False(MusicManagement.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(7f, Camera.main.orthographicSize);
		Assert.Equal(1, G.graphicdetaillevel);
		Restart();
		Assert.True(G.nosfx && G.nomusic && !G.battery && !G.camerarotate && G.touchbuttons && G.useaccelero);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(100f, G.camerazoom);
		Assert.Equal(50f, G.graphicdetail);
		Run("load SETTINGS", "wait 0.1");
		Assert.Equal(new[] { "toggle_sfx: False", "toggle_music: False", "toggle_battery: False", "toggle_camrot: False",
			"toggle_touch: True", "toggle_accelero: True", "slider_camerazoom: 100", "slider_graphicdetail: 50" },
			Host.Show().Skip(1).Select(l => l.Substring(l.IndexOf(' ', 2) + 1)).ToArray());
		Run("click UIPauseManager.toggleCamRotSettings", "click UIPauseManager.toggleTouchButtonsSettings", "click UIPauseManager.setCameraZoomSettings 150");
		Assert.Equal("light_on", Light(Pause.light_camrot));
		Restart();
		Assert.True(G.camerarotate && !G.touchbuttons && G.camerazoom == 150f);
	}
}
