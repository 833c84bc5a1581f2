/*
 * Central input hub reached through Instance: a coroutine polls once a second for attached
 * joysticks and raises OnControllerConnected when that state changes, while Update turns joystick
 * buttons and keys into eControlButton events on OnButtonPressed. GetControl supplies a horizontal
 * steering value from the keyboard, and the touch, tilt and gamepad readers derive the same -1 to
 * 1 value from other sources. GetKey and GetKeyDown switch on controllerType, but every type reads
 * Unity's Input directly.
 */
using UnityEngine;
using System.Collections;
using System;

public class UController : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so a later UController replaces the earlier one.
	/// </summary>
	public static UController Instance;

	/// <summary>
	/// Null while nothing is subscribed, which is why each raise below checks it first.
	/// </summary>
	public static Action<eControlButton> OnButtonPressed;
	public static Action<bool> OnControllerConnected;

	public bool IsControllerConnected;
	
	private eControllerType controllerType;
	public Moga_ControllerManager p_Moga_ControllerManager;
	[NonSerialized]
	public Moga_ControllerManager mogaControllerManager;
	
	public enum eControlButton
	{
		OK,
		BACK,
		LEFT,
		RIGHT,
		UP,
		DOWN,
		PAUSE,
		R1,
		R2,
		L1,
		L2
	}

	public enum eControllerType
	{		
		none,
		moga,
		other
	}
	
	// Controller in Unity3D
	// http://forum.unity3d.com/threads/144679-Android-boot-keyboard
	// http://forum.unity3d.com/threads/145112-Connecting-Dualshock-3-to-Unity-on-Windows
	// http://forum.unity3d.com/threads/220448-Support-for-accessories-in-Unity-v3-5-(Paddle-D-pad-etc)
	// http://docs.unity3d.com/Documentation/Manual/OSXControllerJoystickSetup.html
	// http://forum.unity3d.com/threads/18939-PS3-sixaxis-controllers-plug-play-support-Simple-mac-build-tutorial
	// http://developer.android.com/training/game-controllers/controller-input.html	
	
	private bool debug = false;

	void Awake ()
	{		
		Instance = this;
		InitMogaController();
	}
	void Start()
	{
		StartCoroutine(CheckForControllers());
		// Records the resting tilt at startup so ControlTilt measures relative to how the device
		// was first held.
		zeroAc = Input.acceleration;
		curAc = Vector3.zero;
	}

	/// <summary>
	/// Runs one check, then starts a fresh copy of itself after one second, so polling continues
	/// while the object stays active.
	/// </summary>
	IEnumerator CheckForControllers()
	{
		if (debug)
			controllerType = eControllerType.other;
		else if (Input.GetJoystickNames().Length > 0)
			controllerType = eControllerType.other;
		else
			controllerType = eControllerType.none;
		
		// Events fire only on a change: going from no joystick names to one raises true once, and
		// staying connected raises nothing further.
		if (!IsControllerConnected && controllerType != eControllerType.none) {
			IsControllerConnected = true;
			if (OnControllerConnected != null)
				OnControllerConnected(true);
		}
		else if (IsControllerConnected && controllerType == eControllerType.none) {
			IsControllerConnected = false;
			if (OnControllerConnected != null)
				OnControllerConnected(false);
		}
		// Keeps the screen from dimming while a pad is attached.
		if (IsControllerConnected)
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		yield return new WaitForSeconds(1);
		StartCoroutine(CheckForControllers());
	}

	private float axisH = 0;
	float ControlKeyboard()
	{
		// Left is checked first, so holding both directions gives -1.
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
			return -1;
		
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
			return 1;
		
		return 0;
	}
	
	float ControlTouch()
	{
		if (Input.touchCount == 0)
			return 0;
		
		// Only the first touch counts, and a touch exactly on the midline gives 0.
		if (Input.GetTouch(0).position.x < Screen.width * .5f)
			return -1;
		
		if (Input.GetTouch(0).position.x > Screen.width * .5f)
			return 1;
		
		return 0;
	}

	private Vector3 zeroAc = Vector3.zero;
	private Vector3 curAc = Vector3.zero;
	private float sensH = 5.0f;
	private float smooth = 0.05f;

	float ControlTilt()
	{
		// Smoothing: with smooth at 0.05, a 60 fps frame of about 0.0167 seconds moves a third of
		// the way toward the new reading, and frames of 0.05 seconds or longer jump straight to it
		// because Lerp clamps at 1.
		curAc = Vector3.Lerp(curAc, Input.acceleration-zeroAc, Time.deltaTime/smooth);
		// With sensitivity 5, a sideways reading of 0.2 already gives full deflection.
		axisH = Mathf.Clamp(curAc.x * sensH, -1.0f, 1.0f);
		return axisH;
	}

	float ControlIOSController()
	{
		Debug.Log("controller");
		// Buttons 8 to 11 are the same ones Update reports as L1, R1, L2 and R2.
		if (GetKey(KeyCode.Joystick1Button8) || GetKey(KeyCode.Joystick1Button10))
			return -1;
		
		if (GetKey(KeyCode.Joystick1Button9) || GetKey(KeyCode.Joystick1Button11))
			return 1;
		
		// With no shoulder button held, whichever horizontal axis is pushed further wins.
		return Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Horizontal2")) ? Input.GetAxis("Horizontal") : Input.GetAxis("Horizontal2");
	}
	
	void Update()
	{
		// Every check runs on its own, so one key can raise several events in a frame.
		if (GetKeyDown(KeyCode.Joystick1Button4) || GetKeyDown(KeyCode.LeftArrow))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.LEFT);
		
		if (GetKeyDown(KeyCode.Joystick1Button5) || GetKeyDown(KeyCode.RightArrow))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.RIGHT);
		
		if (GetKeyDown(KeyCode.Joystick1Button6) || GetKeyDown(KeyCode.UpArrow))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.UP);
		
		if (GetKeyDown(KeyCode.Joystick1Button7) || GetKeyDown(KeyCode.DownArrow))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.DOWN);
		
		// Escape also matches the BACK check below, so one press raises PAUSE and then BACK.
		if (GetKeyDown(KeyCode.Joystick1Button0) || GetKeyDown(KeyCode.Escape))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.PAUSE);
		
		if (GetKeyDown(KeyCode.Joystick1Button15) || GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.Space))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.OK);
		
		if (GetKeyDown(KeyCode.Joystick1Button14) || GetKeyDown(KeyCode.Escape))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.BACK);

		// The shoulder buttons have no keyboard equivalent.
		if (GetKeyDown(KeyCode.Joystick1Button8))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.L1);
		
		if (GetKeyDown(KeyCode.Joystick1Button9))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.R1);
		
		if (GetKeyDown(KeyCode.Joystick1Button10))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.L2);
		
		if (GetKeyDown(KeyCode.Joystick1Button11))
			if (OnButtonPressed != null)
				OnButtonPressed(eControlButton.R2);
	}
	
	public bool GetKeyDown (KeyCode keyCode)
	{
		// Every controllerType reaches the default branch, so this is Input.GetKeyDown.
		switch (controllerType) {
		default:
			return Input.GetKeyDown (keyCode);
		}
	}
	
	public bool GetKey (KeyCode keyCode)
	{
		switch (controllerType) {
		default:
			return Input.GetKey (keyCode);
		}
	}

	/// <summary>
	/// Returns -1, 0 or 1 from the arrow and A/D keys only; the touch, tilt and gamepad readers are
	/// not consulted.
	/// </summary>
	public float GetControl () 
	{
		return ControlKeyboard();
	}
	
	void InitMogaController ()
	{
	}
}
