/*
 * Places this object at an edge of the camera's view by writing its local position. Perspective
 * cameras use the field of view and the distance from ToolsX.CameraDist; orthographic cameras use
 * orthographicSize. Align places x first, then applies an optional clamp, then places y. Left wins
 * over right, and top wins over bottom. Start aligns once, and Align stays public so it can be run
 * again.
 */
using UnityEngine;

public class GUIPosition : MonoBehaviour
{
	public Vector2 offset	= Vector2.zero;
	public Vector2 limit	= Vector2.zero;

	public bool	left	= false;
	public bool	right	= false;
	public bool	top		= false;
	public bool	bottom	= false;

	public Camera cameraComponent;
	
	void Start()
	{
		// An unassigned camera falls back to Camera.main before the first Align.
		if (!cameraComponent)
			cameraComponent = Camera.main;
		
		Align();
	}
	
	public void Align()
	{
		Vector3 position;
		
		if (!cameraComponent.orthographic)
		{
			if (left)
			{
				position = transform.localPosition;
				// (180 - fov) / 2 equals 90 - fov/2, so the reciprocal tangent is tan(fov/2) and
				// distance times it is the half-height of the view. For fov 60, distance 10 and
				// aspect 1.5, the half-width is 10 * 1.5 * 0.577 ≈ 8.66, so x = -8.66 + offset.x;
				// the offset moves the object inward.
				position.x = ToolsX.CameraDist(transform, cameraComponent) * (-cameraComponent.aspect) * (1 / Mathf.Tan(Mathf.Deg2Rad * ((180 - cameraComponent.fieldOfView) / 2.0f))) + offset.x;
				transform.localPosition = position;
			}
			else if (right)
			{
				position = transform.localPosition;
				position.x = ToolsX.CameraDist(transform, cameraComponent) * cameraComponent.aspect * (1 / Mathf.Tan(Mathf.Deg2Rad * ((180 - cameraComponent.fieldOfView) / 2.0f))) - offset.x;
				transform.localPosition = position;
			}
			else
			{
				position = transform.localPosition;
				// With no horizontal flag, offset.x is scaled by aspect rather than measured from
				// an edge.
				position.x = cameraComponent.aspect * offset.x;
				transform.localPosition = position;
			}
			
			// A zero limit turns the clamp off.
			if (limit.x != 0)
			{
				position = transform.localPosition;
				position.x = Mathf.Clamp(transform.localPosition.x, -limit.x, limit.x);
				transform.localPosition = position;
			}
			
			if (top)
			{
				position = transform.localPosition;
				position.y = ToolsX.CameraDist(transform, cameraComponent) * (1 / Mathf.Tan(Mathf.Deg2Rad * ((180 - cameraComponent.fieldOfView) / 2.0f))) - offset.y;
				transform.localPosition = position;
			}
			else if (bottom)
			{
				position = transform.localPosition;
				position.y = ToolsX.CameraDist(transform, cameraComponent) * (-1 / Mathf.Tan(Mathf.Deg2Rad * ((180 - cameraComponent.fieldOfView) / 2.0f))) + offset.y;
				transform.localPosition = position;
			}
		}
		// Orthographic camera
		else
		{
			if (left)
			{
				position = transform.localPosition;
				// The orthographic half-height is orthographicSize: with size 5 and aspect 1.5 the
				// left edge lies at -7.5 before the inward offset.
				position.x = cameraComponent.aspect * -cameraComponent.orthographicSize + offset.x;
				transform.localPosition = position;
			}
			else if (right)
			{
				position = transform.localPosition;
				position.x = cameraComponent.aspect * cameraComponent.orthographicSize - offset.x;
				transform.localPosition = position;
			}
			else
			{
				position = transform.localPosition;
				position.x = cameraComponent.aspect * offset.x;
				transform.localPosition = position;
			}
			
			// This branch clamps y rather than x, and the clamp runs before the vertical step, so
			// setting top or bottom overwrites the clamped y.
			if (limit.y != 0)
			{
				position = transform.localPosition;
				position.y = Mathf.Clamp(transform.localPosition.y, -limit.y, limit.y);
				transform.localPosition = position;
			}
			
			if (top)
			{
				position = transform.localPosition;
				position.y = cameraComponent.orthographicSize - offset.y;
				transform.localPosition = position;
			}
			else if (bottom)
			{
				position = transform.localPosition;
				position.y = -cameraComponent.orthographicSize + offset.y;
				transform.localPosition = position;
			}
		}
	}
}
