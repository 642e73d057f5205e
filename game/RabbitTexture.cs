using UnityEngine;

/// <summary>
/// Offsets the rabbit mesh UVs to pick a tile from a sprite sheet, based on the name of the parent
/// platform.
/// </summary>
[System.Serializable]
public class RabbitTexture : MonoBehaviour {

	public float uvAnimationTileX = 3;    //Here you can place the number of columns of your sheet
	public float uvAnimationTileY = 3;    //Here you can place the number of rows of your sheet
	public int rabbitTexLength = 5;

	public MeshFilter[] rabbitMeshs;
	MeshFilter rabbitMesh;

	public float index = 0;
	public float indexEar = 0;
	
	private int i;
	private Vector2[] uvs;

	// Use this for initialization
	void Start () {

		Transform parent = gameObject.transform.parent;

		// These names must match the parent object names exactly; any other name keeps the
		// inspector index values.
		if (parent.name == "Gold") {
			index = 0;
			indexEar = index;
		}
		else if (parent.name == "Shield") {
			index = 1;
			indexEar = index;
		}
		else if (parent.name == "Speed"){
			index = 2;
			indexEar = index;
		}
		else if (parent.name == "Teleport") {
			index = 3;
			indexEar = index;
		}
		else if (parent.name == "Trap") {
		    float a, b;
		    byte counter;
		    
		    // The int overload of Random.Range excludes the upper bound, so a and b fall in 0 to
		    // rabbitTexLength-1.
		    a = Random.Range(0, rabbitTexLength);
		    b = Random.Range(0, rabbitTexLength);
		    
		    // Stepping b once is enough whenever rabbitTexLength is above 1; the cap of 10 stops
		    // an endless loop when the length is 1.
		    for (counter = 0; a == b && counter < 10; counter++) {
		        b = (b + 1) % rabbitTexLength;
		    }
			index = a;
			indexEar = b;
		} else if (parent.name == "Ammo") {
			index = 4;
			indexEar = index;
		}
		
		// The column offset is index divided by the column count, and the row offset is minus the
		// floor of that over the column count; for index 4 with 3 columns this gives x +1.333 and
		// y -0.333.
		float xOffset = index/uvAnimationTileX;
		float yOffset = -(Mathf.Floor(xOffset)/uvAnimationTileX);
		
		float earXOffset = indexEar/uvAnimationTileX;
		float earYOffset = -(Mathf.Floor(earXOffset)/uvAnimationTileX);
		
		
		foreach (MeshFilter rMesh in rabbitMeshs) {
			//Here You Can Modify Sub UV Image Properities
			uvs = new Vector2[ rMesh.mesh.vertices.Length];
			// The array made above is replaced right away by the copy that mesh.uv returns.
			uvs = rMesh.mesh.uv;
			
			// Only the object named rabbit_body takes the body tile; every other mesh takes the
			// ear tile.
			if (rMesh.gameObject.name == "rabbit_body") {
				for (i=0;i<uvs.Length;i++){    // For Every point in the Array...
					uvs[i] = new Vector2(uvs[i].x + xOffset,uvs[i].y + yOffset);  //...Change Texture Position
					
				}
			} else {
				for (i=0;i<uvs.Length;i++){    // For Every point in the Array...
					uvs[i] = new Vector2(uvs[i].x + earXOffset,uvs[i].y + earYOffset);  //...Change Texture Position
					
				}
			}
			rMesh.mesh.uv = uvs;    //Give the Modified UVs to your Shader
			
			// Every mesh is hidden after its UVs are set, so something else has to turn it back
			// on.
			rMesh.gameObject.SetActive(false);
			
		}
	}
}
