/*
 * A static input layer that tracks up to four player slots and answers button, axis and direction
 * queries for each. Each slot is fed either by the connected joystick with the same index or by
 * one of two keyboard layouts. DetectJoysticks polls the connected joystick names, and
 * LoadJoysticks rebuilds the per-joystick binding table. The bindings come from PlayerPrefs or
 * built-in defaults, and loading them also sets controllerTypes for that index. SetButton rebinds
 * inputs during configuration, and every query dispatches on controllerTypes[slot], so a slot's
 * type must be set before that slot is read.
 */
using System;
using UnityEngine;
using System.Collections;
using XInputDotNetPure;
using ControllerType = controllerIndex;

[System.Serializable]
public class GamepadX : MonoBehaviour
{
	//====================================
	//	Joystick Management
	//====================================

	[System.NonSerialized]
	public static string[] joystickNames;
	[System.NonSerialized]
	public static int joystickCount = 0;
	[System.NonSerialized]
	public static int prevJoystickCount = 0;
	[System.NonSerialized]
	public static string[,] joystickButtons;
	[System.NonSerialized]
	public static float[,] joystickInitAxis;
	[System.NonSerialized]
	public static bool isDetecting = false;

	//====================================
	//	Keyboard Management
	//====================================

	[System.NonSerialized]
	public static int maxControllers = 4;
	[System.NonSerialized]
	public static int[] controllerTypes	= new int[] {-1,-1,-1,-1};
	[System.NonSerialized]
	public static int[] keyboardIDs		= new int[]	{-1,-1,-1,-1};
	[System.NonSerialized]
	public static int[] keyboardControllers = new int[2]{-1,-1};
	[System.NonSerialized]
	public static Vector2[] keyboardDirs = new Vector2[2];	// store the dirs

	/// <summary>
	/// Call once per frame to let an idle keyboard layout join: moving in any direction or
	/// releasing its attack key claims the lowest free slot. A single direction gives magnitude 0.5
	/// and a diagonal about 0.71, both above the 0.2 threshold, so any direction key counts.
	/// </summary>
	public static void DetectKeyboard ()
	{
		for (int i = 0; i < keyboardControllers.Length; ++i) {
			keyboardDirs[i] = Vector2.zero;
			// Up takes precedence over Down and Left over Right when both are held.
			if (Input.GetButton ("KB"+i+"_Up"))
				keyboardDirs[i].y = 0.5f;
			else if (Input.GetButton ("KB"+i+"_Down"))
				keyboardDirs[i].y = -0.5f;
			if (Input.GetButton ("KB"+i+"_Left"))
				keyboardDirs[i].x = -0.5f;
			else if (Input.GetButton ("KB"+i+"_Right"))
				keyboardDirs[i].x = 0.5f;
	
			// If all slots are taken FindEmptySlot returns -1, which AssignKeyboard ignores, so
			// the layout stays unassigned.
			if (Input.GetButtonUp ("KB" + i + "_Attack") || keyboardDirs[i].magnitude > 0.2f)
				if (keyboardControllers[i] < 0)
					AssignKeyboard(i, FindEmptySlot());
		}
	}

	/// <summary>
	/// Records the binding in both directions (layout to slot and slot to layout) and sets the slot
	/// type; it does nothing if the layout already owns a slot or the slot is negative.
	/// </summary>
	public static void AssignKeyboard(int inKeyboardID, int inControlSlot)
	{
		if (keyboardControllers[inKeyboardID] < 0 && inControlSlot >= 0) { 
			keyboardControllers[inKeyboardID] = inControlSlot;
			keyboardIDs [inControlSlot] = inKeyboardID;
			// Only layouts 0 and 1 map to a type; any other id leaves controllerTypes unchanged.
			switch (inKeyboardID) {
				case 0:
					controllerTypes[inControlSlot] = (int)ControllerType.KB0;
				break;
				case 1:
					controllerTypes[inControlSlot] = (int)ControllerType.KB1;
				break;
			}
		}
	}

	/// <summary>
	/// For a slot with no live joystick, this returns the layout already bound to that slot, or
	/// else binds and returns the first free layout. It returns -1 if the slot has a joystick or
	/// both layouts are taken. Example: with joystickCount 2, layout 0 owning slot 0 and layout 1
	/// free, slot 2 binds layout 1 and returns 1.
	/// </summary>
	public static int GetAvailableKeyboard(int inCtrlID)
	{
		int returnID = -1;

		if (!IsJoystickAvailable(inCtrlID)) {
			int i = 0 ;
			bool found = false ;
			for (i=0; i<keyboardControllers.Length; ++i) {
				if (keyboardControllers[i] == inCtrlID) {
					found = true;
					returnID = i ;
					break ;
				}
			}
	
			if (!found) {
				for (i=0; i<keyboardControllers.Length; ++i) {
					if (keyboardControllers[i] < 0) {
						AssignKeyboard(i, inCtrlID);
						returnID = i ;
						break ;
					}
				}
			}
		}

		return returnID ;
	}

