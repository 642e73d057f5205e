/*
 * Animates a mesh through atlas cells startIndex to endindex, one cell every frameTiming seconds,
 * starting afresh on each enable. With repeat set, it jumps back to startIndex after endindex and
 * never stops. LoadAtlas shifts the UVs by the change from the previous cell.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUIAtlasAnimated : MonoBehaviour  {
	
//// SHARED /////////////////////////////////////////////////////////////////////

public float uvAnimationTileX = 8;
public float uvAnimationTileY = 8;
public int startIndex;
public int endindex;
public float frameTiming = 0.04f;
public bool repeat;

//// PRIVATE /////////////////////////////////////////////////////////////////////

private MeshFilter objectMesh;

private float index;
private int i;
private Vector2[] uvs;

private float previousXOffset;
private float previousYOffset;

private float xOffset;
private float yOffset;

public void OnEnable () { StartCoroutine(Animate()); }

public IEnumerator Animate()
{
	index = startIndex;
	
	while(index <= endindex)
	{
		LoadAtlas((int)index);
		if (repeat && index >= endindex) index = startIndex; else index++;
		yield return new WaitForSeconds(frameTiming);
	}
}

public void LoadAtlas(int other) {
	
	index = other;
	objectMesh = gameObject.GetComponent<MeshFilter>();
	
	xOffset = index / uvAnimationTileX;
	// With 8 tiles and cell 10, x = 1.25. Row 1 gives y = -1/8 = -0.125, and x wraps to 0.25.
	yOffset = -(Mathf.Floor(xOffset) / uvAnimationTileX);
	xOffset %= 1;
	
	uvs = new Vector2[objectMesh.mesh.vertices.Length];
	uvs = objectMesh.mesh.uv;
	
	for (i = 0; i < uvs.Length; i++){
		uvs[i]	= new Vector2(uvs[i].x - previousXOffset, uvs[i].y - previousYOffset);
		uvs[i] 	= new Vector2(uvs[i].x + xOffset, uvs[i].y + yOffset);
	}
	
	objectMesh.mesh.uv = uvs;
	
	previousXOffset = xOffset;
	previousYOffset = yOffset;
}
}
