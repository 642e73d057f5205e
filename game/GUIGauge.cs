/*
 * Rotates a dial around z in proportion to a 0 to 1 value, optionally reversed; for example, 0.25
 * with endRot 180 gives 45 degrees.
 */
using UnityEngine;

[System.Serializable]
public class GUIGauge : MonoBehaviour 
{	
	public Transform dial;
	public float endRot;
	
	public bool isReverse;

	public void UpdateGauge(float inNum)
	{
		if(isReverse) inNum = 1.0f - inNum;
		float curDegree = inNum*endRot;
		Vector3 newRot = dial.localEulerAngles;
		newRot.z = curDegree;
		dial.localEulerAngles = newRot;
	}
	public static GameObject[] GaugeToGameObjects(GUIGauge[] inArray)
	{
		int arrayLen = inArray.Length;
		GameObject[] newArray = new GameObject[arrayLen];
		for(int i=0; i<arrayLen; i++) newArray[i] = inArray[i].gameObject;
		return newArray;
	}
}