	/// <summary>
	/// Returns the lowest slot whose type is -1, or -1 when all maxControllers slots are in use.
	/// </summary>
	public static int FindEmptySlot()
	{
		int slotID = -1 ;
		for (int i=0; i<maxControllers; ++i) {
			if ( controllerTypes[i] < 0 ) {
				slotID = i;
				break ;
			}
		}

		return slotID ;
	}
	/// <summary>
	/// Maps a logical button to the suffix of the "KB&lt;n&gt;_&lt;suffix&gt;" input names; buttons
	/// not listed return null.
	/// </summary>
	public static string JoystickToKeyboard(buttonIndex inButton)
	{
		string key = null;
		switch (inButton) {
		case buttonIndex.Top :
			key = "Action" ;
			break;
		case buttonIndex.Bottom :
			key = "Attack" ;
			break;
		case buttonIndex.Left :
			key = "Block" ;
			break;
		case buttonIndex.Right :
			key = "Skill";
			break;
		case buttonIndex.DPadUp :
			key = "Up" ;
			break;
		case buttonIndex.DPadDown :
			key = "Down" ;
			break;
		case buttonIndex.DPadLeft :
			key = "Left" ;
			break;
		case buttonIndex.DPadRight :
			key = "Right" ;
			break;
		case buttonIndex.Start :
			key = "Esc";
			break;
		case buttonIndex.L1 :
			key = "L1";
			break;
		case buttonIndex.R1 :
			key = "R1";
			break;
		}
		return key;
	}

	/// <summary>
	/// Frees every slot and keyboard binding and deletes the saved types. It then zeroes
	/// joystickCount so LoadJoysticks rebuilds, which reassigns types to connected joysticks
	/// through LoadButtons.
	/// </summary>
	public static void ResetControllers()
	{
		controllerTypes	= new int[4]{-1,-1,-1,-1};
		keyboardControllers = new int[2]{-1,-1};
		for (int i=0; i<maxControllers; ++i) {
			PlayerPrefs.DeleteKey("ControllerType"+i);
		}
		
		joystickCount = 0;
		LoadJoysticks ();
	}
	/// <summary>
	/// Persists the slot's current type under "ControllerType&lt;n&gt;", the key LoadController and
	/// CheckController read.
	/// </summary>
	public static void SaveControllers(int inJoyID)
	{
		PlayerPrefs.SetInt("ControllerType"+inJoyID, controllerTypes [inJoyID]);
	}
	/// <summary>
	/// Restores a saved type only when its key exists. Keyboard-style types also restore the
	/// layout, with Steam sharing layout 1.
	/// </summary>
	public static void LoadController(int inJoyID)
	{
		if (CheckController (inJoyID)) {
			controllerTypes[inJoyID] = GetController(inJoyID);
			switch (controllerTypes[inJoyID])
			{
				case (int)ControllerType.KB0 :
					keyboardIDs[inJoyID] = 0 ;
				break;
				case (int)ControllerType.KB1 :
				case (int)ControllerType.Steam :
					keyboardIDs[inJoyID] = 1 ;
				break;
				
			}
		}
	}
	public static int GetController(int inJoyID)
	{
		return PlayerPrefs.GetInt ("ControllerType" + inJoyID);
	}
	public static bool CheckController(int inJoyID)
	{
		return PlayerPrefs.HasKey("ControllerType"+inJoyID);
	}

	/// <summary>
	/// A coroutine, so it must be run with StartCoroutine. Every 3 seconds it compares the
	/// connected count with the snapshot and forces a rebuild on change. Calling it with false
	/// exits at once, and because the flag is shared, it also stops a loop that is already running.
	/// </summary>
	public static IEnumerator DetectJoysticks (bool inBool)
	{
		isDetecting = inBool ;
		while (isDetecting)
		{
			if (Input.GetJoystickNames().Length != joystickCount)
			{
				joystickCount = 0 ;
				LoadJoysticks();
			}
			yield return new WaitForSeconds(3);
		}
	}

