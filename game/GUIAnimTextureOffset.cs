/*
 * Scrolls the renderer's main texture vertically by scrollSpeed per second; at the default 0.5 the
 * offset is 2.0 after 4 seconds of game time.
 */
using UnityEngine;

[System.Serializable]
public class GUIAnimTextureOffset : MonoBehaviour  {
	
//// SHARED /////////////////////////////////////////////////////////////////////

public		float scrollSpeed				= 0.5f;

//// PRIVATE /////////////////////////////////////////////////////////////////////

private		Material mat;

public void Awake () { mat = GetComponent<Renderer>().material; }

public void Update () { float offset = Time.time * scrollSpeed; mat.SetTextureOffset ("_MainTex", new Vector2(0, offset));
}
}
