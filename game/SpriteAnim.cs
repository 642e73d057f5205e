using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a sprite sheet once: the object's material steps through the cells of its atlas, row by
/// row, then the renderer hides again. Effects plays every SpriteAnim under its object.
/// </summary>
[System.Serializable]
public class SpriteAnim : MonoBehaviour  {

public Vector2 uvGrid = new Vector2(4, 4);
public int frameCount = 16;
public float framesPerSecond = 30;

public static SpriteAnim[] RecursiveChildrenToSprite(GameObject inObj, bool includeInactive)
{
	return inObj.GetComponentsInChildren<SpriteAnim>(includeInactive);
}

public IEnumerator Play()
{
	Renderer spriteRenderer = GetComponent<Renderer>();
	if (!spriteRenderer) yield break;
	spriteRenderer.enabled = true;
	int columns = (int)uvGrid.x;
	for (int i = 0; i < frameCount; i++)
	{
		spriteRenderer.material.mainTextureOffset = new Vector2((i % columns) / uvGrid.x, 1 - (i / columns + 1) / uvGrid.y);
		yield return new WaitForSeconds(1 / framesPerSecond);
	}
	spriteRenderer.enabled = false;
}
}
