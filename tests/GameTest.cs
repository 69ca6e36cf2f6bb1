// Shared set-up for the tests: each test starts the game through the host with its own PlayerPrefs file,
// persistentDataPath and a seeded Random, and reads what the host printed.
using System;
using System.Collections.Generic;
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
		SystemInfo.deviceType = DeviceType.Desktop;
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
	/// <summary>A number on the HUD, read from its digit sprites (frame = digit + 1).</summary>
	protected static int Hud(GameObject[] digits, int start, int count)
	{
		int value = 0;
		for (int i = 1; i <= count; i++)
		{
			string name = digits[start + i].GetComponent<SpriteRenderer>().sprite.name;
			value = value * 10 + int.Parse(name.Substring(name.LastIndexOf('_') + 1)) - 1;
		}
		return value;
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
