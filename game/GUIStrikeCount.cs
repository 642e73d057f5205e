/*
 * Builds a row of strike icons from a child named "Prefab", which it hides, and shows as many
 * icons as the count. Create must run before UpdateCount. Both methods hand the copies to
 * ToolsX.ObjectKerning with 0.15.
 */
using UnityEngine;

public class GUIStrikeCount : MonoBehaviour
{
	private GameObject strikePrefab;
	private Transform strikeCenter;
	
	private GUIAtlas[] strikeAtlass;
	private GameObject[] strikeObjs;
	
	private int strikeLength;
	
	public void Create(int inNum)
	{
		if (!strikePrefab)
		{
			strikePrefab = transform.Find("Prefab").gameObject;
			strikePrefab.SetActive(false);
		}
		
		strikeAtlass = new GUIAtlas[inNum];
		strikeObjs = new GameObject[inNum];
		
		strikeLength = inNum;
		
		for (int i=0; i<inNum; i++)
		{
			strikeObjs[i] = (GameObject)Instantiate(strikePrefab, transform.position, transform.rotation);
			strikeAtlass[i] = strikeObjs[i].GetComponent<GUIAtlas>();
			
			strikeObjs[i].transform.parent = transform;
		}
		
		ToolsX.ObjectKerning(strikeObjs, 0.15f);
	}
	
	/// <summary>
	/// A count of strikeLength or more shows every icon; zero or less hides them all.
	/// </summary>
	public void UpdateCount(int inNum)
	{
		for (int i=0; i<strikeLength; i++)
			strikeObjs[i].SetActive(i < inNum);
		
		ToolsX.ObjectKerning(strikeObjs, 0.15f);
	}
}
