/*
 * Sets this object's own material instance to the inspector color at start; UpdateColor can change
 * it again later.
 */
using UnityEngine;

[System.Serializable]
public class ColorChange : MonoBehaviour
{
    public Color initColor;
    private Material materialSelf;

	public void Start()
    {
		materialSelf = ((MeshRenderer)GetComponent(typeof(MeshRenderer))).material;
        UpdateColor(initColor);
    }
	
	
	public virtual void UpdateColor(Color inColor)
    {
        materialSelf.color = inColor;
    }
	

}
