// The tutorial (TUTORIAL scene): its start from the beginning or at the attack briefing, the lessons done
// with the player's keys, the attack with its win and loss, pause, zoom and settings, and the rules these
// rest on.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	TutorialPlaneManagement TPM { get { return TutorialPlaneManagement.Instance; } }
	TutorialGameManagement TGM { get { return TutorialGameManagement.Instance; } }
	int Step { get { return (int)Field(TPM, "tutorial"); } }
	protected override Plane Player { get { return TPM.getPlayer(); } }
	protected override Plane[] Planes { get { return (Plane[])Field(TPM, "planes"); } }

	/// <summary>The lesson panel the player sees: its frame of the "tutorial" sheet, or null while hidden.</summary>
	string Panel
	{
		get { return TPM.go_interaction.activeInHierarchy ? TPM.go_interaction.GetComponent<SpriteRenderer>().sprite.name : null; }
	}

	/// <summary>Starts the tutorial as a screen's button does: UIManagement.StartTutorial from that scene.</summary>
	void Begin(string from, bool atbeginning)
	{
		Run("load " + from, "wait 0.1", "click UIManagement.StartTutorial " + atbeginning, "wait 0.1");
	}

	void WaitFor(string panel, float seconds = 10)
	{
		for (int i = 0; i < seconds * 30 && Panel != panel; i++) Run("wait 0.0333");
		Assert.Equal(panel, Panel);
	}

	/// <summary>
	/// A lesson: its panel waits for the player's action, then shows "well done" (frame 14) for 3 s and
	/// goes away.
	/// </summary>
	void Lesson(string panel, params string[] action)
	{
		WaitFor(panel);
		Run("wait 4");
		Assert.Equal(panel, Panel);
		Run(action);
		Assert.Equal("tutorial_14", Panel);
		Run("wait 2.8");
		Assert.Equal("tutorial_14", Panel);
		Run("wait 0.3");
		Assert.Null(Panel);
	}

	// Job 1: from the intro the tutorial starts at the welcome, from NEWPLAYER (false) at the attack
	// briefing; one ally and two or three axis planes, which stay out of the fight until the attack.
	[Theory]
	[InlineData("INTROSTORY", true, 0, 2, "tutorial_6")]
	[InlineData("NEWPLAYER", false, 11, 3, "tutorial_8")]
	public void TheTutorialStartsAtTheWelcomeOrAtTheAttackBriefing(string from, bool atbeginning, int step, int axis, string panel)
	{
		Begin(from, atbeginning);
		Assert.Equal("TUTORIAL", Scene);
		Assert.Equal(step, Step);
		WaitFor(panel);
		Assert.Equal(1, Hud(TPM.nr_allies, 3, 2));
		Assert.Equal(axis, Planes.Count(p => p.isAxis));
		Assert.Equal(0, Hud(TPM.nr_enemies, 4, 3));
		Assert.True(AudioManagement.Instance.engine.isPlaying);
		Run("wait 4");
		Assert.Equal(atbeginning ? 0 : axis, Hud(TPM.nr_enemies, 4, 3));
	}

	// Job 2: each lesson waits for its key, shows "well done" and moves on 3 s later; the rocket lesson
	// hands out six rockets; doNextTutorial skips the rest of the welcome.
	[Fact]
	public void EachLessonWaitsForItsActionFromThePlayer()
	{
		Begin("NEWPLAYER", true);
		WaitFor("tutorial_6");
		Run("click TutorialGameManagement.doNextTutorial", "wait 1.1");
		Assert.Equal("tutorial_13", Panel);
		Lesson("tutorial_13", "key KeypadPlus");
		WaitFor("tutorial_7");
		Lesson("tutorial_1", "hold Jump", "wait 0.2", "release Jump");
		Lesson("tutorial_2", "key Fire3");
		Lesson("tutorial_3", "key Fire2");
		Lesson("tutorial_4", "axis Horizontal -1", "wait 0.1", "axis Horizontal 0", "wait 0.1", "axis Horizontal -1", "wait 0.1", "axis Horizontal 0");
		Lesson("tutorial_5", "hold Fire1", "wait 0.2", "release Fire1");
		WaitFor("tutorial_15");
		Assert.Equal(6, Hud(TPM.nr_rockets, 0, 2));
		Lesson("tutorial_15", "key Fire4");
		Assert.Equal(5, Hud(TPM.nr_rockets, 0, 2));
		WaitFor("tutorial_8");
		Assert.Equal(11, Step);
	}

	// Job 3: at step 12 the enemies come in; shooting them all down shows "good job", then the tutorial
	// returns to base: NEWPLAYER, as it was started from the beginning.
	[Fact]
	public void ShootingTheEnemiesDownWinsAndReturnsToBase()
	{
		Begin("NEWPLAYER", true);
		while (Step < 12) Run("click TutorialGameManagement.doNextTutorial");
		WaitFor("tutorial_16");
		Assert.All(Planes.Where(p => p.isAxis), p => Assert.True(p.isActive));
		Fight(600, AxisPlane, () => Step != 12);
		Assert.Equal(13, Step);
		Assert.All(Planes.Where(p => p.isAxis), p => Assert.False(p.isAlive()));
		WaitFor("tutorial_9");
		Run("wait 3.2");
		Assert.Equal("TUTORIAL", Scene);
		Run("wait 0.6");
		Assert.Equal("NEWPLAYER", Scene);
		// a battle played after the tutorial has its radio voices again
		Run("load GAME", "wait 0.1");
		Assert.False(Globals.Instance.istutorial);
	}

	// Back at base the next screen's load starts once: Unity loads it over some frames, in which the
	// tutorial goes on, and those frames start no second load.
	[Fact]
	public void BackAtBaseTheNextScreenIsLoadedOnce()
	{
		Begin("NEWPLAYER", false);
		WaitFor("tutorial_16");
		foreach (Plane enemy in Planes.Where(p => p.isAxis))
			for (int i = 0; i < 300 && enemy.isAlive(); i++) { enemy.doHit(Player); Run("wait 0.0333"); }
		WaitFor("tutorial_9", 20);
		TutorialPlaneManagement tutorial = TPM;
		for (int i = 0; i < 300 && Scene == "TUTORIAL"; i++) Run("wait 0.0333");
		Assert.Equal("MAINMENU", Scene);
		tutorial.doTutorial(0);
		Run("wait 0.1");
		Assert.Equal(1, log.Count(l => l == "[scene] MAINMENU"));
	}

	// Job 4: Escape pauses (menu shown, engine stopped, lessons held, nothing saved); the tutorial's own
	// toggles and slider change the settings and the view; zoom keeps within 0..500; QuitGame leaves.
	[Fact]
	public void PauseZoomAndSettingsWorkInTheTutorial()
	{
		Begin("NEWPLAYER", true);
		Run("wait 1", "key Escape", "wait 4");
		UIPauseManager menu = (UIPauseManager)Host.Find("UIPauseManager");
		Assert.True(TGM.go_pausemenu.activeSelf);
		Assert.False(AudioManagement.Instance.engine.isPlaying);
		Assert.Null(Panel);
		Assert.True(Logged("Game Paused"));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "wow.dat")));
		Assert.Equal(Globals.Instance.camerarotate, menu.toggle_camrot_tut.isOn);
		Assert.Equal(500f, menu.slider_camerazoom_tut.value);

		bool rotate = Globals.Instance.camerarotate;
		Run("click UIPauseManager.toggleCamRotTutorial");
		Assert.Equal(!rotate, Globals.Instance.camerarotate);
		Assert.Equal(!rotate, menu.toggle_camrot.isOn);
		Run("click UIPauseManager.setCameraZoomTutorial 100");
		Assert.Equal(7f, Camera.main.orthographicSize);
		Assert.Equal(100f, menu.slider_camerazoom.value);
		Run("click UIPauseManager.toggleAcceleroTutorial");
		Assert.True(Globals.Instance.useaccelero);
		Assert.True(menu.toggle_accelero.isOn);
		Assert.True(TGM.go_joystick.GetComponentInChildren<UltimateJoystick>().dynamicPositioning);

		Run("key Escape");
		Assert.False(TGM.go_pausemenu.activeSelf);
		Assert.True(AudioManagement.Instance.engine.isPlaying);
		WaitFor("tutorial_6", 3);
		Run("click TutorialGameManagement.addCameraZoom -150");
		Assert.Equal(0f, Globals.Instance.camerazoom);
		Assert.Equal(6f, Camera.main.orthographicSize);
		Run("key KeypadPlus");
		Assert.Equal(50f, Globals.Instance.camerazoom);
		Assert.Equal(50f, PlayerPrefs.GetFloat("CameraZoom"));
		Run("click TutorialGameManagement.QuitGame", "wait 0.1");
		Assert.Equal("MAINMENU", Scene);
	}

	// Shot down in the attack: "try again", then back to the attack briefing with every plane restored,
	// and the enemies come in again.
	[Fact]
	public void BeingShotDownOffersToTryAgainFromTheBriefing()
	{
		Begin("NEWPLAYER", false);
		WaitFor("tutorial_16");
		Plane enemy = Planes.First(p => p.isAxis);
		while (Player.isAlive()) Player.doHit(enemy);
		WaitFor("tutorial_10");
		Assert.Equal(14, Step);
		WaitFor("tutorial_8", 6);
		Assert.Equal(11, Step);
		Assert.True(Player.isAlive() && !Player.isCrashed());
		Assert.Equal(Player.getLifestart(), Player.getLife());
		WaitFor("tutorial_16");
		Assert.Equal(12, Step);
		Assert.All(Planes.Where(p => p.isAxis), p => Assert.True(p.isActive && p.isAlive()));
	}

	// The evade lesson counts two taps of one direction within 0.5 s; two taps further apart only steer.
	[Fact]
	public void OnlyADoubleTapWithinHalfASecondEvades()
	{
		Begin("NEWPLAYER", true);
		for (int i = 0; i < 8; i++) Run("click TutorialGameManagement.doNextTutorial");
		WaitFor("tutorial_4");
		Run("axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 0.6", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0");
		Assert.Equal("tutorial_4", Panel);
		Assert.False(Player.isEvading());
		Run("wait 0.6", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 0.3", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0");
		Assert.Equal("tutorial_14", Panel);
		Assert.True(Player.isEvading());
	}

	// On a phone the zoom buttons start hidden, both show for the zoom lesson, and at either limit only the
	// one that zooms back into range stays.
	[Fact]
	public void OnAPhoneOnlyTheZoomButtonBackIntoRangeShowsAtALimit()
	{
		Environment.SetEnvironmentVariable("HANDHELD_SCREEN", "440 1920x1080");
		Restart();
		Begin("NEWPLAYER", true);
		Assert.False(TGM.go_zoomin.activeSelf || TGM.go_zoomout.activeSelf);
		Assert.True(TGM.go_touchinput.activeSelf && TGM.go_joystick.activeSelf);
		WaitFor("tutorial_13");
		Assert.True(TGM.go_zoomin.activeSelf && TGM.go_zoomout.activeSelf);
		Run("click TutorialGameManagement.addCameraZoom 600", "wait 0.6");
		Assert.False(TGM.go_zoomin.activeSelf);
		Assert.True(TGM.go_zoomout.activeSelf);
		Assert.Equal("tutorial_14", Panel);
		Run("click TutorialGameManagement.addCameraZoom -600");
		Assert.True(TGM.go_zoomin.activeSelf);
		Assert.False(TGM.go_zoomout.activeSelf);
		Run("click TutorialGameManagement.addCameraZoom 100");
		Assert.True(TGM.go_zoomin.activeSelf && TGM.go_zoomout.activeSelf);
	}
}
