// Around the battle: pause and the pause menu's settings, the SETTINGS screen, upgrades during the battle,
// saving and continuing a session from the main menu, a level played to its debrief, touch play.
using System;
using System.Collections.Generic;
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
	protected override Plane Player { get { return PM.getPlayer(); } }
	UIPauseManager Pause { get { return (UIPauseManager)Host.Find("UIPauseManager"); } }

	/// <summary>A first start through the services prompt, the intro story and play (the how-to-play screen), then level n (1..6), in die-hard mode if asked.</summary>
	void Play(int level, bool diehard = false)
	{
		Run("wait 2.7", "click UIGameServices.choiseHandler true", "wait 3.1", "click UIManagement.openMenu", "wait 0.1", "click UIManagement.mainMenuPlay", "wait 0.1");
		Assert.Equal("HOWTOPLAY", Scene);
		G.diehardmode = diehard;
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
		Run("click UIManagement.mainMenuPlay");
		Assert.True(((UIManagement)Host.Find("UIManagement")).go_continuesession.activeSelf);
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
		Assert.True(G.graphicdetaillevel == 1 && !GM.clouds2.activeSelf);
		Restart();
		Assert.True(G.nosfx && G.nomusic && !G.battery && !G.camerarotate && G.touchbuttons && G.useaccelero);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(100f, G.camerazoom);
		Assert.Equal(50f, G.graphicdetail);
		Run("wait 2", "click UIManagement.openSettings", "wait 0.1");
		Assert.Equal("SETTINGS", Scene);
		Assert.Equal(new[] { "toggle_sfx: False", "toggle_music: False", "toggle_battery: False", "toggle_camrot: False",
			"toggle_touch: True", "toggle_accelero: True", "slider_camerazoom: 100", "slider_graphicdetail: 50" },
			Host.Show().Where(l => l.StartsWith("  toggle") || l.StartsWith("  slider")).Select(l => l.Substring(l.IndexOf(' ', 2) + 1)).ToArray());
		Run("click UIPauseManager.toggleCamRotSettings", "click UIPauseManager.toggleTouchButtonsSettings", "click UIPauseManager.setCameraZoomSettings 150");
		Assert.Equal("light_on", Light(Pause.light_camrot));
		Restart();
		Assert.True(G.camerarotate && !G.touchbuttons && G.camerazoom == 150f);
	}

	// Job 3: with points left the upgrade button shows; the menu pauses and lists the stats below 8; each
	// upgrade raises the stat for the player and the allies; the menu closes when no points are left.
	[Fact]
	public void UpgradesDuringTheBattleRaiseThePlayersAndAlliesStats()
	{
		G.upgrade_gunpower = 8;
		G.unlockedupgradepoint = 10;
		Play(2);
		Assert.True(GM.btn_upgrade.gameObject.activeSelf);
		Plane ally = ((Plane[])Field(PM, "planes"))[1];
		float player = (float)Field(Player, "lifestart"), allylife = (float)Field(ally, "lifestart");
		Run("click GameManagement.showUpgradeTouchMenu", "wait 0.5");
		Assert.True(LevelManagement.Instance.pause && GM.go_upgrades.activeSelf);
		Assert.Equal("2", GM.txt_nrupgradepointsleft.text);
		Assert.False(GM.btn_upgrade_gun_power.gameObject.activeSelf);
		Assert.True(GM.btn_upgrade_hull_strenght.gameObject.activeSelf && GM.btn_upgrade_missile_capacity.gameObject.activeSelf);
		Run("click GameManagement.doUpgrade 0");
		Assert.Equal(1, G.upgrade_hullstrenght);
		Assert.Equal(1, PM.upgradepointsleft);
		Assert.True((float)Field(Player, "lifestart") > player && (float)Field(ally, "lifestart") > allylife);
		Assert.True(GM.go_upgrades.activeSelf && LevelManagement.Instance.pause);
		Run("click GameManagement.doUpgrade 5", "wait 0.5");
		Assert.Equal(1, G.upgrade_missilecapacity);
		Assert.Equal(0, PM.upgradepointsleft);
		Assert.False(GM.go_upgrades.activeSelf || GM.btn_upgrade.gameObject.activeSelf || LevelManagement.Instance.pause);
		Assert.Equal(1, Player.getRockets());
	}

	// Job 4: pausing saves the session; at the next start the main menu offers it and ContinueGame brings the
	// battle back as it was: planes, zeppelins, bombers, V2s, London, scores and Globals.
	[Fact]
	public void ASavedSessionIsOfferedAtTheNextStartAndContinuesWhereItStopped()
	{
		Play(6);
		Run("hold Fire1", "wait 2", "key Escape");
		Assert.True(G.gamesaved && PlayerPrefs.GetInt("LevelSaved") == 5 && G.bulletsshot > 0);
		var before = State();
		Run("click GameManagement.QuitGame", "wait 0.1");
		Restart();
		Run("wait 2");
		Assert.Equal("MAINMENU", Scene);
		Assert.True(((UIManagement)Host.Find("UIManagement")).go_continuesession.activeSelf);
		Run("release Fire1", "click UIManagement.ContinueGame", "wait 0.0667");
		Assert.Equal("GAME", Scene);
		var after = State();
		Assert.Equal(before.shot, after.shot);
		Assert.Equal(before.score, after.score);
		Assert.Equal(before.london, after.london);
		Assert.InRange(after.time - before.time, 0f, 0.05f);
		Assert.All(before.pos.Zip(after.pos), p => Assert.InRange((p.First - p.Second).magnitude, 0f, 0.5f));
	}

	// A continued session counts its upgrade points from the upgrades it brings back: none, when all were spent.
	[Fact]
	public void AContinuedSessionKeepsItsSpentUpgradePoints()
	{
		G.unlockedupgradepoint = 3;
		Play(1);
		Run("click GameManagement.showUpgradeTouchMenu", "click GameManagement.doUpgrade 3", "click GameManagement.doUpgrade 3",
			"click GameManagement.doUpgrade 3", "wait 0.1", "key Escape", "click GameManagement.QuitGame", "wait 0.1");
		Restart();
		Run("wait 2", "click UIManagement.ContinueGame", "wait 0.5");
		Assert.Equal(3, G.upgrade_gunpower);
		Assert.Equal(0, PM.upgradepointsleft);
		Assert.False(GM.btn_upgrade.gameObject.activeSelf);
	}

	// A battle sent to the background is saved; at the next start Continue resumes it.
	[Fact]
	public void SendingTheAppToTheBackgroundSavesTheBattle()
	{
		Play(1);
		Run("wait 2", "background", "foreground");
		float time = (float)Field(PM, "playtime");
		Restart();
		Run("wait 2", "click UIManagement.ContinueGame", "wait 0.0667");
		Assert.Equal("GAME", Scene);
		Assert.InRange((float)Field(PM, "playtime") - time, 0f, 0.1f);
	}

	(int shot, int score, float london, float time, Vector2[] pos) State()
	{
		Vector2[] pos = ((Plane[])Field(PM, "planes")).Select(p => p.getPos())
			.Concat(((Zeppelin[])Field(PM, "zep")).Select(z => z.getPos()))
			.Concat(((Xb35[])Field(PM, "xb35")).Select(x => x.getPos()))
			.Concat(((V2rocket[])Field(PM, "v2rockets")).Select(v => v.getPos())).ToArray();
		return (G.bulletsshot, Player.getScore(), PM.getLondonLife(), (float)Field(PM, "playtime"), pos);
	}

	// Job 7: a handheld start shows the touch set for its screen with the joystick anchored by the touch-buttons
	// setting; the stick steers and boosts, and the touch buttons fire and evade.
	[Fact]
	public void TouchPlayOnAHandheldSteersFiresAndEvades()
	{
		Environment.SetEnvironmentVariable("HANDHELD_SCREEN", "96 1920x1080");
		Restart();
		Play(1);
		UltimateJoystick joy = GM.go_joystick.GetComponentInChildren<UltimateJoystick>();
		Assert.True(GM.go_joystick.activeSelf && GM.go_touchinputTablet9.activeSelf && !GM.go_touchinputMirrorTablet9.activeSelf);
		Assert.True(joy.anchor == UltimateJoystick.Anchor.Right && joy.dynamicPositioning);
		Run("key Escape", "wait 0.1", "click UIPauseManager.toggleTouchButtonsPause", "click UIPauseManager.toggleAcceleroPause", "key Escape");
		Assert.True(GM.go_touchinputMirrorTablet9.activeSelf && !GM.go_touchinputTablet9.activeSelf);
		Assert.True(joy.anchor == UltimateJoystick.Anchor.Left && !joy.dynamicPositioning && Pause.go_warning.activeSelf);
		float angle = Player.getAngle();
		Run("stick JoyStick1 1 0.8", "wait 0.5", "stick JoyStick1 0 0");
		Assert.NotEqual(angle, Player.getAngle());
		Assert.True((bool)Field(Player, "boost"));
		Run("click GameManagement.setFire1 true", "wait 0.5", "click GameManagement.setFire1 false");
		Assert.True(G.bulletsshot > 0);
		Run("wait 1", "click GameManagement.setDoubleTap true", "wait 0.0333");
		Assert.True((int)Field(Player, "evade") > 0);
	}

	/// <summary>Where each MD5 string of a session file starts: its length byte 32, then 32 hex digits.</summary>
	static IEnumerable<int> Checksums(byte[] bytes)
	{
		return Enumerable.Range(0, bytes.Length - 33).Where(i => bytes[i] == 32 && bytes.Skip(i + 1).Take(32).All(b => Uri.IsHexDigit((char)b)));
	}

	// A session file whose battle checksum no longer matches leads to SAVEFILECORRUPT and clears the saved flag.
	[Fact]
	public void AnAlteredSessionFileIsRefusedAndForgotten()
	{
		Play(1);
		Run("key Escape");
		string save = Path.Combine(Application.persistentDataPath, "wow.dat");
		byte[] bytes = File.ReadAllBytes(save);
		// the battle's block ends with the first MD5 string
		int at = Checksums(bytes).First();
		bytes[at + 1] = (byte)(bytes[at + 1] == (byte)'0' ? '1' : '0');
		File.WriteAllBytes(save, bytes);
		Restart();
		Run("wait 2", "click UIManagement.ContinueGame", "wait 0.2");
		Assert.Equal("SAVEFILECORRUPT", Scene);
		Assert.False(G.gamesaved);
		Restart();
		Assert.False(G.gamesaved);
	}

	// A session file that fails to load leaves the battle free to load one again.
	[Fact]
	public void AFailedLoadDoesNotBlockTheNextLoad()
	{
		Play(1);
		Run("key Escape");
		string save = Path.Combine(Application.persistentDataPath, "wow.dat");
		byte[] bytes = File.ReadAllBytes(save);
		// the player's plane block ends with its MD5 string, the file's last one
		int at = Checksums(bytes).Last();
		bytes[at + 1] ^= 1;
		File.WriteAllBytes(save, bytes);
		Assert.False(PM.loadState());
		bytes[at + 1] ^= 1;
		File.WriteAllBytes(save, bytes);
		Assert.True(PM.loadState());
	}

	// A save that fails on a full disk leaves the battle free to save at the next pause (the main battle's
	// session is long enough to reach the disk while it is written).
	[Fact]
	public void ASaveThatFailsOnAFullDiskDoesNotBlockTheNextSave()
	{
		Play(6);
		string save = Path.Combine(Application.persistentDataPath, "wow.dat");
		File.CreateSymbolicLink(save, "/dev/full");
		Run("key Escape", "key Escape");
		Assert.True(Logged("Cannot write to file") && !G.gamesaved);
		File.Delete(save);
		Run("key Escape");
		Assert.True(G.gamesaved && File.Exists(save));
	}

	// Pausing after the level is decided saves nothing and clears the saved flag.
	[Fact]
	public void PausingAfterTheEndSavesNothing()
	{
		Play(1);
		Run("key Escape", "key Escape");
		Assert.True(G.gamesaved);
		Run("click GameManagement.doGameOver", "wait 0.1", "key Escape");
		Assert.False(G.gamesaved);
		Assert.Equal(0, PlayerPrefs.GetInt("GameSaved"));
	}

	// In die-hard mode the points left count both pools against the die-hard stats, an upgrade raises the
	// die-hard twin, and the session is saved under its own flag.
	[Fact]
	public void DieHardUpgradesRaiseTheirTwinsAndSaveUnderTheirOwnFlag()
	{
		G.diehardunlocked = true;
		G.unlockedupgradepointdiehardmode = 2;
		G.upgrade_gunpower = 3;
		Play(1, true);
		Assert.Equal(5, PM.upgradepointsleft);
		Run("click GameManagement.showUpgradeTouchMenu", "click GameManagement.doUpgrade 3", "key Escape");
		Assert.True(G.upgrade_gunpower_dh == 1 && G.upgrade_gunpower == 3);
		Assert.Equal(4, PM.upgradepointsleft);
		Assert.True(G.gamesaveddiehard && !G.gamesaved);
		Assert.True(PlayerPrefs.GetInt("GameSavedDieHard") == 1 && !PlayerPrefs.HasKey("GameSaved"));
	}

	// The touch set follows the screen's size: a phone's set, or a 7-inch tablet's, with the joystick sized for it.
	[Theory]
	[InlineData("440 1920x1080", "go_touchinput", 2.71f)]
	[InlineData("290 1920x1080", "go_touchinputTablet", 2.3f)]
	public void TheTouchSetFollowsTheScreenSize(string screen, string set, float size)
	{
		Environment.SetEnvironmentVariable("HANDHELD_SCREEN", screen);
		Restart();
		G.playinglevel = 0;
		Run("load GAME", "wait 0.1");
		Assert.True(((GameObject)Field(GM, set)).activeSelf);
		Assert.Equal(1, new[] { GM.go_touchinput, GM.go_touchinputTablet, GM.go_touchinputTablet9 }.Count(g => g.activeSelf));
		Assert.Equal(size, GM.go_joystick.GetComponentInChildren<UltimateJoystick>().joystickSize);
	}
}
