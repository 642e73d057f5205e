/*
 * Fires UI buttons on mouse release rather than on press. While guiControlEnabled is set, holding
 * the left button only marks isPressed; the first frame the button is up after a press clears the
 * flag and runs GuiInput once. GuiInput casts a ray from this object's camera through the cursor
 * and calls OnTouchDown on any GUIButton it hits.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIInput : MonoBehaviour
{
	private Camera playerCameraComponent;

	private bool isPressed;

	private Touch touch;

	private Touch oneTouch;

	private float screenDepth;

	private Vector3 mousePos;

	private RaycastHit hit;

	private GameObject hitObject;

	public bool guiControlEnabled;

	public GUIInput()
	{
		screenDepth = 8f;
		guiControlEnabled = true;
	}

	public virtual void Awake()
	{
		// Awake caches the camera, which GuiInput requires.
		playerCameraComponent = (Camera)GetComponent(typeof(Camera));
	}

	public virtual void Update()
	{
		if (guiControlEnabled)
		{
			if (Input.GetMouseButton(0))
			{
				OnPress();
				return;
			}
			else
			{
				OnRelease();
				return;
			}
		}
	}

	public virtual void OnPress()
	{
		if (!(isPressed))
		{
			isPressed = true;
		}
	}

	public virtual void OnRelease()
	{
		if (isPressed)
		{
			isPressed = false;
			GuiInput();
		}
	}

	public virtual void GuiInput()
	{
		Ray ray = playerCameraComponent.ScreenPointToRay(Input.mousePosition);
		// Only colliders on these seven named layers, within 50 units, can be hit.
		if (Physics.Raycast(ray, out hit, 50f, ((1 << LayerMask.NameToLayer("UI")) | (1 << LayerMask.NameToLayer("GUINotice")) | (1 << LayerMask.NameToLayer("3DButton")) | (1 << LayerMask.NameToLayer("Player0")) | (1 << LayerMask.NameToLayer("Player1")) | (1 << LayerMask.NameToLayer("Player2")) | (1 << LayerMask.NameToLayer("Player3")))))
		{
			hitObject = hit.transform.gameObject;
			// The cast yields null when there is no GUIButton, which tests false.
			if ((GUIButton)hitObject.GetComponent(typeof(GUIButton)))
			{
				((GUIButton)hitObject.GetComponent(typeof(GUIButton))).OnTouchDown();
			}
		}
	}

	public virtual void Main()
	{
	}
}
