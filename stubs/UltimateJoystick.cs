// Stand-in for the Ultimate Joystick plug-in: an on-screen joystick component with its layout settings.
// GetPosition returns the position of the joystick of that name, which a test or the host sets with SetPosition.
using System.Collections.Generic;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
	public enum Anchor { Left, Right }
	static readonly Dictionary<string, Vector2> positions = new Dictionary<string, Vector2>();

	public Anchor anchor;
	public bool dynamicPositioning;
	public float joystickSize;
	public float customSpacing_X;
	public float customSpacing_Y;

	public static Vector2 GetPosition(string name) { return positions.TryGetValue(name, out Vector2 p) ? p : Vector2.zero; }
	/// <summary>Stand-in only: where the player holds the named joystick (zero when released).</summary>
	public static void SetPosition(string name, Vector2 p) { positions[name] = p; }
	public void ResetJoystick() { }
	public void UpdatePositioning() { }
}
