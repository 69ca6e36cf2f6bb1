/*
 * Checks the game services prompt, sign-in gating, the ad screen and purchases through scripted
 * waits and clicks, reading private fields with Get and logged lines from the host.
 * Billing.SetPaidForTest switches purchase outcomes, so the test that enables payment resets it in
 * finally to leave later tests unpaid.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests : GameTest
{
	[Fact]
	public void GameServicesPromptRecordsTheAnswerAndGoesOn()
	{
		// The prompt is still hidden at 2.5 s and shows by 2.7 s. Accepting shows go_loading and
		// sets connect2gameservices; GAMESERVICES appears at 5.6 s and INTROSTORY 0.2 s later, and
		// after a restart the saved choice signs in and leads to NEWPLAYER.
		Run("wait 1.6", "wait 0.9");
		Assert.False(((GameObject)Get("UIGameServices.go_connect2gameservices")).activeSelf);
		Run("wait 0.2");
		Assert.True(((GameObject)Get("UIGameServices.go_connect2gameservices")).activeSelf);
		Run("click UIGameServices.choiseHandler true");
		Assert.True(((GameObject)Get("UIGameServices.go_loading")).activeSelf);
		Assert.True(Globals.Instance.connect2gameservices);
		Run("wait 2.9");
		Assert.Equal("GAMESERVICES", Scene);
		Run("wait 0.2");
		Assert.Equal("INTROSTORY", Scene);
		Restart();
		Run("wait 2");
		Assert.True(Globals.Instance.googleplayauthenticated);
		Assert.Equal("NEWPLAYER", Scene);
	}

	[Fact]
	public void SayingNoIsRecordedAndDoesNotSignIn()
	{
		// Declining records connect2gameservicesasked, leaves connect2gameservices false after a
		// restart and logs no sign-in.
		Run("wait 2.7", "click UIGameServices.choiseHandler false", "wait 3.1");
		Assert.Equal("INTROSTORY", Scene);
		Assert.False(Logged("[services] signed in"));
		Restart();
		Assert.False(Globals.Instance.connect2gameservices);
		Assert.True(Globals.Instance.connect2gameservicesasked);
	}

	[Fact]
	public void AchievementsAndLeaderboardsShowOnlyWhenSignedIn()
	{
		// Before the prompt is answered the two show handlers log nothing; once signed in they log
		// the achievements and the named leaderboard.
		Run("wait 2", "click UIManagement.showAchievements", "click UIManagement.showLeaderboards");
		Assert.False(Logged("[services] achievements shown"));
		Run("wait 0.7", "click UIGameServices.choiseHandler true");
		Run("click UIManagement.showAchievements", "click UIManagement.showLeaderboards");
		Assert.True(Logged("[services] achievements shown"));
		Assert.True(Logged("[services] leaderboard " + GPC.leaderboard_wings_of_war__london_squadron + " shown"));
	}

	[Fact]
	public void AdScreenWithNoAdOffersContinueAndAlternatesTheNetwork()
	{
		// At 0.4 s with no ad, afterad is still hidden and the network id is 1; by 0.6 s the
		// continue panel shows. The next load flips the id to 0 and saves it under
		// INTERSTITITALID, and continuing opens nextscene.
		Run("wait 2");
		Globals.Instance.nextscene = "UPGRADES";
		Run("load Adsense", "wait 0.4");
		Assert.False(((GameObject)Get("Adsense.afterad")).activeSelf);
		Assert.Equal(1, Globals.Instance.interstitial_id);
		Run("wait 0.2");
		Assert.True(((GameObject)Get("Adsense.afterad")).activeSelf);
		Run("load Adsense", "wait 0.1");
		Assert.Equal(0, Globals.Instance.interstitial_id);
		Assert.Equal(0, PlayerPrefs.GetInt("INTERSTITITALID"));
		Run("click Adsense.continueFromInterstital", "wait 0.1");
		Assert.Equal("UPGRADES", Scene);
	}

	[Fact]
	public void AdScreenIsSkippedWithAdsRemovedOnLevelOneAndOneTimeInFive()
	{
		// removeads, or playinglevel 0, skips the ad screen straight to the target. At level 2
		// about one load in five skips: 100 tries must give 10 to 30 skips, every other try
		// landing on Adsense.
		Run("wait 2");
		Globals.Instance.removeads = true;
		Globals.Instance.nextscene = "CREDITS";
		Run("load Adsense", "wait 0.1");
		Assert.Equal("CREDITS", Scene);
		Globals.Instance.removeads = false;
		Globals.Instance.playinglevel = 0;
		Run("click UIManagement.openSceneAfterAdsense CREDITS", "wait 0.1");
		Assert.Equal("CREDITS", Scene);
		Globals.Instance.playinglevel = 2;
		int skipped = 0;
		for (int i = 0; i < 100; i++)
		{
			Run("load GAMESERVICES", "click UIManagement.openSceneAfterAdsense FEEDBACK", "wait 0.05");
			if (Scene == "FEEDBACK") skipped++;
			else Assert.Equal("Adsense", Scene);
		}
		Assert.InRange(skipped, 10, 30);
	}

	[Fact]
	public void UnpaidPurchasesShowTheStoresMessageAndGrantNothing()
	{
		// Unpaid, buying shows a non-empty store message, and neither buying nor restoring grants
		// removeads or raises the points above 3.
		Billing.SetPaidForTest(false);
		Run("wait 2", "load Adsense");
		Run("click Adsense.BuyRemoveAds");
		Assert.NotEqual("", ((UnityEngine.UI.Text)Get("Adsense.txt_error")).text);
		Run("click Adsense.BuyAll", "click Adsense.restorePurchases", "wait 0.1");
		Assert.False(Globals.Instance.removeads);
		Assert.Equal(3, Globals.Instance.unlockedupgradepoint);
		Assert.Equal("Adsense", Scene);
	}

	[Fact]
	public void PaidPurchaseRemovesAdsWithinTheChecksumAndContinues()
	{
		// Paid, removeads continues to nextscene and survives a restart, after which restoring
		// thanks the player.
		Billing.SetPaidForTest(true);
		try
		{
			Globals.Instance.nextscene = "UPGRADES";
			Run("wait 2", "load Adsense", "click Adsense.BuyRemoveAds", "wait 0.1");
			Assert.Equal("UPGRADES", Scene);
			Restart();
			Assert.True(Globals.Instance.removeads);
			Run("load Adsense", "click Adsense.restorePurchases");
			Assert.Contains("Thank you", ((UnityEngine.UI.Text)Get("Adsense.txt_error")).text);
		}
		finally
		{
			Billing.SetPaidForTest(false);
		}
	}
}
