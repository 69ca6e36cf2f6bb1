/*
 * Turns whichever input source is live into one shared MInputState record of axes and button
 * flags, which other code reads back through getInputState. MUpdate picks the source. On desktop
 * it uses an attached InControl device, or else Unity's named axes and buttons. On other devices
 * it uses an on-screen joystick, optionally steered by the accelerometer. The evade flags
 * doubleleft and doubleright come from dedicated buttons, from the joystick, or from a double-tap
 * detector that runs only on the keyboard path when no evade button fired. The public setters let
 * UI controls write the same record.
 */
using UnityEngine;
using InControl;

public class InputManagement {
	/// <summary>
	/// Number of rising edges on one side that count as a double tap; the counter resets to zero
	/// when it reaches this.
	/// </summary>
	private const int maxtaps = 2;

	private MInputState inputstate;

	/// <summary>
	/// Seconds after the last tap on a side before that side's tap count and evade flag are
	/// cleared. For example, a second right press 0.6 s after the first starts a new count instead
	/// of triggering.
	/// </summary>
	private float leeway = .5f;
	private float lastTapRight;
	private float lastTapLeft;
	/// <summary>
	/// Edge latches, so a held key or a still-rising axis counts as one tap, not one per frame.
	/// </summary>
	private bool lastInputRight;
	private  bool lastInputLeft;
	private int tapCountRight;
	private int tapCountLeft;
	/// <summary>
	/// Horizontal value from the previous frame on which the tap detector ran, used to spot rising
	/// motion.
	/// </summary>
	private float lastH;
  
  /// <summary>
  /// Clamp bound for the x component of the normalized acceleration before it is scaled by 5, so
  /// tilt steering stays within ±4.5.
  /// </summary>
  private float maxTiltDeviceAngle = 0.9f;
  private float falloffAngle = 3.0f;
  private float lerpSpeed = 3.0f;
  private float maxTargetAngle = 90f;

  private float aux;
  private float deadzone;
  private float outputLerp;
  private Vector2 joystickPosition;
  /// <summary>
  /// Set by setDoubleTap so the evade flags it raises survive the next touch-path MUpdate, which
  /// clears this latch instead of the flags.
  /// </summary>
  private bool joysticktapped;

  /// <summary>
  /// Rumble countdown in seconds; only the attached-controller branch of MUpdate decrements it and
  /// calls stopVibrate once it drops below zero.
  /// </summary>
  private bool dovibrate;
  private float vibratetime;

  /// <summary>
  /// Holds the most recently constructed object; the constructor overwrites it without any guard.
  /// </summary>
  public static InputManagement Instance { get; private set; }

  public InputManagement() {
		Instance = this;
  }
 
  private void ResetAxes() {
  }
  
  public void Start() {
    ResetAxes();
    joysticktapped = false;
    dovibrate = false;
  }

  public void Init() { }

  public void Destroy() {	}

  /// <summary>
  /// Vibrates InControl's active device at the given intensity and arms the countdown; duration is
  /// in seconds, since MUpdate subtracts Time.deltaTime from it.
  /// </summary>
  public void startVibrate(float intesity, float duration) {
    dovibrate = true;
    vibratetime = duration;
    InputDevice device = InputManager.ActiveDevice;
    device.Vibrate(intesity);
         
  }

  public void stopVibrate() {
    dovibrate = false;
    InputDevice device = InputManager.ActiveDevice;
    device.StopVibration();
  }

