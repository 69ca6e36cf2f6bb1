// Stand-in for UnityEngine's rendering types (nothing is drawn): Camera, Renderer, SpriteRenderer, Sprite, Texture2D, Material, Shader, Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>The scene's camera: the first enabled one on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
					if (g.activeInHierarchy)
						foreach (Component c in g.components)
							if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		Material mat;
		public Material material { get { return mat ?? (mat = new Material(Shader.Find("Sprites/Default"))); } set { mat = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
		public void SetColor(string prop, Color c) { values[prop] = c; if (prop == "_Color") color = c; }
		public void SetFloat(string prop, float f) { values[prop] = f; }
		public void SetTextureOffset(string prop, Vector2 offset) { values[prop + "_offset"] = offset; }
	}

	/// <summary>
	/// Resources.LoadAll&lt;Sprite&gt;: a sheet is a blank placeholder PNG named after it in the Resources folder beside the program,
	/// a strip of square frames, so its frame count is its width over its height.
	/// </summary>
	public static class Resources
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (typeof(T) != typeof(Sprite)) return new T[0];
			string file = Path.Combine(folder, path + ".png");
			if (!File.Exists(file)) return new T[0];
			byte[] head = new byte[24];
			using (FileStream fs = File.OpenRead(file)) fs.Read(head, 0, 24);
			int w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
			int h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
			Texture2D tex = new Texture2D(w, h) { name = path };
			int n = h > 0 ? w / h : 0;
			T[] frames = new T[n];
			for (int i = 0; i < n; i++)
				frames[i] = (T)(Object)new Sprite { name = path + "_" + i, texture = tex, rect = new Rect(i * h, 0, h, h) };
			return frames;
		}
	}
}
