/*
 * Builds one badge image per stage from a hidden "Prefab" child and places them under "Center". It
 * then shows only the badges whose achievement count is positive. Start must run Create before
 * LoadBadges, which indexes the arrays that Create fills.
 */
using UnityEngine;

[System.Serializable]
public class GUIArray : MonoBehaviour  {
	
//// PRIVATE /////////////////////////////////////////////////////////////////////

private		Transform prefab;
private		Transform center;
private		GameObject labelNoBadges;

private		GUIAtlas[] guiAtlass;

private		GameObject[] objs;
public		int total;


////////////////////////////
///// INIT
////////////////////////////
////////////////////////////
public void Start()
{
	prefab 			= gameObject.transform.Find("Prefab");
	center 			= gameObject.transform.Find("Center");
	labelNoBadges 	= gameObject.transform.Find("LabelSta No Badges").gameObject;

	if (prefab) prefab.gameObject.SetActive(false);
	
	// Create
	Create(GameData.stagesLength);
}


////////////////////////////
///// CREATE
////////////////////////////
////////////////////////////
public void Create( float inNum )
{
	// Zero or negative counts create nothing and leave total and the arrays unset.
	if (inNum <= 0) return;
	
	total = (int)inNum;
	guiAtlass 	= new GUIAtlas[(int)inNum];
	objs 		= new GameObject[(int)inNum];
	
	for (int i = 0; i < inNum; i++)
	{
		objs[i] = (GameObject)Instantiate(prefab.gameObject, prefab.position, prefab.rotation);
		objs[i].transform.parent = center;
		objs[i].name = "Img " + i;
		objs[i].SetActive(true);
		guiAtlass[i] = objs[i].GetComponent<GUIAtlas>();
		
		// IndexAtlas
		guiAtlass[i].LoadAtlas(GUIAtlas.badgeIndex + i);
	}
}

////////////////////////////
///// LOAD
////////////////////////////
////////////////////////////
public void LoadBadges( string[] inAchievements )
{
	bool noBadges = true;
	// inAchievements must be no longer than the created count. Each entry is parsed as an integer,
	// and int.Parse throws on text that isn't one.
	for(int i = 0; i < inAchievements.Length; i++)
		if (int.Parse(inAchievements[i]) > 0){
			noBadges = false;
			guiAtlass[i].gameObject.SetActive(true);
		} else guiAtlass[i].gameObject.SetActive(false);
	
	ToolsX.GridKerning(objs, 0.2f, 9);
	labelNoBadges.SetActive(noBadges);
}
}
