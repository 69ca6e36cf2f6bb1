/*
 * Drives the game's menu screens through scripted steps (waits, clicks on named handlers, key
 * presses, restarts) and checks scene names, widget states, Globals fields and saved PlayerPrefs
 * after each. Two helpers reach the usual starting points: FirstRunToNewPlayer plays a fresh start
 * through the services prompt and the intro, while ReturningToMainMenu saves progress and restarts
 * so a test begins at MAINMENU. Restart is used to prove that values survive a reload, so anything
 * a test seeds must be saved before it. Several tests set Globals fields before calling the
 * helper, because the helper saves prefs and restarts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Evaluated on each access, so after Restart it returns the current Globals instance rather
	/// than an earlier one.
	/// </summary>
	Globals G { get { return Globals.Instance; } }
	/// <summary>
	/// Fetched anew each time for the same reason, so it always reads the live music source.
	/// </summary>
	AudioSource Music { get { return MusicManagement.Instance.GetComponent<AudioSource>(); } }
	/// <summary>
	/// Looks the object up by the type's short name; the cast throws if the object found is of
	/// another type.
	/// </summary>
	T Find<T>() { return (T)Host.Find(typeof(T).Name); }
	/// <summary>
	/// The line must follow two spaces in Host.Show()'s text, so a match inside a longer entry does
	/// not count.
	/// </summary>
	bool Shows(string line) { return Host.Show().Contains("  " + line); }

	/// <summary>A first start: the services prompt, the intro story, then the menu button.</summary>
	void FirstRunToNewPlayer()
	{
		// Waits for the prompt, declines it with false, lets the intro run 3.2 s, then opens the
		// menu; a first start lands on NEWPLAYER, not MAINMENU.
		Run("wait 2", "click UIGameServices.choiseHandler false", "wait 3.2", "click UIManagement.openMenu", "wait 0.1");
		Assert.Equal("NEWPLAYER", Scene);
	}

	/// <summary>A returning player (past the prompt and the first run, upgrades saved) starts at the main menu.</summary>
	void ReturningToMainMenu()
	{
		// Marks the prompt as asked and the first run as done, then saves and restarts so the
		// start sequence reads these flags back from the saved prefs.
		G.saveUpgradePoints(true);
		G.SetPlayerPrefBool("CoonnectGameServicesAsked", true);
		G.setFirstTime(false);
		G.SavePlayerPrefs();
		Restart();
		Run("wait 2");
		Assert.Equal("MAINMENU", Scene);
	}

	[Fact]
	public void MainMenuTogglesSoundPromotesEpisode2AndPlaysOrQuits()
	{
		FirstRunToNewPlayer();
		Run("click UIManagement.openMenu", "wait 0.1");
		Assert.Equal("MAINMENU", Scene);
		UIMainMenuManager m = Find<UIMainMenuManager>();
		// Both toggles start on with music playing; turning each off must set its Globals flag,
		// stop the music and store 1 under NoSfx and NoMusic.
		Assert.True(m.toggle_sfx.isOn && m.toggle_music.isOn && Music.isPlaying);
		Run("click UIManagement.toggleSfx", "click UIManagement.toggleMusic");
		Assert.True(G.nosfx && G.nomusic && !Music.isPlaying);
		Assert.True(PlayerPrefs.GetInt("NoSfx") == 1 && PlayerPrefs.GetInt("NoMusic") == 1);
		Run("click UIManagement.toggleMusic");
		Assert.True(Music.isPlaying);
		// The volume argument reaches the AudioSource unchanged: 0.3 in, 0.3 out.
		Run("click MusicManagement.setVolume 0.3");
		Assert.Equal(0.3f, Music.volume);

		// The three promotion images show one at a time. Sampled at cumulative 0.1, 2.1, 7.2, 12.3
		// and 17.4 s after toggleBtnBuy true, the pattern is none, the first, the second, the
		// third, then none again.
		Image[] texts = { m.episode2text2, m.episode2text3, m.episode2text4 };
		List<string> states = new List<string>();
		Run("click UIMainMenuManager.toggleBtnBuy true");
		foreach (string wait in new[] { "wait 0.1", "wait 2", "wait 5.1", "wait 5.1", "wait 5.1" })
		{
			Run(wait);
			states.Add(string.Concat(texts.Select(t => t.gameObject.activeSelf ? "1" : "0")));
		}
		Assert.Equal(new[] { "000", "100", "010", "001", "000" }, states);

		// mainMenuPlay leads to HOWTOPLAY the first time; pressed again from the menu it leads to
		// UPGRADES instead.
		Run("click UIManagement.mainMenuPlay", "wait 0.1");
		Assert.Equal("HOWTOPLAY", Scene);
		Run("click UIManagement.openMenu", "wait 0.1", "click UIManagement.mainMenuPlay", "wait 0.1");
		Assert.Equal("UPGRADES", Scene);

		// Escape on the menu opens the quit confirmation; reallyQuit false hides it, true moves to
		// FACTS, where reallyreallyQuit logs [Quit] and sets Host.quit.
		Run("click UIManagement.openMenu", "wait 0.1", "key Escape");
		Assert.True(Find<UIManagement>().go_reallyquit.activeSelf);
		Run("click UIManagement.reallyQuit false");
		Assert.False(Find<UIManagement>().go_reallyquit.activeSelf);
		Run("key Escape", "click UIManagement.reallyQuit true", "wait 0.1");
		Assert.Equal("FACTS", Scene);
		Run("click UIManagement.reallyreallyQuit");
		Assert.True(Logged("[Quit]") && Host.quit);
	}

	[Fact]
	public void NewPlayerSetsTheFirstTimeFlagAndLeadsToTutorialOrPlay()
	{
		// Opening help shows NEWPLAYER without btn_pelnolia and stores 1 under firsttime, even for
		// a returning player.
		ReturningToMainMenu();
		Run("click UIManagement.openHelp", "wait 0.1");
		Assert.Equal("NEWPLAYER", Scene);
		Assert.Null(Find<UIMainMenuManager>().btn_pelnolia);
		Assert.Equal(1, PlayerPrefs.GetInt("firsttime"));
		Run("click UIManagement.mainMenuPlay", "wait 0.1");
		Assert.Equal("HOWTOPLAY", Scene);
		// StartTutorial false must leave startatbeginning false once the tutorial has loaded.
		Run("click UIManagement.openHelp", "wait 0.1", "click UIManagement.StartTutorial false", "wait 0.1");
		Assert.Equal("TUTORIAL", Scene);
		Assert.False(G.startatbeginning);
	}

	[Fact]
	public void LevelSelectOffersUnlockedLevelsAndStartsTheChosenOne()
	{
		// Scores for levels 0 and 1 unlock the third button, so the six buttons read true, true,
		// true, false, false, false, and playinglevel is preselected as 2.
		G.saveLevelScore(0, 100, true);
		G.saveLevelScore(1, 100, true);
		ReturningToMainMenu();
		Run("click UIManagement.openLevelSelect", "wait 0.1");
		UILevelSelectManager l = Find<UILevelSelectManager>();
		Assert.Equal(new[] { true, true, true, false, false, false }, l.btn_level.Select(b => b.gameObject.activeSelf));
		Assert.Equal(2, G.playinglevel);
		// Choosing level 1 updates playinglevel and the captain text and disables that level's own
		// button.
		Run("click UILevelSelectManager.setLevel 1");
		Assert.Equal(1, G.playinglevel);
		Assert.StartsWith("A couple of days later", l.txt_captain.text);
		Assert.False(l.btn_level[1].interactable);
		Run("click UIManagement.StartGameLevelSelect", "wait 0.1");
		Assert.Equal("GAME", Scene);
	}

	[Fact]
	public void StoryModeShowsItsSlidesThenStartsTheMainBattle()
	{
		// With levels 0 to 4 scored, btn_next shows and starting leads to STORYMODE, not GAME.
		// Timed from there: captain and first slide by 4.2 s, sixth slide and third report by 26.2
		// s, still STORYMODE at 43.7 s and GAME by 44.7 s, with playinglevel 5.
		for (int n = 0; n < 5; n++) G.saveLevelScore(n, 100, true);
		ReturningToMainMenu();
		Run("click UIManagement.openLevelSelect", "wait 0.1");
		Assert.True(Find<UILevelSelectManager>().btn_next.gameObject.activeSelf);
		Run("click UIManagement.StartGameLevelSelect", "wait 0.1");
		Assert.Equal("STORYMODE", Scene);
		UIStorymodeManager s = Find<UIStorymodeManager>();
		Run("wait 4.2");
		Assert.True(s.go_captain.activeSelf && s.go_textslides[0].gameObject.activeSelf);
		Run("wait 22");
		Assert.True(s.go_textslides[5].gameObject.activeSelf && s.go_reports[2].activeSelf && !s.go_reports[0].activeSelf);
		Run("wait 17.5");
		Assert.Equal("STORYMODE", Scene);
		Run("wait 1");
		Assert.Equal("GAME", Scene);
		Assert.Equal(5, G.playinglevel);
	}

	[Fact]
	public void UpgradesSpendUndoAndShareAreSavedUnderTheChecksum()
	{
		// The player starts with 3 points: two gun power upgrades leave 1, and undo returns both.
		// A hull upgrade then spends one; the ad leaves the unlocked count at 3 after 1.5 s, while
		// the share adds one, to 4 of 24, logs the sharer URL and shows the thank-you panel.
		ReturningToMainMenu();
		Run("click UIManagement.openUpgrades", "wait 0.1");
		UIUpgradesManager u = Find<UIUpgradesManager>();
		Run("click UIUpgradesManager.upgradeGunPower", "click UIUpgradesManager.upgradeGunPower");
		Assert.Equal(2, G.upgrade_gunpower);
		Assert.StartsWith("You have 1 upgrade point left", u.coloneltext.text);
		Assert.True(u.btn_undo.interactable);
		Run("click UIUpgradesManager.undoUpgrades");
		Assert.Equal(0, G.upgrade_gunpower);
		Assert.StartsWith("You have 3 upgrade points left", u.coloneltext.text);
		Run("click UIUpgradesManager.upgradeHullStrenght", "click UIUpgradesManager.watchAd", "wait 1.5");
		Assert.Equal(3, G.unlockedupgradepoint);
		Run("click UIUpgradesManager.ShareOnFacebook", "wait 2.1");
		Assert.True(Logged("[OpenURL] https://www.facebook.com/sharer/sharer.php?u="));
		Assert.Equal("4 of 24 upgrade\npoints unlocked", u.txt_unlockedupgradepoints.text);
		Assert.True(u.go_thankyou.activeSelf);
		// After Restart the unlocked points, the hull upgrade and facebookshared are read back
		// from storage, so each must have been saved.
		Restart();
		Assert.Equal(4, G.unlockedupgradepoint);
		Assert.Equal(1, G.upgrade_hullstrenght);
		Assert.Equal(181, G.facebookshared);
	}

	[Fact]
	public void FactsShowInShuffledOrderAndQuitEndsTheProgram()
	{
		ReturningToMainMenu();
		// Two Escapes from the main menu open FACTS. Entries in facts come in pairs, text at 2i
		// and its source URL at 2i+1, so there are facts.Length / 2 facts; shuffledfactslist must
		// hold each index once and differ from sorted order. Example: 10 entries give 0 to 4 in
		// some other order.
		Run("key Escape", "key Escape", "wait 0.1");
		Assert.Equal("FACTS", Scene);
		UIFactsManager f = Find<UIFactsManager>();
		string[] facts = (string[])Get("UIFactsManager.facts");
		List<int> order = (List<int>)Get("UIFactsManager.shuffledfactslist");
		Assert.Equal(Enumerable.Range(0, facts.Length / 2), order.OrderBy(i => i));
		Assert.NotEqual(Enumerable.Range(0, facts.Length / 2), order);
		Assert.Equal(facts[order[0] * 2], f.txt_fact.text);
		// nextFact shows order[1]'s text, and openFactSource logs the URL paired with that shown
		// fact; Escape on FACTS then quits.
		Run("click UIFactsManager.nextFact", "click UIFactsManager.openFactSource");
		Assert.Equal(facts[order[1] * 2], f.txt_fact.text);
		Assert.True(Logged("[OpenURL] " + facts[order[1] * 2 + 1]));
		Run("key Escape");
		Assert.True(Logged("[Quit]") && Host.quit);
	}

	[Fact]
	public void RateAppOpensTheStoreThanksAndGoesBackToTheMenu()
	{
		ReturningToMainMenu();
		// openMarket logs the store URL, thanks the player and reveals the next button; apprated
		// survives a restart.
		Run("click UIManagement.openRateAppFromMainMenu", "wait 0.1");
		Assert.Equal("RATEAPP", Scene);
		Run("click UIRateAppManager.openMarket");
		Assert.True(Logged("[OpenURL] market://details?id=com.example.app"));
		Assert.Equal("   Thank you !", Find<UIRateAppManager>().txt_morgan.text);
		Assert.True(Find<UIRateAppManager>().btn_next.gameObject.activeSelf);
		Run("click UIManagement.nextRateApp", "wait 0.1");
		Assert.Equal("MAINMENU", Scene);
		Restart();
		Assert.True(G.apprated);
	}

	[Fact]
	public void StoryAndGameOverScreensShowTheSettingsAndStartTheirMusic()
	{
		// NoSfx saved as true shows as an unchecked sfx toggle on the intro. Each story screen
		// reads the current settings and switches the clip (intro, outro, then newtom for episode
		// 2), and an sfx change made on one screen shows on the next.
		G.SetPlayerPrefBool("NoSfx", true);
		ReturningToMainMenu();
		Run("click UIManagement.openIntroStory", "wait 0.1");
		Assert.True(Shows("toggle toggle_sfx: False") && Shows("toggle toggle_music: True"));
		Assert.True(Music.clip.name == "intro" && Music.isPlaying);
		Run("click UIIntroStoryManager.toggleSfxStory");
		Assert.False(G.nosfx);
		Run("click UIManagement.openOutroStoryNoRating", "wait 0.1");
		Assert.True(Shows("toggle toggle_sfx: True") && Music.clip.name == "outro");
		Run("click UIManagement.openEpisode2", "wait 0.1", "wait 2.1");
		Assert.True(Music.clip.name == "newtom" && Find<UIEpisode2Manager>().episode2text2.gameObject.activeSelf);
		// Music turned off stays off on DEFEAT. With victory set, openGameOver leads to VICTORY
		// instead, whose sfx toggle turns sfx off again; INTERMEZZO, loaded directly, then shows
		// both settings off.
		Run("click UIManagement.toggleMusic", "click UIManagement.openGameOver", "wait 0.1");
		Assert.Equal("DEFEAT", Scene);
		Assert.True(Shows("toggle toggle_music: False") && !Music.isPlaying);
		G.victory = true;
		Run("click UIManagement.openGameOver", "wait 0.1", "click UIGameOverManager.toggleSfxStory");
		Assert.Equal("VICTORY", Scene);
		Assert.True(G.nosfx);
		Run("click UIManagement.openHelp", "wait 0.1", "click UIManagement.mainMenuPlay", "wait 0.1");
		Assert.Equal("HOWTOPLAY", Scene);
		Run("load INTERMEZZO", "wait 0.1");
		Assert.True(Shows("toggle toggle_sfx: False") && Shows("toggle toggle_music: False"));
	}

	[Fact]
	public void BattleRoyalShowsAndSetsTheTeamsAndSliders()
	{
		ReturningToMainMenu();
		// Defaults are 5 allies, 15 axis, difficulty 250 and field size 149. The new values must
		// reappear when the screen reopens; updateAxis with 12.5 is asserted to read back as 10.
		Run("click UIManagement.openBattleRoyal", "wait 0.1");
		Assert.True(Shows("field input_allies: 5") && Shows("field input_axis: 15"));
		Assert.True(Shows("slider slider_difficulty: 250") && Shows("slider slider_fieldsize: 149"));
		Run("click UIManagement.updateAllies 8", "click UIManagement.updateAxis 12.5",
			"click UIManagement.setAiDifficulty 400", "click UIManagement.setFieldSize 200");
		Assert.Equal(8, G.aallies);
		Assert.Equal(10, G.aaxis);
		Run("click UIManagement.openBattleRoyal", "wait 0.1");
		Assert.True(Shows("field input_allies: 8") && Shows("field input_axis: 10"));
		Assert.True(Shows("slider slider_difficulty: 400") && Shows("slider slider_fieldsize: 200"));
	}

	[Fact]
	public void ResetProgressRestoresTheDefaultsAtOnceAndForGood()
	{
		// Seeded progress (9 points, gun power 4, die-hard, a score of 5000) is confirmed loaded
		// first. resetPlayerPrefs restores 3 points, zero upgrades and scores, level 0 and the
		// first-time flags at once, then moves to INTROSTORY.
		G.unlockedupgradepoint = 9;
		G.upgrade_gunpower = 4;
		G.saveUpgradePoints(true);
		G.diehardunlocked = true;
		G.SetPlayerPrefBool("DieHardUnlocked", true);
		G.saveLevelScore(0, 5000, true);
		ReturningToMainMenu();
		Assert.Equal(9, G.unlockedupgradepoint);
		Run("click UIManagement.resetPlayerPrefs");
		Assert.True(G.unlockedupgradepoint == 3 && G.upgrade_gunpower == 0 && G.levelscore[0] == 0);
		Assert.True(G.levelunlocked == 0 && !G.diehardunlocked && G.firsttime && G.newplayer);
		Run("wait 0.1");
		Assert.Equal("INTROSTORY", Scene);
		Run("click UIManagement.openMenu", "wait 0.1");
		Assert.Equal("NEWPLAYER", Scene);
		// An upgrade bought after the reset, followed by a restart, shows that the defaults were
		// saved and that new purchases still save.
		Run("click UIManagement.mainMenuPlay", "wait 0.1", "click UIManagement.openUpgrades", "wait 0.1", "click UIUpgradesManager.upgradeBoostPower");
		Restart();
		Assert.True(G.unlockedupgradepoint == 3 && G.upgrade_gunpower == 0 && G.upgrade_boostpower == 1);
		Assert.True(G.levelscore[0] == 0 && G.levelunlocked == 0 && !G.diehardunlocked);
	}

	[Fact]
	public void DieHardAndTheSavedSessionAreOfferedOnlyWhenTheyExist()
	{
		// With one level scored and nothing else saved, btn_pelnolia shows, btn_diehard is hidden
		// and no saved session is offered.
		G.saveLevelScore(0, 100, true);
		ReturningToMainMenu();
		UIMainMenuManager m = Find<UIMainMenuManager>();
		Assert.True(m.btn_pelnolia.gameObject.activeSelf && !m.btn_diehard.gameObject.activeSelf);
		Assert.False(Find<UIManagement>().go_continuesession.activeSelf);
		// The die-hard and saved-game flags go to prefs before a restart; the menu then swaps
		// pelnolia for diehard, shows btn_outro, offers to continue and sets diehardmode.
		G.SetPlayerPrefBool("DieHardUnlocked", true);
		G.SetPlayerPrefBool("GameSaved", true);
		G.SetPlayerPrefBool("GameSavedDieHard", true);
		G.SavePlayerPrefs();
		Restart();
		Run("wait 2");
		m = Find<UIMainMenuManager>();
		Assert.True(!m.btn_pelnolia.gameObject.activeSelf && m.btn_diehard.gameObject.activeSelf && m.btn_outro.gameObject.activeSelf);
		Assert.True(Find<UIManagement>().go_continuesession.activeSelf && G.diehardmode);
		// NewGame hides the continue offer. In die-hard mode the upgrade goes to
		// upgrade_gunpower_dh while the normal stat stays 0, and level select shows a single level
		// button.
		Run("click UIManagement.NewGame");
		Assert.False(Find<UIManagement>().go_continuesession.activeSelf);
		Run("click UIManagement.mainMenuPlayDieHard", "wait 0.1", "click UIUpgradesManager.upgradeGunPower");
		Assert.True(G.upgrade_gunpower_dh == 1 && G.upgrade_gunpower == 0);
		Run("click UIManagement.openLevelSelect", "wait 0.1");
		Assert.Equal(1, Find<UILevelSelectManager>().btn_level.Count(b => b.gameObject.activeSelf));
	}

	[Fact]
	public void AStatStopsAtEightAndOnlyOneBonusPointIsGranted()
	{
		// From 20 unlocked points, seven gun power upgrades keep the button enabled and the eighth
		// disables it, leaving 12 points while other stats stay available.
		G.unlockedupgradepoint = 20;
		G.saveUpgradePoints(true);
		ReturningToMainMenu();
		Run("click UIManagement.openUpgrades", "wait 0.1");
		UIUpgradesManager u = Find<UIUpgradesManager>();
		for (int n = 0; n < 7; n++) Run("click UIUpgradesManager.upgradeGunPower");
		Assert.True(u.btn_gunpower.interactable);
		Run("click UIUpgradesManager.upgradeGunPower");
		Assert.False(u.btn_gunpower.interactable);
		Assert.True(u.btn_hullstrenght.interactable);
		Assert.StartsWith("You have 12 upgrade points left", u.coloneltext.text);
		// Sharing and a completed ad together raise the count from 20 to 21, a single bonus point.
		Run("click UIUpgradesManager.ShareOnFacebook", "click UIUpgradesManager.hasWatchedAd");
		Assert.Equal(21, G.unlockedupgradepoint);
	}

	[Fact]
	public void RatingAfterAVictoryIsAskedOnceAndContinuesToUpgradesOrTheOutro()
	{
		// The first rated victory at level 2 goes through RATEAPP to UPGRADES and records
		// AskedRateAppVictory only. At level 5, with the question already recorded, the outro
		// opens directly; with rateappvictoryasked cleared, RATEAPP returns and nextRateApp leads
		// on to OUTRO.
		ReturningToMainMenu();
		G.rateapp = true;
		G.playinglevel = 2;
		Run("click UIManagement.openOutroStory", "wait 0.1");
		Assert.Equal("RATEAPP", Scene);
		Run("click UIManagement.nextRateApp", "wait 0.1");
		Assert.Equal("UPGRADES", Scene);
		Assert.True(PlayerPrefs.GetInt("AskedRateAppVictory") == 1 && !PlayerPrefs.HasKey("AskedRateAppDefeat"));
		G.playinglevel = 5;
		Run("click UIManagement.openOutroStory", "wait 0.1");
		Assert.Equal("OUTRO", Scene);
		G.rateappvictoryasked = false;
		Run("click UIManagement.openOutroStory", "wait 0.1", "click UIManagement.nextRateApp", "wait 0.1");
		Assert.Equal("OUTRO", Scene);
	}
}