  /// <summary>
  /// Fields a path does not write keep their previous values; for example, the touch path never
  /// touches zoom, vertical, fire1, fire3 or fire4.
  /// </summary>
  public void MUpdate() {
    bool dokeyboardcheck = false;

    // Desktop builds prefer an attached InControl device and fall back to Unity's Input Manager
    // axes and buttons.
    if(SystemInfo.deviceType == DeviceType.Desktop) {
      InputDevice device = InputManager.ActiveDevice;
      if(device.IsAttached) {
        
        InputControl controlA = device.GetControl(InputControlType.Action1);
        InputControl controlB = device.GetControl(InputControlType.Action2);
        InputControl controlX = device.GetControl(InputControlType.Action3);
        InputControl controlY = device.GetControl(InputControlType.Action4);
        InputControl controlLB = device.GetControl(InputControlType.LeftBumper);
        InputControl controlRB = device.GetControl(InputControlType.RightBumper);
        InputControl controlLT = device.GetControl(InputControlType.LeftTrigger);
        InputControl controlRT = device.GetControl(InputControlType.RightTrigger);

        TwoAxisInputControl stickleft = device.LeftStick;
        TwoAxisInputControl stickright = device.RightStick;

        inputstate.horizontal = stickleft.X;
        inputstate.vertical = stickleft.Y;
        // The right stick is inverted for zoom: pushing it up gives a negative value.
        inputstate.zoom = -stickright.Y;

        if(controlA.IsPressed || controlRB.IsPressed) {
          inputstate.fire1 = true;
        }
        else {
          inputstate.fire1 = false;
        }

        // Pulling the left stick below -0.75 doubles as the fire2 button.
        if(inputstate.vertical < -0.75f) {
          inputstate.fire2 = true;
        }
        else {
          inputstate.fire2 = false;
        }

        if(controlY.IsPressed) {
          inputstate.fire3 = true;
        }
        else {
          inputstate.fire3 = false;
        }

        if(controlLB.IsPressed) {
          inputstate.fire4 = true;
        }
        else {
          inputstate.fire4 = false;
        }

        // Y also sets fire3 above, so one press reports both jump and fire3.
        if(controlY.IsPressed || inputstate.vertical > 0.9f) {
          inputstate.jump = true;
        }
        else {
          inputstate.jump = false;
        }

        // X takes precedence over B, and with neither pressed both evade flags are cleared
        // directly. Outside accelerometer mode, setDoubleLeft and setDoubleRight write horizontal
        // as -1 or 1, overriding the stick value just read.
        if(controlX.IsPressed) {
          setDoubleLeft(true);
        }
        else if (controlB.IsPressed) {
          setDoubleRight(true);
        }
        else {
          inputstate.doubleleft = false;
          inputstate.doubleright = false;
        }

        if(dovibrate) {
          vibratetime -= Time.deltaTime;
          if(vibratetime < 0)
            stopVibrate();
        }       
      }
      else {
        inputstate.horizontal = Input.GetAxis("Horizontal");
        inputstate.vertical = Input.GetAxis("Vertical");

        // Zoom is a one-frame pulse of ±10 on the frame a keypad key goes down, and 0 on every
        // other frame.
        if(Input.GetKeyDown(KeyCode.KeypadPlus))
          inputstate.zoom = +10.0f;
        else if(Input.GetKeyDown(KeyCode.KeypadMinus))
          inputstate.zoom = -10.0f;
        else
          inputstate.zoom = 0.0f;

        // fire1, fire3, fire4 and jump latch on the down event and clear on the up event, so they
        // stay true while held. fire2 is true only on its down frame or while vertical is below
        // -0.75.
        if(Input.GetButtonDown("Fire1"))
          inputstate.fire1 = true;
        if(Input.GetButtonUp("Fire1"))
          inputstate.fire1 = false;
        if(Input.GetButtonDown("Fire2") || (inputstate.vertical < -0.75f))
          inputstate.fire2 = true;
        else
          inputstate.fire2 = false;
        if(Input.GetButtonDown("Fire3"))
          inputstate.fire3 = true;
        if(Input.GetButtonUp("Fire3"))
          inputstate.fire3 = false;
        if(Input.GetButtonDown("Fire4"))
          inputstate.fire4 = true;
        if(Input.GetButtonUp("Fire4"))
          inputstate.fire4 = false;
        if(Input.GetButtonDown("Jump"))
          inputstate.jump = true;
        if(Input.GetButtonUp("Jump"))
          inputstate.jump = false;
        // Evade buttons, or the LTxbox/RTxbox axes above 0.5, take precedence; only when neither
        // fires does the double-tap detector below run this frame.
        if(Input.GetButtonDown("EvadeLeft") || (Input.GetAxis("LTxbox") > 0.5f)) {
          setDoubleLeft(true);
        }
        else if(Input.GetButtonDown("EvadeRight") || (Input.GetAxis("RTxbox") > 0.5f)) {
          setDoubleRight(true);
        }
        else
          dokeyboardcheck = true;
      }      
    }
    else {
      // The joystick's y is re-read every frame: above 0.7 it jumps and below -0.9 it fires fire2.
      joystickPosition = UltimateJoystick.GetPosition("JoyStick1");

      inputstate.jump = false;
      if(joystickPosition.y >= 0.7f) {
        inputstate.jump = true;
      }

      inputstate.fire2 = false;
      if(joystickPosition.y < -0.9f) {
        inputstate.fire2 = true;
      }

      if(Globals.Instance.useaccelero) {
        // Tilt steers: a normalized x of 0.3 gives horizontal 1.5, and anything beyond ±0.9 clamps
        // to ±4.5.
        float acceleroRight = Mathf.Clamp(Input.acceleration.normalized.x, -maxTiltDeviceAngle, maxTiltDeviceAngle);
        inputstate.horizontal = acceleroRight * 5f;

        // If a tap came through setDoubleTap since the last update, its evade flags are kept for
        // this frame; otherwise they are cleared before the joystick check can set them again.
        if(!joysticktapped) {
          inputstate.doubleleft = false;
          inputstate.doubleright = false;
        }
        else {
          joysticktapped = false;
        }

        // A sideways joystick push past 0.5 evades. Strong tilt (beyond ±0.5) picks the side,
        // otherwise the joystick's side does, so tilt horizontal 1.0 with the stick pushed left
        // still sets doubleright.
        if(joystickPosition.x < -0.5f || joystickPosition.x > 0.5f) {
          if(inputstate.horizontal > 0.5f) {
            inputstate.doubleright = true;
          }
          else if(inputstate.horizontal < -0.5f) {
            inputstate.doubleleft = true;
          }
          else if(joystickPosition.x < 0) {
            inputstate.doubleleft = true;
          }
          else if(joystickPosition.x > 0) {
            inputstate.doubleright = true;
          }
        }
      }
      else {
        if(!joysticktapped) {
          inputstate.doubleleft = false;
          inputstate.doubleright = false;
        }
        else {
          joysticktapped = false;
        }

        // Without tilt, the joystick x is scaled by 1.5, so a stick x of 1 gives horizontal 1.5.
        inputstate.horizontal = joystickPosition.x * 1.5f;
      }

    }

    // A right tap needs horizontal to grow while its previous value was non-negative, and left
    // mirrors this. Two taps within leeway set the flag and reset the count. Taps at t=1.0 and
    // t=1.3 trigger; taps at 1.0 and 1.6 do not, because the count was cleared once 0.5 s had
    // passed.
    if(dokeyboardcheck) {
      if(inputstate.horizontal > lastH && lastH >= 0) {
        if(!lastInputRight) {
          lastTapRight = Time.time;
          lastInputRight = true;
          tapCountRight++;
          if(tapCountRight == maxtaps) {
            tapCountRight = 0;
            inputstate.doubleright = true;
          }
        }
      }
      else {
        lastInputRight = false;
      }

      // This also clears doubleright once leeway has passed since the last right tap, so a
      // detected double tap lasts about 0.5 s.
      if((Time.time - lastTapRight) > leeway) {
        tapCountRight = 0;
        inputstate.doubleright = false;
      }

      if(inputstate.horizontal < lastH && lastH <= 0) {
        if(!lastInputLeft) {
          lastTapLeft = Time.time;
          lastInputLeft = true;
          tapCountLeft++;
          if(tapCountLeft == maxtaps) {
            tapCountLeft = 0;
            inputstate.doubleleft = true;
          }
        }
      }
      else {
        lastInputLeft = false;
      }

      if((Time.time - lastTapLeft) > leeway) {
        tapCountLeft = 0;
        inputstate.doubleleft = false;
      }

      // lastH is updated only on frames where the detector runs, so after evade-button frames it
      // holds an older value.
      lastH = inputstate.horizontal;
    }

  }