	/// <summary>
	/// Does nothing unless the count is zero or no snapshot exists, which is why callers zero
	/// joystickCount first. The table gets a row for every joystick, but bindings are filled only
	/// for the first maxControllers rows.
	/// </summary>
	public static void LoadJoysticks ()
	{
		if (joystickCount == 0 || joystickNames == null)
		{
			joystickNames = Input.GetJoystickNames();
			joystickCount = joystickNames.Length;
			
			int keys = System.Enum.GetValues(typeof(buttonIndex)).Length;
			joystickButtons = System.Array.CreateInstance(typeof(string), new int[2] {joystickCount, keys } ) as string[,];
			for (int id=0; id<joystickCount && id<maxControllers; ++id)
			{
				string[] buttonArray = LoadButtons(id);
				// A saved layout whose field count differs from the number of buttonIndex values
				// is deleted under both key forms, so the second LoadButtons call falls back to
				// built-in defaults.
				if (keys != buttonArray.Length)
				{
					PlayerPrefs.DeleteKey("GamepadSetting_" + joystickNames[id]);
					PlayerPrefs.DeleteKey ("GamepadSetting_" + id + "_" + joystickNames[id]);
					buttonArray = LoadButtons(id);
				}
			
				for (int i=0; i<keys; ++i)
				{
					joystickButtons[id,i] = buttonArray[i];
				}

				// prevJoystickCount is updated only after the loop, so every joystick is logged on
				// the reload where the count changed.
				if (prevJoystickCount != joystickCount)
					Debug.Log(joystickNames[id] + ", Index: " + controllerTypes [id] );
			}
			prevJoystickCount = joystickCount ;
			// Rest axes are recaptured on each rebuild from whatever the sticks read at that
			// moment.
			SaveJoystickInitAxis();
		}
	}

	/// <summary>
	/// Reads axes 1 to 8 through the input names "Joy&lt;id&gt;_Axis&lt;i&gt;" into a table sized
	/// joystickCount by 9; column 0 stays 0.
	/// </summary>
	public static void SaveJoystickInitAxis ()
	{		
		int axisCount = 9;
		joystickInitAxis = System.Array.CreateInstance(typeof(float), new int[2] {joystickCount, axisCount } ) as float[,];
		for (int id=0; id<joystickCount; ++id)
		if (IsJoystickValid(id)){
			for (int i=1; i<axisCount; ++i) {
				joystickInitAxis[id,i] = Input.GetAxis("Joy"+id+"_Axis"+i);
			}
		}
	}

