/*
 * Shows one cell of a texture atlas on a mesh by shifting all its UVs. Cells are counted left to
 * right across uvGrid.x columns, then downward by rows. LoadAtlas is the core: it subtracts the
 * last applied offset and adds the new one, so the mesh's original UVs must point at cell 0. Play
 * steps through the cells as a loop, LoadMesh swaps in one of several meshes, and the static
 * indices name cells used across the interface.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUIAtlas : MonoBehaviour  {

public Vector2 uvGrid = new Vector2(20, 20);

//// PRIVATE /////////////////////////////////////////////////////////////////////

private		MeshFilter objectMesh;

public		int index			= 0;
public		int currentIndex	= 0;
public		int offset			= 0;

public		int onState			= 256;
public		int offState		= 0;

public static		int pauseBtnIndex	= 208;
public static		int healthBarIndex	= 44;
public static		int numbersIndex 	= 340;
public static		int ammoIndex 		= 64;
public static		int badgeIndex 		= 180;
public static		int XBoxCtrlXIndex	= 212;
public static		int XBoxCtrlAIndex	= 213;
public static		int XBoxCtrlYIndex	= 214;
public static		int XBoxCtrlBIndex	= 215;
public static		int PS4CtrlSquareIndex = 192;
public static		int PS4CtrlXIndex	= 193;
public static		int PS4CtrlTriangleIndex = 194;
public static		int PS4CtrlOIndex	= 195;
public static		int kb0Block		= 252;
public static		int kb0Attack		= 253;
public static		int kb0Action		= 254;
public static		int kb0Special		= 255;
public static		int kb1Block		= 232;
public static		int kb1Attack		= 233;
public static		int kb1Action		= 234;
public static		int kb1Special		= 235;
public static		int gamepadIndex	= 288;
public static		int mouseIndex		= 290;
public static		int keyboard0Index 	= 248;
public static		int keyboard1Index 	= 250;
public static		int MouseShootIndex = 210;
public static		int MouseDismountIndex = 230;
public static		int goalPeak		= 247;
public static		int goalStar		= 228;

public		Mesh[] meshs;

		private		Mesh currentMesh;
public		MeshRenderer meshRendererComponent;
		
		private		int i;
		private		Vector2[] uvs;
		private		int uvsLength;
		private		Vector2 previousOffset;
		private		Vector2 currentOffset;

private		int playLength;
public		float playSpeed;
public		bool isLoop;

private		bool isPlaying;

/// <summary>
/// playLength is the total cell count, 400 for a 20 by 20 grid. With a nonzero offset, the first
/// cell is left for a caller to load.
/// </summary>
public void Start () { playLength = (int)(uvGrid.x * uvGrid.y); if (offset == 0) LoadAtlas(index); }

public IEnumerator Play()
{
	if (playSpeed == 0) yield break;
	isPlaying = true;

	while(isPlaying)
	{
		index = currentIndex + 1;
		// Wraps after the last cell, so from cell 399 of 400 the next is 0.
		index %= playLength;
		LoadAtlas(index);
		yield return new WaitForSeconds(1f/playSpeed);
		// Without looping, playback stops after showing the grid's final cell.
		if (!isLoop) if (currentIndex == playLength-1) break;
	}
}
////////////////////////////
public void Reset () { index = 0; LoadAtlas(index); }
public void Stop () { isPlaying = false; }

////////////////////////////
//// LOAD
////////////////////////////
public void LoadMesh(int other, int inIndex)
{
	if (!meshRendererComponent) meshRendererComponent = GetComponent<MeshRenderer>();

	// Disable Mesh.
	if (other < 0) meshRendererComponent.enabled = false;
	
	// Update Mesh
	else if (currentMesh != meshs[other])
	{
		// Enable Mesh.
		meshRendererComponent.enabled = true;
		
		currentMesh = meshs[other];
		if (!objectMesh) objectMesh = GetComponent<MeshFilter>();
		objectMesh.mesh = currentMesh;
		
		uvs = objectMesh.mesh.uv;
		uvsLength = uvs.Length;
		
		// A new mesh's UVs carry no offset yet, so both offsets restart from zero before LoadAtlas
		// applies one.
		currentOffset = Vector2.zero;
		previousOffset = Vector2.zero;
		
		LoadAtlas(inIndex);
	}
}

public void LoadAtlas(int other) {
	
  	if (!objectMesh){
		objectMesh = GetComponent<MeshFilter>(); 
		uvs = objectMesh.mesh.uv;
		uvsLength = uvs.Length;
	}
	
	index = other + offset;
	currentOffset.x	= index / uvGrid.x;
	// With a 20-column grid and index 45, x = 2.25. The row is floor(2.25) = 2, so y = -2/20 =
	// -0.1, and x then wraps to 0.25.
	currentOffset.y	= -(Mathf.Floor(currentOffset.x) / uvGrid.y);
	currentOffset.x %= 1;
	
	for (i = 0; i < uvsLength; i++){
		uvs[i]		= new Vector2(uvs[i].x - previousOffset.x, uvs[i].y - previousOffset.y);
		uvs[i] 		= new Vector2(uvs[i].x + currentOffset.x, uvs[i].y + currentOffset.y);
	}

	objectMesh.mesh.uv 	= uvs;
	
	previousOffset.x 	= currentOffset.x;
	previousOffset.y 	= currentOffset.y;
	
	// currentIndex stores the cell before offset is added, and Play steps from it.
	currentIndex 		= other;
}

////////////////////////////
public void LoadState(bool inBool) { if (inBool) LoadAtlas(onState); else LoadAtlas(offState); }
public void On() { LoadAtlas(onState); }
public void Off() { LoadAtlas(offState); }

////////////////////////////
//// UTILS
////////////////////////////
public static GUIAtlas[] ArrayToAtlas(GameObject[] inArray) {
	
	int arrayLenght = inArray.Length;
	GUIAtlas[] outArray = new GUIAtlas[arrayLenght];
	
	for(int i = 0; i < arrayLenght; i++) outArray[i] = inArray[i].GetComponent<GUIAtlas>();
	
	return outArray;
}

////////////////////////////
public static GameObject[] AtlasToArray(GUIAtlas[] inArray) {
	
	int arrayLenght = inArray.Length;
	GameObject[] outArray 	= new GameObject[arrayLenght];

	for(int i = 0; i < arrayLenght; i++) outArray[i] = inArray[i].gameObject;
	
	return outArray;
}

////////////////////////////
public static GUIAtlas[] RecursiveChildrenToAtlas(GameObject inParent, bool inActive) {
	
	// Includes inactive children when inActive is true; each found component is cast back to
	// GUIAtlas.
	Component[] rComponents 	= inParent.GetComponentsInChildren<GUIAtlas>(inActive);
	int length 			= 0;
	if (rComponents != null) length = rComponents.Length;
	
	GUIAtlas[] guiAtlasArray 	= new GUIAtlas[length];
	for (int r = 0; r < length; r++) guiAtlasArray[r] = rComponents[r].GetComponent<GUIAtlas>();
		
	return guiAtlasArray;
}
}
