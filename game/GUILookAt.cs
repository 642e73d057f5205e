/*
 * Turns the object toward the main camera each frame; when reverse is set, its local yaw is then
 * fixed at -1 degrees.
 */
using UnityEngine;

[System.Serializable]
public class GUILookAt : MonoBehaviour
{
	public bool reverse;

	public virtual void Update (){
		transform.LookAt(Camera.main.transform);
	
		if(reverse)
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -1, transform.localEulerAngles.z);
	}

	public virtual void Main (){}
}
