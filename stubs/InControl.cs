// Stand-in for the InControl gamepad plug-in: InputManager.ActiveDevice is a device with no gamepad attached,
// so the game reads the keyboard; its controls are never pressed and vibration does nothing.
namespace InControl
{
	public enum InputControlType { Action1, Action2, Action3, Action4, LeftBumper, RightBumper, LeftTrigger, RightTrigger }

	public class InputControl
	{
		public bool IsPressed;
	}

	public class TwoAxisInputControl
	{
		public float X, Y;
	}

	public class InputDevice
	{
		public bool IsAttached;
		public TwoAxisInputControl LeftStick = new TwoAxisInputControl();
		public TwoAxisInputControl RightStick = new TwoAxisInputControl();
		public InputControl GetControl(InputControlType type) { return new InputControl(); }
		public void Vibrate(float intensity) { }
		public void StopVibration() { }
	}

	public static class InputManager
	{
		public static InputDevice ActiveDevice = new InputDevice();
	}
}
