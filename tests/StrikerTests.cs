/*
 * Plays the STRIKER mini-game: its paused main menu, settings saved under GS keys, the gun, bombs
 * and city damage, particles, the single-instance guard and bullet hits. Tests call game methods
 * directly and read private fields through Get and Field, while Host.Frame names a sprite's frame
 * and Host.Digits reads a number display. StartGame loads the scene and presses start, so the game
 * runs unpaused from there.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class StrikerTests : GameTest
{
	/// <summary>
	/// Read on each access, so after a reload it returns the current instance.
	/// </summary>
	GunStriker gs { get { return GunStriker.Instance; } }

	void StartGame() { Run("load STRIKER", "wait 0.1", "click GunStriker.startGame"); }

	[Fact]
	public void StartOpensThePausedMenuWithTheSettingsReadBackThenPlacesTheGame()
	{
		// Music and accelerometer saved as 0 must read OFF while sfx, not set here, reads ON, and
		// the music source stays silent on the paused menu.
		PlayerPrefs.SetInt("GSMUSIC", 0);
		PlayerPrefs.SetInt("GSACCELERO", 0);
		Run("wait 1.6", "click UIManagement.playStriker", "wait 0.2");
		Assert.Equal("STRIKER", Scene);
		Assert.True((bool)Get("GunStriker.pause"));
		Assert.True(gs.mainmenu.activeSelf);
		Assert.False(gs.game.activeSelf || gs.optionsmenu.activeSelf || gs.controlsinterface.activeSelf);
		Assert.Equal(new[] { "SFX ON", "MUSIC OFF", "ACCELERO OFF" }, new[] { gs.txt_sfx.text, gs.txt_music.text, gs.txt_accelero.text });
		Assert.False(gs.GetComponent<AudioSource>().isPlaying);

		// Starting swaps the menu for the game and controls; layer 1 sits at -5 + 0.69 = -4.31,
		// the gun shows frame 16, every cloud starts at positive x and both counters read zero.
		Run("click GunStriker.startGame", "wait 0.1");
		Assert.False((bool)Get("GunStriker.pause") || gs.mainmenu.activeSelf);
		Assert.True(gs.game.activeSelf && gs.controlsinterface.activeSelf);
		Assert.Equal(-5f + 0.69f, gs.layers[1].transform.position.y, 3);
		Assert.Equal("16", Host.Frame(gs.gun));
		Assert.All(gs.cloudsback.Concat(gs.cloudsfront), c => Assert.True(c.transform.position.x > 0));
		Assert.Same(gs.hud.transform, gs.nr_score[0].transform.parent);
		Assert.Equal("0000000", Host.Digits(gs.nr_score[0]));
		Assert.Equal("00 00", Host.Digits(gs.nr_time[0]));
	}

	[Fact]
	public void PlayMovesAimsAndFiresTheGunWhileBombsFallExplodeScoreAndHitTheCity()
	{
		StartGame();
		// Moving right for 0.5 s keeps the base between 1 and 6.33, and aiming sets gun frame 22
		// with an active frame 50 in layer 0.
		Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "axis Horizontal2 1", "wait 0.1");
		Assert.InRange(gs.gunbase.transform.position.x, 1f, 6.33f);
		Assert.Equal("22", Host.Frame(gs.gun));
		Assert.Contains(gs.layers[0].transform.Cast<Transform>(), c => c.gameObject.activeSelf && Host.Frame(c.gameObject) == "50");
		// The player sweeps the aim to and fro, which keeps the bursts coming.
		for (int i = 0; i < 100; i++) Run("axis Horizontal2 " + (i % 8 < 4 ? i % 4 * 0.5f - 1 : 1 - i % 4 * 0.5f), "wait 0.2");
		// Scores come in steps of 5. The timer counts from start: 0.5 + 0.1 + 100 × 0.2 = 20.6 s
		// reads 00 20.
		int score = (int)Get("GunStriker.score");
		Assert.True(score > 0 && score % 5 == 0);
		Assert.Contains((float[])Get("GunStriker.londonlife"), life => life < 100);
		Assert.Equal(score.ToString("0000000"), Host.Digits(gs.nr_score[0]));
		Assert.Equal("00 20", Host.Digits(gs.nr_time[0]));
	}

	[Fact]
	public void OptionsFlipAndSaveTheSettingsBackResumesQuitGoesThroughTheAdScreen()
	{
		StartGame();
		// Escape pauses into options with music playing. After the three switches every label
		// reads OFF and the music stops; the restart and reload below read the same labels back,
		// so they are saved.
		Run("key Escape");
		Assert.True((bool)Get("GunStriker.pause") && gs.optionsmenu.activeSelf);
		Assert.False(gs.game.activeSelf);
		Assert.True(gs.GetComponent<AudioSource>().isPlaying);
		Run("click GunStriker.switchSfx true", "click GunStriker.switchMusic true", "click GunStriker.switchAccelero true");
		Assert.Equal(new[] { "SFX OFF", "MUSIC OFF", "ACCELERO OFF" }, new[] { gs.txt_sfx.text, gs.txt_music.text, gs.txt_accelero.text });
		Assert.False(gs.GetComponent<AudioSource>().isPlaying);
		// backToGame resumes; openFullGame logs the developer URL and quitGame leads to ADSENSE.
		Run("click GunStriker.backToGame", "wait 0.1");
		Assert.False((bool)Get("GunStriker.pause") || gs.optionsmenu.activeSelf);
		Assert.True(gs.game.activeSelf);
		Run("click GunStriker.openFullGame", "click GunStriker.quitGame", "wait 0.1");
		Assert.True(Logged("[OpenURL] http://www.developer.example"));
		Assert.Equal("ADSENSE", Scene);

		Restart();
		Run("load STRIKER", "wait 0.1");
		Assert.Equal(new[] { "SFX OFF", "MUSIC OFF", "ACCELERO OFF" }, new[] { gs.txt_sfx.text, gs.txt_music.text, gs.txt_accelero.text });
	}

	[Fact]
	public void ThreeBombsDestroyABuildingAndOneNearABoundaryHitsBothNeighbours()
	{
		StartGame();
		// x -5.95 lies near the boundary of buildings 0 and 1, so one bomb takes both from 100 to
		// 66 while building 2 stays at 100; building 0 shows red for one step, then white again.
		gs.bombHitGround(new Vector2(-5.95f, 0));
		Run("wait 0.1");
		Assert.Equal(new[] { 66f, 66f, 100f }, ((float[])Get("GunStriker.londonlife")).Take(3));
		Assert.Equal(Color.red, gs.london[0].GetComponent<SpriteRenderer>().material.color);
		Run("wait 0.1");
		Assert.Equal(Color.white, gs.london[0].GetComponent<SpriteRenderer>().material.color);
		// A second hit takes 66 to 32 and leaves building 0 with no frame; the third gives 32 - 34
		// = -2 and the fourth leaves -2, with the damaged buildings on frames 39 and 40.
		gs.bombHitGround(new Vector2(-5.95f, 0));
		Assert.Null(Host.Frame(gs.london[0]));
		gs.bombHitGround(new Vector2(-5.95f, 0));
		gs.bombHitGround(new Vector2(-5.95f, 0));
		Assert.Equal(new[] { -2f, -2f, 100f }, ((float[])Get("GunStriker.londonlife")).Take(3));
		Assert.Equal(new[] { "39", "40", null }, gs.london.Take(3).Select(Host.Frame));
	}

	[Fact]
	public void AnExplosionShowsItsTwelveFramesThenEnds()
	{
		StartGame();
		// A type 0 particle at (0, 2) takes the first slot of layer 0. Stepping about 30 frames a
		// second and recording each new frame, it must show 74 to 85 in order and deactivate
		// within 40 steps.
		GSParticleManagement.Instance.newParticle(GSUtility.Instance, null, 0, new Vector2(0, 2), Vector2.zero);
		GameObject slot = gs.layers[0].transform.GetChild(0).gameObject;
		string shown = "";
		for (int i = 0; i < 40 && (i == 0 || slot.activeSelf); i++)
		{
			Run("wait 0.0333");
			if (slot.activeSelf && !shown.EndsWith(Host.Frame(slot) + " ")) shown += Host.Frame(slot) + " ";
		}
		Assert.StartsWith("74 75 76 77 78 79 80 81 82 83 84 85 ", shown);
		Assert.False(slot.activeSelf);
	}

	[Fact]
	public void BackBeforeAnyGameGoesToTheMainMenuAndEscapeInAMenuDoesNothing()
	{
		// Before any game has started, Escape in options does nothing and backToGame returns to
		// the paused main menu.
		Run("load STRIKER", "wait 0.1", "click GunStriker.openOptions", "key Escape", "click GunStriker.backToGame", "wait 0.1");
		Assert.True(gs.mainmenu.activeSelf && (bool)Get("GunStriker.pause"));
		Assert.False(gs.optionsmenu.activeSelf || gs.game.activeSelf);
	}

	[Fact]
	public void ASecondStrikerMadeInPlayRemovesItselfAndTheFirstStaysTheInstance()
	{
		// The coroutine adds a second GunStriker and GSCollisionObject a frame later, during play.
		// Afterwards both Instances are unchanged and the new object is destroyed, which Unity's
		// bool conversion reports as false.
		StartGame();
		GunStriker first = gs;
		GSCollisionObject collision = GSCollisionObject.Instance;
		GameObject second = new GameObject("GunStriker");
		first.StartCoroutine(AddStriker(second));
		Run("wait 0.0333");
		Assert.Same(first, GunStriker.Instance);
		Assert.Same(collision, GSCollisionObject.Instance);
		Assert.False(second);
	}

	/// <summary>
	/// Yielding null first defers the AddComponent calls to the next frame.
	/// </summary>
	static IEnumerator AddStriker(GameObject g)
	{
		yield return null;
		g.AddComponent<GunStriker>();
		g.AddComponent<GSCollisionObject>();
	}

	/// <summary>
	/// A fixed target at (0, 3, 0) that counts doHit calls and accepts each one.
	/// </summary>
	class Target : GSIKillable
	{
		public int hits;
		public bool doHit(GSIKillable enemy) { hits++; return true; }
		public void addScore(int val) { }
		public Vector3 getPos() { return new Vector3(0, 3, 0); }
		public float getVelocity() { return 0; }
		public float getAngle() { return 0; }
		public bool isAlive() { return true; }
		public bool getActive() { return true; }
		public bool isThePlayer() { return false; }
		public void hasKilled(bool bighit = false) { }
		public float getBulletDamage() { return 1; }
	}

	[Fact]
	public void ABulletHitsAnEnemyOnceAndNotOnEachFrameOfItsImpact()
	{
		StartGame();
		Target target = new Target();
		// A type 3 particle fired from the player's gsgun at the origin. Checking ally bullets
		// against the target after each of 15 frames must register exactly one hit and add 5 to
		// the score.
		GSParticleManagement.Instance.newParticle(GSUtility.Instance, (GSGun)Field(gs, "gsgun"), 3, Vector2.zero, Vector2.zero, 1f, 90f);
		for (int i = 0; i < 15; i++)
		{
			Run("wait 0.0333");
			GSParticleManagement.Instance.checkAlliesBullets(target, GSCollisionObject.Instance);
		}
		Assert.Equal(1, target.hits);
		Assert.Equal(5, (int)Get("GunStriker.score"));
	}
}
