// Stand-in for the Ultimate Joystick plug-in (on-screen touch sticks): no stick is touched here, so every stick reads centred.
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
	public static Vector2 GetPosition(string joystickName) { return Vector2.zero; }
}
