/*
 * Tests of the debrief screens: Result writes a battle's outcome into Globals, then LEVELDEBRIEF
 * or DEBRIEF is loaded and the tests check the counted total, the grade, saved scores, unlocks,
 * the scene reached next, and the events and leaderboard scores recorded on
 * PlayGamesPlatform.Instance. The tests that check events first answer the game services prompt
 * with true.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebriefTests : GameTest
{
	static string Text(string spec) { return ((Text)Host.Get(spec)).text; }

	/// <summary>
	/// The level is stored as given, so 0 is the first level.
	/// </summary>
	void Result(int level, bool victory, int score, float time, int hit, int shot)
	{
		Globals g = Globals.Instance;
		g.playinglevel = level;
		g.victory = victory;
		g.playerscore = score;
		g.playtime = time;
		g.bulletshit = hit;
		g.bulletsshot = shot;
	}

	[Fact]
	public void LevelDebriefCountsUpTheTotalSavesTheScoreAndUnlocksTheNextLevel()
	{
		Run("wait 2.7", "click UIGameServices.choiseHandler true");
		// the upgrades screen has stored the upgrade points before any level is played
		Globals.Instance.saveUpgradePoints(true);
		Result(0, true, 5000, 300.5f, 37, 120);
		Run("load LEVELDEBRIEF", "wait 0.1");
		// 5000 + (10000 - 3000) + 10000 + 30 * 250
		Assert.Equal(29500, Globals.Instance.levelscore[0]);
		Assert.Equal(1, Globals.Instance.levelunlocked);
		// Events are counted as unsigned numbers, and 1u means the win event was sent exactly
		// once.
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["EVENT_LEVEL1_WIN"]);
		// Sixty seconds give the count-up animation time to reach its end before the texts are
		// read.
		Run("wait 60");
		Assert.Equal("29500", Text("UILevelDebriefManager.txt_total"));
		Assert.Equal("B-", Text("UILevelDebriefManager.txt_gradeletter"));
		// 37 hits out of 120 shots is about 30.8 %, shown as a 30 % bonus, which is the 30 * 250
		// in the total.
		Assert.Equal("30% ACCURACY BONUS", Text("UILevelDebriefManager.lbl_accuracy"));
		Assert.NotEqual("", Text("UILevelDebriefManager.txt_nick"));
		// The score must still be there after a restart, so it was saved and not only shown.
		Restart();
		Assert.Equal(29500, Globals.Instance.levelscore[0]);
	}

	[Fact]
	public void LevelDebriefSkipShowsAllAtOnceAndContinueGoesThroughTheRatePromptOnce()
	{
		// A defeat with no shots fired counts to 0, grades F and leaves the next level locked.
		Result(1, false, 0, 2000, 0, 0);
		Run("wait 2", "load LEVELDEBRIEF", "wait 0.1", "click UILevelDebriefManager.quickShow");
		Assert.Equal("0", Text("UILevelDebriefManager.txt_total"));
		Assert.Equal("F", Text("UILevelDebriefManager.txt_gradeletter"));
		Assert.Equal("DEFEAT", Text("UILevelDebriefManager.lbl_victory"));
		Assert.Equal(0, Globals.Instance.levelunlocked);
		// With rateapp set, the first continue opens RATEAPP, and a second continue from a
		// reloaded debrief goes past it.
		Globals.Instance.rateapp = true;
		Run("click UIManagement.openOutroStory", "wait 0.1");
		Assert.Equal("RATEAPP", Scene);
		Run("load LEVELDEBRIEF", "wait 0.1", "click UIManagement.openOutroStory", "wait 0.1");
		Assert.Contains(Scene, new[] { "Adsense", "UPGRADES" });
	}

	[Fact]
	public void FinalDebriefCountsUpPostsTheCampaignTotalAndGoesOnToTheOutro()
	{
		Run("wait 2.7", "click UIGameServices.choiseHandler true");
		Globals g = Globals.Instance;
		g.levelscore[0] = 1000;
		g.levelunlocked = 5;
		Result(5, true, 4000, 700, 0, 0);
		g.londonlife = 50;
		g.cr32down = 4;
		g.zepdown = 2; g.zepenginedown = 3; g.zepgundown = 4;
		Run("load DEBRIEF", "wait 60");
		// the time achievement's event is sent once, when its line shows
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["CgkIpMrLtsMbEAIQhQE"]);
		// 5000 campaign + 6000 time + 10000 London + 25000 victory + 1000 planes + 1150 zeppelins
		Assert.Equal("48150", Text("UIDebriefManager.txt_total"));
		Assert.Equal("50%", Text("UIDebriefManager.nr_london"));
		// The level's own slot keeps the player score of 4000, not the campaign total.
		Assert.Equal(4000, g.levelscore[5]);
		// The first score posted goes to the campaign leaderboard and is the whole total.
		Assert.Equal(GPC.leaderboard_wings_of_war__london_squadron, PlayGamesPlatform.Instance.scores[0].Key);
		Assert.Equal(48150, PlayGamesPlatform.Instance.scores[0].Value);
		Run("click UIManagement.openOutroStory", "wait 0.1");
		Assert.Equal("OUTRO", Scene);
	}

	// Each counted line sends its achievement's event once, however many frames it counts up for.
	[Fact]
	public void DebriefLinesSendTheirEventsOnceWhileTheyCountUp()
	{
		Run("wait 2.7", "click UIGameServices.choiseHandler true");
		Result(0, true, 5000, 300, 150, 200);
		Run("load LEVELDEBRIEF", "wait 60");
		// 150 hits out of 200 shots is 75 %, so both the 70 and 50 tiers are reached, and each
		// event is sent only once.
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["EVENT_ACCURACY70"]);
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["EVENT_ACCURACY50"]);
		Result(5, true, 5000, 300, 150, 200);
		Globals.Instance.londonlife = 80;
		Run("load DEBRIEF", "wait 60");
		// London at least 75% saved, and the accuracy tiers 70 and 50
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["CgkIpMrLtsMbEAIQgwE"]);
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["CgkIpMrLtsMbEAIQiwE"]);
		Assert.Equal(1u, PlayGamesPlatform.Instance.events["CgkIpMrLtsMbEAIQhwE"]);
	}

	[Fact]
	public void FinalDebriefAfterDefeatShowsTheDefeatScreen()
	{
		Result(5, false, 100, 300, 0, 0);
		Run("wait 2", "load DEBRIEF", "wait 0.1", "click UIDebriefManager.quickShow");
		// Even after a defeat, a score of 100 counts up to 3100 on the final screen.
		Assert.Equal("3100", Text("UIDebriefManager.txt_total"));
		Run("click UIManagement.openGameOver", "wait 0.1");
		Assert.Equal("DEFEAT", Scene);
	}
}