  /// <summary>
  /// Raises the evade flag for the side horizontal points to, with zero counted as right. It sets
  /// joysticktapped so the next touch-path MUpdate keeps the flag instead of clearing it.
  /// </summary>
  public void setDoubleTap(bool v) {
    joysticktapped = true;
    if(inputstate.horizontal >= 0) {
      inputstate.doubleright = true;
    }
    else if(inputstate.horizontal < 0) {
      inputstate.doubleleft = true;
    }
    else if(joystickPosition.x < 0) {
      inputstate.doubleleft = true;
    }
    else if(joystickPosition.x > 0) {
      inputstate.doubleright = true;
    }
    else {
      joysticktapped = false;      
    }
  }
  
  /// <summary>
  /// In accelerometer mode this sets the evade flag directly; otherwise it steers instead, writing
  /// horizontal as 1 for true or 0 for false.
  /// </summary>
  public void setDoubleRight(bool v) {
    if(Globals.Instance.useaccelero) {
      inputstate.doubleright = v;
    }
    else if(v) {
      setHorizontal(1.0f);
    }
    else {
      setHorizontal(0.0f);
    }
  }

  /// <summary>
  /// Mirrors setDoubleRight, steering to -1 when not in accelerometer mode.
  /// </summary>
  public void setDoubleLeft(bool v) {
    if(Globals.Instance.useaccelero) {
      inputstate.doubleleft = v;
    }
    else if(v) {
      setHorizontal(-1.0f);
    }
    else {
      setHorizontal(0.0f);
    }    
  }

  public void setFire1(bool v) { inputstate.fire1 = v; }
	public void setFire2(bool v) { inputstate.fire2 = v; }
	public void setFire3(bool v) { inputstate.fire3 = v; }
	public void setFire4(bool v) { inputstate.fire4 = v; }
	
	public void setJump(bool v) { inputstate.jump = v; }
	
	public void setHorizontal(float h) { inputstate.horizontal = h; }
	
	public float getHorizontal() { return inputstate.horizontal; }
	public float getVertical() { return inputstate.vertical; }
	
	public bool getFire1() { return inputstate.fire1; }
	public bool getFire2() { return inputstate.fire2; }
	public bool getFire3() { return inputstate.fire3; }
	
	public bool getJump() { return inputstate.jump; }

  public MInputState getInputState() { return inputstate; }
}
