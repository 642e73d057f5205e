using UnityEngine;

[System.Serializable]
public class destroyThisTimed : MonoBehaviour
{

	public float destroyTime; //seconds after a GameObject instantiated with this script is removed

	public destroyThisTimed()
	{
		// Five seconds is only the fallback; a value saved in the Inspector replaces it.
		destroyTime = 5;
	}

	void Start()
	{
		Destroy(gameObject, destroyTime); //deletes object this is attached to after destroyTime
	}
}
