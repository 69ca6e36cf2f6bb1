// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: the engine's object model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the name alone, while Unity's Object.ToString adds the type in parentheses after
		/// the name.
		/// </summary>
		public override string ToString() { return name; }
		internal object Copy() { return MemberwiseClone(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Clone(original, null);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}
		public static void Destroy(Object o) { Engine.QueueDestroy(o); }
		public static void DontDestroyOnLoad(Object o) { Engine.KeepOnLoad(o); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		/// <summary>Stand-in only: a placeholder hands out engine and plug-in components on request.</summary>
		public bool placeholder;

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (activeInHierarchy) Engine.Awaken(this);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			if (placeholder && typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
				return AddComponent(type);
			return null;
		}
		public Component[] GetComponents() { return components.ToArray(); }
		/// <summary>
		/// Searches inactive children and the object itself even when inactive, unlike Unity, whose
		/// GetComponentInChildren without includeInactive skips components on inactive GameObjects.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T c = GetComponent<T>();
			if (c != null && !(c is Object o && !o)) return c;
			foreach (Transform child in transform)
			{
				T d = child.gameObject.GetComponentInChildren<T>();
				if (d != null && !(d is Object od && !od)) return d;
			}
			return default(T);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			if (activeInHierarchy) Engine.Awaken(this);
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		public GameObject gameObject { get { return go; } internal set { go = value; name = value.name; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so setting it runs no OnEnable or OnDisable, unlike Unity's enabled
		/// property, which calls them when the value changes.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float waitUntil = -1;
		Coroutine waitFor;
		internal readonly int startFrame = Time.frameCount;
		internal Coroutine(IEnumerator e) { stack.Push(e); }

		/// <summary>Runs the routine until its next yield whose condition is not met yet.</summary>
		internal void Step()
		{
			while (!done)
			{
				if (waitUntil >= 0 && Time.time < waitUntil - 1e-5f) return;
				if (waitFor != null && !waitFor.done) return;
				waitUntil = -1; waitFor = null;
				if (stack.Count == 0) { done = true; return; }
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
				if (y is Coroutine c) { waitFor = c; continue; }
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				return; // null or anything else: the next frame
			}
		}
	}
}
