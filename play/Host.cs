// The host: does the engine's part for the game's scripts. It builds each scene from the table in Scenes*.cs,
// fills inspector fields with placeholders, runs frames, delivers keys and clicks, and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const float STEP = 1f / 30f;
	public static bool quit;
	static readonly Assembly game = typeof(Globals).Assembly;
	static readonly Assembly engine = typeof(GameObject).Assembly;
	static readonly List<GameObject> built = new List<GameObject>();

	/// <summary>A new start: fresh engine state, no instance of the game's classes left, prefs read from their file, and the boot scene.</summary>
	public static void Boot()
	{
		quit = false;
		Engine.Reset();
		// A handheld start: HANDHELD_SCREEN "DPI WIDTHxHEIGHT" (e.g. "440 2340x1080") is a phone or tablet of that screen; else a desktop's.
		string hand = Environment.GetEnvironmentVariable("HANDHELD_SCREEN");
		string[] screen = (string.IsNullOrEmpty(hand) ? "96 1920x1080" : hand).Split(' ', 'x');
		SystemInfo.deviceType = string.IsNullOrEmpty(hand) ? DeviceType.Desktop : DeviceType.Handheld;
		Screen.dpi = float.Parse(screen[0], CultureInfo.InvariantCulture);
		Screen.width = int.Parse(screen[1]);
		Screen.height = int.Parse(screen[2]);
		PlayerPrefs.Reload();
		foreach (Type t in game.GetTypes().Concat(engine.GetTypes()))
		{
			PropertyInfo p = t.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (p != null && p.CanWrite && (t.Assembly == game || typeof(UnityEngine.Object).IsAssignableFrom(p.PropertyType))) p.SetValue(null, null);
			FieldInfo f = t.GetField("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		}
		Engine.sceneBuilder = Build;
		Engine.LoadNow("PELNOLIA");
	}

	/// <summary>Ends the run as Unity's player does: the prefs are written on quit.</summary>
	public static void Shutdown()
	{
		PlayerPrefs.Save();
	}

	/// <summary>Builds a scene: its table entry in Scenes makes the objects, then every root is activated (Awake).</summary>
	static void Build(string name)
	{
		built.Clear();
		MethodInfo m = typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.GetParameters().Length == 0);
		if (m == null) Engine.Print("[scene] " + name + " is empty (not in the host's table)");
		else m.Invoke(null, null);
		foreach (GameObject g in built.ToArray()) g.SetActive(true);
	}

	/// <summary>
	/// A scene object with the given components, inactive until the scene is built. Its inspector fields
	/// of engine types are filled with placeholders named after the field.
	/// </summary>
	public static GameObject Object(string name, params Type[] components)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		foreach (Type t in components) g.AddComponent(t);
		foreach (Component c in g.GetComponents()) Fill(c);
		built.Add(g);
		return g;
	}

	static bool Inspector(FieldInfo f)
	{
		return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
	}

	/// <summary>Fills each empty inspector field of a GameObject, engine component, clip, texture, sprite or material type.</summary>
	public static void Fill(Component c)
	{
		if (c.GetType().Assembly != game) return;
		for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Inspector(f) || f.GetValue(c) != null) continue;
				object v = Placeholder(f.FieldType, f.Name, c.gameObject);
				if (v != null) f.SetValue(c, v);
			}
	}

	/// <summary>A fresh placeholder of the given type named after the field, or null for a type the host does not fill.</summary>
	public static object Placeholder(Type type, string name, GameObject owner)
	{
		if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && type.Assembly == engine && !type.IsAbstract))
		{
			GameObject p = new GameObject(name) { placeholder = true };
			p.transform.SetParent(owner.transform, false);
			// A screen's loading panel is hidden until a scene change shows it.
			if (name == "loading") p.SetActive(false);
			if (type == typeof(GameObject)) return p;
			return p.GetComponent(type);
		}
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(Texture2D)) return new Texture2D(32, 32) { name = name };
		if (type == typeof(Sprite)) return new Sprite { name = name };
		if (type == typeof(Material)) return new Material(Shader.Find("Sprites/Default")) { name = name };
		return null;
	}

	/// <summary>Sets an array field of a component to n placeholders named field_0 ...</summary>
	public static void Array(Component c, string field, int n)
	{
		FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		Type e = f.FieldType.GetElementType();
		System.Array a = System.Array.CreateInstance(e, n);
		for (int i = 0; i < n; i++) a.SetValue(Placeholder(e, field + "_" + i, c.gameObject), i);
		f.SetValue(c, a);
	}

	/// <summary>Gives a placeholder object n children, as a scene's digit roots and groups have.</summary>
	public static void Children(GameObject g, int n)
	{
		for (int i = 0; i < n; i++)
		{
			GameObject child = new GameObject(g.name + "_" + i) { placeholder = true };
			child.transform.SetParent(g.transform, false);
		}
	}

	public static void Wait(float seconds)
	{
		int frames = Mathf.Max(1, (int)Math.Round(seconds / STEP));
		for (int i = 0; i < frames && !quit; i++)
		{
			Engine.RunFrame(STEP);
			if (Engine.quitRequested) quit = true;
		}
	}

	/// <summary>The live component of that type name: an active one first, then any, then a static Instance.</summary>
	public static object Find(string typeName)
	{
		Type t = game.GetType(typeName) ?? engine.GetType("UnityEngine." + typeName) ?? engine.GetType("UnityEngine.UI." + typeName) ?? engine.GetType(typeName);
		if (t == null) return null;
		List<Component> all = Engine.objects.Where(g => g).SelectMany(g => g.GetComponents()).Where(c => t.IsInstanceOfType(c)).ToList();
		Component active = all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
		if (active != null) return active;
		PropertyInfo p = t.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);
		if (p != null) return p.GetValue(null);
		return t;
	}

	public static object Get(string spec)
	{
		int dot = spec.LastIndexOf('.');
		object target = Find(spec.Substring(0, dot));
		string member = spec.Substring(dot + 1);
		if (target == null) throw new ArgumentException("no " + spec.Substring(0, dot) + " in this scene");
		Type t = target as Type ?? target.GetType();
		object o = target is Type ? null : target;
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		FieldInfo f = t.GetField(member, flags);
		if (f != null) return f.GetValue(o);
		PropertyInfo pr = t.GetProperty(member, flags);
		if (pr != null) return pr.GetValue(o);
		throw new ArgumentException("no member " + spec);
	}

	public static string Format(object v)
	{
		if (v is IEnumerable e && !(v is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
		if (v is float f) return f.ToString(CultureInfo.InvariantCulture);
		return v == null ? "null" : v.ToString();
	}

	/// <summary>Calls a public method of the scene's component, as a button's or toggle's wiring does.</summary>
	public static void Click(string spec, string arg)
	{
		int dot = spec.LastIndexOf('.');
		object target = Find(spec.Substring(0, dot));
		if (target == null || target is Type) throw new ArgumentException("no " + spec.Substring(0, dot) + " in this scene");
		string name = spec.Substring(dot + 1);
		int n = arg == null ? 0 : 1;
		MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.Where(x => x.Name == name && x.GetParameters().Length == n)
			.OrderBy(x => n == 0 || IsSimple(x.GetParameters()[0].ParameterType) ? 0 : 1).FirstOrDefault();
		if (m == null) throw new ArgumentException("no method " + spec + " with " + n + " argument(s)");
		object[] args = n == 0 ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { throw e.InnerException ?? e; }
	}

	static bool IsSimple(Type t) { return t.IsPrimitive || t == typeof(string) || t.IsEnum; }

	static object Convert(string s, Type t)
	{
		if (t == typeof(bool)) return bool.Parse(s);
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(string)) return s;
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The scene's name and what its screen holds: each active Text, Toggle, Slider and InputField; for each of the
	/// game's components, the buttons and panels of its inspector fields that are up; and each HUD digit row (nr_*).
	/// </summary>
	public static List<string> Show()
	{
		List<string> lines = new List<string> { "scene " + Engine.activeScene };
		foreach (GameObject g in Engine.objects)
		{
			if (!g.activeInHierarchy) continue;
			foreach (Component c in g.GetComponents())
			{
				if (c is Text t && t.enabled) lines.Add("  text " + g.name + ": " + t.text);
				else if (c is Toggle tg) lines.Add("  toggle " + g.name + ": " + tg.isOn);
				else if (c is Slider s) lines.Add("  slider " + g.name + ": " + Format(s.value));
				else if (c is InputField i) lines.Add("  field " + g.name + ": " + i.text);
				else if (c.GetType().Assembly == game) lines.AddRange(Up(c));
			}
		}
		return lines;
	}

	/// <summary>Field names of the world, not the screen: prefabs, layers, gauges, the landscape, clouds, London, the gun.</summary>
	static readonly string[] world = { "prefab", "layer", "needle", "world", "hud", "landscape", "clouds", "london", "gun", "game" };

	/// <summary>A component's active buttons and panels on one line, and each of its active HUD digit rows.</summary>
	static IEnumerable<string> Up(Component c)
	{
		List<string> up = new List<string>();
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Inspector))
		{
			object v = f.GetValue(c);
			UnityEngine.Object[] all = v is UnityEngine.Object[] a ? a : new[] { v as UnityEngine.Object };
			GameObject[] held = all.Select(o => o is Component k && (k is Button || k is Canvas) ? k.gameObject : o as GameObject).ToArray();
			if (f.Name.StartsWith("nr_") && held.Length > 0 && held[0] && held[0].activeInHierarchy) yield return "  hud " + f.Name + ": " + Digits(held[0]);
			else if (!f.Name.StartsWith("nr_") && !world.Any(w => f.Name.StartsWith(w)))
				for (int i = 0; i < held.Length; i++)
					if (held[i] && held[i].activeInHierarchy) up.Add(f.Name + (v is System.Array ? "[" + i + "]" : ""));
		}
		if (up.Count > 0) yield return "  up " + c.GetType().Name + ": " + string.Join(" ", up);
	}

	/// <summary>The frame of its sheet that an object's sprite shows, or null when none is drawn.</summary>
	public static string Frame(GameObject g)
	{
		Sprite s = g.GetComponent<SpriteRenderer>().sprite;
		return s == null ? null : s.name.Substring(s.name.LastIndexOf('_') + 1);
	}

	/// <summary>What a HUD digit row shows: each child's digit (its sprite's frame less one), a space for a child no digit is drawn on.</summary>
	public static string Digits(GameObject root)
	{
		return string.Concat(root.transform.Cast<Transform>().Select(d => Frame(d.gameObject) is string f ? (int.Parse(f) - 1).ToString() : " "));
	}

	static float[] Numbers(string s)
	{
		return s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>Runs one command line; errors are printed, not thrown.</summary>
	public static void Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		try
		{
			switch (w[0].ToLowerInvariant())
			{
				case "load": Engine.LoadNow(w[1]); break;
				case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
				case "key": Input.Press(w[1]); Wait(STEP); Input.Release(w[1]); break;
				case "hold": Input.Press(w[1]); break;
				case "release": Input.Release(w[1]); break;
				case "axis": Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
				case "stick": float[] p = Numbers(w[2]); UltimateJoystick.SetPosition(w[1], new Vector2(p[0], p[1])); break;
				case "tilt": float[] a = Numbers(w[1] + " " + w[2]); Input.acceleration = new Vector3(a[0], a[1], a[2]); break;
				case "background": Engine.Broadcast("OnApplicationFocus", false); Engine.Broadcast("OnApplicationPause", true); break;
				case "foreground": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); break;
				case "show": foreach (string s in Show()) Console.WriteLine(s); break;
				case "get": Console.WriteLine(w[1] + " = " + Format(Get(w[1]))); break;
				case "quit": quit = true; break;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		if (Engine.quitRequested) quit = true;
	}
}
