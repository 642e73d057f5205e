/*
 * Shows a fill level by scaling an indicator along x while shifting it so one edge stays put, and
 * tints a set of mesh renderers. Awake applies the serialized percentage and, when useColor is
 * set, startColor; RampColour is a coroutine that eases the tint and then sets it exactly.
 */
using UnityEngine;

[System.Serializable]
public class GUIBar : MonoBehaviour
{
    public bool isHorizontal = true;
    public bool isZeroLeftOrTop = true;
    public GameObject barIndicator;
	public float percentage;
    Material[] barMaterials;
    Material barMaterial;
    public MeshRenderer[] colorMeshs;
    MeshRenderer colorMesh;
    public Color startColor = new Color(1,1,1,1);
    public bool useColor;
    public bool isReverse;

    public float width = 0.45f;

	// Use this for initialization
	public virtual void Awake ()
    {
		UpdateBar(percentage);

        if (useColor) UpdateColour(startColor);
    }

	public virtual void UpdateBar(float inPercentage)
    {
        // Reversal runs before clamping, so 0.3 becomes 0.7, and 1.4 becomes -0.4 and then 0.
        if (isReverse) inPercentage = 1 - inPercentage;
        percentage = Mathf.Clamp01(inPercentage);

        // With width 0.45 the pinned edge is at 0.225, and x is posHor*(1-percentage): 0.5 gives
        // 0.1125, and 1 gives 0. When isHorizontal is false, only percentage is stored.
        float posHor = width / 2;
        if (!isZeroLeftOrTop)
            posHor = -width / 2;

        if (isHorizontal)
        {
            barIndicator.transform.localScale = new Vector3(percentage, barIndicator.transform.localScale.y, barIndicator.transform.localScale.z);
            barIndicator.transform.localPosition = new Vector3(posHor - percentage * posHor, barIndicator.transform.localPosition.y, barIndicator.transform.localPosition.z);
        }
	}

    public virtual void UpdateColour(Color inColour)
    {
        foreach (MeshRenderer mesh in colorMeshs)
            mesh.material.color = inColour;
    }

    public virtual System.Collections.IEnumerator RampColour(Color inColour, float inTime)
    {
        float startTime = Time.time;
        while(Time.time < startTime + inTime)
        {
            foreach (MeshRenderer mesh in colorMeshs)
                mesh.material.color = Color.Lerp(mesh.material.color, inColour, Time.deltaTime * 1 / (inTime * 0.25f));
            yield return null;
        }
        UpdateColour(inColour);
    }
}
