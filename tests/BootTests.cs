/*
 * Tests of startup and stored progress: the splash and the first screens, which screen a new or
 * returning player reaches, upgrade points, level scores and settings kept in PlayerPrefs across
 * Restart, stored values that no longer match their checksums, and the fps log and Escape quit.
 * Each test begins on GameTest's fresh prefs file, so only what a test saves and then restarts
 * into carries over.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void FirstStartGoesToGameServicesPromptAfterTheSplash()
	{
		// On a first start the splash scene is still showing at 1.4 s, and the game services
		// prompt has taken its place by 1.6 s.
		Run("wait 1.4");
		Assert.Equal("PELNOLIA", Scene);
		Run("wait 0.2");
		Assert.Equal("GAMESERVICES", Scene);
	}

	[Fact]
	public void ReturningPlayerGoesToMainMenuAndNewPlayerToNewPlayer()
	{
		// With the prompt marked as already asked, the first-time flag alone decides the screen:
		// it is still set, so the start goes to NEWPLAYER, and only after setFirstTime(false) does
		// it go to MAINMENU.
		Globals.Instance.SetPlayerPrefBool("CoonnectGameServicesAsked", true);
		Globals.Instance.SavePlayerPrefs();
		Restart();
		Run("wait 2");
		Assert.Equal("NEWPLAYER", Scene);
		Globals.Instance.setFirstTime(false);
		Restart();
		Run("wait 2");
		Assert.Equal("MAINMENU", Scene);
	}

	[Fact]
	public void UpgradePointsAndLevelScoresLastBetweenRuns()
	{
		Globals g = Globals.Instance;
		// A fresh prefs file starts with 3 unlocked upgrade points.
		Assert.Equal(3, g.unlockedupgradepoint);
		g.unlockedupgradepoint = 7;
		g.upgrade_gunpower = 2;
		g.saveUpgradePoints(true);
		g.saveLevelScore(0, 1234, true);
		g.SavePlayerPrefs();
		Restart();
		g = Globals.Instance;
		Assert.Equal(7, g.unlockedupgradepoint);
		Assert.Equal(2, g.upgrade_gunpower);
		Assert.Equal(1234, g.levelscore[0]);
		// Saving a score for level 0 alone is enough to raise levelunlocked to 1.
		Assert.Equal(1, g.levelunlocked);
	}

	[Fact]
	public void ValuesChangedBehindTheChecksumsAreReset()
	{
		Globals g = Globals.Instance;
		g.unlockedupgradepoint = 7;
		g.saveUpgradePoints(true);
		g.saveLevelScore(0, 500, true);
		g.SavePlayerPrefs();
		// Writing LS0 straight into PlayerPrefs leaves its checksum stale, so after restart the
		// level 0 score reads 0, while the upgrade points, saved with their own checksum, stay at
		// 7.
		PlayerPrefs.SetInt("LS0", 99999);
		PlayerPrefs.Save();
		Restart();
		Assert.Equal(7, Globals.Instance.unlockedupgradepoint);
		Assert.Equal(0, Globals.Instance.levelscore[0]);
		PlayerPrefs.SetInt("UUP", 20);
		PlayerPrefs.Save();
		Restart();
		g = Globals.Instance;
		// Once UUP is changed behind its checksum, the points fall back to the default of 3 and no
		// level is unlocked.
		Assert.Equal(3, g.unlockedupgradepoint);
		Assert.Equal(0, g.levelunlocked);
	}

	[Fact]
	public void SettingsAreReadBackAtStart()
	{
		Globals.Instance.SetPlayerPrefBool("NoSfx", true);
		Globals.Instance.SetPlayerPrefFloat("GraphicDetail", 150f);
		Globals.Instance.SavePlayerPrefs();
		Restart();
		Assert.True(Globals.Instance.nosfx);
		// A stored GraphicDetail of 150 is read back as detail level 2, and camera zoom, never
		// saved here, starts at 500.
		Assert.Equal(2, Globals.Instance.graphicdetaillevel);
		Assert.Equal(500f, Globals.Instance.camerazoom);
	}

	[Fact]
	public void FpsIsLoggedAboutFourTimesASecondAndEscapeQuits()
	{
		Run("wait 1");
		// One second of running should log between 3 and 5 "fps: " lines.
		Assert.InRange(log.FindAll(l => l.StartsWith("fps: ")).Count, 3, 5);
		Run("key Escape");
		Assert.True(Logged("[Quit]"));
		Assert.True(Host.quit);
	}
}
