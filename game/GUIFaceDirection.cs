/*
 * Each frame either pins the x rotation to 90 degrees or turns smoothly toward the direction moved
 * since the last change.
 */
using UnityEngine;

[System.Serializable]
public class GUIFaceDirection : MonoBehaviour
{
	Vector3 prevPos;
	public int speed = 60;

	public bool constrainDirection;
	void Update()
	{
		if(constrainDirection)
		{
			Vector3 curRot = transform.eulerAngles;
			curRot.x = 90;
			transform.eulerAngles = curRot;
		}
		else if(prevPos != transform.position) 
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(transform.position - prevPos), Time.deltaTime * speed);
			prevPos = transform.position;
		}
	}
}
