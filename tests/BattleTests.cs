// The air battle (GAME scene): levels 1 to 6 as PlaneManagement's table sets them up, flying and fighting
// with the keyboard, London's life, zoom, the end of a level, and the rules these rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
	PlaneManagement PM { get { return PlaneManagement.Instance; } }
	protected override Plane Player { get { return PM.getPlayer(); } }
	protected override Plane[] Planes { get { return (Plane[])Field(PM, "planes"); } }
	AudioManagement Sound { get { return AudioManagement.Instance; } }

	/// <summary>Starts level n (1..6) as the level select does: the level chosen, then the GAME scene.</summary>
	void Play(int level)
	{
		Globals.Instance.playinglevel = level - 1;
		Run("load GAME", "wait 0.1");
	}

	IEnumerable<ShipPart> Parts(object ship)
	{
		return ((ShipPart[])Field(ship, "engine")).Concat((ShipPart[])Field(ship, "gun"));
	}

	// Job 1: each level's forces and music, as PlaneManagement's level table says.
	[Theory]
	[InlineData(1, 2, 7, 0, 0, "head")]
	[InlineData(2, 8, 15, 1, 0, "makeit")]
	[InlineData(3, 2, 5, 0, 0, "breaktru")]
	[InlineData(4, 8, 32, 3, 0, "numb")]
	[InlineData(5, 6, 14, 0, 0, "makeit")]
	[InlineData(6, 14, 38, 6, 2, "head")]
	public void EachLevelBringsItsForcesAndMusic(int level, int allies, int enemies, int zeppelins, int bombers, string music)
	{
		Play(level);
		Assert.Equal("GAME", Scene);
		Assert.Equal(allies, Hud(PM.nr_allies, 3, 2));
		Assert.Equal(allies, Hud(PM.nr_allies, 0, 2));
		Assert.Equal(enemies, Hud(PM.nr_enemies, 4, 3));
		Assert.Equal(zeppelins, (Field(PM, "zep") as Zeppelin[])?.Length ?? 0);
		Assert.Equal(bombers, (Field(PM, "xb35") as Xb35[])?.Length ?? 0);
		Assert.Equal(music, ((AudioSource)Get("MusicManagement.audio")).clip.name);
		Assert.True(Sound.engine.isPlaying);
		Assert.Equal(level == 3 || level == 6, PM.getV2Alive() > 0);
		Assert.Equal(level == 5, Field(PM, "ufo") != null);
	}

	// Job 2: the axes steer, Fire1 fires, bullets shoot planes down; score, kills and the HUD follow.
	[Fact]
	public void KeyboardSteersFiresAndShootsPlanesDown()
	{
		Play(1);
		float angle = Player.getAngle();
		Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
		Assert.NotEqual(angle, Player.getAngle());
		Fight(60, AxisPlane, () => Player.getKills() > 0);
		Assert.Equal(1, Player.getKills());
		Assert.True(Globals.Instance.bulletsshot > 0 && Globals.Instance.bulletshit > 0);
		Assert.Equal(Sound.clip_fire, Sound.firech1.lastOneShot);
		Run("wait 0.1");
		Assert.True(Player.getScore() > 0);
		Assert.Equal(Player.getScore(), Hud(PM.nr_score, 0, 7));
		Assert.True(Hud(PM.nr_enemies, 0, 3) >= 1);
	}

	// Job 2: Fire2 turns, Fire3 loops, Jump boosts and Fire4 launches a rocket, as InputManagement maps them.
	[Fact]
	public void OtherKeysTurnLoopBoostAndLaunchRockets()
	{
		Globals.Instance.upgrade_missilecapacity = 2;
		Play(1);
		Assert.Equal(2, Hud(PM.nr_rockets, 0, 2));
		Run("key Fire2");
		Assert.True((int)Field(Player, "turning") > 0);
		Run("wait 3", "hold Fire3", "wait 0.1", "release Fire3");
		Assert.True((int)Field(Player, "looping") > 0);
		Run("wait 3", "hold Jump", "wait 2", "release Jump");
		Assert.InRange(Hud(PM.nr_boost, 0, 3), 0, 99);
		Run("hold Fire4", "wait 0.1", "release Fire4", "wait 0.1");
		Assert.True(Player.isRocketActive());
		Assert.Equal(1, Hud(PM.nr_rockets, 0, 2));
		Run("hold Fire4", "wait 0.1", "release Fire4", "wait 0.1");
		Assert.False(Player.isRocketActive());
		Assert.Equal(1, Hud(PM.nr_rockets, 0, 2));
		Fight(60, AxisPlane, () => Player.getKills() > 0, "Fire4");
		Assert.Equal(1, Player.getKills());
		Assert.Equal(0, Globals.Instance.bulletsshot);
		Assert.Equal(0, Hud(PM.nr_rockets, 0, 2));
	}

	// Job 2: on level 3 the V2s can be shot down.
	[Fact]
	public void V2sCanBeShotDown()
	{
		Play(3);
		V2rocket[] v2 = (V2rocket[])Field(PM, "v2rockets");
		Fight(90, () => Nearest(v2.Where(r => r.getActive() && r.isAlive()).Select(r => r.getPos())), () => PM.getV2Exploded() > 0);
		Assert.True(PM.getV2Exploded() > 0);
		Assert.Equal(0.99f, PM.getLondonLife());
	}

	// Job 2: zeppelin and bomber parts can be destroyed until the ship goes down.
	[Theory]
	[InlineData(2, "zep")]
	[InlineData(6, "xb35")]
	public void ShipPartsCanBeDestroyedUntilTheShipGoesDown(int level, string ships)
	{
		Play(level);
		object ship = ((Array)Field(PM, ships)).GetValue(0);
		IKillable ks = (IKillable)ship;
		Fight(120, () => Nearest(Parts(ship).Where(p => p.isAlive()).Select(p => p.getPos())), () => !ks.isAlive());
		Assert.False(ks.isAlive());
		Assert.All((ShipPart[])Field(ship, "engine"), p => Assert.False(p.isAlive()));
		Run("wait 12");
		Assert.True(ks.isCrashed());
		Assert.Equal(1, (int)Field(PM, ships == "zep" ? "azepdead" : "axb35dead"));
	}

	// Job 3: every bombing scan costs London 0.0005 per ship still flying; the HUD shows London's life.
	[Fact]
	public void BombingCycleWearsLondonDown()
	{
		Play(4);
		Assert.Equal(99, Hud(PM.nr_london, 0, 2));
		Run("wait 5");
		Assert.Equal(0.99f - 3 * 0.0005f, PM.getLondonLife(), 4);
		Run("wait 10");
		Assert.Equal(0.99f - 9 * 0.0005f, PM.getLondonLife(), 4);
		Assert.Equal(98, Hud(PM.nr_london, 0, 2));
	}

	// Job 4: KeypadPlus/KeypadMinus and addCameraZoom zoom within 0..500 and save "CameraZoom".
	[Fact]
	public void ZoomKeysChangeTheCameraWithinItsLimits()
	{
		Play(1);
		Camera cam = Camera.main;
		Assert.Equal(11f, cam.orthographicSize);
		Run("key KeypadMinus");
		Assert.Equal(450f, Globals.Instance.camerazoom);
		Assert.Equal(10.5f, cam.orthographicSize);
		Run("key KeypadPlus", "key KeypadPlus");
		Assert.Equal(500f, Globals.Instance.camerazoom);
		Run("click GameManagement.addCameraZoom -700");
		Assert.Equal(0f, Globals.Instance.camerazoom);
		Assert.Equal(6f, cam.orthographicSize);
		Restart();
		Assert.Equal(0f, Globals.Instance.camerazoom);
	}

	// Job 5: once the win condition holds, after 5 s Globals holds the result and LEVELDEBRIEF loads.
	[Fact]
	public void WinningALevelStoresTheResultAndLoadsTheDebrief()
	{
		Play(1);
		Fight(300, AxisPlane, () => (bool)Field(PM, "gameover"));
		Assert.True((bool)Field(PM, "gameover"));
		Assert.Equal("GAME", Scene);
		int score = Player.getScore();
		float over = (float)Field(PM, "playtime");
		Run("wait 4.9");
		Assert.Equal("GAME", Scene);
		Run("wait 0.2");
		Assert.Equal("LEVELDEBRIEF", Scene);
		Globals g = Globals.Instance;
		Assert.True(g.victory);
		Assert.Equal(score, g.playerscore);
		Assert.InRange(g.playtime, over + 4.9f, over + 5.2f);
		Assert.Equal(7, g.cr32down);
	}

	// Each V2 that reaches London costs it 0.1; two of them lose the V2 level.
	[Fact]
	public void TwoV2HitsLoseTheV2Level()
	{
		Play(3);
		Run("wait 75");
		Assert.Equal(2, PM.getV2Crashed());
		Assert.Equal(0.79f, PM.getLondonLife(), 4);
		Run("wait 6");
		Assert.Equal("LEVELDEBRIEF", Scene);
		Assert.False(Globals.Instance.victory);
	}

	// The main battle ends in DEBRIEF, and winning it unlocks the die-hard mode.
	[Fact]
	public void TheMainBattleEndsInTheDebriefAndUnlocksDieHard()
	{
		Play(6);
		Run("click GameManagement.doGameOver", "wait 5.1");
		Assert.Equal("DEBRIEF", Scene);
		Assert.True(Globals.Instance.victory);
		Assert.True(Globals.Instance.diehardunlocked);
	}

	// The zeppelin's guns aim at allied planes in range and fire on them, with recoil and the canon sound.
	[Fact]
	public void ZeppelinGunsFireOnAlliedPlanes()
	{
		Play(4);
		ParticleManager axis = (ParticleManager)Field(ParticleManagement.Instance, "axisbullets");
		bool canon = false;
		for (int i = 0; i < 300 && !canon; i++)
		{
			Run("wait 0.0333");
			canon = Sound.effects.lastOneShot == Sound.clip_canon;
		}
		Assert.True(canon);
		Assert.Contains(axis.particle, p => p.isActive() && p.getOwner() is Zeppelin);
	}

	// Pausing saves the battle; continuing it brings the ship parts back as they were, and a save whose
	// part checksum does not match is refused.
	[Fact]
	public void ASavedBattleComesBackWithItsShipParts()
	{
		Play(2);
		object ship = ((Array)Field(PM, "zep")).GetValue(0);
		Fight(30, () => Nearest(Parts(ship).Where(p => p.isAlive()).Select(p => p.getPos())), () => Parts(ship).Count(p => !p.isAlive()) >= 2);
		bool[] alive = Parts(ship).Select(p => p.isAlive()).ToArray();
		Assert.Contains(false, alive);
		Run("key Escape");
		Assert.True(Globals.Instance.gamesaved);
		Restart();
		Globals.Instance.doloadgame = true;
		Run("load GAME", "wait 0.0333");
		Assert.Equal(1, Globals.Instance.playinglevel);
		Assert.Equal(alive, Parts(((Array)Field(PM, "zep")).GetValue(0)).Select(p => p.isAlive()).ToArray());

		string save = Path.Combine(Application.persistentDataPath, "wow.dat");
		byte[] bytes = File.ReadAllBytes(save);
		bytes[bytes.Length - 1] ^= 1;
		File.WriteAllBytes(save, bytes);
		Restart();
		Globals.Instance.doloadgame = true;
		Run("load GAME", "wait 0.1");
		Assert.Equal("SAVEFILECORRUPT", Scene);
	}

	// With sound effects off nothing plays; with them on the engine loop starts once and runs on.
	[Fact]
	public void SoundEffectsFollowTheNoSfxSetting()
	{
		Globals.Instance.nosfx = true;
		Play(1);
		Run("hold Fire1", "wait 1");
		Assert.False(Sound.engine.isPlaying);
		Assert.Null(Sound.firech1.lastOneShot);
		Globals.Instance.nosfx = false;
		Run("wait 0.5");
		Assert.True(Sound.engine.isPlaying);
		Assert.True(Sound.engine.loop);
		Run("wait 0.5");
		Assert.InRange(Sound.engine.time, 0.9f, 1.1f);
	}

	// The first rank (after the fifth kill) shows achievement banner 0, the hud's frame 1.
	[Fact]
	public void TheFifthKillShowsTheFirstRankBanner()
	{
		Play(1);
		Fight(200, AxisPlane, () => Player.getKills() >= 5);
		Assert.Equal(5, Player.getKills());
		SpriteRenderer banner = PM.go_achievement.GetComponent<SpriteRenderer>();
		bool shown = false;
		for (int i = 0; i < 150 && !shown; i++)
		{
			Run("wait 0.0333");
			shown = PM.go_achievement.activeSelf && banner.sprite.name == "hud_1";
		}
		Assert.True(shown);
	}

	// On level 4 each of the three zeppelins heads for its own waypoint column.
	[Fact]
	public void EachZeppelinOfLevel4HasItsWaypoint()
	{
		Play(4);
		Zeppelin[] zep = (Zeppelin[])Field(PM, "zep");
		Assert.Equal(new[] { -30f, 0f, 10f }, zep.Select(z => (float)Field(z, "waypointx")).ToArray());
	}

	// A bullet that hits a plane scores and damages once, not again on each frame of its hit spark.
	[Fact]
	public void ABulletHitsItsTargetOnce()
	{
		Play(1);
		Player.setImmortal();
		Plane e = null;
		Fight(60, AxisPlane, () => (e = Planes.FirstOrDefault(p => p.isAxis && p.isAlive() && (p.getPos() - Player.getPos()).magnitude < 5
			&& (int)Field(p, "turning") + (int)Field(p, "looping") + (int)Field(p, "evade") == 0)) != null, "Jump");
		Vector2 back = new Vector2(Mathf.Cos(e.getAngle() * Mathf.Deg2Rad), Mathf.Sin(e.getAngle() * Mathf.Deg2Rad)) * 1.5f;
		ParticleManagement.Instance.newParticle(3, Player, 3, e.getPos() - back, Vector2.zero, 1, e.getAngle());
		Run("wait 0.5");
		Assert.Equal(1, Globals.Instance.bulletshit);
		Assert.Equal(5, Player.getScore());
	}

	// A parked saucer or fighter that is launched takes the intelligence level it is launched with.
	[Fact]
	public void ALaunchedParkedCraftTakesItsIntelligence()
	{
		Play(5);
		Ufo ufo = (Ufo)Field(PM, "ufo");
		Assert.True(ufo.availableForLaunch());
		ufo.doLaunch(0, 0, Player);
		Assert.Equal(0, (int)Field(ufo, "intel_level"));
		Play(6);
		Plane plane = Planes.First(p => p.availableForLaunch());
		plane.doLaunch(5, 0, Player);
		Assert.Equal(5, (int)Field(plane, "intel_level"));
	}

	// A saucer flown by a human finishes its loop and its evade, and can then fire and be hit again.
	[Fact]
	public void AHumanSaucerFinishesItsManoeuvres()
	{
		Play(5);
		Run("click GameManagement.activateUfo", "wait 0.1");
		Ufo ufo = (Ufo)Field(PM, "ufo");
		ufo.isHuman = true;
		ufo.doLooping();
		Run("wait 3");
		Assert.Equal(0, (int)Field(ufo, "looping"));
		ufo.doEvasiveRight();
		Run("wait 2");
		Assert.False(ufo.isEvading());
		Assert.True(ufo.doHit(Player));
	}

	// The saucer's lock on the player ends when the player's plane is destroyed.
	[Fact]
	public void TheSaucerLetsGoOfADestroyedTarget()
	{
		Play(5);
		Run("click GameManagement.activateUfo");
		Ufo ufo = (Ufo)Field(PM, "ufo");
		for (int i = 0; i < 1800 && !ufo.getLockedOnEnemy(); i++)
			Run("wait 0.0333");
		Assert.True(ufo.getLockedOnEnemy());
		Player.doExplode();
		Run("wait 0.2");
		Assert.False(ufo.getLockedOnEnemy());
	}
}
