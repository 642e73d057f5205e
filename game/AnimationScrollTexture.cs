using UnityEngine;

[System.Serializable]
public class AnimationScrollTexture : MonoBehaviour
{

	private Material mat;
	public float Speed=0.25f;//set from inspector
	
	void Awake(){
		// Reading material gives this renderer its own copy, so other objects sharing the material
		// keep still.
		mat = GetComponent<Renderer>().material;
	}
	
	/// <summary>
	/// Handle scrolling animation.
	/// </summary>
	void FixedUpdate (){
		float offset = Time.time * -Speed;
		mat.mainTextureOffset = new Vector2(0, offset);
	}

}
