// Stand-in for UnityEngine.UI and Canvas: the controls hold their state; nothing is drawn.
using UnityEngine;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { }

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		/// <summary>Takes focus; no focus is kept, as nothing is drawn.</summary>
		public void Select() { }
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
