// Stand-in for UnityEngine.UI and Canvas: the controls hold their state; nothing is drawn.
using UnityEngine;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		/// <summary>Stand-in only: the control that last took focus.</summary>
		public static Selectable selected;
		public void Select() { selected = this; }
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float minValue = 0;
		public float maxValue = 1;
		public bool wholeNumbers;
		public float value;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
