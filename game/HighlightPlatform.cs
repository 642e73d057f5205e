/*
 * Holds one or two renderers whose "_Blend" the highlight camera drives; the main one defaults to
 * the parent's MeshRenderer.
 */
using UnityEngine;

[System.Serializable]
public class HighlightPlatform : MonoBehaviour {

	public MeshRenderer meshRendererComponent;
	public MeshRenderer extraMeshRendererComponent;

	// Use this for initialization
	public virtual void Awake () {
		if( ! meshRendererComponent)
			meshRendererComponent = this.transform.parent.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
	}
	
	  public virtual void Main (){
	}
}
