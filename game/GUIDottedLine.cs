/*
 * Leaves a trail of pooled dots behind a moving object while on is set. Start creates dotLength
 * inactive dots under this object's parent, and Update moves the next dot in the ring to the
 * current position.
 */
using UnityEngine;

[System.Serializable]
public class GUIDottedLine : MonoBehaviour
{
	public int dotLength = 10;
	public GameObject dotPrefab;

	GameObject[] dotObjects = new GameObject[10];
	
	Vector3 prevPostion;
	int dotNum;
	
	public float dotSpace = 0.1f;
	float dotTime;
	public bool on;

	void Start()
	{
		dotObjects = new GameObject[dotLength];
		for(int i=0; i<dotLength; i++)
		{
			dotObjects[i] = (GameObject)Instantiate(dotPrefab, transform.position, transform.rotation); 
			dotObjects[i].SetActive(false);
			dotObjects[i].transform.parent = transform.parent;
		}
	}
	void Update()
	{
		// A dot is placed only after the object has moved and more than dotSpace seconds have
		// passed; the index wraps so the oldest dot is reused.
		if(on && transform.position != prevPostion && !(Time.time <= dotTime+dotSpace))
		{
			prevPostion = transform.position;
			dotNum ++;
			dotNum %= dotLength;
			
			dotObjects[dotNum].SetActive(true);
			dotObjects[dotNum].transform.position = transform.position;
			dotTime = Time.time;
		}	
	}
	public void ResetDots()
	{
		for(int i=0; i<dotLength; i++)
		{
			dotObjects[i].SetActive(false);
		}
	}
	public void StopDots()
	{
		ResetDots();
		on = false;
	}
	public void StartDots()
	{
		ResetDots();
		on = true;
	}
}
