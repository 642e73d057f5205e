/*
 * Lets gamepads drive the character editor's selector: while editing, vertical stick movement
 * steps a highlight between rows, horizontal movement changes the value on the current row, and
 * the right stick spins the player mesh. Start builds the position, scale and repeat-delay tables,
 * one entry per row. While editing, navigation events are switched off on every event system, so
 * the stick moves only this selector and not the UI focus.
 */
using UnityEngine;
using System;

[Serializable]
public class CreateSelect : MonoBehaviour
{
	/// <summary>
	/// Index of the highlighted row; reset to 2 on enable.
	/// </summary>
	public int carouselSelect;
	/// <summary>
	/// Time gate for stick repeats; the actions below set it ahead of the current time to add extra
	/// hold-off.
	/// </summary>
	private float selectTime;
	public GUICharacterEditor charEditorScript;
	private int[] carouselSelects;
	private float[] carouselSelectPosY;
	private float[] carouselSelectScale;
	/// <summary>
	/// Base repeat delay for sideways changes on each row.
	/// </summary>
	private float[] carouselSpeeds;
	private int carouselSelectLength;
	public bool isEdit;
	public UnityEngine.EventSystems.EventSystem[] eventSystems;
	public bool isNavigationOn;
	
	public CreateSelect ()
	{
		this.carouselSelect = 2;
		this.isNavigationOn = true;
	}
	
	public virtual void Start ()
	{
		eventSystems = (UnityEngine.EventSystems.EventSystem[])FindObjectsOfType(typeof(UnityEngine.EventSystems.EventSystem));
		carouselSelectLength = 4;
		carouselSpeeds = new float[carouselSelectLength];
		carouselSpeeds[0] = 0.4f;
		carouselSpeeds[1] = 0.2f;
		carouselSpeeds[2] = 0.2f;
		carouselSpeeds[3] = 0.2f;
		carouselSelectPosY = new float[carouselSelectLength];
		carouselSelectPosY[0] = -2.46f;
		carouselSelectPosY[1] = -1.92f;
		carouselSelectPosY[2] = -0.1f;
		carouselSelectPosY[3] = 1.86f;
		carouselSelectScale = new float[carouselSelectLength];
		carouselSelectScale[0] = 1.4f;
		carouselSelectScale[1] = 0.9f;
		carouselSelectScale[2] = 4;
		carouselSelectScale[3] = 0.9f;
	}
	
	public virtual void  OnEnable ()
	{
		this.carouselSelect = 2;
	}
	
	public virtual void  Update ()
	{
		GamepadX.DetectKeyboard();
		// Every controller's input is read each frame, so any pad can drive the selector.
		for (int i = 0; i < GamepadX.maxControllers; i++)
		{
			Vector2 stickPos = GamepadX.GetDirection(i);
			Vector2 rightStick = GamepadX.GetSecondaryDirection(i);
			if (Mathf.Abs(rightStick.x) > 0.4f)
			    charEditorScript.playerMeshScript.transform.Rotate(Vector3.up * Time.deltaTime * rightStick.x * 200, Space.World);
			// The flag flips only when isEdit changes, so the event systems are updated once per
			// change rather than every frame.
			if (isNavigationOn != isEdit)
			{
				isNavigationOn = isEdit;
				for (int j = 0; j < eventSystems.Length; j++)
				{
					eventSystems[j].sendNavigationEvents = !isEdit;
				}
			}
			if (isEdit && Time.time > selectTime + 0.2f)
			{
				if (stickPos.y > 0.4f)
				{
				    selectTime = Time.time;
				    carouselSelect++;
				}
				else if (stickPos.y < -0.4f)
				{
				    selectTime = Time.time;
				    carouselSelect--;
				}
			}
			// Keeps the index between 0 and carouselSelectLength - 2, that is 0 to 2, before it is
			// used to index the tables.
			carouselSelect = Mathf.Clamp(carouselSelect, 0, (carouselSelectLength - 2));
			float pos = carouselSelectPosY[carouselSelect];
			Vector3 tempPos = charEditorScript.imgSelect.transform.localPosition;
			// Lerping with deltaTime * 10 eases the highlight toward the row's position, and below
			// its scale, over several frames.
			charEditorScript.imgSelect.transform.localPosition = new Vector3(tempPos.x, Mathf.Lerp(charEditorScript.imgSelect.transform.localPosition.y, pos, Time.deltaTime * 10), tempPos.z);
			float scale = carouselSelectScale[carouselSelect];
			charEditorScript.imgSelect.transform.localScale = Vector3.Lerp(charEditorScript.imgSelect.transform.localScale, new Vector3(scale, scale, scale), Time.deltaTime * 10);
			// A harder sideways push shortens the delay: on row 0 with x = 0.9 the wait is 0.4 -
			// 0.15 = 0.25 s after selectTime.
			if (isEdit && Time.time > selectTime + carouselSpeeds[carouselSelect] - Mathf.Abs(stickPos.x / 6))
			{
				if (stickPos.x > 0.5f) 
				{
				    if (carouselSelect == 3)
					{
				        charEditorScript.NextProfile(-1);
				        selectTime = Time.time + 0.2f;
				    }
				    else if (carouselSelect == 2)
					{
				        charEditorScript.UpdateClan(1);
				        selectTime = Time.time + 0.2f;
				    }
				    else
					{
				        // Carousel changes add 0.1 s of extra hold-off, while clan and profile
				        // changes add 0.2 s.
				        charEditorScript.carouselScripts[carouselSelect].NextTarget(-1);
				        selectTime = Time.time + 0.1f;
				    }
				}
			    else if (stickPos.x < -0.5f)
				{
			        if (carouselSelect == 3)
					{
			            charEditorScript.NextProfile(1);
			            selectTime = Time.time + 0.2f;
			        }
			        else if (carouselSelect == 2)
					{
			            charEditorScript.UpdateClan(-1);
			            selectTime = Time.time + 0.2f;
			        }
			        else
					{
			            charEditorScript.carouselScripts[carouselSelect].NextTarget(1);
			            selectTime = Time.time + 0.1f;
			        }
			    }
			}
		}
	}
	
	public virtual void  Main ()
	{

	}
}
