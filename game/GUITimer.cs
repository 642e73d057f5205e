/*
 * Shows a time in seconds as minutes, tens and ones digits on GUIAtlas elements and tints them.
 * Awake caches each renderer's material, which Unity makes a per-renderer copy, so UpdateColor
 * tints only these digits.
 */
using UnityEngine;

public class GUITimer : MonoBehaviour
{
	public GUIAtlas[] guiClockComponents;
	private int guiClockComponentsLength;
	
	private Material[] guiClockMaterials;
	
	private int minutes;
	private int tens;
	private int ones;
	
	void Awake()
	{
		guiClockComponentsLength = guiClockComponents.Length;
		guiClockMaterials = new Material[guiClockComponentsLength];
		
		for (int i=0; i<guiClockComponentsLength; i++)
			guiClockMaterials[i] = guiClockComponents[i].GetComponent<Renderer>().material;
	}
	
	public void UpdateTimer(int inTime)
	{
		// For 125 seconds this gives minutes 2, tens 0 and ones 5. Minutes are not capped at 9,
		// and elements 2, 1 and 0 are used, so at least three are needed.
		minutes = (int)Mathf.Floor(inTime / 60);
		tens = (int)Mathf.Floor((inTime - minutes*60) / 10);
		ones = (int)Mathf.Floor(inTime - minutes*60 - tens*10);
		
		guiClockComponents[2].LoadAtlas(GUIAtlas.numbersIndex + minutes);
		guiClockComponents[1].LoadAtlas(GUIAtlas.numbersIndex + tens);
		guiClockComponents[0].LoadAtlas(GUIAtlas.numbersIndex + ones);
	}
	
	public void UpdateColor(bool other)
	{
		for (int i=0; i<guiClockComponentsLength; i++)
			if (!other)
				guiClockMaterials[i].SetColor("_Color", new Color(0.6f, 0.65f, 0.65f, 1));
			else
				guiClockMaterials[i].SetColor("_Color", new Color(1, 0.5f, 0.3f, 1));
	}
}
