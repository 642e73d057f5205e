/*
 * Fades a UI Image's alpha toward a target and sets isDone when finished, so callers can poll it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class GUIFade : MonoBehaviour  {
	
public UnityEngine.UI.Image blackTexture;
public bool isDone = false;


public IEnumerator Fade(float inAlpha, float inDuration)
{
	isDone = false;
 	gameObject.SetActive(true);
	float startTime = Time.time;
	float minimum = blackTexture.color.a;
    float maximum = inAlpha; 
	
	while(blackTexture.color.a != inAlpha)
	{
		float t = (Time.time - startTime) / inDuration;
        Color c = blackTexture.color;
        // SmoothStep clamps t to 0..1, so alpha lands exactly on the target once inDuration has
        // passed and the loop ends. Halfway through, a 0-to-1 fade gives 0.5.
        c.a = Mathf.SmoothStep(minimum, maximum, t);
       	blackTexture.color = c;
		
		yield return null;
	}
	
	// Hides the object only when the fade ended at exactly 0.01.
	if (blackTexture.color.a == 0.01f) gameObject.SetActive(false);
	isDone = true;
}
	
}
