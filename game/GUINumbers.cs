/*
 * Displays a number with one atlas-textured digit object for each child of the first child. The
 * digits are spaced out from the left, all placed at zero, or spread by fractions of numDist.
 * Start builds the atlas list and the positions, and UpdateNumbers calls Start itself if that has
 * not happened yet.
 */
using UnityEngine;

[System.Serializable]
public class GUINumbers : MonoBehaviour
{
	private GUIAtlas[] guiAtlas;
	private float newDigits;

	public bool left;
	public bool right;
	public float digits = 1;
	public bool isDigitLocked;
	public Color startColor = new Color(1,1,1,1);
	public bool useColour;
	public float numDist;
	private float[] numPos;
	public float number;
	private float maxDigits;
	private float digitLength;

	public virtual void Start (){
		var children = ToolsX.BonesToArray(transform.GetChild(0).gameObject);
		guiAtlas = GUIAtlas.ArrayToAtlas(children);
		// The spacing comes from the second digit's x offset; with a single digit, numDist keeps
		// its set value.
		if(guiAtlas.Length > 1 && guiAtlas[1]) numDist = Mathf.Abs(guiAtlas[1].transform.localPosition.x);
		maxDigits = children.Length;

		numPos = new float[(int)maxDigits];
	
		for(var i = 0; i < maxDigits; i++) {
			if(left) numPos[i] = i * numDist;
			else if(right) numPos[i] = 0;
			else numPos[i] = numDist * (i/maxDigits);
		}

		UpdateNumbers(number);
		if(useColour) UpdateColor(startColor);
	}

	public virtual void UpdateNumbers(float otherNum){
		if (guiAtlas == null) Start();
		number = otherNum;
		digitLength = ToolsX.DigitLength((int)otherNum);

		for(var i = 0; i < maxDigits; i++) {
			guiAtlas[i].LoadAtlas(0);
			guiAtlas[i].gameObject.SetActive(i < digitLength);
		}
		
		// With isDigitLocked, digits only grows, which keeps a minimum width: locked at 3, showing
		// 7 still fills three digit slots.
		if(digitLength > digits || !isDigitLocked) digits = digitLength;
		
		for(var i = 0; i < maxDigits; i++) {
			if(i < digits) {
				var pos = numPos[i];
				guiAtlas[i].transform.localPosition = new Vector3(pos, guiAtlas[i].transform.localPosition.y, guiAtlas[i].transform.localPosition.z);
				guiAtlas[i].gameObject.SetActive(true);
				guiAtlas[i].LoadAtlas(ToolsX.DigitAtIndex(otherNum, i));
			}
		}
	}
	
	public virtual void UpdateColor(Color inColor){
		foreach(var atlas in guiAtlas) ((MeshRenderer)atlas.gameObject.GetComponent(typeof(MeshRenderer))).material.SetColor("_Color", inColor);
	}

	public virtual void Main (){}
}
