/*
 * Fades a shader "_Blend" value on platform renderers just before this camera renders. Each frame
 * every platform found at start is reset to 0. The current set then ramps toward 1, and the
 * previous set ramps toward 0. UpdatePlatform swaps in a new set and restarts both fades.
 * Platforms that are in both sets stay at 1.
 */
using UnityEngine;

[System.Serializable]
public class HighlightCamera : MonoBehaviour
{

	public HighlightPlatform[] updatePlatforms;
	HighlightPlatform updatePlatform;
	HighlightPlatform[] allPlatforms;
	HighlightPlatform allPlatform;
	float fadeIn = 0.0f;
	float fadeOut = 0.0f;
	HighlightPlatform[] prevPlatforms = new HighlightPlatform[0];
	HighlightPlatform prevPlatform;
	
	// Use this for initialization
	public virtual void Start () {
		allPlatforms = FindObjectsOfType(typeof(HighlightPlatform)) as HighlightPlatform[];
	}
	
	/// <summary>
	/// Restarts both fades. The old current set becomes the previous set, so it fades out while the
	/// new one fades in.
	/// </summary>
	public virtual void UpdatePlatform ( HighlightPlatform[] inPlatforms  ){
		prevPlatforms = updatePlatforms;
		updatePlatforms = inPlatforms;
		fadeIn = 0.0f;
		fadeOut = 1.0f;
	}

	public virtual void RestAllHighlights (){
		foreach(HighlightPlatform allPlatform in allPlatforms){
			if (allPlatform.meshRendererComponent){
				allPlatform.meshRendererComponent.material.SetFloat("_Blend", 0.0f);
			}
			if (allPlatform.extraMeshRendererComponent){
				allPlatform.extraMeshRendererComponent.material.SetFloat("_Blend", 0.0f);
			}
		}
	}
	
	public virtual void OnPreRender (){
		// Clearing every platform first means any platform outside both sets ends the frame at 0.
		RestAllHighlights();

		if (updatePlatforms.Length > 0){
			bool isUpdated;

			isUpdated = false; 
			
			// At 10 per second the fade-in reaches 1 after about 0.1 seconds; the fade-out below,
			// at 5 per second, takes about 0.2.
			fadeIn = Mathf.MoveTowards(fadeIn, 1.0f, Time.deltaTime * 10);
			foreach (HighlightPlatform updatePlatform in updatePlatforms) {
				isUpdated = false;
				foreach(HighlightPlatform otherPlatform in prevPlatforms){
					if (updatePlatform == otherPlatform){
						isUpdated = true;
						break;
					}
				}

				if (updatePlatform){
					if (updatePlatform.meshRendererComponent){

					if (isUpdated == false){
						updatePlatform.meshRendererComponent.material.SetFloat("_Blend", fadeIn); 
					}else{
						updatePlatform.meshRendererComponent.material.SetFloat("_Blend", 1.0f); 
					}
					}
					if (updatePlatform.extraMeshRendererComponent){
						if (isUpdated == false){
							updatePlatform.extraMeshRendererComponent.material.SetFloat("_Blend", fadeIn); 
						}else{
							updatePlatform.extraMeshRendererComponent.material.SetFloat("_Blend", 1.0f); 
						}
					}
				}
			}
			
			fadeOut = Mathf.MoveTowards(fadeOut, 0.0f, Time.deltaTime * 5);
			foreach (HighlightPlatform prevPlatform in prevPlatforms) {
				isUpdated = false;
				foreach(HighlightPlatform otherPlatform in updatePlatforms){
					if (otherPlatform == prevPlatform){
						isUpdated = true;
						break;
					}
				}

				if (prevPlatform){
					if (prevPlatform.meshRendererComponent){
						// Platforms still in the current set were already set to 1 above, so they
						// are not faded out.
						if(!isUpdated)
							prevPlatform.meshRendererComponent.material.SetFloat("_Blend", fadeOut); 
				}
					if (prevPlatform.extraMeshRendererComponent){
						if( ! isUpdated)
							prevPlatform.extraMeshRendererComponent.material.SetFloat("_Blend", fadeOut); 
					}
				}
				
			}
		}
	}
	  public virtual void Main (){
	}
}