	/// <summary>
	/// Polled while waiting for the player to press something for inButton. For every joystick, a
	/// released raw button (0 to 19) or an axis moved more than 0.5 from rest is written into
	/// inButton's cell, and any other cell holding the same input is cleared. The result is saved
	/// under "GamepadSetting_" plus the returned suffix, and the method returns null when nothing
	/// fired this frame.
	/// </summary>
	public static string SetButton(buttonIndex inButton, bool inAll)
	{
		string returnValue = null;
		int keyCount = 20;
		int axisCount = 9;
		for (int id=0; id<joystickCount; ++id)
		if (IsJoystickValid(id)){
			for (int i=0; i<keyCount; ++i)
			{
				if (Input.GetKeyUp ("joystick "+ (id+1) + " button "+ i))
				{
					// With inAll the binding is stored under the name-only key shared by every
					// joystick with that name. The per-index key is deleted because LoadButtons
					// prefers it; otherwise the binding is stored under "<id>_<name>".
					if (inAll)
					{
						returnValue = joystickNames[id];
						PlayerPrefs.DeleteKey("GamepadSetting_" + id + "_" + returnValue);
					}	else
						returnValue = id.ToString() + "_" + joystickNames[id];

					string[] gamepadSettings = GetGamepadSettings(returnValue);
					// Clearing duplicates keeps one physical button bound to at most one logical
					// button.
					for (int s=0; s<gamepadSettings.Length; ++s)
						if (gamepadSettings[s] == i.ToString())
							gamepadSettings[s] = string.Empty ;
					gamepadSettings[(int)inButton] = i.ToString();
					// The raw-button path updates only this one cell of the live table.
					joystickButtons[id,(int)inButton] = i.ToString();
					string gamepadString = ToolsX.ArrayToString( gamepadSettings, "," );
					PlayerPrefs.SetString("GamepadSetting_"+returnValue, gamepadString);
					Debug.Log (returnValue +" "+ gamepadSettings[(int)inButton] + " Config: "+ PlayerPrefs.GetString("GamepadSetting_"+returnValue));
				}
			}

			for (int i=1; i<axisCount; ++i) {
				// Example: a rest value of 0 and a reading of -0.8 differ by 0.8, which is over
				// 0.5, so the axis binds.
				if (Mathf.Abs(Input.GetAxis("Joy" + id + "_Axis" + i) - joystickInitAxis[id,i]) > 0.5f )
				{
					if (inAll)
					{
						returnValue = joystickNames[id];
						PlayerPrefs.DeleteKey("GamepadSetting_" + id + "_" + returnValue);
					}	else
						returnValue = id.ToString() + "_" + joystickNames[id];

					// Deal With Up Down Left Right Buttons
					string posNeg = string.Empty;
					// The "-" becomes part of the stored input name, so GetAxis later reads a
					// different axis, e.g. "Joy0_Axis2-". It is added when the axis sign runs
					// opposite to the direction being bound, such as a negative reading while
					// binding DPadUp.
					if ( ( Input.GetAxis("Joy"+id+"_Axis"+i) < 0 && inButton == buttonIndex.DPadUp ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) > 0 && inButton == buttonIndex.DPadDown ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) < 0 && inButton == buttonIndex.DPadRight ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) > 0 && inButton == buttonIndex.DPadLeft ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) < 0 && inButton == buttonIndex.SecondAnalogUp ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) > 0 && inButton == buttonIndex.SecondAnalogDown ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) < 0 && inButton == buttonIndex.SecondAnalogRight ) ||
						 ( Input.GetAxis("Joy"+id+"_Axis"+i) > 0 && inButton == buttonIndex.SecondAnalogLeft ) )
						posNeg = "-" ;
						
					// Directional buttons collapse onto the matching analog axis cell, so Up and
					// Down write the same entry and only the sign suffix differs.
					if (inButton == buttonIndex.DPadUp || inButton == buttonIndex.DPadDown)
						inButton = buttonIndex.LeftAnalogY;
					else if (inButton == buttonIndex.DPadLeft || inButton == buttonIndex.DPadRight)
						inButton = buttonIndex.LeftAnalogX;
					else if (inButton == buttonIndex.SecondAnalogUp || inButton == buttonIndex.SecondAnalogDown)
						inButton = buttonIndex.RightAnalogY;
					else if (inButton == buttonIndex.SecondAnalogLeft || inButton == buttonIndex.SecondAnalogRight)
						inButton = buttonIndex.RightAnalogX;

					// Duplicate matching compares the full name, including the sign suffix.
					string[] gamepadSettings = GetGamepadSettings(returnValue);
					for (int s=0; s<gamepadSettings.Length; ++s)
						if (gamepadSettings[s] == "Axis"+i+posNeg)
							gamepadSettings[s] = string.Empty ;
					gamepadSettings[(int)inButton] = "Axis"+i+posNeg;
					for (int j=0; j<gamepadSettings.Length; ++j)
						joystickButtons[id,j] = gamepadSettings[j];
					string gamepadString = ToolsX.ArrayToString( gamepadSettings, "," );
					PlayerPrefs.SetString("GamepadSetting_"+returnValue, gamepadString);
					Debug.Log (returnValue +" "+ gamepadSettings[(int)inButton] + " Config: "+ PlayerPrefs.GetString("GamepadSetting_"+returnValue));
				}
			}
		}
		return returnValue;
	}
	/// <summary>
	/// Returns the saved comma-split array for a key suffix, first storing an all-empty one if none
	/// exists so callers can index it; ","[0] is the comma char.
	/// </summary>
	public static string[] GetGamepadSettings(string inName)
	{
		if (!PlayerPrefs.HasKey("GamepadSetting_"+inName))
			PlayerPrefs.SetString("GamepadSetting_"+inName, ",,,,,,,,,,,,,,,,,,,,,,,,");
		return PlayerPrefs.GetString("GamepadSetting_"+inName).Split(","[0]);
	}

	/// <summary>
	/// Lookup order is the per-index saved key, then the name-only saved key, then built-in
	/// defaults by exact name, then substring fallbacks. Every branch also sets
	/// controllerTypes[inJoyID]. An id outside 0 to joystickCount-1 returns null.
	/// </summary>
	public static string [] LoadButtons (int inJoyID)
	{
		string[] buttonArray = null;
		if (inJoyID > -1 && inJoyID < joystickCount)
		if (PlayerPrefs.HasKey("GamepadSetting_" + inJoyID +"_" + joystickNames[inJoyID]))
		{
			buttonArray = PlayerPrefs.GetString("GamepadSetting_" + inJoyID +"_" + joystickNames[inJoyID]).Split(","[0]);
			// For saved layouts the type comes only from substrings of the lowered name: three
			// substrings select PS4, and anything else is XBox.
			if (joystickNames[inJoyID].ToLower().Contains("sony")||joystickNames[inJoyID].ToLower().Contains("playstation")||joystickNames[inJoyID].ToLower().Contains("wireless controller"))
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
			else
				controllerTypes[inJoyID] = (int)ControllerType.XBox ;
		} else if (PlayerPrefs.HasKey("GamepadSetting_" + joystickNames[inJoyID])) {
			buttonArray = PlayerPrefs.GetString("GamepadSetting_" + joystickNames[inJoyID]).Split(","[0]);
			if (joystickNames[inJoyID].ToLower().Contains("sony")||joystickNames[inJoyID].ToLower().Contains("playstation")||joystickNames[inJoyID].ToLower().Contains("wireless controller"))
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
			else
				controllerTypes[inJoyID] = (int)ControllerType.XBox ;
		}	else {
			// Each default is a comma list indexed by buttonIndex value: numbers are raw buttons,
			// "Axis" entries are input axis names, and empty fields are unbound.
			switch (joystickNames[inJoyID])
			{
			case "Controller (Xbox One For Windows)" :
			case "Controller (XBOX 360 For Windows)" :
				buttonArray = "3,0,1,2,7,6,,4,,5,,Axis1,Axis2-,Axis4,Axis5-,Axis7,Axis8,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.XBox ;
				break;
			case "MotioninJoy Virtual Game Controller" :
				buttonArray = "0,2,1,3,11,8,12,4,6,5,7,Axis1,Axis2-,Axis4,Axis5-,,,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
				break;
			case "Sony PLAYSTATION(R)3 Controller " :
			case "PLAYSTATION(R)3 Controller" :
				buttonArray = "12,14,13,15,3,0,,10,8,11,9,Axis1,Axis2-,Axis3,Axis4-,,,4,6,7,5,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
				break;
			case "Microsoft Xbox One Wired Controller" :
			case "©Microsoft Corporation Xbox 360 Wired Controller" : 
				buttonArray = "19,16,17,18,9,10,15,13,Axis5,14,Axis6,Axis1,Axis2-,Axis3,Axis4-,,,5,6,7,8,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.XBox ;
				break;
			case "Wireless Controller" :
				buttonArray = "3,1,2,0,12,8,9,4,6,5,7,Axis1,Axis2-,Axis3,Axis6-,Axis7,Axis8,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
				break;
			case "Sony Computer Entertainment Wireless Controller" :
				buttonArray = "3,1,2,0,12,8,9,4,6,5,7,Axis1,Axis2-,Axis3,Axis4-,Axis7,Axis8-,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
				break;
			case "Razer Raiju":
				buttonArray = "3,1,2,0,12,,,4,,5,,Axis1,Axis2-,Axis3,Axis6-,,,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
				break;
			case "Controller (Razer Raiju for PC)":
				buttonArray = "3,0,1,2,7,,,4,,5,,Axis1,Axis2-,Axis4,Axis5-,,,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
			break;
			case "Gamepad":
				buttonArray = "7,10,9,8,0,,,6,,5,,Axis1,Axis2-,Axis3,Axis4-,,,,,,,,,,".Split(","[0]);
				controllerTypes[inJoyID] = (int)ControllerType.XBox ;
				break;				
			// Unknown names fall through to substring matching, and anything unmatched gets the
			// generic layout below with the XBox type.
			default :
				var lowerCase = joystickNames[inJoyID].ToLower();
				if (lowerCase.Contains("sony") || lowerCase.Contains("playstation"))
				{
						buttonArray = "3,1,2,0,12,8,9,4,6,5,7,Axis1,Axis2-,Axis3,Axis4-,Axis7,Axis8,,,,,,,,".Split(","[0]);
						controllerTypes[inJoyID] = (int)ControllerType.PS4 ;
				} else if (lowerCase.Contains("steelseries") ||
					lowerCase.Contains("asus") ||
					lowerCase.Contains("ipega") ||
					lowerCase.Contains("catz") ||
					lowerCase.Contains("amazon")||
					lowerCase.Contains("gs gamepad")||
					lowerCase.Contains("moga")||
					lowerCase.Contains("samsung"))
				{
						buttonArray = "3,0,1,2,10,11,,4,,5,,Axis1,Axis2-,Axis3,Axis4-,Axis5,Axis6-,,,,,,,,".Split(","[0]);
						controllerTypes[inJoyID] = (int)ControllerType.XBox ;
				} else {
						buttonArray = "3,0,1,2,7,6,,4,,5,,Axis1,Axis2-,Axis4,Axis5-,Axis7,Axis8,,,,,,,,".Split(","[0]);
						controllerTypes[inJoyID] = (int)ControllerType.XBox ;
				}
				break;
			}
		}
		return buttonArray;
	}

	/// <summary>
	/// True only for an in-range id with a non-empty name; GetAvailableKeyboard uses this to decide
	/// a slot needs a keyboard.
	/// </summary>
	public static bool IsJoystickAvailable(int inJoyID)
	{
		bool available = IsJoystickValid(inJoyID);
		if (available)
			available = !string.IsNullOrEmpty(joystickNames[inJoyID]);
		return available;
	}
	/// <summary>
	/// True only when 0 &lt;= id &lt; joystickCount; e.g. with two joysticks, ids -1 and 2 are both
	/// invalid.
	/// </summary>
	public static bool IsJoystickValid(int inJoyID)
	{
		bool valid = inJoyID > -1 ;
		if (inJoyID > -1)
			valid = inJoyID < joystickCount;
		return valid ;
	}
	/// <summary>
	/// Requires a valid joystick and a non-empty cell, so an unbound logical button reads as absent
	/// rather than throwing.
	/// </summary>
	public static bool IsButtonValid(int inJoyID, buttonIndex inButton)
	{
		bool valid = IsJoystickValid(inJoyID);
		if (valid)
			valid = !string.IsNullOrEmpty(joystickButtons[inJoyID, (int)inButton]);
		return valid ;
	}
	
	/// <summary>
	/// Casts the player number to XInputDotNetPure's PlayerIndex, so it addresses the XInput pad
	/// slot, not the Unity joystick index.
	/// </summary>
	public static void Vibrate (int inPlayer, float inLeft, float inRight)
	{
		GamePad.SetVibration((PlayerIndex)inPlayer, inLeft, inRight);
	}

	//====================================
	//	Axis Key
	//====================================
	
	public static float GetAxis(int inJoyID, buttonIndex inButton)
	{
		// Reads the input axis named "Joy<id>_" plus the binding, so only "Axis" bindings give
		// movement; unbound buttons return 0.
		float returnValue = 0;
		if (IsButtonValid(inJoyID, inButton))
			returnValue = Input.GetAxis("Joy"+inJoyID+"_"+joystickButtons[inJoyID, (int)inButton]);
		return returnValue ;
	}

	/// <summary>
	/// Emulates an axis from two digital bindings: +1 if the positive button is held, otherwise -1
	/// for the negative one. Positive wins when both are held, and axis bindings are ignored.
	/// </summary>
	public static float GetAxis(int inJoyID, buttonIndex inButtonPos, buttonIndex inButtonNeg)
	{
		float returnValue = 0;
		if (IsButtonValid(inJoyID, inButtonPos) && 
			!joystickButtons[inJoyID, (int)inButtonPos].Contains("Axis") &&
			Input.GetKey("joystick "+ (inJoyID+1) + " button "+ joystickButtons[inJoyID, (int)inButtonPos] ))
			returnValue = 1.0f;
		else if (IsButtonValid(inJoyID, inButtonNeg) &&
			!joystickButtons[inJoyID, (int)inButtonNeg].Contains("Axis") &&
			Input.GetKey("joystick "+ (inJoyID+1) + " button "+ joystickButtons[inJoyID, (int)inButtonNeg] ))
			returnValue = -1.0f;
		return returnValue ;
	}
	/// <summary>
	/// Gamepad types read the left stick clamped to [-1, 1], and keyboard types give full ±1 steps.
	/// A free slot (-1) or any other type returns zero.
	/// </summary>
	public static Vector2 GetDirection(int inJoyID)
	{
		Vector2 returnValue = Vector2.zero;

		int controllerMode = controllerTypes[inJoyID];

		switch (controllerMode) {
		case (int)ControllerType.PS4 :
		case (int)ControllerType.XBox:
			if (IsJoystickValid(inJoyID)){
				returnValue.x = Mathf.Clamp(GetAxis(inJoyID, buttonIndex.LeftAnalogX), -1.0f, 1.0f);
				returnValue.y = Mathf.Clamp(GetAxis(inJoyID, buttonIndex.LeftAnalogY), -1.0f, 1.0f);
			}
			break;
		case (int)ControllerType.KB0:
		case (int)ControllerType.KB1:
		case (int)ControllerType.Steam:
			returnValue = Vector2.zero;
			if (Input.GetButton ("KB"+keyboardIDs[inJoyID]+"_Up"))
				returnValue.y = 1;
			else if (Input.GetButton ("KB"+keyboardIDs[inJoyID]+"_Down"))
				returnValue.y = -1;
			if (Input.GetButton ("KB"+keyboardIDs[inJoyID]+"_Left"))
				returnValue.x = -1;
			else if (Input.GetButton ("KB"+keyboardIDs[inJoyID]+"_Right"))
				returnValue.x = 1;
			break;
		}

		return returnValue ;
	}
	/// <summary>
	/// Starts from the slot's stick and then lets either keyboard override it. KB1 is applied last,
	/// so with KB0 Up and KB1 Down held, y ends at -1.
	/// </summary>
	public static Vector2 GetAllDirection(int inJoyID)
	{
		Vector2 returnValue = Vector2.zero;

		int controllerMode = controllerTypes[inJoyID];

		switch (controllerMode) {
		case (int)ControllerType.PS4 :
		case (int)ControllerType.XBox:
			if (IsJoystickValid(inJoyID)){
				returnValue.x = Mathf.Clamp(GetAxis(inJoyID, buttonIndex.LeftAnalogX), -1.0f, 1.0f);
				returnValue.y = Mathf.Clamp(GetAxis(inJoyID, buttonIndex.LeftAnalogY), -1.0f, 1.0f);
			}
			break;
		}

		if (Input.GetButton ("KB0_Up"))
			returnValue.y = 1;
		else if (Input.GetButton ("KB0_Down"))
			returnValue.y = -1;
		if (Input.GetButton ("KB0_Left"))
			returnValue.x = -1;
		else if (Input.GetButton ("KB0_Right"))
			returnValue.x = 1;
		
		if (Input.GetButton ("KB1_Up"))
			returnValue.y = 1;
		else if (Input.GetButton ("KB1_Down"))
			returnValue.y = -1;
		if (Input.GetButton ("KB1_Left"))
			returnValue.x = -1;
		else if (Input.GetButton ("KB1_Right"))
			returnValue.x = 1;

		return returnValue ;
	}	
	/// <summary>
	/// Reads the right stick bindings and checks only the index range, not the slot's type.
	/// </summary>
	public static Vector2 GetSecondaryDirection(int inJoyID)
	{
		Vector2 returnValue = Vector2.zero;
		if (IsJoystickValid(inJoyID)){
			returnValue.x = Mathf.Clamp(GetAxis(inJoyID, buttonIndex.RightAnalogX), -1.0f, 1.0f);
			returnValue.y = Mathf.Clamp(GetAxis(inJoyID, buttonIndex.RightAnalogY), -1.0f, 1.0f);
		}
		return returnValue ;
	}
	
	//====================================
	//	Button Key
	//====================================

	
	public static bool GetButton(int inJoyID, buttonIndex inButton)
	{
		bool returnValue = false;
		
		int controllerMode = controllerTypes[inJoyID];
		
		switch (controllerMode) {
		case (int)ControllerType.PS4 :
		case (int)ControllerType.XBox:
			returnValue = IsButtonValid(inJoyID, inButton) &&
				!joystickButtons[inJoyID, (int)inButton].Contains("Axis") &&
				Input.GetKey("joystick "+ (inJoyID+1) + " button "+ joystickButtons[inJoyID, (int)inButton] );
			break;
		case (int)ControllerType.KB0:
		case (int)ControllerType.KB1:
		case (int)ControllerType.Steam:
			returnValue = Input.GetButton("KB"+keyboardIDs[inJoyID] + "_" + JoystickToKeyboard(inButton) );
			break;
		}
		return returnValue ;
	}
	/// <summary>
	/// Same dispatch as GetButton, but true only on the frame the input goes down.
	/// </summary>
	public static bool GetButtonDown(int inJoyID, buttonIndex inButton)
	{
		bool returnValue = false;
		
		int controllerMode = controllerTypes[inJoyID];
		
		switch (controllerMode) {
		case (int)ControllerType.PS4 :
		case (int)ControllerType.XBox:
			returnValue = IsButtonValid(inJoyID, inButton) &&
				!joystickButtons[inJoyID, (int)inButton].Contains("Axis") &&
					Input.GetKeyDown("joystick "+ (inJoyID+1) + " button "+ joystickButtons[inJoyID, (int)inButton] );
			break;
		case (int)ControllerType.KB0:
		case (int)ControllerType.KB1:
		case (int)ControllerType.Steam:
			returnValue = Input.GetButtonDown("KB"+keyboardIDs[inJoyID] + "_" + JoystickToKeyboard(inButton) );
			break;
		}
		return returnValue ;
	}
	/// <summary>
	/// Same dispatch as GetButton, but true only on the frame the input is released.
	/// </summary>
	public static bool GetButtonUp(int inJoyID, buttonIndex inButton)
	{
		bool returnValue = false;
		
		int controllerMode = controllerTypes[inJoyID];
		
		switch (controllerMode) {
		case (int)ControllerType.PS4 :
		case (int)ControllerType.XBox:
			returnValue = IsButtonValid(inJoyID, inButton) &&
				!joystickButtons[inJoyID, (int)inButton].Contains("Axis") &&
					Input.GetKeyUp("joystick "+ (inJoyID+1) + " button "+ joystickButtons[inJoyID, (int)inButton] );
			break;
		case (int)ControllerType.KB0:
		case (int)ControllerType.KB1:
		case (int)ControllerType.Steam:
			returnValue = Input.GetButtonUp("KB"+keyboardIDs[inJoyID] + "_" + JoystickToKeyboard(inButton) );
			break;
		}
		return returnValue ;
	}
	/// <summary>
	/// True if any of the first four joysticks or either keyboard released the button this frame,
	/// whatever the slot assignments; IsButtonValid skips indexes beyond the connected count.
	/// </summary>
	public static bool GetAllButtonUp(buttonIndex inButton)
	{
		bool returnValue = false ;

		for (int id=0; id<maxControllers; ++id)
		if (IsButtonValid(id, inButton))
		if (!joystickButtons[id, (int)inButton].Contains("Axis"))
		if (Input.GetKeyUp("joystick "+ (id+1) + " button "+ joystickButtons[id, (int)inButton] ))
			returnValue = true ;

		if (!returnValue)
			returnValue = Input.GetButtonUp("KB0_" + JoystickToKeyboard(inButton) );
		if (!returnValue)
			returnValue = Input.GetButtonUp("KB1_" + JoystickToKeyboard(inButton) );

		return returnValue ;
	}

	/// <summary>
	/// Picks an atlas entry from the controller type and the GameObject's name among four
	/// face-button image names. Steam shares the XBox icons, and an unmatched name or type leaves
	/// the atlas unchanged.
	/// </summary>
	public static void CustomIcon(GUIAtlas inAtlas, controllerIndex inType)
	{			
			switch (inType)
			{
				case controllerIndex.PS4:
					switch (inAtlas.gameObject.name)
					{
						case "Img Joy Left" :
							inAtlas.LoadAtlas(GUIAtlas.PS4CtrlSquareIndex);
							break;
						case "Img Joy Bottom" :
							inAtlas.LoadAtlas(GUIAtlas.PS4CtrlXIndex);
							break;
						case "Img Joy Top" :
							inAtlas.LoadAtlas(GUIAtlas.PS4CtrlTriangleIndex);
							break;
						case "Img Joy Right" :
							inAtlas.LoadAtlas(GUIAtlas.PS4CtrlOIndex);
							break;
					}
					break;
				case controllerIndex.XBox:
				case controllerIndex.Steam:
					switch (inAtlas.gameObject.name)
					{
						case "Img Joy Left" :
							inAtlas.LoadAtlas(GUIAtlas.XBoxCtrlXIndex);
							break;
						case "Img Joy Bottom" :
							inAtlas.LoadAtlas(GUIAtlas.XBoxCtrlAIndex);
							break;
						case "Img Joy Top" :
							inAtlas.LoadAtlas(GUIAtlas.XBoxCtrlYIndex);
							break;
						case "Img Joy Right" :
							inAtlas.LoadAtlas(GUIAtlas.XBoxCtrlBIndex);
							break;
					}
					break;
				case controllerIndex.KB0:
					switch (inAtlas.gameObject.name)
					{
						case "Img Joy Left" :
							inAtlas.LoadAtlas(GUIAtlas.kb0Block);
							break;
						case "Img Joy Bottom" :
							inAtlas.LoadAtlas(GUIAtlas.kb0Attack);
							break;
						case "Img Joy Top" :
							inAtlas.LoadAtlas(GUIAtlas.kb0Action);
							break;
						case "Img Joy Right" :
							inAtlas.LoadAtlas(GUIAtlas.kb0Special);
							break;
					}
					break;
				case controllerIndex.KB1:
					switch (inAtlas.gameObject.name)
					{
						case "Img Joy Left" :
							inAtlas.LoadAtlas(GUIAtlas.kb1Block);
							break;
						case "Img Joy Bottom" :
							inAtlas.LoadAtlas(GUIAtlas.kb1Attack);
							break;
						case "Img Joy Top" :
							inAtlas.LoadAtlas(GUIAtlas.kb1Action);
							break;
						case "Img Joy Right" :
							inAtlas.LoadAtlas(GUIAtlas.kb1Special);
							break;
					}
					break;
			}
	}

}
