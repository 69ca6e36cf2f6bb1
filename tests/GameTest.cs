// Shared set-up for the tests: each test starts the game through the host with its own PlayerPrefs file,
// persistentDataPath and a seeded Random, and reads what the host printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(dir, "prefs.txt"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("HANDHELD_SCREEN", null);
		Start();
	}

	/// <summary>A new start of the program, reading the prefs that the last one saved.</summary>
	protected void Start()
	{
		UnityEngine.Random.InitState(1);
		Engine.output = log.Add;
		Host.Boot();
	}

	/// <summary>Ends the program as a player would, then starts it again.</summary>
	protected void Restart()
	{
		Host.Shutdown();
		Start();
	}

	protected void Run(params string[] commands) { foreach (string c in commands) Host.Run(c); }
	protected object Get(string spec) { return Host.Get(spec); }
	/// <summary>A number on the HUD: count digits from digit start of the row whose root is digits[0], as the host shows it.</summary>
	protected static int Hud(GameObject[] digits, int start, int count)
	{
		return int.Parse(Host.Digits(digits[0]).Substring(start, count));
	}

	/// <summary>The player's plane and all planes of the scene's (Tutorial)PlaneManagement, for Fight and AxisPlane.</summary>
	protected virtual Plane Player { get { return null; } }
	protected virtual Plane[] Planes { get { return null; } }

	protected Vector2? Nearest(IEnumerable<Vector2> targets)
	{
		Vector2 me = Player.getPos();
		return targets.Select(v => (Vector2?)v).OrderBy(v => (v.Value - me).magnitude).FirstOrDefault();
	}

	protected Vector2? AxisPlane()
	{
		return Nearest(Planes.Where(p => p.isAxis && p.isActive && p.isAlive() && !p.isCrashed()).Select(p => p.getPos()));
	}

	/// <summary>
	/// Flies as a player: steers with the Horizontal axis towards the target seen on screen (a rocket in
	/// flight takes the steering) and holds the weapon's button while the target is ahead and near, until
	/// the condition holds, the scene changes or time runs out.
	/// </summary>
	protected void Fight(float seconds, Func<Vector2?> target, Func<bool> until, string weapon = "Fire1")
	{
		string scene = Scene;
		for (int i = 0; i < seconds * 30 && Scene == scene && !until(); i++)
		{
			Vector2? t = target();
			if (t != null)
			{
				Rocket r = Player.getRocket();
				bool steersrocket = r.isActive;
				Vector2 d = t.Value - (steersrocket ? r.getPos() : Player.getPos());
				float diff = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - (steersrocket ? r.getAngle() : Player.getAngle());
				while (diff > 180) diff -= 360;
				while (diff < -180) diff += 360;
				Run("axis Horizontal " + Mathf.Clamp(-diff / 20f, -1, 1).ToString(CultureInfo.InvariantCulture));
				Run(!steersrocket && Mathf.Abs(diff) < 15 && d.magnitude < 12 ? "hold " + weapon : "release " + weapon);
			}
			Run("wait 0.0333");
		}
		Run("axis Horizontal 0", "release " + weapon);
	}

	/// <summary>A field of the game's object, private ones included.</summary>
	protected static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}
	protected string Scene { get { return Engine.activeScene; } }
	protected bool Logged(string text) { return log.Any(l => l.Contains(text)); }

	public void Dispose()
	{
		Engine.output = Console.WriteLine;
		Assert.Empty(Engine.errors);
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
